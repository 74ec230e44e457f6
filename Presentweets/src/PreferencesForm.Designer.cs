namespace Presentweets
{
    partial class PreferencesForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreferencesForm));
            this.PreferencesTab = new System.Windows.Forms.TabControl();
            this.authenticationTabPage = new System.Windows.Forms.TabPage();
            this.authenticationPanel1 = new Presentweets.AuthenticationPanel();
            this.generalOptionsTabPage = new System.Windows.Forms.TabPage();
            this.generalOptionsPanel1 = new Presentweets.GeneralOptionsPanel();
            this.URLShortenerTabPage = new System.Windows.Forms.TabPage();
            this.bitLyPreferencesPanel1 = new Presentweets.BitLyPreferencesPanel();
            this.cancelButton = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.PreferencesTab.SuspendLayout();
            this.authenticationTabPage.SuspendLayout();
            this.generalOptionsTabPage.SuspendLayout();
            this.URLShortenerTabPage.SuspendLayout();
            this.SuspendLayout();
            // 
            // PreferencesTab
            // 
            resources.ApplyResources(this.PreferencesTab, "PreferencesTab");
            this.PreferencesTab.Controls.Add(this.authenticationTabPage);
            this.PreferencesTab.Controls.Add(this.generalOptionsTabPage);
            this.PreferencesTab.Controls.Add(this.URLShortenerTabPage);
            this.PreferencesTab.Name = "PreferencesTab";
            this.PreferencesTab.SelectedIndex = 0;
            // 
            // authenticationTabPage
            // 
            resources.ApplyResources(this.authenticationTabPage, "authenticationTabPage");
            this.authenticationTabPage.Controls.Add(this.authenticationPanel1);
            this.authenticationTabPage.Name = "authenticationTabPage";
            this.authenticationTabPage.UseVisualStyleBackColor = true;
            // 
            // authenticationPanel1
            // 
            resources.ApplyResources(this.authenticationPanel1, "authenticationPanel1");
            this.authenticationPanel1.Name = "authenticationPanel1";
            // 
            // generalOptionsTabPage
            // 
            resources.ApplyResources(this.generalOptionsTabPage, "generalOptionsTabPage");
            this.generalOptionsTabPage.Controls.Add(this.generalOptionsPanel1);
            this.generalOptionsTabPage.Name = "generalOptionsTabPage";
            this.generalOptionsTabPage.UseVisualStyleBackColor = true;
            // 
            // generalOptionsPanel1
            // 
            resources.ApplyResources(this.generalOptionsPanel1, "generalOptionsPanel1");
            this.generalOptionsPanel1.BitLyURLShortenerEnabled = false;
            this.generalOptionsPanel1.DisplaySuccessStatus = false;
            this.generalOptionsPanel1.EnabledPresentweets = false;
            this.generalOptionsPanel1.EndString = "";
            this.generalOptionsPanel1.Language = "en";
            this.generalOptionsPanel1.Name = "generalOptionsPanel1";
            // 
            // URLShortenerTabPage
            // 
            resources.ApplyResources(this.URLShortenerTabPage, "URLShortenerTabPage");
            this.URLShortenerTabPage.Controls.Add(this.bitLyPreferencesPanel1);
            this.URLShortenerTabPage.Name = "URLShortenerTabPage";
            this.URLShortenerTabPage.UseVisualStyleBackColor = true;
            // 
            // bitLyPreferencesPanel1
            // 
            resources.ApplyResources(this.bitLyPreferencesPanel1, "bitLyPreferencesPanel1");
            this.bitLyPreferencesPanel1.Name = "bitLyPreferencesPanel1";
            // 
            // cancelButton
            // 
            resources.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // okButton
            // 
            resources.ApplyResources(this.okButton, "okButton");
            this.okButton.Name = "okButton";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // PreferencesForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.PreferencesTab);
            this.Name = "PreferencesForm";
            this.ShowIcon = false;
            this.Load += new System.EventHandler(this.PreferencesForm_Load);
            this.PreferencesTab.ResumeLayout(false);
            this.authenticationTabPage.ResumeLayout(false);
            this.generalOptionsTabPage.ResumeLayout(false);
            this.URLShortenerTabPage.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TabControl PreferencesTab;
        private System.Windows.Forms.TabPage generalOptionsTabPage;
        private System.Windows.Forms.TabPage authenticationTabPage;
        private AuthenticationPanel authenticationPanel1;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.TabPage URLShortenerTabPage;
        private GeneralOptionsPanel generalOptionsPanel1;
        private BitLyPreferencesPanel bitLyPreferencesPanel1;
    }
}
