namespace Presentweets
{
    partial class AuthenticationPanel
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AuthenticationPanel));
            this.userList = new System.Windows.Forms.ListBox();
            this.logInButton = new System.Windows.Forms.Button();
            this.removeButton = new System.Windows.Forms.Button();
            this.newUserPanel = new System.Windows.Forms.GroupBox();
            this.backButton = new System.Windows.Forms.Button();
            this.authenticateButton = new System.Windows.Forms.Button();
            this.newUserButton = new System.Windows.Forms.Button();
            this.pinTextBox = new System.Windows.Forms.TextBox();
            this.loggedInPanel = new System.Windows.Forms.Panel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.loggedInLabel = new System.Windows.Forms.Label();
            this.avatarPictureBox = new System.Windows.Forms.PictureBox();
            this.logOutButton = new System.Windows.Forms.Button();
            this.loginPanel = new System.Windows.Forms.Panel();
            this.newUserPanel.SuspendLayout();
            this.loggedInPanel.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.avatarPictureBox)).BeginInit();
            this.loginPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // userList
            // 
            resources.ApplyResources(this.userList, "userList");
            this.userList.FormattingEnabled = true;
            this.userList.Name = "userList";
            // 
            // logInButton
            // 
            resources.ApplyResources(this.logInButton, "logInButton");
            this.logInButton.Name = "logInButton";
            this.logInButton.UseVisualStyleBackColor = true;
            this.logInButton.Click += new System.EventHandler(this.logInButton_Click);
            // 
            // removeButton
            // 
            resources.ApplyResources(this.removeButton, "removeButton");
            this.removeButton.Name = "removeButton";
            this.removeButton.UseVisualStyleBackColor = true;
            this.removeButton.Click += new System.EventHandler(this.removeButton_Click);
            // 
            // newUserPanel
            // 
            resources.ApplyResources(this.newUserPanel, "newUserPanel");
            this.newUserPanel.Controls.Add(this.backButton);
            this.newUserPanel.Controls.Add(this.authenticateButton);
            this.newUserPanel.Controls.Add(this.newUserButton);
            this.newUserPanel.Controls.Add(this.pinTextBox);
            this.newUserPanel.Name = "newUserPanel";
            this.newUserPanel.TabStop = false;
            // 
            // backButton
            // 
            resources.ApplyResources(this.backButton, "backButton");
            this.backButton.Name = "backButton";
            this.backButton.UseVisualStyleBackColor = true;
            this.backButton.Click += new System.EventHandler(this.backButton_Click);
            // 
            // authenticateButton
            // 
            resources.ApplyResources(this.authenticateButton, "authenticateButton");
            this.authenticateButton.Name = "authenticateButton";
            this.authenticateButton.UseVisualStyleBackColor = true;
            this.authenticateButton.Click += new System.EventHandler(this.authenticateButton_Click);
            // 
            // newUserButton
            // 
            resources.ApplyResources(this.newUserButton, "newUserButton");
            this.newUserButton.Name = "newUserButton";
            this.newUserButton.UseVisualStyleBackColor = true;
            this.newUserButton.Click += new System.EventHandler(this.newUserButton_Click);
            // 
            // pinTextBox
            // 
            resources.ApplyResources(this.pinTextBox, "pinTextBox");
            this.pinTextBox.Name = "pinTextBox";
            // 
            // loggedInPanel
            // 
            resources.ApplyResources(this.loggedInPanel, "loggedInPanel");
            this.loggedInPanel.Controls.Add(this.tableLayoutPanel1);
            this.loggedInPanel.Name = "loggedInPanel";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.loggedInLabel, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.avatarPictureBox, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.logOutButton, 0, 2);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // loggedInLabel
            // 
            resources.ApplyResources(this.loggedInLabel, "loggedInLabel");
            this.loggedInLabel.Name = "loggedInLabel";
            // 
            // avatarPictureBox
            // 
            resources.ApplyResources(this.avatarPictureBox, "avatarPictureBox");
            this.avatarPictureBox.Name = "avatarPictureBox";
            this.avatarPictureBox.TabStop = false;
            // 
            // logOutButton
            // 
            resources.ApplyResources(this.logOutButton, "logOutButton");
            this.logOutButton.Name = "logOutButton";
            this.logOutButton.UseVisualStyleBackColor = true;
            this.logOutButton.Click += new System.EventHandler(this.logOutButton_Click);
            // 
            // loginPanel
            // 
            resources.ApplyResources(this.loginPanel, "loginPanel");
            this.loginPanel.Controls.Add(this.newUserPanel);
            this.loginPanel.Controls.Add(this.userList);
            this.loginPanel.Controls.Add(this.logInButton);
            this.loginPanel.Controls.Add(this.removeButton);
            this.loginPanel.Name = "loginPanel";
            // 
            // AuthenticationPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.loginPanel);
            this.Controls.Add(this.loggedInPanel);
            this.Name = "AuthenticationPanel";
            this.newUserPanel.ResumeLayout(false);
            this.newUserPanel.PerformLayout();
            this.loggedInPanel.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.avatarPictureBox)).EndInit();
            this.loginPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ListBox userList;
        private System.Windows.Forms.Button logInButton;
        private System.Windows.Forms.Button removeButton;
        private System.Windows.Forms.GroupBox newUserPanel;
        private System.Windows.Forms.Button newUserButton;
        private System.Windows.Forms.TextBox pinTextBox;
        private System.Windows.Forms.Button backButton;
        private System.Windows.Forms.Button authenticateButton;
        private System.Windows.Forms.Panel loggedInPanel;
        private System.Windows.Forms.Button logOutButton;
        private System.Windows.Forms.Panel loginPanel;
        private System.Windows.Forms.PictureBox avatarPictureBox;
        private System.Windows.Forms.Label loggedInLabel;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.String loggedInTextWithoutScreenName;
        private System.String enterPINText;
        private bool enterPINTextRemoved;
        private CommonUtilities.OAuth.Manager oauthManager;
    }
}
