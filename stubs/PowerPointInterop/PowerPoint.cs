/*
 * STAND-IN, not the real host: the presentation program's interop assembly can't be had here and no
 * registry serves it. This assembly keeps the name and namespace the add-in compiles against, with
 * only the members the add-in uses, plus the few calls (StartSlideShow, NextSlide, EndSlideShow,
 * PreviousSlide, SelectSlide, Quit) that let a host example play the host and raise its events.
 */
using System.Collections.Generic;

namespace Microsoft.Office.Interop.PowerPoint
{
    public delegate void EApplication_SlideShowBeginEventHandler(SlideShowWindow Wn);
    public delegate void EApplication_SlideShowNextSlideEventHandler(SlideShowWindow Wn);
    public delegate void EApplication_SlideShowEndEventHandler(Presentation Pres);
    public delegate void EApplication_SlideSelectionChangedEventHandler(SlideRange SldRange);
    public delegate void EApplication_PresentationCloseEventHandler(Presentation Pres);

    public class Application
    {
        public int HWND { get; set; }
        public Presentation ActivePresentation { get; set; }
        public event EApplication_SlideShowBeginEventHandler SlideShowBegin;
        public event EApplication_SlideShowNextSlideEventHandler SlideShowNextSlide;
        public event EApplication_SlideShowEndEventHandler SlideShowEnd;
        public event EApplication_SlideSelectionChangedEventHandler SlideSelectionChanged;
        public event EApplication_PresentationCloseEventHandler PresentationClose;
        private SlideShowWindow slideShowWindow;

        /// <summary>Selects one slide in the normal view (0 clears the selection).</summary>
        public void SelectSlide(int index)
        {
            SlideSelectionChanged?.Invoke(index == 0 ? new SlideRange(new Slide[0]) : new SlideRange(ActivePresentation.Slides[index]));
        }

        public void StartSlideShow(int index)
        {
            slideShowWindow = new SlideShowWindow { Presentation = ActivePresentation, View = new SlideShowView { Slide = ActivePresentation.Slides[index] } };
            SlideShowBegin?.Invoke(slideShowWindow);
            SlideShowNextSlide?.Invoke(slideShowWindow);
        }

        /// <summary>Shows the next slide; past the last one the show ends.</summary>
        public void NextSlide()
        {
            if (slideShowWindow == null) return;
            int next = slideShowWindow.View.Slide.SlideIndex + 1;
            if (next > ActivePresentation.Slides.Count) { EndSlideShow(); return; }
            slideShowWindow.View.Slide = ActivePresentation.Slides[next];
            SlideShowNextSlide?.Invoke(slideShowWindow);
        }

        /// <summary>Goes back one slide; on the first one nothing changes.</summary>
        public void PreviousSlide()
        {
            if (slideShowWindow == null || slideShowWindow.View.Slide.SlideIndex == 1) return;
            slideShowWindow.View.Slide = ActivePresentation.Slides[slideShowWindow.View.Slide.SlideIndex - 1];
            SlideShowNextSlide?.Invoke(slideShowWindow);
        }

        public void EndSlideShow()
        {
            if (slideShowWindow == null) return;
            slideShowWindow = null;
            SlideShowEnd?.Invoke(ActivePresentation);
        }

        public void Quit()
        {
            EndSlideShow();
            PresentationClose?.Invoke(ActivePresentation);
        }
    }

    public class Presentation
    {
        public Slides Slides { get; } = new Slides();

        /// <summary>Builds a presentation with one slide for each notes text.</summary>
        public Presentation(IEnumerable<string> notes)
        {
            foreach (string text in notes) Slides.Add(text);
        }
    }

    public class Slides
    {
        private readonly List<Slide> slides = new List<Slide>();
        public int Count => slides.Count;
        public Slide this[int index] => slides[index - 1];

        internal void Add(string notes)
        {
            slides.Add(new Slide(slides.Count + 1, notes));
        }
    }

    public class Slide
    {
        public int SlideID { get; }
        public int SlideIndex { get; }
        public SlideRange NotesPage { get; }

        internal Slide(int index, string notes)
        {
            SlideIndex = index;
            SlideID = 255 + index;
            NotesPage = new SlideRange(new Shape(), new Shape { TextFrame = { TextRange = { Text = notes } } });
        }
    }

    /// <summary>A range of slides, or a notes page with its shapes.</summary>
    public class SlideRange
    {
        private readonly List<Slide> slides = new List<Slide>();
        public Shapes Shapes { get; }
        public int Count => Shapes != null ? 1 : slides.Count;
        public Slide this[int index] => slides[index - 1];

        public SlideRange(params Slide[] selected)
        {
            slides.AddRange(selected);
        }

        internal SlideRange(params Shape[] shapes)
        {
            Shapes = new Shapes(shapes);
        }
    }

    public class Shapes
    {
        private readonly Shape[] shapes;
        internal Shapes(Shape[] shapes) { this.shapes = shapes; }
        public Shape this[int index] => shapes[index - 1];
    }

    public class Shape
    {
        public TextFrame TextFrame { get; } = new TextFrame();
    }

    public class TextFrame
    {
        public TextRange TextRange { get; } = new TextRange();
    }

    public class TextRange
    {
        public string Text { get; set; } = "";
    }

    public class SlideShowWindow
    {
        public SlideShowView View { get; set; }
        public Presentation Presentation { get; set; }
    }

    public class SlideShowView
    {
        public Slide Slide { get; set; }
    }
}
