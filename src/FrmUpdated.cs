/*
 * A fixed, centered 300 by 80 dialog whose only control is a label that fills it.
 */
using System.Windows.Forms;

namespace EscProgrammer
{
    /// <summary>
    /// Tells the user that the controller took the new settings. DataHandle.FindESCConfig shows
    /// it for three seconds after a write.
    /// </summary>
    class FrmUpdated : Form
    {
        private Label lblMessage;

        internal FrmUpdated() : this("Updated", "The speed controller has been updated.")
        {
        }

        /// <summary>
        /// InitializeComponent must run first, because it creates lblMessage, which the next lines
        /// write to.
        /// </summary>
        protected FrmUpdated(string title, string message)
        {
            InitializeComponent();
            this.Text = title;
            this.lblMessage.Text = message;
        }

        private void InitializeComponent()
        {
            this.lblMessage = new Label();
            this.SuspendLayout();
            // 
            // lblMessage
            // 
            this.lblMessage.Dock = DockStyle.Fill;
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // FrmUpdated
            // 
            this.ClientSize = new System.Drawing.Size(300, 80);
            this.Controls.Add(this.lblMessage);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "FrmUpdated";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
        }
    }
}
