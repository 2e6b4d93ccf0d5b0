/*
 * Builds a Dundas chart with three side-by-side areas (brake, dead band, forward) and lets the
 * user drag their data points to set minimum brake, minimum drive and drag brake values. The
 * constructor calls initChart, which creates the areas, series and titles and hooks the three
 * mouse handlers. MouseDown stores the data point under the pointer, and MouseMove then turns the
 * pointer's Y pixel into an axis value through PPTV. That value is clamped to the first and last
 * entries of a settings list, and the Update methods move the points, cursors and labels and raise
 * events. MouseUp clears the stored point and reports all cursor positions through OnGraphUpdate,
 * while the profile's DBDFlag decides whether drag brake follows minimum brake.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Dundas.Charting.WinControl;
using EscProgrammer.Properties;
using Font=System.Drawing.Font;
using Graphics=System.Drawing.Graphics;



namespace EscProgrammer
{
	public class ClsChartUpdate
	{
//*************************************************************************		
		//--------------DELEGATE DECLARATIONS--------------
		internal delegate void GraphEventHandler(object sender, GraphEventArgs args);
		/// <summary>
		/// Handler for OnGraphUpdate, raised from myChart_MouseUp with the brake, forward and dead
		/// band cursor positions plus a drag brake value.
		/// </summary>
		internal delegate void UpdateEventHandler(object sender, UpdateEventArgs args);
		/// <summary>
		/// Handler for OnDBGraphUpdate, raised only by UpdateDragBrake. OnGraphChange is raised by
		/// UpdateMinimumDrive, UpdateMinimumBrake and UpdateDeadBand.
		/// </summary>
		internal delegate void UpdateEventDBHandler(object sender, UpdateDBEventArgs args);
		//-------------EVENT DECLARATIONS-------------
		internal event GraphEventHandler OnGraphChange;
		/// <summary>
		/// Fires only when the mouse is released, so subscribers get one report per drag rather
		/// than one per move.
		/// </summary>
		internal event UpdateEventHandler OnGraphUpdate;
		internal event UpdateEventDBHandler OnDBGraphUpdate;
		//---------------MEMBER VARIABLES------------------
		private const string DESCRIPTION_TITLE = "DiscriptionTitle";
		/// <summary>
		/// These three strings name both a ChartArea and the Series drawn in it, so every lookup by
		/// area or series name depends on them matching.
		/// </summary>
		private const string DEAD_BAND_STR = "dead band";
		private const string FORWARD_STR = "forward";
		private const string BRAKE_STR = "brake";
		Label labelDB = new Label();
		private Chart myChart;
		DataHandle dh;
		Panel mainPnl;
		/// <summary>
		/// Non-null from a MouseDown on a data point until the next MouseUp; MouseMove treats
		/// non-null as a drag in progress.
		/// </summary>
		DataPoint selectedDataPoint;
		/// <summary>
		/// Has the same lifetime as selectedDataPoint; MouseMove moves a point's Y value only while
		/// this is set.
		/// </summary>
		HitTestResult graphHitTest;

		/// <summary>
		/// p hosts the chart and p1 is the panel whose labels and radio buttons MouseMove recolours
		/// by control name. dh must be set before any mouse or Update call, because they read
		/// dh.DataConfig.Profile.
		/// </summary>
		public ClsChartUpdate(Panel p, DataHandle d, Panel p1)
		{
			dh = d;
			myChart = new Chart();
			initChart(p);	
			mainPnl = p1;
		}
		///<summary> Initializes the Chart Control </summary>		
		private void initChart(Panel pnl)
		{
			labelDB.Text = "dfgfdg";
			labelDB.Location = new Point(200, 210);
			labelDB.Font = new Font("Arial", 8, FontStyle.Regular, GraphicsUnit.Point, (Byte)0);
			labelDB.Size = new System.Drawing.Size(40, 13);

			// The areas are placed by hand rather than auto-laid out, so their X, Width and Height
			// values below decide how the bands line up.
			ChartArea forwardArea = new ChartArea();
			ChartArea brakeArea = new ChartArea();
			ChartArea deadbandArea = new ChartArea();
			Legend labelLegend = new Legend();
			Series fwdBackgroundSeries = new Series();
			// The forward ramp rises from (0,0) to (100,100) and the brake ramp falls from (0,100)
			// to (100,0), giving mirrored triangles on either side of the dead band.
			DataPoint fwdMinValue = new DataPoint(0,0);
			DataPoint fwdMaxValue = new DataPoint(100,100);
			Series brkBackgroundSeries = new Series();
			DataPoint brkMinValue = new DataPoint(0,100);
			DataPoint brkMaxValue = new DataPoint(100,0);
			Series deadbandSeries = new Series();
			// The dead band starts as a flat strip at Y 20 from X 0 to X 6; dragging moves both
			// points' Y together.
			DataPoint deadbandValue = new DataPoint(0,20);
			DataPoint deadbandValue1 = new DataPoint(6,20);
			Title arrowTitle = new Title();
			Title descriptTitle = new Title();
			Title textTitle = new Title();
//--------- New Chart Definition -------------		
			pnl.Controls.Add(this.myChart);
			((System.ComponentModel.ISupportInitialize)(this.myChart)).BeginInit();
			myChart.BackColor = System.Drawing.Color.FromArgb((Byte)255, (Byte)215, (Byte)214, (Byte)215);

//--------- Forward (ON) ChartArea Definitions -------------
			forwardArea.AlignOrientation = AreaAlignOrientation.All;
			forwardArea.AxisX.Enabled = AxisEnabled.False;
			forwardArea.AxisX.MajorGrid.Enabled = false;
			forwardArea.AxisX.Margin = false;
			forwardArea.AxisX.View.Zoomable = false;
			forwardArea.AxisX2.View.Zoomable = false;
			forwardArea.AxisY.View.Zoomable = false;
			forwardArea.AxisY.Enabled = AxisEnabled.False;
			forwardArea.AxisY.LabelsAutoFit = false;
			forwardArea.AxisY.LabelStyle.Enabled = false;
			forwardArea.AxisY2.Margin = false;
			forwardArea.AxisY2.View.Zoomable = false;
			// The forward area uses only its right-hand secondary Y axis, which is why PPTV reads
			// AxisY2 for it and the forward series sets YAxisType to Secondary.
			forwardArea.AxisY2.Title = "% FULL DRIVE";
			forwardArea.AxisY2.TitleFont = new Font("Arial Black", 8.25F, FontStyle.Regular, GraphicsUnit.Point, (Byte)0);
			forwardArea.BorderColor = System.Drawing.Color.Empty;
			forwardArea.CursorY.AutoScroll = false;
			forwardArea.CursorY.Interval = 0.1;
			// The cursor is tied to the secondary axis, so SetCursorPosition values in
			// UpdateMinimumDrive use the same scale as the forward points.
			forwardArea.CursorY.AxisType = AxisType.Secondary;
			forwardArea.CursorY.IntervalOffsetType = DateTimeIntervalType.Number;
			forwardArea.CursorY.IntervalType = DateTimeIntervalType.Number;
			forwardArea.CursorY.LineWidth = 3;
			forwardArea.CursorY.LineColor = System.Drawing.Color.Green;
			// With user interaction off, the cursor lines move only through SetCursorPosition
			// calls in the Update methods, not by clicking.
			forwardArea.CursorY.UserEnabled = false;
			forwardArea.CursorY.UserSelection = false;
			forwardArea.Name = FORWARD_STR;
			forwardArea.Position.Auto = false;
			forwardArea.Position.Height = 80F;
			forwardArea.Position.Width = 38F;
			forwardArea.Position.Y = 10F;


//--------- Reverse (BRAKE) ChartArea Definitions -------------
			brakeArea.AlignOrientation = AreaAlignOrientation.All;
			brakeArea.AxisX.Enabled = AxisEnabled.False;
			brakeArea.AxisX.MajorGrid.Enabled = false;
			brakeArea.AxisX.Margin = false;
			brakeArea.AxisX.View.Zoomable = false;
			brakeArea.AxisY2.LabelStyle.Enabled = false;
			brakeArea.AxisY.Margin = false;
			brakeArea.AxisY.View.Zoomable = false;
			// The brake area uses its left-hand primary Y axis, and its cursor below is tied to
			// that same axis.
			brakeArea.AxisY.Title = "% FULL BRAKE";
			brakeArea.AxisY.TitleFont = new Font("Arial Black", 8.25F, FontStyle.Regular, GraphicsUnit.Point, (Byte)0);
			brakeArea.AxisY2.Enabled = AxisEnabled.False;
			brakeArea.BorderColor = System.Drawing.Color.Empty;
			brakeArea.CursorY.AxisType = AxisType.Primary;
			brakeArea.CursorY.AutoScroll = false;
			brakeArea.CursorY.Interval = 0.1;
			brakeArea.CursorY.IntervalOffsetType = DateTimeIntervalType.Number;
			brakeArea.CursorY.IntervalType = DateTimeIntervalType.Number;
			brakeArea.CursorY.LineWidth = 3;
			brakeArea.CursorY.UserEnabled = false;
			brakeArea.CursorY.UserSelection = false;
			brakeArea.CursorY.LineColor = System.Drawing.Color.DarkRed;
			brakeArea.Name = BRAKE_STR;
			brakeArea.Position.Auto = false;
			brakeArea.Position.Height = 80F;
			brakeArea.Position.Width = 38F;
			brakeArea.Position.X = 0F;
			brakeArea.Position.Y = 10F;


//--------- Deadband ChartArea Definitions -------------
			deadbandArea.AlignOrientation = AreaAlignOrientation.All;
			deadbandArea.AxisX.IntervalAutoMode = IntervalAutoMode.FixedCount;
			deadbandArea.AxisX.IntervalType = DateTimeIntervalType.Number;
			deadbandArea.AxisX.MajorGrid.Enabled = true;
			deadbandArea.AxisX.MajorTickMark.Enabled = false;
			deadbandArea.AxisX.Margin = false;
			deadbandArea.AxisX.LabelStyle.Enabled = false;
			deadbandArea.AxisX.LabelsAutoFit = false;
			deadbandArea.AxisX.MajorGrid.Enabled = false;
			deadbandArea.AxisX.View.Zoomable = false;
			deadbandArea.AxisX2.Enabled = AxisEnabled.False;
			deadbandArea.AxisX2.View.Zoomable = false;
			deadbandArea.AxisY.LabelStyle.Enabled = false;
			deadbandArea.AxisY.MajorTickMark.Enabled = false;
			deadbandArea.AxisY.LineStyle = ChartDashStyle.NotSet;
			// A fixed 0 to 100 range puts dead band Y values on the same percentage scale as the
			// brake values that clamp them in MouseMove.
			deadbandArea.AxisY.Maximum = 100;
			deadbandArea.AxisY.Minimum = 0;
			deadbandArea.AxisY2.Enabled = AxisEnabled.False;
			deadbandArea.AxisY2.View.Zoomable = false;
			deadbandArea.CursorX.AutoScroll = false;
			deadbandArea.CursorX.Interval = 0.1;
			deadbandArea.CursorX.AxisType = AxisType.Primary;
			deadbandArea.CursorX.IntervalOffsetType = DateTimeIntervalType.Number;
			deadbandArea.CursorX.IntervalType = DateTimeIntervalType.Number;
			deadbandArea.CursorX.LineWidth = 2;
			deadbandArea.CursorX.LineColor = System.Drawing.Color.MediumBlue;
			// The vertical dead band cursor is also moved only in code, by UpdateDeadBand.
			deadbandArea.CursorX.UserEnabled = false;
			deadbandArea.CursorX.UserSelection = false;
			deadbandArea.BorderStyle = ChartDashStyle.NotSet;
			deadbandArea.Name = DEAD_BAND_STR;
			deadbandArea.Position.Auto = false;
			deadbandArea.Position.Height = 68.7F;
			deadbandArea.Position.Width = 7.96F;
			// Positions are percentages of the chart. With brake at X 0 and width 38 this gives 0
			// + 38 - 1 + 0.7 = 37.7, slightly overlapping the brake area.
			deadbandArea.Position.X = (float)(brakeArea.Position.X + brakeArea.Position.Width - 1 + .7);
			deadbandArea.Position.Y = 15.8F;
			// Gives 37.7 + 7.96 - 10 = 35.66. UpdateDeadBand later replaces this with the dead
			// band's X plus its new width.
			forwardArea.Position.X = deadbandArea.Position.X + deadbandArea.Position.Width - 10;
			myChart.ChartAreas.Add(deadbandArea);
			myChart.ChartAreas.Add(forwardArea);
//-------------------------------------------

			myChart.ChartAreas.Add(brakeArea);


//--------- New Chart Definition -------------		
			this.myChart.Location = new System.Drawing.Point(3, 3);
			this.myChart.Name = "chart1";
			// Fill docking sizes the chart to the host panel after the fixed Size and Height below
			// are set.
			this.myChart.Dock = DockStyle.Fill;

//--------- Forward (ON) Series Definitions -------------
			fwdMinValue.SetAttribute("name", "drive");
			fwdMaxValue.SetAttribute("name", "drive");
			fwdBackgroundSeries.ChartArea = FORWARD_STR;
			fwdBackgroundSeries.Type = (SeriesChartType)11;
			fwdBackgroundSeries.Color = System.Drawing.Color.FromArgb((Byte)200, (Byte)0, (Byte)200, (Byte)0);
			fwdBackgroundSeries.Name = FORWARD_STR;
			fwdBackgroundSeries.Points.Add(fwdMinValue);
			fwdBackgroundSeries.Points.Add(fwdMaxValue);
			// This must match the forward area, whose only enabled Y axis is the secondary one.
			fwdBackgroundSeries.YAxisType = AxisType.Secondary;
//-------------------------------------------


//--------- Reverse (BRAKE) Series Definitions -------------
			brkMinValue.SetAttribute("name", BRAKE_STR);
			brkMaxValue.SetAttribute("name", BRAKE_STR);
			// Index 1 of this series is the (100,0) point. MouseMove, UpdateMinimumBrake and
			// UpdateDragBrake move that point to set the brake value.
			brkBackgroundSeries.ChartArea = BRAKE_STR;
			brkBackgroundSeries.Type = (SeriesChartType)11;
			brkBackgroundSeries.Color = System.Drawing.Color.FromArgb((Byte)200, (Byte)255, (Byte)0, (Byte)0);
			brkBackgroundSeries.Name = BRAKE_STR;
			brkBackgroundSeries.Points.Add(brkMinValue);
			brkBackgroundSeries.Points.Add(brkMaxValue);
//-------------------------------------------


//--------- Deadband Series Definitions -------------
			deadbandSeries.Type = (SeriesChartType)11;
			deadbandSeries.ChartArea = DEAD_BAND_STR;
			deadbandSeries.Color = System.Drawing.Color.FromArgb((Byte)130, (Byte)0, (Byte)0, (Byte)200);
			deadbandSeries.Name = DEAD_BAND_STR;
			deadbandValue.SetAttribute("name", "deadBand");
			deadbandValue1.SetAttribute("name", "deadBand");
			deadbandSeries.Points.Add(deadbandValue);
			deadbandSeries.Points.Add(deadbandValue1);
			// The dead band series and its area are added first, before the forward and brake
			// ones.
			myChart.Series.Add(deadbandSeries);
//-------------------------------------------

			myChart.Series.Add(fwdBackgroundSeries);
			myChart.Series.Add(brkBackgroundSeries);

//--------- Chart Legend Definitions -------------
			labelLegend.Enabled = false;
			labelLegend.Name = "Default";
			myChart.Legends.Add(labelLegend);

//--------- Chart Size Definitions -------------
			myChart.Size = new System.Drawing.Size(300, 270);
			this.myChart.TabIndex = 0;
			this.myChart.Text = "chart1";
			// Height is overridden again once Fill docking takes effect; MouseMove clamps the
			// pointer to whatever myChart.Size.Height is at that moment.
			myChart.Height = 120;
						
//--------- Chart Title Definitions -------------
			arrowTitle.Docking = Docking.Bottom;
			arrowTitle.DockInsideChartArea = false;
			arrowTitle.Name = "DefaultTitle";
			arrowTitle.Docking = Docking.Bottom;
			descriptTitle.Docking = Docking.Top;
			descriptTitle.DockInsideChartArea = false;
			// Found by name through myChart.Titles[DESCRIPTION_TITLE] in the mouse handlers.
			descriptTitle.Name = DESCRIPTION_TITLE;
			descriptTitle.Text = "";
			textTitle.Docking = Docking.Bottom;
			textTitle.DockInsideChartArea = false;
			textTitle.Position.Auto = true;
			textTitle.Position.X = deadbandArea.Position.X + 4.3f;
			textTitle.Position.Y = 90;
			myChart.Titles.Add(arrowTitle);
			myChart.Titles.Add(descriptTitle);
			myChart.Titles.Add(textTitle);
//-------------------------------------

			myChart.MouseDown += new MouseEventHandler(this.myChart_MouseDown);
			myChart.MouseUp += new MouseEventHandler(this.myChart_MouseUp);
			myChart.MouseMove += new MouseEventHandler(this.myChart_MouseMove);
			// Custom point attribute that places each series' value label relative to its point.
			myChart.Series[FORWARD_STR]["LabelStyle"] = "TopRight";
			myChart.Series[BRAKE_STR]["LabelStyle"] = "TopLeft";
			myChart.Series[DEAD_BAND_STR]["LabelStyle"] = "TopLeft";
			((System.ComponentModel.ISupportInitialize)(this.myChart)).EndInit();
		}
//*************************************************************************
		/// <summary>
		///<param name="region">Chart Region name</param>
		///<param name="coordinate">Pixel coordinate</param>
		///<returns>
		/// value of graph for specified coordinate
		///</returns>
		/// </summary>
		private double PPTV(string region, int coordinate)
		{
			// Converts a pixel Y to a value on the axis that region's series is plotted against:
			// primary for brake and dead band, secondary for forward. Any other name yields 0.
			if (region == BRAKE_STR)
			{
				return myChart.ChartAreas[region].AxisY.PixelPositionToValue(coordinate);				
			}
			if (region == FORWARD_STR)
			{
				return myChart.ChartAreas[region].AxisY2.PixelPositionToValue(coordinate);				
			}
			if (region == DEAD_BAND_STR)
			{
				return myChart.ChartAreas[region].AxisY.PixelPositionToValue(coordinate);				
			}
			return 0;
		}
//*************************************************************************							
		private void myChart_MouseDown(object sender, MouseEventArgs e) 
		{
			// The hit test runs on every press, but a drag starts only when the pointer is over a
			// data point.
			HitTestResult hitTest = myChart.HitTest(e.X, e.Y);
			if (hitTest.ChartElementType == ChartElementType.DataPoint)
			{
				// Stored so MouseMove can read the point's name attribute on every move until
				// MouseUp.
				selectedDataPoint = (DataPoint)hitTest.Object;
				graphHitTest = hitTest;
				if (hitTest.ChartArea.Name == FORWARD_STR)
				{				
					// The vertical resize cursor signals that only the point's Y value follows the
					// mouse.
					myChart.Cursor = Cursors.SizeNS;
					myChart.Titles[DESCRIPTION_TITLE].Text = "Minimum Drive";
				}
				else if (hitTest.ChartArea.Name == BRAKE_STR)
				{					
					myChart.Cursor = Cursors.SizeNS;
					myChart.Titles[DESCRIPTION_TITLE].Text = "Minimum Brake";
				}
				else if (hitTest.ChartArea.Name == DEAD_BAND_STR)
				{					
					myChart.Cursor = Cursors.SizeNS;
					myChart.Titles[DESCRIPTION_TITLE].Text = "Dead Band";
				}
			}
			if (hitTest.ChartArea != null && hitTest.ChartArea.Name == "Dead Band")
			{
				myChart.Cursor = Cursors.SizeWE;
				myChart.Titles[DESCRIPTION_TITLE].Text = "Dead Band";
			}
		}		
		private void myChart_MouseUp(object sender, MouseEventArgs e)
		{
			// Clearing the stored point ends the drag, so MouseMove returns to hover mode on the
			// next move.
			myChart.Titles[DESCRIPTION_TITLE].Text = "";
			selectedDataPoint = null;
			graphHitTest = null;

			if (OnGraphUpdate != null)
			{
				// With DBDFlag 0 the fourth value repeats the brake cursor, because drag brake
				// follows minimum brake in that mode. Otherwise it is the dead band's own Y value.
				if (dh.DataConfig.Profile.DBDFlag == 0)
				{
					OnGraphUpdate(this, new UpdateEventArgs(myChart.ChartAreas[BRAKE_STR].CursorY.Position, myChart.ChartAreas[FORWARD_STR].CursorY.Position, myChart.ChartAreas[DEAD_BAND_STR].CursorX.Position, myChart.ChartAreas[BRAKE_STR].CursorY.Position));
				}
				else
				{
					OnGraphUpdate(this, new UpdateEventArgs(myChart.ChartAreas[BRAKE_STR].CursorY.Position, myChart.ChartAreas[FORWARD_STR].CursorY.Position, myChart.ChartAreas[DEAD_BAND_STR].CursorX.Position, myChart.Series[DEAD_BAND_STR].Points[0].GetValueY(0)));
				}
				myChart.Cursor = Cursors.Default;
			}
		}

//*************************************************************************
		private void myChart_MouseMove(object sender, MouseEventArgs e)
		{
			// Drag path: convert the pointer to a value, clamp it, move the point, highlight the
			// matching control on mainPnl, then call the Update method that syncs cursors, labels
			// and the profile.
			if (selectedDataPoint != null)
			{
				double minimumValue = 0;
				int mouseYPosition = e.Y;

				// Clamping to 0 through Height-1 keeps PPTV inside the chart while dragging past
				// its edge; for example, a Y of -15 becomes 0.
				if (mouseYPosition < 0)
				{ mouseYPosition = 0; }
				if (mouseYPosition > myChart.Size.Height - 1)
				{ mouseYPosition = myChart.Size.Height - 1; }

				if (selectedDataPoint.CustomAttributes.ToString() == "name=brake")
				{
					minimumValue = PPTV(BRAKE_STR, mouseYPosition);

					// Limits are the first and last entries of the settings list, parsed as
					// doubles. The list is assumed to be non-empty and ordered low to high. With
					// entries "5" through "50", a pointer value of 62.3 becomes 50.
					if (minimumValue < (double.Parse(Settings.Default.defaultMinBrake[0].ToString())))
					{ minimumValue = double.Parse(Settings.Default.defaultMinBrake[0].ToString()); }

					if (minimumValue > (double.Parse(Settings.Default.defaultMinBrake[(Settings.Default.defaultMinBrake.Count) - 1].ToString())))
					{ minimumValue = double.Parse(Settings.Default.defaultMinBrake[(Settings.Default.defaultMinBrake.Count) - 1].ToString()); }

					if (graphHitTest != null)
					{
						// Moves the ramp's (100,0) end right away. UpdateMinimumBrake then sets
						// the same point again, along with its label and the cursor.
						myChart.Series[BRAKE_STR].Points[1].SetValueY(minimumValue);
					}
					mainPnl.Controls["lblcbo1"].BackColor = System.Drawing.Color.FromArgb(200, 250, 0, 0);
					UpdateMinimumBrake(minimumValue);
				}

				if (selectedDataPoint.CustomAttributes.ToString() == "name=drive")
				{
					minimumValue = PPTV(FORWARD_STR, mouseYPosition);

					if (minimumValue < (double.Parse(Settings.Default.defaultMinDrive[0].ToString())))
					{ minimumValue = double.Parse(Settings.Default.defaultMinDrive[0].ToString()); }

					if (minimumValue > (double.Parse(Settings.Default.defaultMinDrive[(Settings.Default.defaultMinDrive.Count) - 1].ToString())))
					{ minimumValue = double.Parse(Settings.Default.defaultMinDrive[(Settings.Default.defaultMinDrive.Count) - 1].ToString()); }

					if (graphHitTest != null)
					{
						// For drive the movable point is index 0, the (0,0) end of the forward
						// ramp.
						myChart.Series[FORWARD_STR].Points[0].SetValueY(minimumValue);
					}
					mainPnl.Controls["lblcbo4"].BackColor = System.Drawing.Color.FromArgb(200, 0, 200, 0);
					UpdateMinimumDrive(minimumValue);
				}

				if (selectedDataPoint.CustomAttributes.ToString() == "name=deadBand")
				{
					minimumValue = PPTV(DEAD_BAND_STR, mouseYPosition);

					// Dead band values are clamped with the brake limits, not a list of their own.
					if (minimumValue < (double.Parse(Settings.Default.defaultMinBrake[0].ToString())))
					{ minimumValue = double.Parse(Settings.Default.defaultMinBrake[0].ToString()); }

					if (minimumValue > (double.Parse(Settings.Default.defaultMinBrake[(Settings.Default.defaultMinBrake.Count) - 1].ToString())))
					{ minimumValue = double.Parse(Settings.Default.defaultMinBrake[(Settings.Default.defaultMinBrake.Count) - 1].ToString()); }

					if (graphHitTest != null)
					{
						// Both points get the same Y, so the strip stays level as it moves.
						myChart.Series[DEAD_BAND_STR].Points[0].SetValueY(minimumValue);
						myChart.Series[DEAD_BAND_STR].Points[1].SetValueY(minimumValue);
					}

					mainPnl.Controls["flpDragBrake"].BackColor = System.Drawing.Color.FromArgb(100, 0, 0, 200);
					mainPnl.Controls["flpDragBrake"].Controls["lblcbo2"].BackColor = System.Drawing.Color.FromArgb(0, 132, 130, 206); 
					mainPnl.Controls["flpDragBrake"].Controls["radDragBrakeOn"].BackColor = System.Drawing.Color.FromArgb(0, 132, 130, 206); 
					mainPnl.Controls["flpDragBrake"].Controls["radDragBrakeOff"].BackColor = System.Drawing.Color.FromArgb(0, 132, 130, 206); 
					Console.WriteLine(minimumValue);
					UpdateDragBrake(minimumValue);
				}
				// Redraws once after whichever branch ran, so the moved points appear during the
				// drag.
				myChart.Invalidate();
			}
			else
			{
				// Hover path: clears all highlights on each move, then shows a hand cursor over
				// any data point to show it can be dragged.
				mainPnl.Controls["lblcbo4"].BackColor = System.Drawing.SystemColors.ControlDark;
				mainPnl.Controls["lblcbo1"].BackColor = System.Drawing.SystemColors.ControlDark;
				mainPnl.Controls["flpDragBrake"].BackColor = System.Drawing.SystemColors.ControlDark; 
				mainPnl.Controls["flpDragBrake"].Controls["lblcbo2"].BackColor = System.Drawing.SystemColors.ControlDark; 
				mainPnl.Controls["flpDragBrake"].Controls["radDragBrakeOn"].BackColor = System.Drawing.SystemColors.ControlDark; 
				mainPnl.Controls["flpDragBrake"].Controls["radDragBrakeOff"].BackColor = System.Drawing.SystemColors.ControlDark; 
				HitTestResult hitTest = myChart.HitTest(e.X, e.Y);
				if (hitTest.ChartElementType == ChartElementType.DataPoint)
				{
					myChart.Cursor = Cursors.Hand;
				}
				else
				{ myChart.Cursor = Cursors.Default; }
			}
		}		
//*************************************************************************
		/// <summary>
		///<param name="value">Minimum Drive value</param>
		///</summary>
		internal void UpdateMinimumDrive(double value)
		{			
			// A NaN value becomes 0, so the cursor, point and label never take NaN.
			if (double.IsNaN(value)) { value = 0; }
			DataPoint dp = myChart.Series[FORWARD_STR].Points[0];
			// Sets the green cursor line and the point's Y to the same value. Unlike the brake
			// setters, this writes nothing to dh's profile.
			myChart.ChartAreas[FORWARD_STR].CursorY.SetCursorPosition(value);
			dp.YValues[0] = value;
			myChart.Invalidate(); 
			// Label has one decimal place; for example, 12.345 is shown as 12.3.
			dp.Label = string.Format("{0:0.0}",value);
			if (OnGraphChange != null) 
			{
				OnGraphChange(this, new GraphEventArgs(value,"Minimum Drive"));
			}
		}
//*************************************************************************
		/// <summary>
		///<param name="value">Minimum Brake value</param>
		///</summary>
		internal void UpdateMinimumBrake(double value)
		{			
			if (double.IsNaN(value)) { value = 0; }
			DataPoint dpBrk = myChart.Series[BRAKE_STR].Points[1];
			DataPoint dp = myChart.Series[DEAD_BAND_STR].Points[0];
			DataPoint dpy = myChart.Series[DEAD_BAND_STR].Points[1];
			myChart.ChartAreas[BRAKE_STR].CursorY.SetCursorPosition(value);
			// DBDFlag 0 ties drag brake to minimum brake: both dead band points, the dead band
			// label and profile.dragBrake take the same value. Otherwise only the brake point and
			// minimumBrake change.
			if (dh.DataConfig.Profile.DBDFlag == 0)
			{
				dpBrk.YValues[0] = value;
				dp.YValues[0] = value;
				dpy.YValues[0] = value;
				dpy.Label = string.Format("{0:0.0}",value);
				dh.DataConfig.Profile.minimumBrake = value;
				dh.DataConfig.Profile.dragBrake = value;
			}
			else
			{
				dpBrk.YValues[0] = value;
				dh.DataConfig.Profile.minimumBrake = value;
			}
			// The brake point's label is refreshed in both modes.
			dpBrk.Label = string.Format("{0:0.0}",value);
			myChart.Invalidate();
			if (OnGraphChange != null) {
				OnGraphChange(this, new GraphEventArgs(value,"Minimum Brake"));
			}
	}
//*************************************************************************
		/// <summary>
		///<param name="value">Dead Band value</param>
		///</summary>
		internal void UpdateDeadBand(double value)
		{			
			if (double.IsNaN(value)) { value = 0; }
			// The dead band width is value * 4 percent, and the forward area is moved to start at
			// the dead band's new right edge. For example, 2 gives a width of 8 and a forward X 8
			// past the dead band's X.
			myChart.ChartAreas[FORWARD_STR].Position.X = myChart.ChartAreas[DEAD_BAND_STR].Position.X + float.Parse((value*4).ToString());
			myChart.ChartAreas[DEAD_BAND_STR].CursorX.SetCursorPosition(value);
			myChart.ChartAreas[DEAD_BAND_STR].Position.Width = (float)(value*4);
			myChart.Invalidate();
			if (OnGraphChange != null) 
			{
				OnGraphChange(this, new GraphEventArgs(value,"Dead Band"));
			}
		}
//*************************************************************************
		/// <summary>
		///<param name="value">Drag Brake value</param>
		///</summary>
		internal void UpdateDragBrake(double value)
		{
			if (double.IsNaN(value)) { value = 0; }
			DataPoint dp  = myChart.Series[BRAKE_STR].Points[1];			
			DataPoint dpy = myChart.Series[DEAD_BAND_STR].Points[1];			
			DataPoint dpz = myChart.Series[DEAD_BAND_STR].Points[0];
			// Mirrors UpdateMinimumBrake. In mode 0 the brake point, cursor and both profile
			// fields move together; otherwise only the dead band points, their label and dragBrake
			// change.
			if (dh.DataConfig.Profile.DBDFlag == 0)
			{
				dp.YValues[0] = value;
				dpy.YValues[0] = value;
				dpz.YValues[0] = value;
				myChart.ChartAreas[BRAKE_STR].CursorY.SetCursorPosition(value);
				dp.Label = string.Format("{0:0.0}",value);
				dpy.Label = string.Format("{0:0.0}",value);
				dh.DataConfig.Profile.minimumBrake = value;
				dh.DataConfig.Profile.dragBrake = value;
			}
			else
			{
				dh.DataConfig.Profile.dragBrake = value;
				dpy.YValues[0] = value;
				dpz.YValues[0] = value;
				dpy.Label = string.Format("{0:0.0}",value);
			}
			myChart.Invalidate();
			if (OnDBGraphUpdate != null) 
			{
				// Raises OnDBGraphUpdate instead of OnGraphChange, so subscribers of the latter
				// are not told about drag brake changes.
				OnDBGraphUpdate(this, new UpdateDBEventArgs(value));
			}
		}
	}
}
