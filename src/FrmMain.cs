/*
 * Builds the program's parts once in the constructor and joins them through the shared
 * DataHandle's DataConfig. The settings page's combo boxes and radio buttons write into
 * DataConfig.Profile and the ClsChartUpdate chart, and the chart's events write values back into
 * the boxes through ShowValue. A 100 ms timer polls the serial link form; when the link turns
 * CONNECTED, it decodes packet DataByte1 and calls RefreshPage to rewrite the page. The refreshing
 * flag keeps the change handlers from acting while RefreshPage writes the controls. Profiles are
 * loaded through DataHandle.InitData and saved with an XMLhandle, and glossary help follows the
 * mouse and the selected tab.
 */
using System;
using System.Globalization;
using System.Windows.Forms;

namespace EscProgrammer
{
    /// <summary>
    /// The main window. It creates the program's parts once and joins them: the settings page with
    /// its chart, the controller link, profiles, the upgrade page and the help.
    /// </summary>
    class FrmMain : Form
    {
        /// <summary>
        /// Looked up next to the executable, through Application.StartupPath in the constructor.
        /// </summary>
        private const string GLOSSARY_FILE = "XMLGlossary.xml";
        private const string GLOSSARY_SCHEMA = "XMLSchemaGlossary.xsd";
        private const string PROFILE_SCHEMA = "XMLSchemaProfiles.xsd";
        /// <summary>
        /// Shared by the open and save dialogs, so both offer the same file types.
        /// </summary>
        private const string PROFILE_FILTER = "Profile Files (*.xml)|*.xml|All files (*.*)|*.*";

        internal DataHandle dh;
        internal ClsFTDI ftdi;
        internal FrmSerialToUSB serialToUSB;
        internal ClsChartUpdate chartUpdate;
        internal ClsFrmUpgrade frmUpgrade;
        internal XMLhandle glossary;

        /// <summary>
        /// Set while the page is written from the data, so the controls' change handlers leave
        /// the profile and the chart alone.
        /// </summary>
        private bool refreshing;
        /// <summary>
        /// Starts equal to the link's idle state, so the first tick that still sees NOT_CONNECTED
        /// changes nothing and the status label keeps its designer text.
        /// </summary>
        private FrmSerialToUSB.CONNECT_STATUS lastStatus = FrmSerialToUSB.CONNECT_STATUS.NOT_CONNECTED;

        internal FrmMain()
        {
            InitializeComponent();

            // DataHandle comes first because the serial form and the chart both take it.
            dh = new DataHandle();
            ftdi = new ClsFTDI();
            serialToUSB = new FrmSerialToUSB("", dh, ftdi);
            // Closing the Serial To USB window only hides it; the link goes on.
            serialToUSB.FormClosing += (sender, e) =>
            {
                if (e.CloseReason == CloseReason.UserClosing)
                {
                    e.Cancel = true;
                    serialToUSB.Hide();
                }
            };
            // The chart's events are subscribed before RefreshPage below, so values the chart
            // raises during the first refresh already reach the boxes.
            chartUpdate = new ClsChartUpdate(pnlChart, dh, pnlSettings);
            chartUpdate.OnGraphChange += new ClsChartUpdate.GraphEventHandler(chart_OnGraphChange);
            chartUpdate.OnGraphUpdate += new ClsChartUpdate.UpdateEventHandler(chart_OnGraphUpdate);
            chartUpdate.OnDBGraphUpdate += new ClsChartUpdate.UpdateEventDBHandler(chart_OnDBGraphUpdate);
            frmUpgrade = new ClsFrmUpgrade(tabUpgrade);
            glossary = new XMLhandle(Application.StartupPath + "\\" + GLOSSARY_FILE, GLOSSARY_SCHEMA);

            RefreshPage();
            // Changing the selected tab loads help, but the starting tab never raises that event,
            // so its help is loaded here once.
            glossary.AdvGetGlossaryInfo(tabMain.SelectedTab.Name, pnlHelp);
        }

        /// <summary>
        /// Writes the data into every control of the settings page and moves the chart to it.
        /// </summary>
        internal void RefreshPage()
        {
            refreshing = true;
            DataDef.ProfileDef p = dh.DataConfig.Profile;
            dh.SetupProfileDisplay(cbMinBrake, cbDragBrake, cbDeadBand, cbMinForward, cbCurrentLimit, cbBrakeFreq,
                cbBrakeEndpoint, cbDriveFreq, null, null);
            // Both buttons of each pair are set, not just the one to be checked, so the page is
            // right whatever state it was in before.
            radDragBrakeOn.Checked = p.DBDFlag != 0;
            radDragBrakeOff.Checked = p.DBDFlag == 0;
            radThrottleDefault.Checked = p.throttle != (byte)THROTTLE.CURVE;
            radThrottleCustom.Checked = p.throttle == (byte)THROTTLE.CURVE;
            radBrakeDefault.Checked = p.brake != (byte)BRAKE.CURVE;
            radBrakeCustom.Checked = p.brake == (byte)BRAKE.CURVE;
            // Kept in a local because UpdateDragBrake just below can overwrite p.minimumBrake when
            // the flag is 0.
            double minimumBrake = p.minimumBrake;
            // With DBDFlag 0 each of these two also sets the other value, so the drag brake goes
            // first and the minimum brake wins, as the chart ties them.
            chartUpdate.UpdateDragBrake(p.dragBrake);
            chartUpdate.UpdateMinimumBrake(minimumBrake);
            chartUpdate.UpdateMinimumDrive(p.minimumDrive);
            chartUpdate.UpdateDeadBand(p.deadBand);
            refreshing = false;
        }

        #region Settings page

        /// <summary>
        /// NumberStyles.Float in the current culture takes a sign, a decimal point and an exponent,
        /// but no thousands separator. Empty or half-typed text such as "-" fails, so the handlers
        /// skip it until the text parses.
        /// </summary>
        private static bool ReadValue(ComboBox cb, out double value)
        {
            return double.TryParse(cb.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out value);
        }

        /// <summary>
        /// Minimum brake and drag brake go only to the chart here and are not written to the
        /// profile. Dead band and minimum drive, below, are written to both.
        /// </summary>
        private void cbMinBrake_TextChanged(object sender, EventArgs e)
        {
            if (!refreshing && ReadValue(cbMinBrake, out double value))
            {
                chartUpdate.UpdateMinimumBrake(value);
            }
        }

        private void cbDragBrake_TextChanged(object sender, EventArgs e)
        {
            if (!refreshing && ReadValue(cbDragBrake, out double value))
            {
                chartUpdate.UpdateDragBrake(value);
            }
        }

        private void cbDeadBand_TextChanged(object sender, EventArgs e)
        {
            if (!refreshing && ReadValue(cbDeadBand, out double value))
            {
                dh.DataConfig.Profile.deadBand = value;
                chartUpdate.UpdateDeadBand(value);
            }
        }

        private void cbMinForward_TextChanged(object sender, EventArgs e)
        {
            if (!refreshing && ReadValue(cbMinForward, out double value))
            {
                dh.DataConfig.Profile.minimumDrive = value;
                chartUpdate.UpdateMinimumDrive(value);
            }
        }

        /// <summary>
        /// Whichever box changed, all four fields are copied again, each as its box's
        /// SelectedIndex. The position in each list is therefore the byte stored in the profile.
        /// </summary>
        private void cbList_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (refreshing)
            {
                return;
            }
            DataDef.ProfileDef p = dh.DataConfig.Profile;
            p.currentLimit = (byte)cbCurrentLimit.SelectedIndex;
            p.brakeFreq = (byte)cbBrakeFreq.SelectedIndex;
            p.brakeEndpoint = (byte)cbBrakeEndpoint.SelectedIndex;
            p.driveFreq = (byte)cbDriveFreq.SelectedIndex;
        }

        /// <summary>
        /// All six radio buttons share this handler, and each call reads every pair afresh. The
        /// profile then matches the buttons however many events one click raises.
        /// </summary>
        private void radio_CheckedChanged(object sender, EventArgs e)
        {
            if (refreshing)
            {
                return;
            }
            DataDef.ProfileDef p = dh.DataConfig.Profile;
            p.throttle = radThrottleCustom.Checked ? (byte)THROTTLE.CURVE : (byte)THROTTLE.DEFAULT;
            p.brake = radBrakeCustom.Checked ? (byte)BRAKE.CURVE : (byte)BRAKE.DEFAULT;
            byte dbdFlag = radDragBrakeOn.Checked ? (byte)1 : (byte)0;
            // The chart is only told when the flag really changes, not on each event of a pair.
            if (dbdFlag != p.DBDFlag)
            {
                p.DBDFlag = dbdFlag;
                // Flag 0 ties the drag brake to the minimum brake again.
                chartUpdate.UpdateMinimumBrake(p.minimumBrake);
            }
        }

        /// <summary>
        /// The dialog gets the current curve array, and only OK replaces it with GetNewData. Cancel
        /// leaves ThrottleConfig as it was, and the using block disposes the dialog on either path.
        /// </summary>
        private void btnThrottleCurve_Click(object sender, EventArgs e)
        {
            using FrmCurveGraph graph = new(dh.DataConfig.ThrottleConfig, "Throttle Curve", dh.DataConfig);
            if (graph.ShowDialog(this) == DialogResult.OK)
            {
                dh.DataConfig.ThrottleConfig = graph.GetNewData();
            }
        }

        private void btnBrakeCurve_Click(object sender, EventArgs e)
        {
            using FrmCurveGraph graph = new(dh.DataConfig.BrakeConfig, "Brake Curve", dh.DataConfig);
            if (graph.ShowDialog(this) == DialogResult.OK)
            {
                dh.DataConfig.BrakeConfig = graph.GetNewData();
            }
        }

        /// <summary>
        /// Writes a chart value into its combo box unless the box already reads that value, so
        /// typing is left alone and a written value does not come back again.
        /// </summary>
        private static void ShowValue(ComboBox cb, double value)
        {
            // The doubles are compared exactly. A value the box can't show in one decimal place is
            // written again: 12.34 becomes "12.3", and that box's TextChanged handler then passes
            // 12.3 on, not 12.34.
            if (!ReadValue(cb, out double shown) || shown != value)
            {
                cb.Text = string.Format("{0:0.0}", value);
            }
        }

        private void chart_OnGraphChange(object sender, GraphEventArgs args)
        {
            // The names match the strings the chart sends, and any other name is ignored.
            switch (args.Name)
            {
                case "Minimum Brake":
                    ShowValue(cbMinBrake, args.Value);
                    // The two brake values are tied on the chart, so the drag brake box is
                    // refreshed from the profile as well.
                    ShowValue(cbDragBrake, dh.DataConfig.Profile.dragBrake);
                    break;
                case "Minimum Drive":
                    // The chart moves the drive point without writing it to the profile.
                    dh.DataConfig.Profile.minimumDrive = args.Value;
                    ShowValue(cbMinForward, args.Value);
                    break;
                case "Dead Band":
                    ShowValue(cbDeadBand, args.Value);
                    break;
            }
        }

        private void chart_OnGraphUpdate(object sender, UpdateEventArgs args)
        {
            ShowValue(cbMinBrake, args.MinimumBrake);
            ShowValue(cbMinForward, args.MinimumDrive);
            ShowValue(cbDragBrake, args.DragBrake);
        }

        /// <summary>
        /// The counterpart of the "Minimum Brake" case: a drag brake change also shows the
        /// profile's minimum brake.
        /// </summary>
        private void chart_OnDBGraphUpdate(object sender, UpdateDBEventArgs args)
        {
            ShowValue(cbDragBrake, args.DragBrake);
            ShowValue(cbMinBrake, dh.DataConfig.Profile.minimumBrake);
        }

        #endregion

        #region Controller link

        /// <summary>
        /// Write and Disconnect only act when this is true; Connect does not check it.
        /// </summary>
        private bool Connected
        {
            get { return serialToUSB.ReceivedConfig == FrmSerialToUSB.CONNECT_STATUS.CONNECTED; }
        }

        private void btnConnect_Click(object sender, EventArgs e)
        {
            // The read itself is run by the serial form's timer. This form only sees the result
            // later, when tmrStatus_Tick notices the status change.
            if (ftdi.CheckDevice())
            {
                // Cleared before the read starts.
                dh.DataConfig.DATA_IN_CHECKED = 0;
                serialToUSB.getESCinfoTimer.Enabled = true;
            }
            else
            {
                lblStatus.Text = "No speed controller found";
            }
        }

        private void btnWrite_Click(object sender, EventArgs e)
        {
            if (Connected)
            {
                // Cleared before the serial form sends the settings.
                dh.DataConfig.DATA_OUT_CHECKED = 0;
                serialToUSB.UpdateConfiguration();
            }
        }

        private void btnDisconnect_Click(object sender, EventArgs e)
        {
            if (Connected)
            {
                serialToUSB.disconnect();
            }
        }

        /// <summary>
        /// Shows the link's state and, each time the link becomes CONNECTED, decodes the settings
        /// read and puts them on the page.
        /// </summary>
        private void tmrStatus_Tick(object sender, EventArgs e)
        {
            FrmSerialToUSB.CONNECT_STATUS status = serialToUSB.ReceivedConfig;
            // With the timer at 100 ms, this early return means the label, the decoding and
            // RefreshPage run once per status change, not on every tick. Edits made while
            // connected are therefore not overwritten.
            if (status == lastStatus)
            {
                return;
            }
            lastStatus = status;
            lblStatus.Text = status.ToString();
            // The version is appended only once the serial form has a non-empty one.
            if (serialToUSB.Rev_Version != "")
            {
                lblStatus.Text += "   version " + serialToUSB.Rev_Version;
            }
            if (status == FrmSerialToUSB.CONNECT_STATUS.CONNECTED)
            {
                // Decodes the packet read from the controller into the profile before RefreshPage
                // puts it on the page.
                dh.FindESCConfig(dh.DataConfig.DataByte1);
                if (dh.DataConfig.ERROR_CHECK_STRING != "")
                {
                    MessageBox.Show(dh.DataConfig.ERROR_CHECK_STRING);
                    // Cleared after it is shown, so the same error does not pop up on the next
                    // connect.
                    dh.DataConfig.ERROR_CHECK_STRING = "";
                }
                RefreshPage();
            }
        }

        #endregion

        #region Menus and help

        internal void OpenProfile(string fileName)
        {
            // InitData reads whichever file FileName names, so it must be set first.
            dh.DataConfig.FileName = fileName;
            dh.InitData();
            RefreshPage();
        }

        internal void SaveProfile(string fileName)
        {
            // A new handle for each save, bound to the chosen file and the profile schema. Its
            // data is pointed at the live DataConfig before the write.
            XMLhandle profile = new(fileName, PROFILE_SCHEMA);
            profile.data = dh.DataConfig;
            profile.WriteConfigFile();
        }

        private void menuOpen_Click(object sender, EventArgs e)
        {
            using OpenFileDialog dialog = new();
            dialog.Filter = PROFILE_FILTER;
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                OpenProfile(dialog.FileName);
            }
        }

        private void menuSave_Click(object sender, EventArgs e)
        {
            using SaveFileDialog dialog = new();
            dialog.Filter = PROFILE_FILTER;
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                SaveProfile(dialog.FileName);
            }
        }

        private void menuExit_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void menuSerialToUSB_Click(object sender, EventArgs e)
        {
            serialToUSB.Show();
        }

        private void menuSuggestions_Click(object sender, EventArgs e)
        {
            new FrmSuggBox();
        }

        private void menuAbout_Click(object sender, EventArgs e)
        {
            new frmAbtUs();
        }

        // A setting's label names its glossary entry by its text, a curve radio button by its name.
        private void label_MouseEnter(object sender, EventArgs e)
        {
            glossary.GetGlossaryInfo(((Control)sender).Text, lblGlossary);
        }

        /// <summary>
        /// Only the four curve radio buttons are wired to this. The drag brake pair gets no help on
        /// hover, though its label lblcbo2 does.
        /// </summary>
        private void radio_MouseEnter(object sender, EventArgs e)
        {
            glossary.GetGlossaryInfo(((Control)sender).Name, lblGlossary);
        }

        private void tabMain_SelectedIndexChanged(object sender, EventArgs e)
        {
            glossary.AdvGetGlossaryInfo(tabMain.SelectedTab.Name, pnlHelp);
        }

        #endregion

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;
        internal MenuStrip menuStrip1;
        internal ToolStripMenuItem menuFile;
        internal ToolStripMenuItem menuOpen;
        internal ToolStripMenuItem menuSave;
        internal ToolStripMenuItem menuExit;
        internal ToolStripMenuItem menuTools;
        internal ToolStripMenuItem menuSerialToUSB;
        internal ToolStripMenuItem menuHelp;
        internal ToolStripMenuItem menuSuggestions;
        internal ToolStripMenuItem menuAbout;
        internal Button btnConnect;
        internal Button btnWrite;
        internal Button btnDisconnect;
        internal TabControl tabMain;
        internal TabPage tabSettings;
        internal TabPage tabUpgrade;
        internal Panel pnlChart;
        internal Panel pnlSettings;
        internal Label lblcbo1;
        internal FlowLayoutPanel flpDragBrake;
        internal Label lblcbo2;
        internal RadioButton radDragBrakeOn;
        internal RadioButton radDragBrakeOff;
        internal Label lblDeadBand;
        internal Label lblcbo4;
        internal Label lblCurrentLimit;
        internal Label lblBrakeFreq;
        internal Label lblBrakeEndpoint;
        internal Label lblDriveFreq;
        internal ComboBox cbMinBrake;
        internal ComboBox cbDragBrake;
        internal ComboBox cbDeadBand;
        internal ComboBox cbMinForward;
        internal ComboBox cbCurrentLimit;
        internal ComboBox cbBrakeFreq;
        internal ComboBox cbBrakeEndpoint;
        internal ComboBox cbDriveFreq;
        internal GroupBox grpThrottle;
        internal RadioButton radThrottleDefault;
        internal RadioButton radThrottleCustom;
        internal Button btnThrottleCurve;
        internal GroupBox grpBrake;
        internal RadioButton radBrakeDefault;
        internal RadioButton radBrakeCustom;
        internal Button btnBrakeCurve;
        internal GroupBox groupBoxUpgrdFrm;
        internal TextBox frmFileLocTxtBox;
        internal Button upgrdFrmBrwsBtn;
        internal Button strtUpdBtn;
        internal Label lblGlossary;
        internal Panel pnlHelp;
        internal StatusStrip statusStrip1;
        internal ToolStripStatusLabel lblStatus;
        internal Timer tmrStatus;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Every label is 110 by 21 with its text aligned middle left. InitializeComponent narrows
        /// lblcbo2 to 70 afterwards.
        /// </summary>
        private static Label NewLabel(string name, string text, int x, int y)
        {
            return new Label { Name = name, Text = text, Location = new System.Drawing.Point(x, y), Size = new System.Drawing.Size(110, 21), TextAlign = System.Drawing.ContentAlignment.MiddleLeft };
        }

        private static ComboBox NewComboBox(string name, int x, int y, ComboBoxStyle style)
        {
            return new ComboBox { Name = name, Location = new System.Drawing.Point(x, y), Size = new System.Drawing.Size(80, 21), DropDownStyle = style };
        }

        private static RadioButton NewRadioButton(string name, string text, int x, int y)
        {
            // The width grows with the text: "Default" has 7 characters, so its width is 7 × 8 +
            // 24 = 80.
            return new RadioButton { Name = name, Text = text, Location = new System.Drawing.Point(x, y), Size = new System.Drawing.Size(text.Length * 8 + 24, 21) };
        }

        private static Button NewButton(string name, string text, int x, int y, int width, EventHandler click)
        {
            Button button = new() { Name = name, Text = text, Location = new System.Drawing.Point(x, y), Size = new System.Drawing.Size(width, 25) };
            // The two upgrade buttons are made with a null click, so no handler is attached here.
            if (click != null)
            {
                button.Click += click;
            }
            return button;
        }

        /// <summary>
        /// The drag brake radio buttons sit in their own FlowLayoutPanel and each curve pair in its
        /// own GroupBox, so the three pairs are separate exclusive groups. tmrStatus is enabled
        /// here at 100 ms, so polling starts as soon as the form exists. The Start update button is
        /// created disabled, and the file path box is read-only.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.menuStrip1 = new MenuStrip();
            this.menuFile = new ToolStripMenuItem("&File");
            this.menuOpen = new ToolStripMenuItem("&Open profile...", null, new EventHandler(this.menuOpen_Click));
            this.menuSave = new ToolStripMenuItem("&Save profile...", null, new EventHandler(this.menuSave_Click));
            this.menuExit = new ToolStripMenuItem("E&xit", null, new EventHandler(this.menuExit_Click));
            this.menuTools = new ToolStripMenuItem("&Tools");
            this.menuSerialToUSB = new ToolStripMenuItem("Serial To &USB...", null, new EventHandler(this.menuSerialToUSB_Click));
            this.menuHelp = new ToolStripMenuItem("&Help");
            this.menuSuggestions = new ToolStripMenuItem("&Suggestions...", null, new EventHandler(this.menuSuggestions_Click));
            this.menuAbout = new ToolStripMenuItem("&About...", null, new EventHandler(this.menuAbout_Click));
            this.btnConnect = NewButton("btnConnect", "Connect", 12, 30, 100, new EventHandler(this.btnConnect_Click));
            this.btnWrite = NewButton("btnWrite", "Write settings", 118, 30, 100, new EventHandler(this.btnWrite_Click));
            this.btnDisconnect = NewButton("btnDisconnect", "Disconnect", 224, 30, 100, new EventHandler(this.btnDisconnect_Click));
            this.tabMain = new TabControl();
            this.tabSettings = new TabPage();
            this.tabUpgrade = new TabPage();
            this.pnlChart = new Panel();
            this.pnlSettings = new Panel();
            this.lblcbo1 = NewLabel("lblcbo1", "Minimum Brake", 10, 10);
            this.flpDragBrake = new FlowLayoutPanel();
            this.lblcbo2 = NewLabel("lblcbo2", "Drag Brake", 0, 0);
            this.radDragBrakeOn = NewRadioButton("radDragBrakeOn", "On", 0, 0);
            this.radDragBrakeOff = NewRadioButton("radDragBrakeOff", "Off", 0, 0);
            this.lblDeadBand = NewLabel("lblDeadBand", "Dead Band", 10, 70);
            this.lblcbo4 = NewLabel("lblcbo4", "Minimum Drive", 10, 100);
            this.lblCurrentLimit = NewLabel("lblCurrentLimit", "Current Limit", 275, 10);
            this.lblBrakeFreq = NewLabel("lblBrakeFreq", "Brake Frequency", 275, 40);
            this.lblBrakeEndpoint = NewLabel("lblBrakeEndpoint", "Brake Endpoint", 275, 70);
            this.lblDriveFreq = NewLabel("lblDriveFreq", "Drive Frequency", 275, 100);
            this.cbMinBrake = NewComboBox("cbMinBrake", 190, 10, ComboBoxStyle.DropDown);
            this.cbDragBrake = NewComboBox("cbDragBrake", 190, 40, ComboBoxStyle.DropDown);
            this.cbDeadBand = NewComboBox("cbDeadBand", 190, 70, ComboBoxStyle.DropDown);
            this.cbMinForward = NewComboBox("cbMinForward", 190, 100, ComboBoxStyle.DropDown);
            this.cbCurrentLimit = NewComboBox("cbCurrentLimit", 390, 10, ComboBoxStyle.DropDownList);
            this.cbBrakeFreq = NewComboBox("cbBrakeFreq", 390, 40, ComboBoxStyle.DropDownList);
            this.cbBrakeEndpoint = NewComboBox("cbBrakeEndpoint", 390, 70, ComboBoxStyle.DropDownList);
            this.cbDriveFreq = NewComboBox("cbDriveFreq", 390, 100, ComboBoxStyle.DropDownList);
            this.grpThrottle = new GroupBox();
            this.radThrottleDefault = NewRadioButton("radThrottleDefault", "Default", 10, 20);
            this.radThrottleCustom = NewRadioButton("radThrottleCustom", "Curve", 85, 20);
            this.btnThrottleCurve = NewButton("btnThrottleCurve", "Edit...", 155, 17, 65, new EventHandler(this.btnThrottleCurve_Click));
            this.grpBrake = new GroupBox();
            this.radBrakeDefault = NewRadioButton("radBrakeDefault", "Default", 10, 20);
            this.radBrakeCustom = NewRadioButton("radBrakeCustom", "Curve", 85, 20);
            this.btnBrakeCurve = NewButton("btnBrakeCurve", "Edit...", 155, 17, 65, new EventHandler(this.btnBrakeCurve_Click));
            this.groupBoxUpgrdFrm = new GroupBox();
            this.frmFileLocTxtBox = new TextBox();
            this.upgrdFrmBrwsBtn = NewButton("upgrdFrmBrwsBtn", "Browse...", 380, 20, 80, null);
            this.strtUpdBtn = NewButton("strtUpdBtn", "Start update", 380, 55, 80, null);
            this.lblGlossary = new Label();
            this.pnlHelp = new Panel();
            this.statusStrip1 = new StatusStrip();
            this.lblStatus = new ToolStripStatusLabel();
            this.tmrStatus = new Timer(this.components);
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuFile.DropDownItems.AddRange(new ToolStripItem[] { this.menuOpen, this.menuSave, this.menuExit });
            this.menuTools.DropDownItems.Add(this.menuSerialToUSB);
            this.menuHelp.DropDownItems.AddRange(new ToolStripItem[] { this.menuSuggestions, this.menuAbout });
            this.menuStrip1.Items.AddRange(new ToolStripItem[] { this.menuFile, this.menuTools, this.menuHelp });
            this.menuStrip1.Name = "menuStrip1";
            // 
            // tabMain
            // 
            this.tabMain.Controls.Add(this.tabSettings);
            this.tabMain.Controls.Add(this.tabUpgrade);
            this.tabMain.Location = new System.Drawing.Point(12, 62);
            this.tabMain.Name = "tabMain";
            this.tabMain.Size = new System.Drawing.Size(500, 400);
            this.tabMain.SelectedIndexChanged += new EventHandler(this.tabMain_SelectedIndexChanged);
            // 
            // tabSettings
            // 
            this.tabSettings.Controls.Add(this.pnlSettings);
            this.tabSettings.Controls.Add(this.pnlChart);
            this.tabSettings.Name = "tabSettings";
            this.tabSettings.Text = "Settings";
            // 
            // pnlChart
            // 
            this.pnlChart.Dock = DockStyle.Top;
            this.pnlChart.Name = "pnlChart";
            this.pnlChart.Size = new System.Drawing.Size(492, 150);
            // 
            // pnlSettings
            // 
            this.pnlSettings.BackColor = System.Drawing.SystemColors.ControlDark;
            this.pnlSettings.Controls.AddRange(new Control[] {
                this.lblcbo1, this.flpDragBrake, this.lblDeadBand, this.lblcbo4,
                this.lblCurrentLimit, this.lblBrakeFreq, this.lblBrakeEndpoint, this.lblDriveFreq,
                this.cbMinBrake, this.cbDragBrake, this.cbDeadBand, this.cbMinForward,
                this.cbCurrentLimit, this.cbBrakeFreq, this.cbBrakeEndpoint, this.cbDriveFreq,
                this.grpThrottle, this.grpBrake });
            this.pnlSettings.Dock = DockStyle.Fill;
            this.pnlSettings.Name = "pnlSettings";
            foreach (Label label in new Label[] { this.lblcbo1, this.lblcbo2, this.lblDeadBand, this.lblcbo4,
                this.lblCurrentLimit, this.lblBrakeFreq, this.lblBrakeEndpoint, this.lblDriveFreq })
            {
                label.MouseEnter += new EventHandler(this.label_MouseEnter);
            }
            this.cbMinBrake.TextChanged += new EventHandler(this.cbMinBrake_TextChanged);
            this.cbDragBrake.TextChanged += new EventHandler(this.cbDragBrake_TextChanged);
            this.cbDeadBand.TextChanged += new EventHandler(this.cbDeadBand_TextChanged);
            this.cbMinForward.TextChanged += new EventHandler(this.cbMinForward_TextChanged);
            foreach (ComboBox cb in new ComboBox[] { this.cbCurrentLimit, this.cbBrakeFreq, this.cbBrakeEndpoint, this.cbDriveFreq })
            {
                cb.SelectedIndexChanged += new EventHandler(this.cbList_SelectedIndexChanged);
            }
            // 
            // flpDragBrake
            // 
            this.flpDragBrake.Controls.AddRange(new Control[] { this.lblcbo2, this.radDragBrakeOn, this.radDragBrakeOff });
            this.flpDragBrake.Location = new System.Drawing.Point(10, 40);
            this.flpDragBrake.Margin = new Padding(0);
            this.flpDragBrake.Name = "flpDragBrake";
            this.flpDragBrake.Size = new System.Drawing.Size(178, 24);
            this.lblcbo2.Margin = new Padding(0);
            this.lblcbo2.Width = 70;
            // 
            // grpThrottle, grpBrake
            // 
            this.grpThrottle.Controls.AddRange(new Control[] { this.radThrottleDefault, this.radThrottleCustom, this.btnThrottleCurve });
            this.grpThrottle.Location = new System.Drawing.Point(10, 135);
            this.grpThrottle.Name = "grpThrottle";
            this.grpThrottle.Size = new System.Drawing.Size(230, 50);
            this.grpThrottle.Text = "Throttle Curve";
            this.grpBrake.Controls.AddRange(new Control[] { this.radBrakeDefault, this.radBrakeCustom, this.btnBrakeCurve });
            this.grpBrake.Location = new System.Drawing.Point(250, 135);
            this.grpBrake.Name = "grpBrake";
            this.grpBrake.Size = new System.Drawing.Size(230, 50);
            this.grpBrake.Text = "Brake Curve";
            foreach (RadioButton radio in new RadioButton[] { this.radDragBrakeOn, this.radDragBrakeOff,
                this.radThrottleDefault, this.radThrottleCustom, this.radBrakeDefault, this.radBrakeCustom })
            {
                radio.CheckedChanged += new EventHandler(this.radio_CheckedChanged);
            }
            foreach (RadioButton radio in new RadioButton[] { this.radThrottleDefault, this.radThrottleCustom,
                this.radBrakeDefault, this.radBrakeCustom })
            {
                radio.MouseEnter += new EventHandler(this.radio_MouseEnter);
            }
            // 
            // tabUpgrade
            // 
            this.tabUpgrade.Controls.Add(this.groupBoxUpgrdFrm);
            this.tabUpgrade.Name = "tabUpgrade";
            this.tabUpgrade.Text = "Upgrade";
            // 
            // groupBoxUpgrdFrm
            // 
            this.groupBoxUpgrdFrm.Controls.AddRange(new Control[] { this.frmFileLocTxtBox, this.upgrdFrmBrwsBtn, this.strtUpdBtn });
            this.groupBoxUpgrdFrm.Location = new System.Drawing.Point(10, 10);
            this.groupBoxUpgrdFrm.Name = "groupBoxUpgrdFrm";
            this.groupBoxUpgrdFrm.Size = new System.Drawing.Size(470, 90);
            this.groupBoxUpgrdFrm.Text = "Firmware";
            this.frmFileLocTxtBox.Location = new System.Drawing.Point(10, 22);
            this.frmFileLocTxtBox.Name = "frmFileLocTxtBox";
            this.frmFileLocTxtBox.ReadOnly = true;
            this.frmFileLocTxtBox.Size = new System.Drawing.Size(360, 20);
            this.strtUpdBtn.Enabled = false;
            // 
            // lblGlossary
            // 
            this.lblGlossary.BorderStyle = BorderStyle.FixedSingle;
            this.lblGlossary.Location = new System.Drawing.Point(520, 62);
            this.lblGlossary.Name = "lblGlossary";
            this.lblGlossary.Size = new System.Drawing.Size(400, 110);
            // 
            // pnlHelp
            // 
            this.pnlHelp.AutoScroll = true;
            this.pnlHelp.BorderStyle = BorderStyle.FixedSingle;
            this.pnlHelp.Location = new System.Drawing.Point(520, 180);
            this.pnlHelp.Name = "pnlHelp";
            this.pnlHelp.Size = new System.Drawing.Size(400, 282);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.Add(this.lblStatus);
            this.statusStrip1.Name = "statusStrip1";
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Text = "Not connected";
            // 
            // tmrStatus
            // 
            this.tmrStatus.Enabled = true;
            this.tmrStatus.Interval = 100;
            this.tmrStatus.Tick += new EventHandler(this.tmrStatus_Tick);
            // 
            // FrmMain
            // 
            this.ClientSize = new System.Drawing.Size(932, 495);
            this.Controls.Add(this.tabMain);
            this.Controls.Add(this.btnConnect);
            this.Controls.Add(this.btnWrite);
            this.Controls.Add(this.btnDisconnect);
            this.Controls.Add(this.lblGlossary);
            this.Controls.Add(this.pnlHelp);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "FrmMain";
            this.Text = "ESC Programmer";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
