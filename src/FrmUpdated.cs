using System.Windows.Forms;

namespace EscProgrammer
{
    /// <summary>
    /// Tells the user that the controller took the new settings. DataHandle.FindESCConfig shows
    /// it for three seconds after a write.
    /// </summary>
    class FrmUpdated : Form
    {
        private Label lblUpdated;

        internal FrmUpdated()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.lblUpdated = new Label();
            this.SuspendLayout();
            // 
            // lblUpdated
            // 
            this.lblUpdated.Dock = DockStyle.Fill;
            this.lblUpdated.Name = "lblUpdated";
            this.lblUpdated.Text = "The speed controller has been updated.";
            this.lblUpdated.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // FrmUpdated
            // 
            this.ClientSize = new System.Drawing.Size(300, 80);
            this.Controls.Add(this.lblUpdated);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "FrmUpdated";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Updated";
            this.ResumeLayout(false);
        }
    }
}
