/*
 * Account sign-in panel with two views. One is a list of saved accounts with log in, remove and
 * add-by-PIN controls; the other is a logged-in view with a name label, an avatar and log out.
 * Adding an account takes two steps. newUserButton asks the controller to start OAuth and keeps
 * the returned Manager in oauthManager. authenticateButton then passes that manager and the typed
 * PIN to ProcessPINAndFinishAuthentication. The account state lives in MainController, and the
 * list is rebound after each change.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CommonUtilities.OAuth;
using CommonUtilities.TwitterAPI;
using Presentweets.Exceptions;
using System.Net;

namespace Presentweets
{
    public partial class AuthenticationPanel : UserControl
    {
        public AuthenticationPanel()
        {
            InitializeComponent();
            // The hint text is cleared only on the first focus after entering the PIN view, so
            // text typed by the user survives later focus changes.
            this.pinTextBox.GotFocus += delegate(object sender, EventArgs args) {
                if (!this.enterPINTextRemoved)
                {
                    this.pinTextBox.Text = "";
                    this.enterPINTextRemoved = true;
                }
            };
            // The designer text is kept as a prefix and a screen name is appended at each login,
            // so repeated logins don't stack names.
            this.loggedInTextWithoutScreenName = this.loggedInLabel.Text;
            // The PIN box's designer text is saved as the hint and restored on each switch to the
            // PIN view.
            this.enterPINText = this.pinTextBox.Text;
            SetListNoPinPerspective();
        }

        /// <summary>
        /// Loads the authentication datamodel, putting all authenticated users on the
        /// listbox.
        /// </summary>
        /// <param name="data"></param>
        public void LoadAuthenticationDataModel(AuthenticatedUsers data)
        {
            // Rebinding DataSource refreshes the list after users are added or removed.
            this.userList.DataSource = data.GetUserList();
        }
        /// <summary>
        /// Sets the authentication panel avatar to the profile image
        /// corresponding to the given URL.
        /// </summary>
        /// <param name="avatarURL"></param>
        public void SetAvatar(String avatarURL)
        {
            // PictureBox.Load fetches the image synchronously, so the UI waits while it downloads.
            this.avatarPictureBox.Load(avatarURL);
        }
        /// <summary>
        /// Sets the authentication panel avatar to the profile (avatar) image
        /// corresponding to the given image.
        /// </summary>
        /// <param name="avatarImage"></param>
        public void SetAvatar(Image avatarImage)
        {
            this.avatarPictureBox.Image = avatarImage;
        }
        /// <summary>
        /// The Login button was pressed. Selects the currently logged in user
        /// on the Main Controller. Changes the panel contents to the logged in
        /// view (all unnecessary controls are not shown).
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void logInButton_Click(object sender, EventArgs e)
        {
            // Nothing happens when no account is selected.
            if (this.userList.SelectedItem != null)
            {
                SetLoggedInPerspective();
                // The controller's current user is set by screen name. The label is then filled
                // from the controller's CurrentlyLoggedInUser rather than from the list item.
                MainController.Instance.SetCurrentlyLoggedInUser(((AuthenticatedUser) this.userList.SelectedItem).OAuthData.ScreenName);
                SetCurrentlyLoggedInUser(MainController.Instance.CurrentlyLoggedInUser);

            }
        }
        /// <summary>
        /// The remove button was pressed. Asks the Main Controller to remove this
        /// user from the Authenticated Users list. Reloads the model. And saves the data
        /// in the authentication file.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void removeButton_Click(object sender, EventArgs e)
        {
            if (this.userList.SelectedItem != null)
            {
                // The user is removed by screen name, and the list is rebound before the write so
                // it shows the change either way.
                MainController.Instance.AuthenticatedUsers.RemoveUser(((AuthenticatedUser)this.userList.SelectedItem).OAuthData.ScreenName);
                LoadAuthenticationDataModel(MainController.Instance.AuthenticatedUsers);
                try
                {
                    // A failed write is reported, but the removal in memory is not undone.
                    MainController.Instance.WriteAuthenticationData();
                }
                catch (SaveTwitterAuthenticationDataException ex)
                {
                    MessageBox.Show(Properties.Resources.COULD_NOT_SAVE_TWITTER_AUTHENTICATION_FILE + ": " + ex.Message);
                }    
            }
        }
        /// <summary>
        /// The new user button was pressed. Starts the authentication process, returning
        /// a manager, that has the information on the current authentication process. The PIN
        /// field is then activated.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void newUserButton_Click(object sender, EventArgs e)
        {
            try
            {
                // If starting fails with WebException, the view stays as it was and oauthManager
                // keeps its earlier value.
                this.oauthManager = MainController.Instance.StartOAuthAuthentication();
                SetListPinPerspective();
            }
            catch (WebException)
            {
                MessageBox.Show(Properties.Resources.COULD_NOT_START_AUTHENTICATION_CHECK_CONNECTION);
            }
        }
        /// <summary>
        ///  Returns the panel to it's original state.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void backButton_Click(object sender, EventArgs e)
        {
            // Going back changes only the view; the manager from the started authentication is
            // kept.
            SetListNoPinPerspective();
        }
        /// <summary>
        ///  Tries to authenticate. Creates a new entry in the Authentication Datamodel (will overwrite
        ///  if the entry already exists), calls write, so this entry is saved in the users authentication
        ///  file.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void authenticateButton_Click(object sender, EventArgs e)
        {
            // A blank PIN is rejected before any call to the controller.
            if (this.pinTextBox.Text.Trim().Equals(""))
            {
                MessageBox.Show(Properties.Resources.NON_EMPTY_PIN);
            }
            else
            {
                try
                {
                    // The PIN is passed untrimmed. On any of the caught failures the panel stays
                    // in the PIN view with a message.
                    MainController.Instance.ProcessPINAndFinishAuthentication(oauthManager, this.pinTextBox.Text);
                    LoadAuthenticationDataModel(MainController.Instance.AuthenticatedUsers);
                    SetLoggedInPerspective();
                    SetCurrentlyLoggedInUser(MainController.Instance.CurrentlyLoggedInUser);

                }
                catch (SaveGlobalOptionsFileException ex)
                {
                    MessageBox.Show(Properties.Resources.COULD_NOT_SAVE_CONFIGURATION_FILE + ": " + ex.Message);
                }
                catch (SaveTwitterAuthenticationDataException ex)
                {
                    MessageBox.Show(Properties.Resources.COULD_NOT_SAVE_TWITTER_AUTHENTICATION_FILE + ": " + ex.Message);
                }
                catch (WebException ex)
                {
                    MessageBox.Show(Properties.Resources.COULD_NOT_AUTHENTICATE_USER + ": " + ex.Message);
                }
                catch (ArgumentException)
                {
                    // An ArgumentException from finishing authentication is reported as a PIN
                    // problem.
                    MessageBox.Show(Properties.Resources.COULD_NOT_AUTHENTICATE_USER_CHECK_PIN);
                }
            }
        }
        /// <summary>
        /// Sets the currently logged in user. Changes the perspective to the logged in one.
        /// </summary>
        /// <param name="screenName"></param>
        public void SetCurrentlyLoggedInUser(String screenName)
        {
            // The label reads as the saved prefix, a space, then the screen name.
            this.loggedInLabel.Text = this.loggedInTextWithoutScreenName + " " + screenName;
            SetLoggedInPerspective();
            // An avatar is requested every time a user is set, whether by login, by authentication
            // or by a restore from the settings window.
            MainController.Instance.RequestAvatar(screenName);
        }
        /// <summary>
        /// Sets the panel perspective where a user is logged in.
        /// </summary>
        private void SetLoggedInPerspective()
        {
            this.loginPanel.Visible = false;
            this.loggedInPanel.Visible = true;
        }
        /// <summary>
        /// Changes the login panel view to the one where no pins are present.
        /// </summary>
        private void SetListNoPinPerspective()
        {
            // This is the starting list view: the PIN box, back and authenticate buttons are
            // hidden, and the new-user button is shown.
            this.loggedInPanel.Visible = false;
            this.loginPanel.Visible = true;
            this.pinTextBox.Visible = false;
            this.backButton.Visible = false;
            this.authenticateButton.Visible = false;

            this.userList.Visible = true;
            this.removeButton.Visible = true;
            this.logInButton.Visible = true;

            this.newUserPanel.Visible = true;
            this.newUserButton.Visible = true;
        }
        /// <summary>
        /// Changes to the pin view.
        /// </summary>
        private void SetListPinPerspective()
        {
            // The PIN view is the list view with the new-user button swapped for the PIN box and
            // the back and authenticate buttons.
            this.loggedInPanel.Visible = false;
            this.loginPanel.Visible = true;
            this.pinTextBox.Visible = true;
            this.backButton.Visible = true;
            this.authenticateButton.Visible = true;

            this.userList.Visible = true;
            this.removeButton.Visible = true;
            this.logInButton.Visible = true;

            this.newUserPanel.Visible = true;
            this.newUserButton.Visible = false;

            // Resetting the flag and restoring the hint make the next focus on the PIN box clear
            // it again.
            this.enterPINTextRemoved = false;
            this.pinTextBox.Text = this.enterPINText;

        }
        /// <summary>
        /// The log out button was pressed. Sets CurrentlyLoggedInUser as null
        /// and sets the view to its original.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void logOutButton_Click(object sender, EventArgs e)
        {
            // The controller's current user is cleared. The label and avatar are hidden but not
            // reset, and they are refreshed at the next login.
            MainController.Instance.SetCurrentlyLoggedInUser(null);
            SetListNoPinPerspective();
        }

    }
}
