using System.Windows.Forms;

namespace CommonUtilities.UI
{
    /// <summary>
    /// A Form whose activation on show can be switched off, so popups don't take the focus.
    /// </summary>
    public class AdvancedForm : Form
    {
        private bool showWithoutActivation;

        public void SetShowWithoutActivation(bool value)
        {
            this.showWithoutActivation = value;
        }

        protected override bool ShowWithoutActivation
        {
            get { return this.showWithoutActivation; }
        }
    }
}
