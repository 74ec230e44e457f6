/*
 * The add-in's start class. The host creates it when it loads the add-in, calls Startup with its
 * Application and calls Shutdown when it unloads the add-in.
 */
using Microsoft.Office.Interop.PowerPoint;

namespace Presentweets
{
    public class ThisAddIn
    {
        /// <summary>
        /// Hands the host's Application to MainController, which reads or creates its settings
        /// here, and connects the host's slideshow and selection events to it.
        /// </summary>
        public void Startup(Application application)
        {
            MainController controller = MainController.Instance;
            controller.Application = application;
            application.SlideShowBegin += controller.NewSlideShowHandler;
            application.SlideShowNextSlide += controller.NextSlideHandler;
            application.SlideShowEnd += controller.SlideShowEnd;
            application.SlideSelectionChanged += controller.UpdateCurrentSlide;
        }

        public void Shutdown()
        {
            MainController.Instance.ShutDown();
        }
    }
}
