/*
 * Settings window with three tab panels: authentication, general options and URL shortener. On
 * load it fills the panels from MainController's user lists and GlobalConfiguration and restores
 * the last signed-in users. It also asks for the current user's avatar, and SetAvatar passes
 * avatars through to the authentication panel. Applying, from the general panel's apply button or
 * from OK, builds a new Configuration from the panel values and the controller's current users.
 * That Configuration becomes the global configuration and is written out, and a failed save is
 * shown as a message. Cancel and Escape close without applying.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CommonUtilities.TwitterAPI;
using Presentweets.Exceptions;

namespace Presentweets
{
    public partial class PreferencesForm : Form
    {
        public PreferencesForm()
        {
            InitializeComponent();
            // The general options panel exposes its apply button through this registration, so the
            // saving happens in this form.
            this.generalOptionsPanel1.AddApplyButtonHandler(new EventHandler(generalOptionsApplyButton));
        }
        /// <summary>
        /// Builds a configuration from the logged in users and the general options selected.
        /// </summary>
        /// <returns></returns>
        public Configuration GetConfiguration()
        {
            // A fresh object is built each time. The users come from the controller's live state
            // rather than from the panels, and properties not listed keep what Configuration's
            // constructor gives them.
            return new Configuration()
            {
                Enabled = this.generalOptionsPanel1.EnabledPresentweets,
                EndString = this.generalOptionsPanel1.EndString,
                DisplayTweetStatus = this.generalOptionsPanel1.DisplaySuccessStatus,
                BitLyURLShortenerEnabled = this.generalOptionsPanel1.BitLyURLShortenerEnabled,
                UICulture = this.generalOptionsPanel1.Language,
                LastBitLyLoggedInUser = MainController.Instance.CurrentlyBitLyLoggedInUser,
                LastLoggedInUser = MainController.Instance.CurrentlyLoggedInUser
            };
        }
        /// <summary>
        /// Gets the avatar of the authentication panel and sets it's data
        /// to the image at the given URL.
        /// </summary>
        /// <param name="avatarURL"></param>
        public void SetAvatar(String avatarURL)
        {
            this.authenticationPanel1.SetAvatar(avatarURL);
        }
        /// <summary>
        /// Gets the avatar of the authentication panel and sets it's data
        /// to the given image.
        /// </summary>
        /// <param name="avatarImage"></param>
        public void SetAvatar(Image avatarImage)
        {
            this.authenticationPanel1.SetAvatar(avatarImage);
        }
        
        /// <summary>
        /// The apply button on the general options was pressed. Gets the configuration
        /// and saves it to the configuration file.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void generalOptionsApplyButton(object sender, EventArgs e)
        {
            Configuration configuration = this.GetConfiguration();
            // The old culture is read before the global configuration is replaced, so a change can
            // still be detected afterwards.
            String previousLanguage = MainController.Instance.GlobalConfiguration.UICulture;
            // The new configuration is installed before writing, so it stays in effect in memory
            // even if the save below throws.
            MainController.Instance.GlobalConfiguration = configuration;
            try
            {
                MainController.Instance.WriteCurrentConfiguration();
                // The language notice appears only when the culture string differs, and the
                // comparison is case-sensitive.
                if(!configuration.UICulture.Equals(previousLanguage))
                { 
                    MessageBox.Show(Properties.Resources.LANGUAGE_CHANGED);
                }
            }
            catch (SaveGlobalOptionsFileException ex)
            {
                // Only save failures are caught here; any other exception from the write
                // propagates.
                MessageBox.Show(Properties.Resources.COULD_NOT_SAVE_CONFIGURATION_FILE + ": " + ex.Message);
            }
        }
        /// <summary>
        /// Processes key data. It's used to close the form when ESC is pressed.
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="keyData"></param>
        /// <returns></returns>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            try
            {
                // Same Escape handling as the compose window: close, then pass the key to the base
                // handler.
                if (msg.WParam.ToInt32() == (int) Keys.Escape)
                {
                    this.Close();
                }
                else
                {
                    return base.ProcessCmdKey(ref msg, keyData);
                }
            }
            catch (Exception exception)
            {
                MessageBox.Show("Key Overrided Events Error:" + exception.Message);
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }
        /// <summary>
        /// Closes the form when the cancel button is pressed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cancelButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// Basically calls the apply button event handler on the general options panel,
        /// and closes the form in the way.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void okButton_Click(object sender, EventArgs e)
        {
            // OK always applies and then closes, even when the save failed and a message was
            // shown.
            this.generalOptionsApplyButton(sender, e);
            this.Close();
        }
        /// <summary>
        /// Loads the Authentication Datamodels from the logged and Unlogged Twitter and BitLy users.
        /// Sets the Currently logged in user on both panels by getting it from the global configuration.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PreferencesForm_Load(object sender, EventArgs e)
        {
            // The lists are bound first, so the restored users below are set on panels that are
            // already filled.
            this.authenticationPanel1.LoadAuthenticationDataModel(MainController.Instance.AuthenticatedUsers);
            this.bitLyPreferencesPanel1.LoadAuthenticationDataModel(MainController.Instance.BitLyAuthenticatedUsers);

            Configuration configuration = MainController.Instance.GlobalConfiguration;

            // These assignments replace the defaults set in the designer with the stored values.
            this.generalOptionsPanel1.DisplaySuccessStatus = configuration.DisplayTweetStatus;
            this.generalOptionsPanel1.EnabledPresentweets = configuration.Enabled;
            this.generalOptionsPanel1.EndString = configuration.EndString;
            this.generalOptionsPanel1.BitLyURLShortenerEnabled = configuration.BitLyURLShortenerEnabled;
            this.generalOptionsPanel1.Language = configuration.UICulture;

            // Each user is restored only when one is stored. The authentication panel's
            // SetCurrentlyLoggedInUser also switches to its logged-in view and requests that
            // user's avatar.
            if (configuration.LastLoggedInUser != null)
            {
                this.authenticationPanel1.SetCurrentlyLoggedInUser(configuration.LastLoggedInUser);
            }
            if (configuration.LastBitLyLoggedInUser != null)
            {
                this.bitLyPreferencesPanel1.SetCurrentlyLoggedInUser(configuration.LastBitLyLoggedInUser);
            }
            //request the avatar for the currently logged in user.
            if (MainController.Instance.CurrentlyLoggedInUser != null)
            {
                // A second avatar request, this one based on the controller's current user rather
                // than on the stored configuration.
                MainController.Instance.RequestAvatar(MainController.Instance.CurrentlyLoggedInUser);
            }
        }
    }
}
