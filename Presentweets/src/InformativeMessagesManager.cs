/*
 * Shows popup text notices. Each notice is posted as a ShowMessageRequest to a RequestsManager
 * whose Run loop is started on its own thread by the constructor. Submitting a request builds a
 * borderless, auto-sizing form and runs it on a new thread with its own message loop. When that
 * form loads, a second thread waits for the given duration and then closes the form on its UI
 * thread. Because each notice has its own threads, several notices can be on screen at once.
 */
using System;
using System.Windows.Forms;
using System.Threading;

using CommonUtilities;
using CommonUtilities.RequestManager;
using CommonUtilities.UI;
using System.Drawing;

namespace Presentweets
{
    /// <summary>
    /// Manages the presentation of informative messages in the bottom right corner of the screen.
    /// </summary>
    public class InformativeMessagesManager
    {
        private RequestsManager requestManager;

        /// <summary>
        /// Creates a new InformativeMessagesManager.
        /// </summary>
        public InformativeMessagesManager()
        {
            // Run is started once per manager instance, and QueueMessage only hands requests to
            // this object.
            requestManager = new RequestsManager();
            Thread t = new Thread(requestManager.Run);
            t.Start();
        }

        /// <summary>
        /// Queues a message for display.
        /// </summary>
        /// <param name="text">The text to show in the window.</param>
        /// <param name="duration">The duration in miliseconds to show the window for.</param>
        public void QueueMessage(String text, int duration=4000)
        {
            // With the default duration, a call such as QueueMessage("Saved") keeps the notice up
            // for 4000 ms, which is 4 seconds.
            requestManager.NewRequest(new ShowMessageRequest(text, duration));
        }

        /// <summary>
        /// Request to show a popup window containing the passed text.
        /// </summary>
        private class ShowMessageRequest : IRequest
        {
            /// <summary>
            /// The text to show in the message.
            /// </summary>
            private String text;

            /// <summary>
            /// The duration in miliseconds to show the window for.
            /// </summary>
            private int duration;

            /// <summary>
            /// Creates a new show message request.
            /// </summary>
            /// <param name="text">The text to show.</param>
            /// <param name="duration">The duration in miliseconds to show the window for.</param>
            public ShowMessageRequest(String text, int duration)
            {
                this.text = text;
                this.duration = duration;
            }

            /// <summary>
            /// Shows the popup message.
            /// </summary>
            /// <returns>The message being shown.</returns>
            public object Submit()
            {
                //quick first level of error trapping in case we screw up... whouldn't want to crash because a message. :)
                try
                {
                    //create the window
                    AdvancedForm f = new AdvancedForm();
                    f.StartPosition = FormStartPosition.Manual;
                    // A Manual start position makes Location take effect, so the window opens 50
                    // pixels right of and below the screen origin.
                    f.Location = new Point(50, 50);

                    //add a panel with border and autosize
                    UserControl container = new UserControl();
                    container.Dock = DockStyle.Fill;
                    // The form grows to fit the container, and the container grows to fit the
                    // label, so the window size follows the length of the text.
                    f.AutoSize = true;
                    f.AutoSizeMode = AutoSizeMode.GrowAndShrink;
                    f.SetShowWithoutActivation(true);
                    f.FormBorderStyle = FormBorderStyle.None;

                    //add text, with autosize
                    Label label = new Label();
                    label.Text = text;
                    label.AutoSize = true;

                    container.Controls.Add(label);
                    container.BorderStyle = BorderStyle.Fixed3D;
                    container.AutoSize = true;
                    container.AutoSizeMode = AutoSizeMode.GrowAndShrink;

                    f.Controls.Add(container);

                    //once the window is loaded close it in duration. Note: we may not even need this, but we're doing it anyway to ensure boxes close if something happens.
                    f.Load += delegate( object sender, EventArgs e )
                    {
                        Thread ClosingThread = new Thread(delegate()
                        {
                            // The sleep runs on its own thread so the form's message loop keeps
                            // painting during the wait.
                            Thread.Sleep(duration);

                            // If the form was already closed and disposed, Invoke would throw, so
                            // the close is skipped.
                            if (!f.IsDisposed && !f.Disposing)
                            {
                                // Invoke runs Close on the thread that created the form, because
                                // controls may only be changed from their owning thread.
                                f.Invoke((MethodInvoker)delegate()
                                    {
                                        f.Close();
                                    });
                            }
                        });
                        ClosingThread.Start();
                    };

                    //start the message close thread and show the message
                    Thread messageThread = new Thread(delegate()
                    {
                        // Application.Run gives this form its own message loop and returns when
                        // the form closes, which ends this thread.
                        Application.Run(f);
                    });
                    messageThread.Start();
                }
                catch { return text; }

                // Submit returns the text as soon as the display thread has started, without
                // waiting for the window to close. Any exception thrown while building the window
                // is swallowed, and the text is returned anyway.
                return text;
            }
        }
    }
}
