/*
 * Shows a dialog where the user reshapes a 256-entry byte curve by dragging eight editable points,
 * then expands those points back into 256 bytes. The constructor picks brake or throttle styling
 * from the title and calls plotChart, which samples every 32nd byte and appends a fixed end point
 * at (256, 256). The three mouse handlers share selectedDataPoint: MouseDown sets it, MouseMove
 * drags its Y value, and MouseUp clears it. GetNewData rebuilds the byte array by linear
 * interpolation between neighbouring points. Reset, Open and the default-curve menu items replace
 * the plotted points in place.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Dundas.Charting.WinControl;
using DataPoint = Dundas.Charting.WinControl.DataPoint;

namespace EscProgrammer
{
    internal class FrmCurveGraph : Form
    {
        /// <summary>
        /// Series and area index 1 holds the spline the user edits. Index 0 holds the gray straight
        /// reference line.
        /// </summary>
        private const int CURVE_CHART = 1;
        private const int REFERENCE_CHART = 0;

        private const byte CHART_MIN = 0;
        /// <summary>
        /// The spacing between editable points: in the plot, the hit tests, Reset and the table.
        /// </summary>
        private const byte STEP_COUNT = 32;

        /// <summary>
        /// Chosen in the constructor. It decides which profile minimum becomes the first point and
        /// which default file prefix the curve menu loads.
        /// </summary>
        private enum ChartType
        {
            Brake = 0,
            Throttle = 1
        }

        private IContainer components;
        private Button btnOk;
        private Button btnCancel;
        private Button btnReset;
        private Panel panel1;
        private Chart curveGraph;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem menuFile;
        private ToolStripMenuItem menuImport;
        private ToolStripMenuItem menuExport;
        private ToolStripMenuItem menuExit;
        private ToolStripMenuItem menuEdit;
        private ToolStripMenuItem menuCurve1;
        private ToolStripMenuItem menuCurve2;
        private ToolStripMenuItem menuCurve3;
        private ToolStripMenuItem menuCurve4;
        private ToolStripMenuItem menuCurve5;

        /// <summary>
        /// Supplies Profile.minimumBrake or minimumDrive for the first point and is passed to
        /// ClsErrorLog on failures.
        /// </summary>
        private DataDef df;

        private ChartType chartType;
        /// <summary>
        /// Non-null only between an accepted MouseDown and the next MouseUp, and while it is set
        /// MouseMove drags this point. Only its Y value ever changes, so its X stays on a multiple
        /// of 32 or at 256.
        /// </summary>
        private DataPoint selectedDataPoint;

        /// <summary>
        /// Brake mode needs the exact title "Brake Curve"; any other title gives throttle. The
        /// reference line runs from (0, first curve value) to (256, 256). It is added after
        /// plotChart because it reads the first curve point, which plotChart has just set to the
        /// profile minimum.
        /// </summary>
        internal FrmCurveGraph(byte[] tc, string title, DataDef data)
        {
            InitializeComponent();
            Text = title;
            df = data;
            if (title == "Brake Curve")
            {
                curveGraph.Series[CURVE_CHART].Color = Color.Red;
                curveGraph.ChartAreas[CURVE_CHART].Axes[0].Reverse = true;
                curveGraph.ChartAreas[REFERENCE_CHART].Axes[0].Reverse = true;
                curveGraph.Series[CURVE_CHART].CustomAttributes = "LabelStyle=TopLeft, LineTension=0.2";
                chartType = ChartType.Brake;
            }
            else
            {
                curveGraph.Series[CURVE_CHART].Color = Color.LimeGreen;
                curveGraph.ChartAreas[CURVE_CHART].Axes[0].Reverse = false;
                curveGraph.Series[CURVE_CHART].CustomAttributes = "LabelStyle=TopRight, LineTension=0.2";
                chartType = ChartType.Throttle;
            }
            plotChart(tc);
            curveGraph.Series[REFERENCE_CHART].Points.AddXY(0, curveGraph.Series[CURVE_CHART].Points[0].YValues[0]);
            curveGraph.Series[REFERENCE_CHART].Points.AddXY(256, 256);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The first area, "Default", and the gray "Curve" series sit at index 0. The spline series
        /// named "default" is placed in the aligned "CurveArea" and sits at index 1. OK and Cancel
        /// close the dialog through their DialogResult, and the chart's three mouse events are
        /// wired here.
        /// </summary>
        private void InitializeComponent()
        {
            ChartArea chartArea1 = new ChartArea();
            ChartArea chartArea2 = new ChartArea();
            Legend legend1 = new Legend();
            Series series1 = new Series();
            Series series2 = new Series();
            Title title1 = new Title();
            this.btnOk = new Button();
            this.btnCancel = new Button();
            this.btnReset = new Button();
            this.panel1 = new Panel();
            this.curveGraph = new Chart();
            this.menuStrip1 = new MenuStrip();
            this.menuFile = new ToolStripMenuItem();
            this.menuImport = new ToolStripMenuItem();
            this.menuExport = new ToolStripMenuItem();
            this.menuExit = new ToolStripMenuItem();
            this.menuEdit = new ToolStripMenuItem();
            this.menuCurve1 = new ToolStripMenuItem();
            this.menuCurve2 = new ToolStripMenuItem();
            this.menuCurve3 = new ToolStripMenuItem();
            this.menuCurve4 = new ToolStripMenuItem();
            this.menuCurve5 = new ToolStripMenuItem();
            this.panel1.SuspendLayout();
            ((ISupportInitialize)(this.curveGraph)).BeginInit();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            this.btnOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnOk.DialogResult = DialogResult.OK;
            this.btnOk.ForeColor = Color.Black;
            this.btnOk.Location = new Point(846, 6);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(75, 23);
            this.btnOk.TabIndex = 1;
            this.btnOk.Text = "&OK";
            this.btnOk.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.ForeColor = Color.Black;
            this.btnCancel.Location = new Point(927, 6);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnReset
            // 
            this.btnReset.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.btnReset.ForeColor = Color.Black;
            this.btnReset.Location = new Point(12, 7);
            this.btnReset.Name = "btnReset";
            this.btnReset.Size = new Size(75, 23);
            this.btnReset.TabIndex = 3;
            this.btnReset.Text = "&Reset";
            this.btnReset.UseVisualStyleBackColor = true;
            this.btnReset.Click += new EventHandler(this.btnReset_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnReset);
            this.panel1.Controls.Add(this.btnOk);
            this.panel1.Controls.Add(this.btnCancel);
            this.panel1.Dock = DockStyle.Bottom;
            this.panel1.ForeColor = Color.Transparent;
            this.panel1.Location = new Point(0, 677);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(1016, 42);
            this.panel1.TabIndex = 4;
            // 
            // curveGraph
            // 
            this.curveGraph.AlwaysRecreateHotregions = true;
            this.curveGraph.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.curveGraph.AntiAliasing = AntiAliasing.Graphics;
            this.curveGraph.BackColor = Color.DimGray;
            this.curveGraph.BackGradientEndColor = Color.White;
            this.curveGraph.BackImageTranspColor = Color.White;
            this.curveGraph.BorderLineColor = Color.RoyalBlue;
            this.curveGraph.BorderLineStyle = ChartDashStyle.Solid;
            this.curveGraph.BorderLineWidth = 0;
            this.curveGraph.BorderSkin.FrameBackGradientEndColor = Color.DarkBlue;
            this.curveGraph.BorderSkin.PageColor = SystemColors.Control;
            this.curveGraph.BorderSkin.SkinStyle = BorderSkinStyle.Emboss;
            chartArea1.AxisX.InterlacedColor = Color.White;
            chartArea1.AxisX.Interval = 25D;
            chartArea1.AxisX.LabelsAutoFitMinFontSize = 10;
            chartArea1.AxisX.LabelStyle.FontColor = Color.White;
            chartArea1.AxisX.LabelStyle.Format = "0";
            chartArea1.AxisX.LineColor = Color.White;
            chartArea1.AxisX.MajorGrid.Enabled = false;
            chartArea1.AxisX.MajorGrid.LineColor = Color.FromArgb(255, 224, 192);
            chartArea1.AxisX.MajorTickMark.LineColor = Color.FromArgb(255, 224, 192);
            chartArea1.AxisX.Maximum = 255D;
            chartArea1.AxisX.Minimum = 0D;
            chartArea1.AxisX.MinorTickMark.Disabled = false;
            chartArea1.AxisX.MinorTickMark.LineColor = Color.Gray;
            chartArea1.AxisX.ScaleBreakStyle.Spacing = 1D;
            chartArea1.AxisX.View.Zoomable = false;
            chartArea1.AxisY.Crossing = double.MinValue;
            chartArea1.AxisY.InterlacedColor = Color.White;
            chartArea1.AxisY.Interval = 25D;
            chartArea1.AxisY.LabelsAutoFit = false;
            chartArea1.AxisY.LabelsAutoFitMinFontSize = 10;
            chartArea1.AxisY.LabelStyle.Font = new Font("Arial", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            chartArea1.AxisY.LabelStyle.FontColor = Color.White;
            chartArea1.AxisY.LineColor = Color.White;
            chartArea1.AxisY.MajorGrid.IntervalOffsetType = DateTimeIntervalType.Number;
            chartArea1.AxisY.MajorGrid.IntervalType = DateTimeIntervalType.Number;
            chartArea1.AxisY.MajorGrid.LineColor = Color.Gray;
            chartArea1.AxisY.MajorGrid.LineStyle = ChartDashStyle.Dot;
            chartArea1.AxisY.MajorTickMark.LineColor = Color.FromArgb(255, 224, 192);
            chartArea1.AxisY.Margin = false;
            chartArea1.AxisY.Maximum = 255D;
            chartArea1.AxisY.Minimum = 0D;
            chartArea1.AxisY.MinorGrid.LineColor = Color.FromArgb(255, 224, 192);
            chartArea1.AxisY.MinorTickMark.Disabled = false;
            chartArea1.AxisY.MinorTickMark.Interval = 5D;
            chartArea1.AxisY.MinorTickMark.IntervalType = DateTimeIntervalType.Number;
            chartArea1.AxisY.MinorTickMark.LineColor = Color.Gray;
            chartArea1.BackColor = Color.Transparent;
            chartArea1.BorderColor = Color.LightGray;
            chartArea1.BorderStyle = ChartDashStyle.Solid;
            chartArea1.BorderWidth = 0;
            chartArea1.Name = "Default";
            chartArea1.Position.Auto = false;
            chartArea1.Position.Height = 90F;
            chartArea1.Position.Width = 95F;
            chartArea1.Position.X = 2F;
            chartArea1.Position.Y = 5F;
            chartArea2.AlignOrientation = AreaAlignOrientation.All;
            chartArea2.AlignWithChartArea = "Default";
            chartArea2.AxisX.InterlacedColor = Color.White;
            chartArea2.AxisX.Interval = 25D;
            chartArea2.AxisX.LabelsAutoFitMinFontSize = 10;
            chartArea2.AxisX.LabelStyle.FontColor = Color.White;
            chartArea2.AxisX.LabelStyle.Format = "0";
            chartArea2.AxisX.LineColor = Color.White;
            chartArea2.AxisX.MajorGrid.Enabled = false;
            chartArea2.AxisX.MajorGrid.LineColor = Color.FromArgb(255, 224, 192);
            chartArea2.AxisX.MajorTickMark.LineColor = Color.FromArgb(255, 224, 192);
            chartArea2.AxisX.Maximum = 255D;
            chartArea2.AxisX.Minimum = 0D;
            chartArea2.AxisX.MinorTickMark.Disabled = false;
            chartArea2.AxisX.MinorTickMark.LineColor = Color.Gray;
            chartArea2.AxisX.ScaleBreakStyle.Spacing = 1D;
            chartArea2.AxisX.View.Zoomable = false;
            chartArea2.AxisY.Crossing = double.MinValue;
            chartArea2.AxisY.InterlacedColor = Color.White;
            chartArea2.AxisY.Interval = 25D;
            chartArea2.AxisY.LabelsAutoFit = false;
            chartArea2.AxisY.LabelsAutoFitMinFontSize = 10;
            chartArea2.AxisY.LabelStyle.Font = new Font("Arial", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            chartArea2.AxisY.LabelStyle.FontColor = Color.White;
            chartArea2.AxisY.LineColor = Color.White;
            chartArea2.AxisY.MajorGrid.IntervalOffsetType = DateTimeIntervalType.Number;
            chartArea2.AxisY.MajorGrid.IntervalType = DateTimeIntervalType.Number;
            chartArea2.AxisY.MajorGrid.LineColor = Color.Gray;
            chartArea2.AxisY.MajorGrid.LineStyle = ChartDashStyle.Dot;
            chartArea2.AxisY.MajorTickMark.LineColor = Color.FromArgb(255, 224, 192);
            chartArea2.AxisY.Margin = false;
            chartArea2.AxisY.Maximum = 255D;
            chartArea2.AxisY.Minimum = 0D;
            chartArea2.AxisY.MinorGrid.LineColor = Color.FromArgb(255, 224, 192);
            chartArea2.AxisY.MinorTickMark.Disabled = false;
            chartArea2.AxisY.MinorTickMark.Interval = 5D;
            chartArea2.AxisY.MinorTickMark.IntervalType = DateTimeIntervalType.Number;
            chartArea2.AxisY.MinorTickMark.LineColor = Color.Gray;
            chartArea2.BackColor = Color.Transparent;
            chartArea2.BorderColor = Color.LightGray;
            chartArea2.BorderStyle = ChartDashStyle.Solid;
            chartArea2.BorderWidth = 0;
            chartArea2.Name = "CurveArea";
            chartArea2.Position.Auto = false;
            chartArea2.Position.Height = 42.59234F;
            chartArea2.Position.Width = 92.12312F;
            chartArea2.Position.X = 3.750751F;
            chartArea2.Position.Y = 52.71847F;
            this.curveGraph.ChartAreas.Add(chartArea1);
            this.curveGraph.ChartAreas.Add(chartArea2);
            this.curveGraph.ImeMode = ImeMode.NoControl;
            legend1.Alignment = StringAlignment.Far;
            legend1.BackColor = Color.FromArgb(120, 252, 252, 252);
            legend1.BorderColor = Color.Black;
            legend1.Docking = LegendDocking.Bottom;
            legend1.Enabled = false;
            legend1.FontColor = Color.White;
            legend1.Name = "Default";
            legend1.ShadowColor = Color.FromArgb(128, 50, 50, 50);
            legend1.ShadowOffset = 2;
            this.curveGraph.Legends.Add(legend1);
            this.curveGraph.Location = new Point(10, 37);
            this.curveGraph.Name = "curveGraph";
            this.curveGraph.Palette = ChartColorPalette.Fire;
            series1.ChartType = "Line";
            series1.Color = Color.Gray;
            series1.Name = "Curve";
            series1.PaletteCustomColors = new Color[0];
            series1.XValueType = ChartValueTypes.Double;
            series2.BackGradientEndColor = Color.FromArgb(100, 200, 200, 200);
            series2.BackGradientType = GradientType.TopBottom;
            series2.BorderColor = Color.Transparent;
            series2.BorderWidth = 2;
            series2.ChartArea = "CurveArea";
            series2.ChartType = "Spline";
            series2.Color = Color.FromArgb(200, 255, 0, 0);
            series2.EmptyPointStyle.Color = Color.Blue;
            series2.Font = new Font("Arial", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            series2.FontColor = Color.White;
            series2.MarkerBorderColor = Color.Black;
            series2.MarkerColor = Color.White;
            series2.MarkerStyle = MarkerStyle.Circle;
            series2.Name = "default";
            series2.PaletteCustomColors = new Color[0];
            series2.ShowLabelAsValue = true;
            this.curveGraph.Series.Add(series1);
            this.curveGraph.Series.Add(series2);
            this.curveGraph.Size = new Size(1000, 640);
            this.curveGraph.TabIndex = 0;
            title1.Alignment = ContentAlignment.MiddleLeft;
            title1.Color = Color.White;
            title1.Font = new Font("Arial", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            title1.Name = "Title1";
            this.curveGraph.Titles.Add(title1);
            this.curveGraph.MouseUp += new MouseEventHandler(this.Chart_MouseUp);
            this.curveGraph.MouseMove += new MouseEventHandler(this.Chart_MouseMove);
            this.curveGraph.MouseDown += new MouseEventHandler(this.Chart_MouseDown);
            // 
            // menuStrip1
            // 
            this.menuStrip1.BackColor = SystemColors.MenuBar;
            this.menuStrip1.Items.AddRange(new ToolStripItem[] {
            this.menuFile,
            this.menuEdit});
            this.menuStrip1.Location = new Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new Size(1016, 24);
            this.menuStrip1.TabIndex = 5;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // menuFile
            // 
            this.menuFile.DropDownItems.AddRange(new ToolStripItem[] {
            this.menuImport,
            this.menuExport,
            this.menuExit});
            this.menuFile.Name = "menuFile";
            this.menuFile.Size = new Size(35, 20);
            this.menuFile.Text = "File";
            // 
            // menuImport
            // 
            this.menuImport.Name = "menuImport";
            this.menuImport.ShortcutKeys = Keys.Control | Keys.O;
            this.menuImport.Size = new Size(162, 22);
            this.menuImport.Text = "Open";
            this.menuImport.Click += new EventHandler(this.menuImport_Click);
            // 
            // menuExport
            // 
            this.menuExport.Name = "menuExport";
            this.menuExport.ShortcutKeys = Keys.Control | Keys.S;
            this.menuExport.Size = new Size(162, 22);
            this.menuExport.Text = "Save As";
            this.menuExport.Click += new EventHandler(this.menuExport_Click);
            // 
            // menuExit
            // 
            this.menuExit.Name = "menuExit";
            this.menuExit.Size = new Size(162, 22);
            this.menuExit.Text = "Close";
            this.menuExit.Click += new EventHandler(this.menuExit_Click);
            // 
            // menuEdit
            // 
            this.menuEdit.DropDownItems.AddRange(new ToolStripItem[] {
            this.menuCurve1,
            this.menuCurve2,
            this.menuCurve3,
            this.menuCurve4,
            this.menuCurve5});
            this.menuEdit.Name = "menuEdit";
            this.menuEdit.Size = new Size(91, 20);
            this.menuEdit.Text = "Default Curves";
            // 
            // menuCurve1
            // 
            this.menuCurve1.Name = "menuCurve1";
            this.menuCurve1.ShortcutKeys = Keys.F1;
            this.menuCurve1.Size = new Size(152, 22);
            this.menuCurve1.Text = "Curve 1";
            this.menuCurve1.Click += new EventHandler(this.menuCurve_Click);
            // 
            // menuCurve2
            // 
            this.menuCurve2.Name = "menuCurve2";
            this.menuCurve2.ShortcutKeys = Keys.F2;
            this.menuCurve2.Size = new Size(152, 22);
            this.menuCurve2.Text = "Curve 2";
            this.menuCurve2.Click += new EventHandler(this.menuCurve_Click);
            // 
            // menuCurve3
            // 
            this.menuCurve3.Name = "menuCurve3";
            this.menuCurve3.ShortcutKeys = Keys.F3;
            this.menuCurve3.Size = new Size(152, 22);
            this.menuCurve3.Text = "Curve 3";
            this.menuCurve3.Click += new EventHandler(this.menuCurve_Click);
            // 
            // menuCurve4
            // 
            this.menuCurve4.Name = "menuCurve4";
            this.menuCurve4.ShortcutKeys = Keys.F4;
            this.menuCurve4.Size = new Size(152, 22);
            this.menuCurve4.Text = "Curve 4";
            this.menuCurve4.Click += new EventHandler(this.menuCurve_Click);
            // 
            // menuCurve5
            // 
            this.menuCurve5.Name = "menuCurve5";
            this.menuCurve5.ShortcutKeys = Keys.F5;
            this.menuCurve5.Size = new Size(152, 22);
            this.menuCurve5.Text = "Curve 5";
            this.menuCurve5.Click += new EventHandler(this.menuCurve_Click);
            // 
            // FrmCurveGraph
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.Control;
            this.ClientSize = new Size(1016, 719);
            this.ControlBox = false;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.curveGraph);
            this.Controls.Add(this.menuStrip1);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MainMenuStrip = this.menuStrip1;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmCurveGraph";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Throttle Curve";
            this.TopMost = true;
            this.panel1.ResumeLayout(false);
            ((ISupportInitialize)(this.curveGraph)).EndInit();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Writes the rounded profile minimum into tc[0], so the caller's array changes too.
        /// Convert.ToByte throws if that minimum rounds outside 0..255. Only indices 0, 32, …, 224
        /// are read, so tc needs at least 225 entries. Eight points result (for example tc[32] = 80
        /// gives point (32, 80)), followed by the end point, nine in all.
        /// </summary>
        private void plotChart(byte[] tc)
        {
            curveGraph.Series[CURVE_CHART].Points.Clear();
            //the first point of the curve starts at the minimum value of the profile
            if (chartType == ChartType.Brake)
            {
                tc[0] = Convert.ToByte(Math.Round(df.Profile.minimumBrake));
            }
            else
            {
                tc[0] = Convert.ToByte(Math.Round(df.Profile.minimumDrive));
            }
            //plot a point every 32 steps starting at x = 0, y = curve data
            for (int i = 0; i < 256; i++)
            {
                if (i % STEP_COUNT == 0)
                {
                    curveGraph.Series[CURVE_CHART].Points.AddXY(i, (double)tc[i]);
                }
            }

            //we have to set the last point of the curve and give fix value of x = 256 and y= 256 
            // last point at x = 256, y = 256 ALWAYS  
            curveGraph.Series[CURVE_CHART].Points.AddXY(256, 256);

        }

        #region Events

        /// <summary>
        /// A drag starts only when the hit test lands on a data point and the rounded axis X is on
        /// a step or in the three values just before the next one.
        /// </summary>
        private void Chart_MouseDown(object sender, MouseEventArgs e)
        {

            HitTestResult hitResult = curveGraph.HitTest(e.X, e.Y);

            selectedDataPoint = null;

            //only act when a data point is hit
            if (hitResult.ChartElementType == ChartElementType.DataPoint)
            {

                //Data points
                selectedDataPoint = (DataPoint)hitResult.Object;
                // Points at x above 254 cannot be dragged: that is the fixed end point (256, 256).
                // An editable point dragged up to 255 can still be taken again.
                if (selectedDataPoint.XValue > 254D)
                {

                    selectedDataPoint = null;
                    return;
                }
                //get mouseX value

                double mouseValueX = Math.Round(curveGraph.ChartAreas["Default"].AxisX.PixelPositionToValue(e.X));

                // For example, mouse X 95 gives 31 and is accepted, X 64 gives 0 and is accepted,
                // but X 40 gives 8 and is rejected.
                int value = (int)(mouseValueX % STEP_COUNT);

                if (value > 0 && value < 29)
                {
                    selectedDataPoint = null;
                    return;
                }

                //Show the XValue and Yvalue of the data point on the chart
                selectedDataPoint.ShowLabelAsValue = true;

                //set mouse cursor
                curveGraph.Cursor = Cursors.SizeNS;

            }
    

        }

        //
        // summary:
        // 		curve graph mousemove
        //
        private void Chart_MouseMove(object sender, MouseEventArgs e)
        {
            // The pixel is first clamped to the control's height. The axis value is then rounded
            // and clamped to the axis range 0..255, so a pixel that maps to 260.4 becomes 255.
            if (selectedDataPoint != null)
            {
                //get mouseY value

                //mouse Y pixel
                int mouseY = e.Y;
                if (mouseY < 0)
                {
                    mouseY = 0;
                }
                if (mouseY > (curveGraph.Size.Height - 1))
                {
                    mouseY = curveGraph.Size.Height - 1;
                }

                double mouseValueY = Math.Round(curveGraph.ChartAreas["Default"].AxisY.PixelPositionToValue(mouseY));
                mouseValueY = Math.Min(mouseValueY, curveGraph.ChartAreas["Default"].AxisY.Maximum);
                mouseValueY = Math.Max(mouseValueY, curveGraph.ChartAreas["Default"].AxisY.Minimum);

                selectedDataPoint.YValues[0] = mouseValueY;

                // update
                curveGraph.Invalidate();
            }
            else
            {

                // When nothing is being dragged, the hand cursor appears over a point whose
                // rounded X is at most 251 with remainder 0 or 30..31. Other hits leave the cursor
                // unchanged, and misses restore the default.
                HitTestResult hitResult = curveGraph.HitTest(e.X, e.Y);

                if (hitResult.ChartElementType == ChartElementType.DataPoint)
                {
                    //get mouseX value
                    double mouseValueX = Math.Round(curveGraph.ChartAreas["Default"].AxisX.PixelPositionToValue(e.X));

                    // last point is not movable
                    if (mouseValueX > 251)
                    {
                        return;
                    }

                    // show the hand cursor only near a movable point
                    int value = (int)(mouseValueX % STEP_COUNT);
                    if (value == 0 || value > 29)
                    {
                        curveGraph.Cursor = Cursors.Hand;
                        return;
                    }
                }
                else
                {
                    curveGraph.Cursor = Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Ends the drag started in MouseDown and hides the point's label again.
        /// </summary>
        private void Chart_MouseUp(object sender, MouseEventArgs e)
        {
            if (selectedDataPoint != null)
            {
                // Hide the YValues (if the MouseUp event occurrs on the actual chart) 
                selectedDataPoint.ShowLabelAsValue = false;

                //Un-drag data points
                selectedDataPoint = null;

                //Refresh
                curveGraph.Invalidate();

                curveGraph.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Each pair of neighbouring points fills cnt = X difference entries starting at 32·i,
        /// adding (next Y − this Y)/32 per entry. Example: (32, 80) to (64, 112) gives
        /// buffer[32..63] = 80, 81, …, 111. The segment (224, 200) to (256, 256) climbs 1.75 per
        /// entry and would reach 254 at index 255.
        /// </summary>
        internal byte[] GetNewData()
        {
            byte[] buffer = new byte[256];
            try
            {
                decimal indexStart = 0;
                decimal eachPointY = 0;
                int cnt = 0;

                for (int i = 0; i < curveGraph.Series[CURVE_CHART].Points.Count - 1; i++)
                {
                    indexStart = STEP_COUNT * i;

                    // convert data
                    eachPointY = Convert.ToDecimal(
                        (curveGraph.Series[CURVE_CHART].Points[i + 1].YValues[0] -
                         curveGraph.Series[CURVE_CHART].Points[i].YValues[0]) / STEP_COUNT);

                    cnt = Convert.ToInt32(
                        (curveGraph.Series[CURVE_CHART].Points[i + 1].XValue -
                         curveGraph.Series[CURVE_CHART].Points[i].XValue));

                    for (int j = 0; j < cnt; j++)
                    {
                        int idx = Convert.ToInt32(indexStart) + j;
                        if (idx < 256)
                        {
                            // Math.Round on a decimal rounds halves to even, so 10.5 becomes 10.
                            // The last segment climbs to 256, so each value is held to 255.
                            buffer[idx] = Convert.ToByte(Math.Min(255m,
                                Math.Round(
                                    Convert.ToDecimal(curveGraph.Series[CURVE_CHART].Points[i].YValues[0]) + (j * eachPointY))));
                        }

                    }

                }

                // Index 255 is forced to 255 whatever the last segment produced.
                buffer[255] = 255;

                return buffer;
            }
            catch
            {
                // On any exception the partly filled buffer is returned, with entries not yet
                // written left at zero.
                return buffer;
            }
        }


        /// <summary>
        /// The slope starts from the first point's current value: width = (256 − y0)/8, so y0 = 0
        /// gives 0, 32, …, 224 for the eight editable points. Point 0 is then overwritten with the
        /// profile minimum and the end point kept at 256. The reference line is not changed.
        /// </summary>
        private void btnReset_Click(object sender, System.EventArgs e)
        {
            double x = curveGraph.Series[CURVE_CHART].Points[0].YValues[0];
            double width = (256 - curveGraph.Series[CURVE_CHART].Points[0].YValues[0]) / 8;
            for (int i = 0; i < 256; i++)
            {
                if ((i % STEP_COUNT == 0))
                {
                    curveGraph.Series[CURVE_CHART].Points[i / STEP_COUNT].YValues[0] = Math.Round(x, 0);
                    x += width;
                }
            }

            if (chartType == ChartType.Throttle)
            {
                curveGraph.Series[CURVE_CHART].Points[0].YValues[0] = df.Profile.minimumDrive;
            }
            else
            {
                curveGraph.Series[CURVE_CHART].Points[0].YValues[0] = df.Profile.minimumBrake;
            }

            curveGraph.Series[CURVE_CHART].Points[curveGraph.Series[CURVE_CHART].Points.Count - 1].YValues[0] = 256;

            curveGraph.Invalidate();
        }

        private void menuExit_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The loaded bytes replace the plotted points through plotChart, which also overwrites
        /// their first entry with the profile minimum. Any exception is passed to ClsErrorLog and
        /// its message shown.
        /// </summary>
        private void menuImport_Click(object sender, System.EventArgs e)
        {
            try
            {
                using OpenFileDialog openFileDialog = new OpenFileDialog();
                openFileDialog.Filter = "Curve Files (*.txt; *.csv)|*.txt; *.csv|All files (*.*)|*.*";

                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    ClsFileHandler csv = new ClsFileHandler();
                    byte[] loadedFile = csv.ReadFile(openFileDialog.FileName);

                    plotChart(loadedFile);
                    curveGraph.Invalidate();
                }
            }
            catch (Exception ex)
            {
                new ClsErrorLog("menuImport_Click", null, df);
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Saves the interpolated 256 bytes from GetNewData, not the nine plotted points.
        /// </summary>
        private void menuExport_Click(object sender, System.EventArgs e)
        {
            try
            {
                using SaveFileDialog saveFileDialog = new SaveFileDialog();
                saveFileDialog.Filter = "Curve Files (*.txt; *.csv)|*.txt; *.csv|All files (*.*)|*.*";

                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    byte[] newThrottle = GetNewData();

                    ClsFileHandler csv = new ClsFileHandler();
                    csv.WriteFile(newThrottle, saveFileDialog.FileName);
                }
            }
            catch (Exception ex)
            {
                new ClsErrorLog("menuExport_Click", null, df);
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// The curve number is the menu text after "Curve ", so "Curve 3" in brake mode loads
        /// "\default\brake3.csv" under Application.StartupPath. Substring throws if an item's text
        /// is shorter than that prefix, and the error is then logged and shown.
        /// </summary>
        private void menuCurve_Click(object sender, EventArgs e)
        {
            try
            {
                byte[] loadedFile = new byte[256];

                //sender is a drop down menu item
                String menuString = ((ToolStripMenuItem)sender).Text;
                //grab the number of curve from the string
                String numCurve = menuString.Substring("Curve ".Length);

                //path of the default curve file, relative to the application folder
                String folderPath = "\\default\\";
                if (chartType == ChartType.Brake)
                {
                    folderPath = folderPath + "brake" + numCurve + ".csv";
                }
                else
                {
                    folderPath = folderPath + "throttle" + numCurve + ".csv";
                }

                ClsFileHandler csv = new ClsFileHandler();
                loadedFile = csv.ReadFile(Application.StartupPath + folderPath);

                plotChart(loadedFile);
                curveGraph.Invalidate();

            }
            catch (Exception ex)
            {
                new ClsErrorLog("menuCurve_Click", null, df);
                MessageBox.Show(ex.Message);
            }
        }
        #endregion
    }

}
