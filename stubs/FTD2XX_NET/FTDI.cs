// A plain stand-in for FTDI's D2XX managed driver (FTD2XX_NET.FTDI) and for the model-car speed
// controller (ESC) behind it, a device which no package registry serves. It was written from what
// the program's callers (src/ClsFTDI.cs, src/FrmSerialToUSB.cs) use; it is not the real driver.
//
// Environment:
//   FTD2XX_STUB_DEVICES  number of attached adapters, read at each GetNumberOfDevices (default 1).
//   FTD2XX_STUB_ESC      text file holding the controller's memory; when unset, the copy of
//                        esc-memory.txt embedded in this assembly is used. Ten lines: settings
//                        packets 0-6 (64 hex characters each), the throttle curve and the brake
//                        curve (512 hex characters each), the version text.
// The memory is (re)loaded at each OpenByIndex; writes change only the copy in RAM.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace FTD2XX_NET
{
    public class FTDI
    {
        public enum FT_STATUS { FT_OK, FT_DEVICE_NOT_FOUND, FT_DEVICE_NOT_OPENED }
        public enum FT_DATA_BITS { FT_BITS_8 }
        public enum FT_STOP_BITS { FT_STOP_BITS_1 }
        public enum FT_PARITY { FT_PARITY_NONE }
        public enum FT_FLOW_CONTROL { FT_FLOW_NONE }

        // Which settings packet each "sN" (N = 0..3) stores into.
        private static readonly int[] SetTargets = { 0, 3, 4, 6 };

        private readonly object sync = new object();
        private readonly StringBuilder replies = new StringBuilder();
        private bool open;          // the port is open
        private bool listening;     // the controller answers (false after "q")
        private byte[][] packets;   // settings packets 0..6, 32 bytes each
        private byte[] throttle;    // 256 bytes
        private byte[] brake;       // 256 bytes
        private string version;
        private byte[] pendingTarget;   // set by sN/tN/bN: where the next message's 32 bytes go
        private int pendingOffset;

        public FTDI() { }

        public FT_STATUS GetNumberOfDevices(ref uint count)
        {
            count = DeviceCount();
            return FT_STATUS.FT_OK;
        }

        public FT_STATUS OpenByIndex(uint index)
        {
            if (index >= DeviceCount()) return FT_STATUS.FT_DEVICE_NOT_FOUND;
            lock (sync)
            {
                // Like the real adapter, an open device cannot be opened again until it is closed.
                if (open) return FT_STATUS.FT_DEVICE_NOT_OPENED;
                LoadMemory();
                replies.Clear();
                pendingTarget = null;
                open = true;
                listening = true;
                replies.Append("hello");
                return FT_STATUS.FT_OK;
            }
        }

        public FT_STATUS Close()
        {
            lock (sync)
            {
                FT_STATUS status = OpenStatus();
                open = false;
                return status;
            }
        }

        public FT_STATUS SetBaudRate(uint baudRate) { return OpenStatus(); }

        public FT_STATUS SetDataCharacteristics(FT_DATA_BITS dataBits, FT_STOP_BITS stopBits, FT_PARITY parity) { return OpenStatus(); }

        public FT_STATUS SetFlowControl(FT_FLOW_CONTROL flowControl, byte xon, byte xoff) { return OpenStatus(); }

        public FT_STATUS SetTimeouts(uint readTimeout, uint writeTimeout) { return OpenStatus(); }

        public FT_STATUS GetRxBytesAvailable(ref uint count)
        {
            lock (sync)
            {
                count = open ? (uint)replies.Length : 0;
                return OpenStatus();
            }
        }

        /// <summary>Takes up to numBytesToRead characters from the front of the reply queue, without waiting.</summary>
        public FT_STATUS Read(out string data, uint numBytesToRead, ref uint numBytesRead)
        {
            lock (sync)
            {
                data = "";
                numBytesRead = 0;
                if (!open) return FT_STATUS.FT_DEVICE_NOT_OPENED;
                int n = (int)Math.Min((long)numBytesToRead, replies.Length);
                data = replies.ToString(0, n);
                replies.Remove(0, n);
                numBytesRead = (uint)n;
                return FT_STATUS.FT_OK;
            }
        }

        /// <summary>Each call is one message to the controller; its answer, if any, joins the reply queue.</summary>
        public FT_STATUS Write(string data, int numBytesToWrite, ref uint numBytesWritten)
        {
            lock (sync)
            {
                numBytesWritten = 0;
                if (!open) return FT_STATUS.FT_DEVICE_NOT_OPENED;
                data = data ?? "";
                string message = data.Substring(0, Math.Max(0, Math.Min(numBytesToWrite, data.Length)));
                numBytesWritten = (uint)message.Length;
                if (listening) Handle(message);
                return FT_STATUS.FT_OK;
            }
        }

        private FT_STATUS OpenStatus()
        {
            return open ? FT_STATUS.FT_OK : FT_STATUS.FT_DEVICE_NOT_OPENED;
        }

        private static uint DeviceCount()
        {
            string text = Environment.GetEnvironmentVariable("FTD2XX_STUB_DEVICES");
            if (string.IsNullOrWhiteSpace(text)) return 1;
            return uint.Parse(text.Trim(), CultureInfo.InvariantCulture);
        }

        // ---------------------------------------------------------------- the controller

        private void Handle(string message)
        {
            // After sN/tN/bN the next message is the data; anything else cancels the wait and is
            // taken as a command.
            if (pendingTarget != null)
            {
                byte[] target = pendingTarget;
                pendingTarget = null;
                byte[] bytes = ParseHex(message, 32);
                if (bytes != null)
                {
                    Array.Copy(bytes, 0, target, pendingOffset, 32);
                    replies.Append("ack");
                    return;
                }
            }

            if (message == "o" || message == "v") { replies.Append("rev:").Append(version); return; }
            if (message == "f") { replies.Append("c:").Append(ToHex(throttle)); return; }
            if (message == "r") { replies.Append("d:").Append(ToHex(brake)); return; }
            if (message == "x") { pendingTarget = null; replies.Append("hello"); return; }
            if (message == "q") { pendingTarget = null; listening = false; return; }
            if (message.Length < 2) return;

            int n;
            if (!int.TryParse(message.Substring(1), NumberStyles.None, CultureInfo.InvariantCulture, out n)) return;
            switch (message[0])
            {
                case 'g':
                    if (n <= 6) replies.Append("p:").Append(ToHex(packets[n]));
                    break;
                case 's':
                    if (n <= 3) { pendingTarget = packets[SetTargets[n]]; pendingOffset = 0; }
                    break;
                case 't':
                    if (n <= 7) { pendingTarget = throttle; pendingOffset = 32 * n; }
                    break;
                case 'b':
                    if (n <= 7) { pendingTarget = brake; pendingOffset = 32 * n; }
                    break;
            }
        }

        private void LoadMemory()
        {
            string path = Environment.GetEnvironmentVariable("FTD2XX_STUB_ESC");
            string source;
            string text;
            if (string.IsNullOrEmpty(path))
            {
                source = "embedded esc-memory.txt";
                using (Stream s = typeof(FTDI).Assembly.GetManifestResourceStream("FTD2XX_NET.esc-memory.txt"))
                using (StreamReader reader = new StreamReader(s))
                    text = reader.ReadToEnd();
            }
            else
            {
                source = path;
                text = File.ReadAllText(path);
            }

            List<string> lines = new List<string>();
            foreach (string line in text.Split('\n'))
                if (line.Trim() != "") lines.Add(line.Trim());
            if (lines.Count != 10)
                throw new InvalidDataException(source + ": expected 10 lines, found " + lines.Count + ".");

            byte[][] newPackets = new byte[7][];
            for (int i = 0; i < 7; i++)
                newPackets[i] = ParseLine(lines[i], 32, source, i);
            byte[] newThrottle = ParseLine(lines[7], 256, source, 7);
            byte[] newBrake = ParseLine(lines[8], 256, source, 8);
            packets = newPackets;
            throttle = newThrottle;
            brake = newBrake;
            version = lines[9];
        }

        private static byte[] ParseLine(string line, int size, string source, int index)
        {
            byte[] bytes = ParseHex(line, size);
            if (bytes == null)
                throw new InvalidDataException(source + ": line " + (index + 1) + " must be " + (2 * size) + " hex characters.");
            return bytes;
        }

        /// <summary>Exactly 2*size hex characters (either case) to bytes, or null.</summary>
        private static byte[] ParseHex(string text, int size)
        {
            if (text.Length != 2 * size) return null;
            byte[] bytes = new byte[size];
            for (int i = 0; i < size; i++)
            {
                if (!Uri.IsHexDigit(text[2 * i]) || !Uri.IsHexDigit(text[2 * i + 1])) return null;
                bytes[i] = (byte)(Uri.FromHex(text[2 * i]) * 16 + Uri.FromHex(text[2 * i + 1]));
            }
            return bytes;
        }

        private static string ToHex(byte[] bytes)
        {
            StringBuilder sb = new StringBuilder(bytes.Length * 2);
            foreach (byte b in bytes) sb.Append(b.ToString("x2", CultureInfo.InvariantCulture));
            return sb.ToString();
        }
    }
}
