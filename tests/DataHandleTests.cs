/*
 * Tests DataHandle's four jobs: decoding a received settings packet into DataConfig
 * (FindESCConfig), range-checking incoming and outgoing values, building outgoing packets from a
 * profile (CalculateRawData), and the motor temperature tables. Each test builds a fresh
 * DataHandle and edits its DataConfig directly. Packet and Known give shared starting points.
 * Calculate wraps each CalculateRawData call so that a message box is closed and fails the test
 * rather than blocking the run.
 */
using System.Linq;
using Xunit;

namespace EscProgrammer.Tests
{
    public class DataHandleTests
    {
        /// <summary>
        /// Settings packet 0: reverse and drag-brake-detach bits, neutral 1500, high 2000, low
        /// 1000, list indices 2/3/3/1, throttle 2, brake 1, and indices 3/4/2/1 at 0x10..0x13.
        /// </summary>
        private static byte[] Packet()
        {
            // 0x41 sets bits 0 and 6. The first test reads these back as REVERESE_TRANSMITTER 1
            // and DBDFlag 1, and zeroing this byte clears both.
            byte[] packet = new byte[32];
            packet[0] = 0x41;
            // Copied from offset 4. The three pulse widths are big-endian pairs: 0x05DC = 1500,
            // 0x07D0 = 2000, 0x03E8 = 1000. Bytes 14 and 15 are the throttle and brake graph
            // numbers, and bytes 0x10..0x13 end the copy.
            new byte[] { 0x05, 0xDC, 0x07, 0xD0, 0x03, 0xE8, 2, 3, 3, 1, 2, 1, 3, 4, 2, 1 }.CopyTo(packet, 4);
            return packet;
        }

        /// <summary>
        /// A profile that passes the outgoing check: neutral 1500, high 2000, low 1000, dead band
        /// 4, min brake 10, min drive 5, drag 5, not reversed.
        /// </summary>
        private static DataHandle Known()
        {
            // Every value here lies inside the outgoing ranges, so CalculateRawData resets nothing
            // and leaves ERROR_CHECK_OUT_STRING empty unless a test changes a field.
            DataHandle dh = new();
            DataDef d = dh.DataConfig;
            (d.Throttle_Neutral, d.Throttle_HighVal, d.Throttle_LowVal) = (1500, 2000, 1000);
            DataDef.ProfileDef p = d.Profile;
            (p.deadBand, p.minimumBrake, p.minimumDrive, p.dragBrake) = (4, 10, 5, 5);
            (p.startRPM, p.endRPM) = (2000, 20000);
            return dh;
        }

        /// <summary>
        /// CalculateRawData shows a message box when it fails; close it rather than hang.
        /// </summary>
        private static void Calculate(DataHandle dh)
        {
            // The helper's Text stays null when no box appears, so the assertion below proves the
            // call raised none.
            using var shown = Ui.CloseMessageBox();
            dh.CalculateRawData();
            Assert.Null(shown.Text);
        }

        /// <summary>
        /// The order differs from the raw layout at RawDataValues 0x0C, which holds min brake, min
        /// drive, drag and dead band as big-endian tenths. For example, bytes 0,125 become 12.5.
        /// </summary>
        private static double[] Tenths(DataDef.ProfileDef p) => new[] { p.minimumBrake, p.dragBrake, p.deadBand, p.minimumDrive };

        /// <summary>
        /// These are the four list indices that profile 2 takes, in this order, from packet bytes
        /// 0x10..0x13.
        /// </summary>
        private static byte[] Indices(DataDef.ProfileDef p) => new[] { p.currentLimit, p.brakeFreq, p.brakeEndpoint, p.driveFreq };

        [Fact]
        public void FindESCConfig_DecodesTheLayoutOfEachProfileNumber()
        {
            DataHandle dh = new();
            DataDef d = dh.DataConfig;
            DataDef.ProfileDef p = d.Profile;
            // Marks the incoming data as already checked, so the range check does not rewrite the
            // decoded values before they are asserted.
            d.DATA_IN_CHECKED = 1;
            // Profile 2 tenths: min brake 12.5, min drive 5.5, drag 7.5, dead band 4.5
            new byte[] { 0, 125, 0, 55, 0, 75, 0, 45 }.CopyTo(d.RawDataValues, 0x0C);
            d.RawTimingValues[0] = 0x92;
            d.RawTimingValues[1] = 0x7C;
            byte[] packet = Packet();

            // Profile 1 does not use the tenths at 0x0C: it gives 10/15/4/5. Its four indices also
            // differ from the bytes at 0x10..0x13.
            d.CURRENT_PROFILE_NUMBER = 1;
            dh.FindESCConfig(packet);
            Assert.Equal(new double[] { 10, 15, 4, 5 }, Tenths(p));
            Assert.Equal(new byte[] { 2, 3, 1, 0 }, Indices(p));
            Assert.Equal(new[] { 1500, 2000, 1000 }, new[] { d.Throttle_Neutral, d.Throttle_HighVal, d.Throttle_LowVal });
            Assert.Equal(new byte[] { 2, 1, 1, 1 }, new[] { p.throttle, p.brake, d.REVERESE_TRANSMITTER, p.DBDFlag });
            Assert.Equal(2000, p.startRPM);

            // Profile 2 takes its tenths from RawDataValues 0x0C and its indices straight from
            // packet bytes 0x10..0x13.
            d.CURRENT_PROFILE_NUMBER = 2;
            dh.FindESCConfig(packet);
            Assert.Equal(new[] { 12.5, 7.5, 4.5, 5.5 }, Tenths(p));
            Assert.Equal(new byte[] { 3, 4, 2, 1 }, Indices(p));

            // Profile 3 mixes the two layouts: it has profile 1's fixed tenths and profile 2's
            // indices. Clearing byte 0 first shows that the two flags follow the packet on each
            // call.
            d.CURRENT_PROFILE_NUMBER = 3;
            packet[0] = 0;
            dh.FindESCConfig(packet);
            Assert.Equal(new double[] { 10, 15, 4, 5 }, Tenths(p));
            Assert.Equal(new byte[] { 3, 4, 2, 1 }, Indices(p));
            Assert.Equal(new byte[] { 0, 0 }, new[] { d.REVERESE_TRANSMITTER, p.DBDFlag });
        }

        [Fact]
        public void FindESCConfig_IncomingCheckResetsOutOfRangeValuesOnlyOnce()
        {
            DataHandle dh = new();
            DataDef d = dh.DataConfig;
            d.CURRENT_PROFILE_NUMBER = 2;
            d.RawDataValues[0x0C] = 0x02;  // min brake 60.0, above 50
            d.RawDataValues[0x0D] = 0x58;
            d.RawDataValues[0x11] = 75;    // drag brake 7.5, in range
            byte[] packet = Packet();
            packet[4] = 0;                 // neutral 100, below 500
            packet[5] = 100;
            packet[14] = 0;                // throttle graph 0, not 1..2
            packet[0x10] = 7;              // current limit index beyond the 5 entries

            // On the first call DATA_IN_CHECKED is still 0, so the check runs. Out-of-range
            // profile values fall back: min brake to 0, throttle graph to 1, current limit to 0.
            // The in-range drag brake is kept, and the neutral of 100 is reported but not reset.
            dh.FindESCConfig(packet);
            string errors = d.ERROR_CHECK_STRING;
            Assert.Contains("Minimum Brake out of range", errors);
            Assert.Contains("Throttle Graph out of range", errors);
            Assert.Contains("Current Limit out of range", errors);
            Assert.Contains("Transmitter values out of range", errors);
            Assert.DoesNotContain("Drag Brake", errors);
            Assert.Equal(0, d.Profile.minimumBrake);
            Assert.Equal(1, d.Profile.throttle);
            Assert.Equal(0, d.Profile.currentLimit);
            Assert.Equal(7.5, d.Profile.dragBrake);
            Assert.Equal(100, d.Throttle_Neutral);
            Assert.Equal(1, d.DATA_IN_CHECKED);

            // DATA_IN_CHECKED is now 1, so the check is skipped and the raw 60.0 and index 7 come
            // through unchanged.
            dh.FindESCConfig(packet);
            Assert.Equal(60, d.Profile.minimumBrake);
            Assert.Equal(7, d.Profile.currentLimit);
        }

        [Fact]
        public void CalculateRawData_OutgoingCheckReportsRangesAndResetsOnlyDriveAndTiming()
        {
            DataHandle dh = Known();
            DataDef.ProfileDef p = dh.DataConfig.Profile;
            (p.minimumBrake, p.minimumDrive, p.appTiming) = (60, 70, 40);

            // The errors are collected in ERROR_CHECK_OUT_STRING without a message box. Only min
            // drive and applied timing are set back to 0; min brake keeps its 60.
            Calculate(dh);
            string errors = dh.DataConfig.ERROR_CHECK_OUT_STRING;
            Assert.Contains("Minimum Brake out of range:0-50", errors);
            Assert.Contains("Minimum Drive out of range:0-50", errors);
            Assert.Contains("Applied Timing out of range: 0-30", errors);
            Assert.DoesNotContain("Dead Band", errors);
            Assert.Equal(60, p.minimumBrake);
            Assert.Equal(0, p.minimumDrive);
            Assert.Equal(0, p.appTiming);

            // Run again with min drive 70: this second call leaves the value in place.
            p.minimumDrive = 70;
            Calculate(dh);
            Assert.Equal(70, p.minimumDrive);
        }

        [Fact]
        public void CalculateRawData_BuildsThePacketsForEachTransmitterDirection()
        {
            DataHandle dh = Known();
            DataDef d = dh.DataConfig;
            // The value 3 is asserted below at DataByte2[0x15].
            d.Profile.motorTimingTrip = 3;

            Calculate(dh);
            // Thresholds 48/24/24 of 488 counts, dead band 4, edges 1512 and 1488, tenths 100/50/50/40
            Assert.Equal(new byte[] { 0, 48, 0, 24, 0, 24, 0, 4, 0x05, 0xE8, 0x05, 0xD0, 0, 100, 0, 50, 0, 50, 0, 40 }, d.DataByte3.Take(20));
            // Bytes 4..9 repeat the incoming packet's big-endian neutral, high and low, and four
            // 0xA5 bytes follow.
            Assert.Equal(new byte[] { 0x05, 0xDC, 0x07, 0xD0, 0x03, 0xE8, 0xA5, 0xA5, 0xA5, 0xA5 }, d.DataByte2.Skip(4).Take(10));
            // Byte 0 uses the same flag bits as an incoming packet: 0 here, and 0x41 once reversed
            // with DBD set.
            Assert.Equal(0, d.DataByte2[0]);
            Assert.Equal(2, d.DataByte2[28]);
            Assert.Equal(3, d.DataByte2[0x15]);
            // A successful build sets the profile number to 2 and raises UPDATED.
            Assert.Equal(2, d.CURRENT_PROFILE_NUMBER);
            Assert.Equal(1, d.UPDATED);
            Assert.Equal("", d.ERROR_CHECK_OUT_STRING);

            // Reversed: drive runs from 1488 down to high (388 counts), brake from 1512 up to low (488).
            (d.REVERESE_TRANSMITTER, d.Profile.DBDFlag) = (1, 1);
            (d.Throttle_HighVal, d.Throttle_LowVal) = (1100, 2000);
            Calculate(dh);
            // The second pair is min drive: 5% of the reversed drive span of 388 is 19.4, which is
            // stored as 19. Brake (48) and drag (24) still come from the 488-count span.
            Assert.Equal(new byte[] { 0, 48, 0, 19, 0, 24 }, d.DataByte3.Take(6));
            Assert.Equal(0x41, d.DataByte2[0]);
        }

        [Fact]
        public void MotorTempTables_ShareThresholds()
        {
            DataHandle dh = new();
            // Pairs sit on each side of a step, such as 11 and 12, 109 and 110, 160 and 161. The
            // Fahrenheit and Celsius tables both change at the same raw values, and past 160 both
            // give 0.
            foreach (var (raw, f, c) in new[] { (0, 200, 93), (11, 200, 93), (12, 190, 88), (109, 90, 32), (110, 80, 27), (160, 40, 4), (161, 0, 0) })
            {
                Assert.Equal(f, dh.motor_Temp_Tables_F(raw));
                Assert.Equal(c, dh.motor_Temp_Tables_C(raw));
            }
        }
    }
}
