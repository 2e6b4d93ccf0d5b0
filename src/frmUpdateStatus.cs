using System.Windows.Forms;

namespace EscProgrammer
{
    /// <summary>
    /// Tells the user that settings are being written. FrmSerialToUSB.UpdateConfiguration shows
    /// it during the write and closes it when the update ends or times out.
    /// </summary>
    class frmUpdateStatus : Form
    {
        private Label lblUpdateStatus;

        internal frmUpdateStatus()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.lblUpdateStatus = new Label();
            this.SuspendLayout();
            // 
            // lblUpdateStatus
            // 
            this.lblUpdateStatus.Dock = DockStyle.Fill;
            this.lblUpdateStatus.Name = "lblUpdateStatus";
            this.lblUpdateStatus.Text = "Updating the speed controller, please wait...";
            this.lblUpdateStatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // frmUpdateStatus
            // 
            this.ClientSize = new System.Drawing.Size(300, 80);
            this.Controls.Add(this.lblUpdateStatus);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "frmUpdateStatus";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Updating";
            this.ResumeLayout(false);
        }
    }
}
