/*
 * STAND-IN for the presentation program, which can't be had here. It loads a presentation from a
 * text file (slides separated by a line "---", a slide's text being its notes), starts the add-in
 * as the host does and plays the host's part from typed commands: selecting slides, running the
 * slideshow and the ribbon's three buttons.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Office.Interop.PowerPoint;
using Presentweets;

namespace PresentationHost
{
    public static class Host
    {
        private const string Commands = "Commands: select N, show [N], next, previous, end, preferences, insert, help, notes N, quit";

        [STAThread]
        public static void Main(string[] args)
        {
            string[] notes = Regex.Split(File.ReadAllText(args[0]).Replace("\r\n", "\n"), "^---\n", RegexOptions.Multiline);
            Application application = new Application { ActivePresentation = new Presentation(notes.Select(text => text.Trim('\n'))) };
            ThisAddIn addIn = new ThisAddIn();
            addIn.Startup(application);
            application.SelectSlide(1);
            Console.WriteLine(application.ActivePresentation.Slides.Count + " slides. " + Commands);

            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                string[] words = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                try
                {
                    int number = words.Length > 1 ? int.Parse(words[1]) : 1;
                    switch (words.FirstOrDefault())
                    {
                        case null: break;
                        case "select": application.SelectSlide(number); break;
                        case "show": application.StartSlideShow(number); break;
                        case "next": application.NextSlide(); break;
                        case "previous": application.PreviousSlide(); break;
                        case "end": application.EndSlideShow(); break;
                        case "preferences": MainController.Instance.ShowConfigurationDialog(); break;
                        case "insert": MainController.Instance.ShowTweetInsertionDialog(); break;
                        case "help": MainController.Instance.ShowHelp(); break;
                        case "notes": Console.WriteLine(application.ActivePresentation.Slides[number].NotesPage.Shapes[2].TextFrame.TextRange.Text); break;
                        default: Console.WriteLine(Commands); break;
                    }
                }
                catch (Exception e) when (e is FormatException || e is ArgumentOutOfRangeException)
                {
                    Console.WriteLine("No such slide: " + words[1]);
                }
            }
            application.Quit();
            addIn.Shutdown();
            // The add-in's request and popup threads run until the process ends.
            Environment.Exit(0);
        }
    }
}
