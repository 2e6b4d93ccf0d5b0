using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Dundas.Charting.WinControl;
using Xunit;

namespace EscProgrammer.Tests
{
    /// <summary>
    /// The jobs of the main window, each through FrmMain as the program starts it, with the
    /// controller stand-in behind the FTDI driver.
    /// </summary>
    public class FrmMainTests : MainWindowTests
    {
        private static double Value(ComboBox cb)
        {
            // Parses the box text in the current culture, the same culture the tests use when they
            // type values such as "7.5".
            return double.Parse(cb.Text);
        }

        [Fact]
        public void StartsWithTheDefaultsOnThePage()
        {
            Assert.Equal(11, form.cbMinBrake.Items.Count);
            Assert.Equal("Off", form.cbCurrentLimit.Text);
            Assert.Equal("1 kHz", form.cbDriveFreq.Text);
            Assert.True(form.radThrottleDefault.Checked);
            // The default throttle curve ends at 255.
            Assert.Equal(255, form.dh.DataConfig.ThrottleConfig[255]);
            Assert.Contains(form.pnlHelp.Controls.Cast<Control>(), c => c.Text == "Settings");
        }

        [Fact]
        public void ConnectBringsTheControllersSettingsAndVersion()
        {
            Connect(form);

            Assert.Contains("version 1.05", form.lblStatus.Text);
            Assert.Equal(10, Value(form.cbMinBrake));
            Assert.Equal(5, Value(form.cbDragBrake));
            Assert.Equal(4, Value(form.cbDeadBand));
            Assert.Equal(5, Value(form.cbMinForward));
            Assert.Equal(2, form.cbCurrentLimit.SelectedIndex);
            Assert.Equal(3, form.cbBrakeEndpoint.SelectedIndex);
            Assert.True(form.radThrottleCustom.Checked);
            Assert.True(form.radBrakeDefault.Checked);
            Assert.True(form.radDragBrakeOn.Checked);
        }

        [Fact]
        public void WrittenSettingsComeBackAfterTheControllerRestarts()
        {
            Connect(form);
            form.cbMinBrake.Text = "15";
            form.cbDriveFreq.SelectedIndex = 4;

            // Writing restarts the controller. The status first leaves CONNECTED and then returns
            // to it once the settings have been read again.
            form.btnWrite.PerformClick();
            Assert.True(Ui.WaitFor(() => !form.lblStatus.Text.StartsWith("CONNECTED")));
            Assert.True(Ui.WaitFor(() => form.lblStatus.Text.StartsWith("CONNECTED")), form.lblStatus.Text);

            // Read back from the controller: packet 3 holds the tenths, packet 0 the indices.
            Assert.Equal(150, form.dh.DataConfig.RawDataValues[0x0D]);
            // Index 4 of the drive frequency list sits at 0x13, its place in settings packet 0.
            Assert.Equal(4, form.dh.DataConfig.DataByte1[0x13]);
            Assert.Equal(15, Value(form.cbMinBrake));
            Assert.Equal(4, form.cbDriveFreq.SelectedIndex);
            // FrmUpdated was shown, which clears the flag.
            Assert.Equal(0, form.dh.DataConfig.UPDATED);
        }

        [Fact]
        public void OutOfRangeSettingsAreShownAndNotWritten()
        {
            Connect(form);
            form.cbMinForward.Text = "80";

            // 80 is outside 0-50. The click shows the error box, then clears the error text, keeps
            // the connection and never opens the update status window.
            using (Ui.Shown shown = Ui.CloseMessageBox())
            {
                form.btnWrite.PerformClick();
                Assert.Contains("Minimum Drive out of range:0-50", shown.Text);
            }
            Assert.Equal("", form.dh.DataConfig.ERROR_CHECK_OUT_STRING);
            Assert.Equal(FrmSerialToUSB.CONNECT_STATUS.CONNECTED, form.serialToUSB.ReceivedConfig);
            Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f is frmUpdateStatus);
        }

        [Fact]
        public void DisconnectSendsQAndTheControllerFallsSilent()
        {
            Connect(form);

            form.btnDisconnect.PerformClick();
            Assert.True(Ui.WaitFor(() => form.lblStatus.Text == "NOT_CONNECTED"));
            form.ftdi.WriteData("o");
            uint waiting = 1;
            form.ftdi.Device.GetRxBytesAvailable(ref waiting);
            Assert.Equal(0u, waiting);

            // The adapter is opened afresh, and the controller greets again.
            Connect(form);
        }

        [Fact]
        public void SavedProfileOpensAgainWithTheSameValues()
        {
            string file = Path.Combine(Path.GetTempPath(), "escprogrammer-profile.xml");
            form.cbMinBrake.Text = "20";
            form.cbDeadBand.Text = "3";
            form.cbMinForward.Text = "7.5";
            form.cbCurrentLimit.SelectedIndex = 4;
            form.radBrakeCustom.Checked = true;
            // The profile is saved in one window and opened in a second FrmMain, so the values
            // must come from the file and not from shared controls.
            form.SaveProfile(file);

            using FrmMain other = new();
            other.OpenProfile(file);

            Assert.Equal(20, Value(other.cbMinBrake));
            Assert.Equal(3, Value(other.cbDeadBand));
            Assert.Equal(7.5, Value(other.cbMinForward));
            Assert.Equal(4, other.cbCurrentLimit.SelectedIndex);
            Assert.True(other.radBrakeCustom.Checked);
            // The opened file is free to be saved over.
            other.SaveProfile(file);
            File.Delete(file);
        }

        [Fact]
        public void TheChartAndTheSettingsFollowEachOther()
        {
            Chart chart = (Chart)form.pnlChart.Controls[0];
            form.cbMinBrake.Text = "10";
            form.cbMinForward.Text = "5";
            form.cbDeadBand.Text = "5";
            // A chosen value moves its point.
            Assert.Equal(10, chart.Series["brake"].Points[1].YValues[0]);
            Assert.Equal(20, chart.ChartAreas["dead band"].Position.Width);
            Assert.Equal(5, chart.ChartAreas["dead band"].CursorX.Position);

            // The brake point (100, 10) in the brake area (0, 10, 38, 80 percent), dragged to 20.
            int w = chart.ClientSize.Width, h = chart.ClientSize.Height;
            // The area spans 10% to 90% of the height, with Y from 0 to 100. Value 10 lies 90% of
            // the way down, at h*(0.1+0.8*0.9). Value 20 lies at 0.8 of the way down. The brake
            // point sits at the area's right edge, 38% of the width.
            Ui.Drag(chart, (int)(w * 0.38), (int)(h * (0.1 + 0.8 * 0.9)), (int)(w * 0.38), (int)(h * (0.1 + 0.8 * 0.8)));
            // Pixel rounding keeps the dragged value near 20 rather than exactly on it.
            Assert.InRange(form.dh.DataConfig.Profile.minimumBrake, 19, 21);
            Assert.Equal(form.dh.DataConfig.Profile.minimumBrake, Value(form.cbMinBrake), 1);
            // Drag brake is tied to the minimum brake while its flag is off.
            Assert.Equal(form.dh.DataConfig.Profile.minimumBrake, form.dh.DataConfig.Profile.dragBrake);

            // The drive point (0, 5) at the forward area's left edge, dragged to 30.
            float x = chart.ChartAreas["forward"].Position.X / 100;
            // The same mapping applied to the forward area: value 5 lies 0.95 of the way down and
            // value 30 lies 0.7.
            Ui.Drag(chart, (int)(w * x), (int)(h * (0.1 + 0.8 * 0.95)), (int)(w * x), (int)(h * (0.1 + 0.8 * 0.7)));
            Assert.InRange(form.dh.DataConfig.Profile.minimumDrive, 29, 31);
            Assert.Equal(form.dh.DataConfig.Profile.minimumDrive, Value(form.cbMinForward), 1);

            // With the drag brake on, its bar moves on its own.
            form.radDragBrakeOn.Checked = true;
            // Kept to show that moving the drag brake bar no longer changes the minimum brake.
            double minimumBrake = form.dh.DataConfig.Profile.minimumBrake;
            ChartArea band = chart.ChartAreas["dead band"];
            double level = chart.Series["dead band"].Points[0].YValues[0];
            // One pixel inside the dead band area's left edge, so the press lands on the bar and
            // not on the area border.
            int bandX = (int)(w * band.Position.X / 100) + 1;
            // Area positions are percentages. The press is at the bar's current level, and the
            // release is 60% of the way down the area, which is value 40.
            Ui.Drag(chart, bandX, (int)(h * (band.Position.Y + band.Position.Height * (1 - level / 100)) / 100),
                bandX, (int)(h * (band.Position.Y + band.Position.Height * 0.6) / 100));
            Assert.InRange(form.dh.DataConfig.Profile.dragBrake, 38, 42);
            Assert.Equal(form.dh.DataConfig.Profile.dragBrake, Value(form.cbDragBrake), 1);
            Assert.Equal(minimumBrake, form.dh.DataConfig.Profile.minimumBrake);
        }

        [Fact]
        public void CurveEditorGivesTheDraggedCurve()
        {
            // Ui.Answer runs this handler when the curve window opens. The throttle curve button
            // opens it, and the handler ends by pressing OK.
            using (Ui.Answer<FrmCurveGraph>(graph =>
            {
                Chart chart = Ui.Field<Chart>(graph, "curveGraph");
                Assert.Equal("Throttle Curve", graph.Text);
                // The point at x 64 in the curve area, aligned with "Default" (2, 5, 95, 90).
                int w = chart.ClientSize.Width, h = chart.ClientSize.Height;
                // Maps x 64 on the 0..255 axis into an area that starts at 2% of the width and
                // spans 95% of it.
                int px = (int)Math.Round(w * (0.02 + 0.95 * 64 / 255));
                double y = chart.Series[1].Points[2].YValues[0];
                // Dragged past the top it holds at 255, and it can still be taken from there.
                Ui.Drag(chart, px, (int)Math.Round(h * (0.05 + 0.9 * (1 - y / 255))), px, 0);
                Assert.Equal(255, chart.Series[1].Points[2].YValues[0]);
                Ui.Drag(chart, px, (int)Math.Round(h * 0.05), px, (int)Math.Round(h * (0.05 + 0.9 * (1 - 128 / 255.0))));
                Ui.Field<Button>(graph, "btnOk").PerformClick();
            }))
            {
                form.btnThrottleCurve.PerformClick();
            }

            byte[] curve = form.dh.DataConfig.ThrottleConfig;
            // Rounding when mapping pixels to values gives a range around 128. x 48 lies halfway
            // between x 32, which holds 32, and x 64, which now holds 128, so linear filling gives
            // 80.
            Assert.InRange(curve[64], 127, 129);
            // Linear between the points either side: 32 at x 32, 96 at x 96.
            Assert.InRange(curve[48], 78, 82);
        }

        [Fact]
        public void DefaultCurveHighAt224EndsIn255()
        {
            using (Ui.Answer<FrmCurveGraph>(graph =>
            {
                // Curve 4's point at x 224 is 246, so its last segment climbs past 255.
                Ui.Field<ToolStripMenuItem>(graph, "menuCurve4").PerformClick();
                Ui.Field<Button>(graph, "btnOk").PerformClick();
            }))
            {
                // The brake curve is filled from curve 4's points when OK is pressed.
                form.btnBrakeCurve.PerformClick();
            }

            byte[] curve = form.dh.DataConfig.BrakeConfig;
            Assert.Equal(246, curve[224]);
            // The climb past 255 ends at 255. The loop checks that no entry after 224 drops, as it
            // would if a value wrapped around a byte.
            Assert.Equal(255, curve[255]);
            for (int i = 225; i < 256; i++)
            {
                Assert.True(curve[i] >= curve[i - 1], "entry " + i);
            }
        }

        [Fact]
        public void MenusOpenTheirWindows()
        {
            form.menuSerialToUSB.PerformClick();
            Assert.True(form.serialToUSB.Visible);
            // Closing only hides the serial window: it is not disposed, so the menu can show it
            // again.
            form.serialToUSB.Close();
            Assert.False(form.serialToUSB.Visible);
            Assert.False(form.serialToUSB.IsDisposed);

            form.menuSuggestions.PerformClick();
            form.menuAbout.PerformClick();
            // Both menu windows are open and shown together.
            Assert.Contains(Application.OpenForms.Cast<Form>(), f => f is FrmSuggBox && f.Visible);
            Assert.Contains(Application.OpenForms.Cast<Form>(), f => f is frmAbtUs && f.Visible);
        }

        [Fact]
        public void HelpFollowsTheMouseAndThePage()
        {
            // Raises the protected mouse-enter handler directly, which fills the glossary label
            // with that control's help text.
            Ui.Raise(form.lblcbo1, "OnMouseEnter", EventArgs.Empty);
            Assert.StartsWith("Minimum Brake\r\n\r\n- The brake applied", form.lblGlossary.Text);
            Ui.Raise(form.radThrottleCustom, "OnMouseEnter", EventArgs.Empty);
            Assert.StartsWith("Throttle Custom\r\n\r\n- ", form.lblGlossary.Text);

            // Changing tabs swaps the help panel's content.
            form.tabMain.SelectedTab = form.tabUpgrade;
            Assert.Contains(form.pnlHelp.Controls.Cast<Control>(), c => c.Text == "Upgrade");
        }

        [Fact]
        public void StartUpdateAsksForConfirmationOnlyForAFileThatIsThere()
        {
            Assert.False(form.strtUpdBtn.Enabled);
            form.tabMain.SelectedTab = form.tabUpgrade;
            // The button is disabled at start, so it is enabled here to reach the click handler.
            form.strtUpdBtn.Enabled = true;

            form.frmUpgrade.fileName = Path.Combine(Path.GetTempPath(), "no-such-firmware.dll");
            using (Ui.Shown shown = Ui.CloseMessageBox())
            {
                form.strtUpdBtn.PerformClick();
                Assert.Equal("File not found", shown.Text);
            }

            // Any existing file passes the file check. The program's own assembly is used only
            // because it is sure to exist.
            form.frmUpgrade.fileName = typeof(FrmMain).Assembly.Location;
            using (Ui.Shown shown = Ui.CloseMessageBox())
            {
                form.strtUpdBtn.PerformClick();
                Assert.Equal("Are you sure you want to update your speed controller?", shown.Text);
            }
        }
    }
}
