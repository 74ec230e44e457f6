/*
 * A user control that manages the bit.ly accounts held in
 * MainController.Instance.BitLyAuthenticatedUsers and the account currently in use. It switches
 * between two views: a list view for choosing, adding and removing accounts, and a logged-in view
 * with a logout button. Adding or removing an account changes the shared collection, rebinds the
 * list and then saves through MainController. A failed save only shows a message, and the change
 * stays in memory. The owner fills the list by calling LoadAuthenticationDataModel and shows an
 * existing login with SetCurrentlyLoggedInUser.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Presentweets.Exceptions;

namespace Presentweets
{
    public class BitLyPreferencesPanel : UserControl
    {
        private IContainer components = null;

        public BitLyPreferencesPanel()
        {
            this.InitializeComponent();
            this.SetListPerspective();
        }

        private string UserName
        {
            get { return this.userNameTextBox.Text; }
            set { this.userNameTextBox.Text = value; }
        }

        private string APIKey
        {
            get { return this.APIKeyTextBox.Text; }
            set { this.APIKeyTextBox.Text = value; }
        }

        /// <summary>
        /// Rebinding DataSource to a fresh result of GetUserList is how this panel refreshes after
        /// each change. No DisplayMember is set, so each entry is shown through its ToString.
        /// </summary>
        public void LoadAuthenticationDataModel(BitLyAuthenticatedUsers users)
        {
            this.userList.DataSource = users.GetUserList();
        }

        private void addNewUserButton_Click(object sender, EventArgs e)
        {
            // A name or key made only of spaces counts as empty. The check trims only for this
            // test; the untrimmed text is what gets stored.
            if (this.UserName.Trim().Equals("") || this.APIKey.Trim().Equals(""))
            {
                MessageBox.Show(Properties.Resources.MUST_ENTER_VALID_NAME_API_KEY);
                return;
            }

            // The lookup uses the raw text from the name box, so the match depends on how GetUser
            // compares names.
            if (MainController.Instance.BitLyAuthenticatedUsers.GetUser(this.UserName) != null)
            {
                MessageBox.Show(Properties.Resources.ALREADY_USER_WITH_THE_SAME_NAME_REMOVE_FIRST);
                return;
            }

            // The list is rebound before the save, so the new entry appears even when
            // WriteBitLyAuthenticationData throws.
            MainController.Instance.BitLyAuthenticatedUsers.AddUser(new BitLyAuthenticatedUser(this.UserName, this.APIKey));
            this.LoadAuthenticationDataModel(MainController.Instance.BitLyAuthenticatedUsers);
            try
            {
                MainController.Instance.WriteBitLyAuthenticationData();
            }
            catch (SaveBitLyAuthenticationDataException ex)
            {
                MessageBox.Show(Properties.Resources.COULD_NOT_SAVE_BIT_LY_AUTHENTICATION_FILE + ": " + ex.Message);
            }
            // This runs after the catch, so the fields are cleared whether or not the save
            // succeeded.
            this.ClearUserFields();
        }

        public void SetCurrentlyLoggedInUser(string userName)
        {
            this.loggedInLabel.Text = Properties.Resources.CURRENTLY_LOGGED_IN_AS + " " + userName;
            this.SetLoggedInPerspective();
        }

        private void ClearUserFields()
        {
            this.APIKeyTextBox.Text = "";
            this.userNameTextBox.Text = "";
        }

        /// <summary>
        /// Passing null tells the controller that no bit.ly account is active, and the panel
        /// returns to the list view.
        /// </summary>
        private void logOutButton_Click(object sender, EventArgs e)
        {
            MainController.Instance.SetCurrentlyBitLyLoggedInUser(null);
            this.SetListPerspective();
        }

        private void SetLoggedInPerspective()
        {
            this.loggedInPanel.Visible = true;
            this.userList.Visible = false;
            this.newUserGroupBox.Visible = false;
            this.loginButton.Visible = false;
            this.removeButton.Visible = false;
            this.loggedInLabel.Visible = true;
        }

        private void SetListPerspective()
        {
            this.loggedInPanel.Visible = false;
            this.userList.Visible = true;
            this.newUserGroupBox.Visible = true;
            this.loginButton.Visible = true;
            this.removeButton.Visible = true;
            this.loggedInLabel.Visible = false;
        }

        /// <summary>
        /// With no selection, nothing happens. The label is built from the controller's
        /// CurrentlyBitLyLoggedInUser read back after it was set, not from the selected item
        /// directly.
        /// </summary>
        private void loginButton_Click(object sender, EventArgs e)
        {
            if (this.userList.SelectedItem == null)
            {
                return;
            }

            this.SetLoggedInPerspective();
            BitLyAuthenticatedUser selectedUser = (BitLyAuthenticatedUser) this.userList.SelectedItem;
            MainController.Instance.BitLyAuthenticatedUsers.AddUser(selectedUser);
            MainController.Instance.SetCurrentlyBitLyLoggedInUser(selectedUser.UserName);
            this.SetCurrentlyLoggedInUser(MainController.Instance.CurrentlyBitLyLoggedInUser);
        }

        private void removeButton_Click(object sender, EventArgs e)
        {
            if (this.userList.SelectedItem == null)
            {
                return;
            }

            // The account is removed by the UserName of the selected entry, and then the list is
            // rebound and saved, as in the add handler.
            MainController.Instance.BitLyAuthenticatedUsers.RemoveUser(((BitLyAuthenticatedUser) this.userList.SelectedItem).UserName);
            this.LoadAuthenticationDataModel(MainController.Instance.BitLyAuthenticatedUsers);
            try
            {
                MainController.Instance.WriteBitLyAuthenticationData();
            }
            catch (SaveBitLyAuthenticationDataException ex)
            {
                MessageBox.Show(Properties.Resources.COULD_NOT_SAVE_BIT_LY_AUTHENTICATION_FILE + ": " + ex.Message);
            }
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BitLyPreferencesPanel));
            this.userNameTextBox = new System.Windows.Forms.TextBox();
            this.APIKeyTextBox = new System.Windows.Forms.TextBox();
            this.userNameLabel = new System.Windows.Forms.Label();
            this.APIKeyLabel = new System.Windows.Forms.Label();
            this.addNewUserButton = new System.Windows.Forms.Button();
            this.newUserGroupBox = new System.Windows.Forms.GroupBox();
            this.userList = new System.Windows.Forms.ListBox();
            this.loggedInPanel = new System.Windows.Forms.Panel();
            this.logOutButton = new System.Windows.Forms.Button();
            this.loginButton = new System.Windows.Forms.Button();
            this.loggedInLabel = new System.Windows.Forms.Label();
            this.removeButton = new System.Windows.Forms.Button();
            this.newUserGroupBox.SuspendLayout();
            this.loggedInPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // userNameTextBox
            // 
            resources.ApplyResources(this.userNameTextBox, "userNameTextBox");
            this.userNameTextBox.Name = "userNameTextBox";
            // 
            // APIKeyTextBox
            // 
            resources.ApplyResources(this.APIKeyTextBox, "APIKeyTextBox");
            this.APIKeyTextBox.Name = "APIKeyTextBox";
            // 
            // userNameLabel
            // 
            resources.ApplyResources(this.userNameLabel, "userNameLabel");
            this.userNameLabel.Name = "userNameLabel";
            // 
            // APIKeyLabel
            // 
            resources.ApplyResources(this.APIKeyLabel, "APIKeyLabel");
            this.APIKeyLabel.Name = "APIKeyLabel";
            // 
            // addNewUserButton
            // 
            resources.ApplyResources(this.addNewUserButton, "addNewUserButton");
            this.addNewUserButton.Name = "addNewUserButton";
            this.addNewUserButton.UseVisualStyleBackColor = true;
            this.addNewUserButton.Click += new System.EventHandler(this.addNewUserButton_Click);
            // 
            // newUserGroupBox
            // 
            resources.ApplyResources(this.newUserGroupBox, "newUserGroupBox");
            this.newUserGroupBox.Controls.Add(this.addNewUserButton);
            this.newUserGroupBox.Controls.Add(this.APIKeyLabel);
            this.newUserGroupBox.Controls.Add(this.userNameLabel);
            this.newUserGroupBox.Controls.Add(this.APIKeyTextBox);
            this.newUserGroupBox.Controls.Add(this.userNameTextBox);
            this.newUserGroupBox.Name = "newUserGroupBox";
            this.newUserGroupBox.TabStop = false;
            // 
            // userList
            // 
            resources.ApplyResources(this.userList, "userList");
            this.userList.FormattingEnabled = true;
            this.userList.Name = "userList";
            // 
            // loggedInPanel
            // 
            resources.ApplyResources(this.loggedInPanel, "loggedInPanel");
            this.loggedInPanel.Controls.Add(this.logOutButton);
            this.loggedInPanel.Name = "loggedInPanel";
            // 
            // logOutButton
            // 
            resources.ApplyResources(this.logOutButton, "logOutButton");
            this.logOutButton.Name = "logOutButton";
            this.logOutButton.UseVisualStyleBackColor = true;
            this.logOutButton.Click += new System.EventHandler(this.logOutButton_Click);
            // 
            // loginButton
            // 
            resources.ApplyResources(this.loginButton, "loginButton");
            this.loginButton.Name = "loginButton";
            this.loginButton.UseVisualStyleBackColor = true;
            this.loginButton.Click += new System.EventHandler(this.loginButton_Click);
            // 
            // loggedInLabel
            // 
            resources.ApplyResources(this.loggedInLabel, "loggedInLabel");
            this.loggedInLabel.Name = "loggedInLabel";
            // 
            // removeButton
            // 
            resources.ApplyResources(this.removeButton, "removeButton");
            this.removeButton.Name = "removeButton";
            this.removeButton.UseVisualStyleBackColor = true;
            this.removeButton.Click += new System.EventHandler(this.removeButton_Click);
            // 
            // BitLyPreferencesPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.loginButton);
            this.Controls.Add(this.removeButton);
            this.Controls.Add(this.userList);
            this.Controls.Add(this.newUserGroupBox);
            this.Controls.Add(this.loggedInLabel);
            this.Controls.Add(this.loggedInPanel);
            this.Name = "BitLyPreferencesPanel";
            this.newUserGroupBox.ResumeLayout(false);
            this.newUserGroupBox.PerformLayout();
            this.loggedInPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// These are created in InitializeComponent. The two perspective methods show or hide them
        /// as a group.
        /// </summary>
        private TextBox userNameTextBox;
        private TextBox APIKeyTextBox;
        private Label userNameLabel;
        private Label APIKeyLabel;
        private Button addNewUserButton;
        private GroupBox newUserGroupBox;
        private ListBox userList;
        private Panel loggedInPanel;
        private Button logOutButton;
        private Label loggedInLabel;
        private Button loginButton;
        private Button removeButton;

        #region Clean up

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

    }
}
