/*
 * A user control that shows the general options as properties wrapping its check boxes, text box
 * and language list. The caller copies values between a Configuration and this panel. Clicks on
 * the apply button are handled by code outside the control, attached through
 * AddApplyButtonHandler. The end text is passed through raw, and any trimming happens where the
 * caller assigns it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Presentweets
{
    public class GeneralOptionsPanel : UserControl
    {
        private IContainer components = null;

        public GeneralOptionsPanel()
        {
            this.InitializeComponent();
            // Binding to the shared language list replaces the designer-added items, so each combo
            // box entry is a Language object. The Language property relies on this cast.
            this.languagesComboBox.DataSource = SupportedLanguages.SupportedLanguagesList;
        }

        public bool EnabledPresentweets
        {
            get { return this.enabledPresentweetsCheckBox.Checked; }
            set { this.enabledPresentweetsCheckBox.Checked = value; }
            
        }

        public bool DisplaySuccessStatus
        {
            get { return this.displayStatusCheckBox.Checked; }
            set { this.displayStatusCheckBox.Checked = value; }
        }

        public string EndString
        {
            get { return this.endStringTextBox.Text; }
            set { this.endStringTextBox.Text = value; }
        }

        public bool BitLyURLShortenerEnabled
        {
            get { return this.enableURLShortenerCheckBox.Checked; }
            set { this.enableURLShortenerCheckBox.Checked = value; }
        }

        /// <summary>
        /// The getter returns the culture code of the chosen entry. The setter selects the first
        /// entry whose code equals the value exactly; for example, "es" selects the Spanish entry
        /// and "fr" throws ArgumentException.
        /// </summary>
        public string Language
        {
            get { return ((Language) this.languagesComboBox.SelectedItem).CultureName; }
            set
            {
                foreach (var item in this.languagesComboBox.Items)
                {
                    if (((Language) item).CultureName.Equals(value))
                    {
                        this.languagesComboBox.SelectedItem = item;
                        return;
                    }
                }
                throw new ArgumentException("Language not supported: " + value.ToString());
            }
        }

        /// <summary>
        /// Handlers accumulate: each call adds another one to the button's Click event.
        /// </summary>
        public void AddApplyButtonHandler(EventHandler handler)
        {
            this.applyButton.Click += handler;
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GeneralOptionsPanel));
            this.applyButton = new System.Windows.Forms.Button();
            this.displayStatusCheckBox = new System.Windows.Forms.CheckBox();
            this.endStringTextBox = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.enabledPresentweetsCheckBox = new System.Windows.Forms.CheckBox();
            this.enableURLShortenerCheckBox = new System.Windows.Forms.CheckBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.languagesComboBox = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // applyButton
            // 
            resources.ApplyResources(this.applyButton, "applyButton");
            this.applyButton.Name = "applyButton";
            this.applyButton.UseVisualStyleBackColor = true;
            // 
            // displayStatusCheckBox
            // 
            resources.ApplyResources(this.displayStatusCheckBox, "displayStatusCheckBox");
            this.displayStatusCheckBox.Name = "displayStatusCheckBox";
            this.displayStatusCheckBox.UseVisualStyleBackColor = true;
            // 
            // endStringTextBox
            // 
            resources.ApplyResources(this.endStringTextBox, "endStringTextBox");
            this.endStringTextBox.Name = "endStringTextBox";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // enabledPresentweetsCheckBox
            // 
            resources.ApplyResources(this.enabledPresentweetsCheckBox, "enabledPresentweetsCheckBox");
            this.enabledPresentweetsCheckBox.Name = "enabledPresentweetsCheckBox";
            this.enabledPresentweetsCheckBox.UseVisualStyleBackColor = true;
            // 
            // enableURLShortenerCheckBox
            // 
            resources.ApplyResources(this.enableURLShortenerCheckBox, "enableURLShortenerCheckBox");
            this.enableURLShortenerCheckBox.Name = "enableURLShortenerCheckBox";
            this.enableURLShortenerCheckBox.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.applyButton, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.enabledPresentweetsCheckBox, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.displayStatusCheckBox, 0, 2);
            this.tableLayoutPanel2.Controls.Add(this.panel2, 0, 4);
            this.tableLayoutPanel2.Controls.Add(this.enableURLShortenerCheckBox, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.panel1, 0, 3);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // panel2
            // 
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Controls.Add(this.languagesComboBox);
            this.panel2.Controls.Add(this.label2);
            this.panel2.Name = "panel2";
            // 
            // languagesComboBox
            // 
            resources.ApplyResources(this.languagesComboBox, "languagesComboBox");
            this.languagesComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.languagesComboBox.FormattingEnabled = true;
            this.languagesComboBox.Items.AddRange(new object[] {
            resources.GetString("languagesComboBox.Items"),
            resources.GetString("languagesComboBox.Items1")});
            this.languagesComboBox.Name = "languagesComboBox";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.endStringTextBox);
            this.panel1.Name = "panel1";
            // 
            // GeneralOptionsPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "GeneralOptionsPanel";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        private Button applyButton;
        private CheckBox displayStatusCheckBox;
        private TextBox endStringTextBox;
        private Label label1;
        private CheckBox enabledPresentweetsCheckBox;
        private CheckBox enableURLShortenerCheckBox;
        private TableLayoutPanel tableLayoutPanel1;
        private TableLayoutPanel tableLayoutPanel2;
        private Panel panel1;
        private Panel panel2;
        private ComboBox languagesComboBox;
        private Label label2;
        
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
