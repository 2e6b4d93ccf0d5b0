/*
 * Round-trips the program's file formats: 256-byte curves through IOhandle (comma-separated) and
 * ClsFileHandler (one value per line), whole profiles through XMLhandle with its schema, and
 * ClsErrorLog's appended text log. Test files go in the temp folder under one name prefix and are
 * deleted at the end. The log test changes the current directory, because the log is written
 * relative to it, and restores it in finally.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using EscProgrammer.Properties;
using Xunit;

namespace EscProgrammer.Tests
{
    public class FileTests
    {
        private static string Temp(string name) => Path.Combine(Path.GetTempPath(), "EscProgrammerTests_" + name);

        /// <summary>
        /// Because 7 is odd, i*7+3 taken modulo 256 hits every byte value once. A shifted,
        /// truncated or reordered read therefore cannot match. For example, i = 40 gives 283,
        /// stored as 27.
        /// </summary>
        private static byte[] Pattern() => Enumerable.Range(0, 256).Select(i => (byte)(i * 7 + 3)).ToArray();

        /// <summary>
        /// A DataHandle's data with every profile value, both curves and the drag brake list changed.
        /// </summary>
        private static DataDef Edited()
        {
            // The test starts from DataHandle's defaults, so every value set below differs from
            // what a fresh load target holds.
            DataDef d = new DataHandle().DataConfig;
            DataDef.ProfileDef p = d.Profile;
            (p.minimumBrake, p.dragBrake, p.deadBand, p.minimumDrive) = (15, 7.5, 3, 10);
            (p.throttle, p.brake, p.currentLimit, p.brakeFreq, p.brakeEndpoint, p.driveFreq) = (2, 2, 3, 2, 4, 1);
            (p.LipoCutoff, p.startRPM, p.endRPM, p.appTiming, p.boostRate, p.DBDFlag) = (6.5, 3000, 20000, 12, 250, 1);
            (p.reverseDisable, p.TurboModeFlag, p.TempRegul) = (2, 1, 1);
            // The throttle curve descends from 255 to 0, and the brake curve climbs from 0 to 127
            // with each value twice.
            d.ThrottleConfig = Enumerable.Range(0, 256).Select(i => (byte)(255 - i)).ToArray();
            d.BrakeConfig = Enumerable.Range(0, 256).Select(i => (byte)(i / 2)).ToArray();
            d.DragBrakeDef = new() { "0", "10", "20" };
            return d;
        }

        private static void Write(DataDef data, string path)
        {
            // The data must be assigned before WriteConfigFile, because the handle writes whatever
            // its data field holds.
            new XMLhandle(path, "XMLSchemaProfiles.xsd") { data = data }.WriteConfigFile();
        }

        private static XMLhandle Load(string path, DataDef into)
        {
            XMLhandle xml = new(path, "XMLSchemaProfiles.xsd") { data = into };
            xml.GetConfig();
            return xml;
        }

        [Fact]
        public void IOhandle_RoundTripsAndReportsAShortFile()
        {
            string path = Temp("curve.dat");
            IOhandle io = new(path);
            // A full write followed by a read returns the same bytes and shows no message box.
            io.write(Pattern());
            using (var none = Ui.CloseMessageBox())
            {
                Assert.Equal(Pattern(), io.read());
                Assert.Null(none.Text);
            }

            // A three-value file is short. read shows a box starting "Cannot read configuration
            // file" and still returns 256 bytes: 5, 6, 7, then zeros.
            File.WriteAllText(path, "5,6,7");
            using var shown = Ui.CloseMessageBox();
            byte[] read = io.read();
            Assert.StartsWith("Cannot read configuration file", shown.Text);
            Assert.Equal(new byte[] { 5, 6, 7 }.Concat(new byte[253]), read);
            File.Delete(path);
        }

        [Fact]
        public void ClsFileHandler_RoundTripsAndZeroFillsAShortFile()
        {
            string path = Temp("lines.txt");
            ClsFileHandler files = new();
            files.WriteFile(Pattern(), path);
            Assert.Equal(Pattern(), files.ReadFile(path));

            // Two lines read back as 9, 8 and 254 zeros.
            File.WriteAllLines(path, new[] { "9", "8" });
            Assert.Equal(new byte[] { 9, 8 }.Concat(new byte[254]), files.ReadFile(path));
            File.Delete(path);
        }

        [Fact]
        public void XMLhandle_ReadsBackTheProfileAndCurvesItWrote()
        {
            string path = Temp("profile.xml");
            DataDef saved = Edited();
            Write(saved, path);

            DataDef loaded = new DataHandle().DataConfig;
            XMLhandle xml = Load(path, loaded);
            // An empty error string marks a load that passed the schema.
            Assert.Equal("", xml.GetErrorString);
            DataDef.ProfileDef p = loaded.Profile;
            Assert.Equal(new[] { 15, 7.5, 3, 10, 6.5, 3000, 20000 }, new[] { p.minimumBrake, p.dragBrake, p.deadBand, p.minimumDrive, p.LipoCutoff, p.startRPM, p.endRPM });
            Assert.Equal(new byte[] { 2, 2, 3, 2, 4, 1, 1 }, new[] { p.throttle, p.brake, p.currentLimit, p.brakeFreq, p.brakeEndpoint, p.driveFreq, p.DBDFlag });
            Assert.Equal(new[] { 12, 250 }, new[] { p.appTiming, p.boostRate });
            // Reverse, turbo and temperature protection come back as saved; the lipo flag is not saved.
            Assert.Equal(new byte[] { 2, 1, 1, 0 }, new[] { p.reverseDisable, p.TurboModeFlag, p.TempRegul, p.LipoFlag });
            // Entry 255 is not saved: the throttle curve gets 255, the brake curve minimumBrake.
            Assert.Equal(saved.ThrottleConfig.Take(255).Append((byte)255), loaded.ThrottleConfig);
            Assert.Equal(saved.BrakeConfig.Take(255).Append((byte)15), loaded.BrakeConfig);
            Assert.Equal(new[] { "0", "10", "20" }, loaded.DragBrakeDef);
            File.Delete(path);
        }

        [Fact]
        public void XMLhandle_ReportsAndDoesNotLoadARefusedFile()
        {
            string malformed = Temp("malformed.xml");
            File.WriteAllText(malformed, "<configuration><profile>");
            // A saved profile with one element the schema does not allow
            string extra = Temp("extra.xml");
            Write(Edited(), extra);
            // This adds an element after dradeBrakeDetach that the schema rejects, while the file
            // stays well-formed XML.
            File.WriteAllText(extra, File.ReadAllText(extra).Replace("</dradeBrakeDetach>", "</dradeBrakeDetach><unknown>1</unknown>"));
            string glossary = Path.Combine(Application.StartupPath, "XMLGlossary.xml");

            try
            {
                // Three refusals: broken XML, the program's glossary file (valid XML of another
                // shape), and the edited profile. Each must leave the target at the DataHandle
                // defaults: min brake 0, an unchanged throttle curve and the default drag brake
                // list from Settings.
                foreach (string file in new[] { malformed, glossary, extra })
                {
                    DataDef data = new DataHandle().DataConfig;
                    // A clone is taken before loading, so a load that wrote into the array in
                    // place would still be caught.
                    byte[] throttle = (byte[])data.ThrottleConfig.Clone();
                    XMLhandle xml = Load(file, data);
                    Assert.StartsWith("Invalid XML File", xml.GetErrorString);
                    Assert.True(data.Profile.minimumBrake == 0, Path.GetFileName(file) + " was loaded");
                    Assert.Equal(throttle, data.ThrottleConfig);
                    Assert.Equal(Settings.Default.defaultDragBrake.Cast<string>(), data.DragBrakeDef);
                }

                // Once the refused file is written anew, the same handle loads it.
                DataDef again = new DataHandle().DataConfig;
                XMLhandle reused = Load(extra, again);
                Write(Edited(), extra);
                // The handle that refused this file earlier now accepts its rewritten content.
                reused.GetConfig();
                Assert.Equal(15, again.Profile.minimumBrake);
            }
            finally
            {
                File.Delete(malformed);
                File.Delete(extra);
            }
        }

        [Fact]
        public void ClsErrorLog_AppendsABlockWithDataLinesOnlyWhenGiven()
        {
            DataHandle dh = new();
            // 12 ends up in the first data line of the log.
            dh.DataConfig.DataByte1[0] = 12;
            string dir = Directory.CreateDirectory(Temp("log")).FullName;
            string was = Environment.CurrentDirectory;
            try
            {
                Environment.CurrentDirectory = dir;
                // The log is appended to, so it is cleared first to leave only this test's two
                // blocks.
                File.Delete("BranenoErrorLog.txt");
                new ClsErrorLog("X", dh);
                new ClsErrorLog("Y", null);

                string[] lines = File.ReadAllLines("BranenoErrorLog.txt");
                string[] head = { "Begin Block", "Location : X", "Begin Data Block", "Data Handle" };
                string[] tail = { "Data", "End Data Block", "End Block" };
                string zeros = new('0', 32);
                // Each data line joins 32 byte values in decimal with no padding or separator.
                // DataByte1[0] = 12 therefore gives "12" followed by 31 zeros, and nine lines are
                // expected. With a null DataHandle only those byte lines are missing: the head and
                // tail lines remain.
                var expected = head.Append("12" + zeros.Substring(1)).Concat(Enumerable.Repeat(zeros, 8)).Concat(tail)
                    .Concat(head.Select(line => line.Replace(": X", ": Y"))).Concat(tail);
                Assert.Equal(expected, lines.Where(line => !line.StartsWith("Date Time : ")));
                // Each block has one timestamp line. Its content is not compared.
                Assert.Equal(2, lines.Count(line => line.StartsWith("Date Time : ")));
            }
            finally
            {
                Environment.CurrentDirectory = was;
                Directory.Delete(dir, true);
            }
        }
    }
}
