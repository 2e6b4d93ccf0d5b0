/*
 * Drives the main window's connect, curve-send and write paths against an FTDI driver whose device
 * count and controller behaviour are set through environment variables. Each test gets a fresh,
 * shown FrmMain from MainWindowTests. It reaches CONNECTED through Connect, then acts through
 * buttons and polls ReceivedConfig with Ui.WaitFor, because replies arrive through the message
 * loop.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace EscProgrammer.Tests
{
    /// <summary>
    /// The controller link (ClsFTDI and FrmSerialToUSB) as the main window runs it, against the
    /// controller stand-in behind the FTDI driver.
    /// </summary>
    public class SerialLinkTests : MainWindowTests
    {
        [Fact]
        public void ConnectFindsExactlyOneAdapter()
        {
            // With zero devices, the connect fails at once and the ESC info timer must stay off.
            Environment.SetEnvironmentVariable("FTD2XX_STUB_DEVICES", "0");
            form.btnConnect.PerformClick();
            Assert.Equal("No speed controller found", form.lblStatus.Text);
            Assert.False(form.serialToUSB.getESCinfoTimer.Enabled);

            // Two adapters: one message on entering the error state, none while it lasts.
            Environment.SetEnvironmentVariable("FTD2XX_STUB_DEVICES", "2");
            using (Ui.Shown shown = Ui.CloseMessageBox())
            {
                // CheckDevice is called directly so that the closer armed just above answers the
                // modal box; Text records what it showed.
                Assert.False(form.ftdi.CheckDevice());
                Assert.StartsWith("More than one device connected.", shown.Text);
            }
            // No closer runs for this call, so a second message box would block the test; passing
            // shows the error is reported only on entering the state.
            Assert.False(form.ftdi.CheckDevice());

            Environment.SetEnvironmentVariable("FTD2XX_STUB_DEVICES", "1");
            // Back at one device, the same button reaches CONNECTED, so the error state can be
            // left.
            Connect(form);
        }

        [Fact]
        public void SentCurvesAreReadBackAfterTheRestart()
        {
            Connect(form);
            // Throttle runs 255 down to 0 and brake runs 0,0,1,1 up to 127, so both curves differ
            // from the all-zero arrays set later.
            byte[] throttle = Enumerable.Range(0, 256).Select(i => (byte)(255 - i)).ToArray();
            byte[] brake = Enumerable.Range(0, 256).Select(i => (byte)(i / 2)).ToArray();
            // Clones keep the expected arrays apart from whatever the program does with the ones
            // it is handed.
            form.dh.DataConfig.ThrottleConfig = (byte[])throttle.Clone();
            form.dh.DataConfig.BrakeConfig = (byte[])brake.Clone();
            form.menuSerialToUSB.PerformClick();

            // The throttle curve goes first, then the brake curve, then the controller restarts.
            Ui.Field<Button>(form.serialToUSB, "btnSendThrottleCurve").PerformClick();
            Assert.True(Ui.WaitFor(() => form.serialToUSB.ReceivedConfig == FrmSerialToUSB.CONNECT_STATUS.UPDATE_DONE));
            // Zeroing between UPDATE_DONE and CONNECTED means equal arrays below can only come
            // from the read after the restart.
            form.dh.DataConfig.ThrottleConfig = new byte[256];
            form.dh.DataConfig.BrakeConfig = new byte[256];
            Assert.True(Ui.WaitFor(() => form.serialToUSB.ReceivedConfig == FrmSerialToUSB.CONNECT_STATUS.CONNECTED));

            Assert.Equal(throttle, form.dh.DataConfig.ThrottleConfig);
            Assert.Equal(brake, form.dh.DataConfig.BrakeConfig);
        }

        [Fact]
        public void WriteTimesOutWhenTheControllerStopsAnswering()
        {
            Connect(form);
            form.menuSerialToUSB.PerformClick();
            // The test name expects the controller to stop answering after this raw command, so
            // the following Write has to time out.
            Ui.Field<TextBox>(form.serialToUSB, "txtSend").Text = "q";
            Ui.Field<Button>(form.serialToUSB, "btnSend").PerformClick();

            form.btnWrite.PerformClick();
            // The progress window is open while the write waits, and it must be gone once the
            // timeout state is reached.
            Assert.Contains(Application.OpenForms.Cast<Form>(), f => f is frmUpdateStatus);
            Assert.True(Ui.WaitFor(() => form.serialToUSB.ReceivedConfig == FrmSerialToUSB.CONNECT_STATUS.UPDATE_INFO_TIMEOUT));
            Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f is frmUpdateStatus);
            Assert.True(Ui.WaitFor(() => form.lblStatus.Text == "UPDATE_INFO_TIMEOUT   version 1.05"));
        }
    }
}
