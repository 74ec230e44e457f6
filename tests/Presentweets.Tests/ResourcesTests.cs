/*
 * Runs the tests that depend on MainController inside one xUnit collection whose fixtures prepare
 * the environment first, so a temporary application-data folder is chosen before the singleton
 * builds its paths. One theory switches the UI culture to check that forms and resource strings
 * resolve in English and Spanish. One fact points the help viewer variable at a shell script that
 * records its arguments, then checks that ShowHelp copies the embedded help file out and launches
 * the viewer on it.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Threading;
using Presentweets;
using Xunit;

namespace Presentweets.Tests
{
    /// <summary>
    /// Tests in this collection get the fixtures built once before the first of them runs, and they
    /// never run in parallel with each other.
    /// </summary>
    [CollectionDefinition("MainController")]
    public class MainControllerCollection : ICollectionFixture<ApplicationDataFixture>, ICollectionFixture<StandInFixture> { }

    /// <summary>
    /// Points the application-data folder at a fresh temporary folder before MainController
    /// builds its file paths from it.
    /// </summary>
    public class ApplicationDataFixture
    {
        public ApplicationDataFixture()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", folder);
        }
    }

    [Collection("MainController")]
    public class ResourcesTests
    {
        [Theory]
        [InlineData("en", "Preferences", "Apply", "Insert", "Could not load help.")]
        [InlineData("es", "Preferencias", "Aplicar", "Insertar", "No se pudo cargar la ayuda.")]
        public void WindowsAndMessagesResolveInEachLanguage(string culture, string preferencesTitle, string applyText, string insertText, string message)
        {
            // MainController's start sets the calling thread's culture from Config.xml.
            MainController controller = MainController.Instance;
            CultureInfo previous = Thread.CurrentThread.CurrentUICulture;
            // Set after Instance so the controller's own culture setting cannot override the value
            // under test.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(culture);
            try
            {
                using (PreferencesForm preferences = new PreferencesForm())
                using (TweetInsertionForm insertion = new TweetInsertionForm())
                {
                    Assert.Equal(preferencesTitle, preferences.Text);
                    Assert.Equal(applyText, preferences.Controls.Find("applyButton", true)[0].Text);
                    Assert.Equal(new Size(460, 402), preferences.ClientSize);
                    Assert.Equal(insertText, insertion.Controls.Find("insertButton", true)[0].Text);
                }
                Assert.Equal(message, Properties.Resources.COULD_NOT_LOAD_HELP);
            }
            finally
            {
                // Restored so later tests on this thread see the previous culture.
                Thread.CurrentThread.CurrentUICulture = previous;
            }
        }

        [Fact]
        public void ShowHelpCopiesTheEmbeddedHelpAndStartsTheViewer()
        {
            string marker = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            string viewer = marker + ".sh";
            File.WriteAllText(viewer, "#!/bin/sh\necho \"$@\" > " + marker + "\n");
            Process.Start("chmod", "+x " + viewer).WaitForExit();
            Environment.SetEnvironmentVariable("MONO_HELP_VIEWER", viewer);

            MainController.Instance.ShowHelp();

            // The viewer starts asynchronously, so this polls up to 100 times at 100 ms, about ten
            // seconds, for its marker file.
            for (int i = 0; i < 100 && !File.Exists(marker); i++)
                Thread.Sleep(100);
            string helpFile = Path.Combine(MainController.ApplicationDataDirectory, "help.chm");
            Assert.Equal(helpFile, File.ReadAllText(marker).Trim());
            // Equal lengths show the copy holds the whole embedded resource.
            using (Stream embedded = typeof(MainController).Assembly.GetManifestResourceStream("Presentweets.Help.es.help.chm"))
                Assert.Equal(embedded.Length, new FileInfo(helpFile).Length);
        }
    }
}
