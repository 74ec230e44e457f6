namespace Presentweets
{
    partial class TweetInsertionForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TweetInsertionForm));
            this.closeButton = new System.Windows.Forms.Button();
            this.insertButton = new System.Windows.Forms.Button();
            this.charactersLeftLabel = new System.Windows.Forms.Label();

            this.tweetTextBox = new CommonUtilities.UI.AdvancedTextBox();

            this.SuspendLayout();

            // closeButton
            resources.ApplyResources(this.closeButton, "closeButton");
            this.closeButton.Name = "closeButton";
            this.closeButton.UseVisualStyleBackColor = true;
            this.closeButton.Click += new System.EventHandler(this.closeButton_Click);

            // insertButton
            resources.ApplyResources(this.insertButton, "insertButton");
            this.insertButton.Name = "insertButton";
            this.insertButton.UseVisualStyleBackColor = true;
            this.insertButton.Click += new System.EventHandler(this.insertButton_Click);

            // charactersLeftLabel
            resources.ApplyResources(this.charactersLeftLabel, "charactersLeftLabel");
            this.charactersLeftLabel.Name = "charactersLeftLabel";

            // tweetTextBox
            resources.ApplyResources(this.tweetTextBox, "tweetTextBox");
            this.tweetTextBox.Name = "tweetTextBox";

            // TweetInsertionForm
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;

            this.Controls.Add(this.tweetTextBox);
            this.Controls.Add(this.charactersLeftLabel);
            this.Controls.Add(this.insertButton);
            this.Controls.Add(this.closeButton);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TweetInsertionForm";
            this.ShowIcon = false;

            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.Button closeButton;
        private System.Windows.Forms.Button insertButton;
        private System.Windows.Forms.Label charactersLeftLabel;
        private CommonUtilities.UI.AdvancedTextBox tweetTextBox;
    }
}
