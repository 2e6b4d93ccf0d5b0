/*
 * Wires up the firmware upgrade controls on a panel. The browse button lets the user pick a DLL
 * file, stores its folder and full path, shows the path and enables the start button. The start
 * button checks that the chosen file exists and asks for confirmation. Both handlers catch any
 * exception, create a ClsErrorLog with the handler's name and show the message.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace EscProgrammer
{
    public class ClsFrmUpgrade
    {
        const string FILTER_STRING = "DLL Firmware Files (*.dll)|*.dll";
        private Panel thisPanel;
        private GroupBox thisGrpBox;
        internal string pathName;
        internal string fileName;
        public ClsFrmUpgrade()
        {
        }

        /// <summary>
        /// Controls are looked up by name. The panel must hold a GroupBox named groupBoxUpgrdFrm
        /// that contains upgrdFrmBrwsBtn and strtUpdBtn, or the cast or a null lookup throws here.
        /// The browse handler later also needs frmFileLocTxtBox.
        /// </summary>
        public ClsFrmUpgrade(Panel outp)
        {
            thisPanel = outp;
            thisGrpBox = (GroupBox)thisPanel.Controls["groupBoxUpgrdFrm"];
            thisGrpBox.Controls["upgrdFrmBrwsBtn"].Click += new System.EventHandler(this.upgradeBrwsBtn_click);
            thisGrpBox.Controls["strtUpdBtn"].Click += new System.EventHandler(this.update_click);
        }

        private void upgradeBrwsBtn_click(object sender, EventArgs e)
        {
            try
            {
                OpenFileDialog frmDialog = new();
                frmDialog.FilterIndex = 1;
                frmDialog.Filter = FILTER_STRING;
                DialogResult dlgResult = frmDialog.ShowDialog();
                if (dlgResult == DialogResult.OK)
                {
                    pathName = Path.GetDirectoryName(frmDialog.FileName).ToString();
                    fileName = frmDialog.FileName.ToString();
                    thisGrpBox.Controls["frmFileLocTxtBox"].Text = fileName;
                    thisGrpBox.Controls["strtUpdBtn"].Enabled = true;
                }
            }
            catch (Exception err)
            {
                ClsErrorLog errorLog = new("upgradeBrwsBtn_click", null, null);
                MessageBox.Show(err.Message);
            }
        }

        private void update_click(object sender, EventArgs e)
        {
            try
            {
                // fileName stays null until a file has been picked, and File.Exists returns false
                // for null. Pressing start before browsing therefore reports the not-found error
                // through the catch below.
                if (File.Exists(fileName) == true)
                {
                    DialogResult userResult = MessageBox.Show("Are you sure you want to update your speed controller?", "CONFIRM", MessageBoxButtons.YesNo);
                    if (userResult == DialogResult.Yes)
                    {
                    }
                }
                else 
                {
                    throw new FileNotFoundException("File not found");
                }
            }
            catch (Exception err)
            {
                ClsErrorLog errorLog = new("update_click", null, null);
                MessageBox.Show(err.Message);
            }
        }
    }
}
