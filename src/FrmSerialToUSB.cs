/*
 * Runs a text-based exchange with an ESC over an FTDI device as a state machine held in rx_state
 * and driven by two WinForms timers. The 50 ms getESCinfoTimer tick reads waiting bytes and moves
 * a read session through these steps: greeting, revision, 32-byte configuration packets, two
 * 256-byte curves, then a keep-alive idle loop. The 20 ms timerDelaySend tick fires once per
 * enable and writes the next request or data packet for the current state. UpdateConfiguration and
 * the curve buttons start uploads that pass header, data and acknowledgement through the same
 * timers. ReceivedConfig reports progress, and timeoutCounter ends stalled steps.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;

namespace EscProgrammer
{
    class FrmSerialToUSB : Form
    {
        #region --------------- constants ------------------
        /// <summary>
        /// Short ASCII tokens of the protocol. Outbound commands are written alone or with a packet
        /// number appended, for example "s2" or "g3". Inbound markers are matched either by
        /// equality on one read character or by Contains on a whole read.
        /// </summary>
        private const string HELLO_STRING = "hello";
        private const string H_STRING = "h";
        private const string REV_STRING = "rev";
        private const string CONFIG_STRING = "p";
        private const string THROTTLE_STRING = "c";
        private const string BRAKE_STRING = "d";
        private const string REV_REQUEST = "o";
        private const string INLINE_REV_REQUEST = "v";
        private const string THROTTLE_REQUEST = "f";
        private const string THROTTLE_SEND = "t";
        private const string BRAKE_REQUEST = "r";
        private const string BRAKE_SEND = "b";
        private const string GET_CONFIG = "g";
        private const string SET_CONFIG = "s";
        private const string END_CONFIG = "x";
        // Acknowledge string used when updating the throttle curve and brake curve
        private const string ACKNOWLEGE_STRING = "ack";
        private const string DISCONNECT_DEVICE = "q";

        // ESC status when trying to get version / config
        // Indicates if ESC is being updated
        internal enum CONNECT_STATUS
        {
            NOT_CONNECTED = 0,
            CONNECTED,
            IDLE,
            INITIALIZE,
            GET_INFO,
            GET_CURVE_INFO,
            UPDATE_INFO,
            UPDATE_TCURVE_INFO,
            UPDATE_BCURVE_INFO,
            UPDATE_DONE,
            /// <summary>
            /// Timeout values are set by the timeout branch of timer_Tick according to the state
            /// that stopped answering, and callers read them through ReceivedConfig.
            /// </summary>
            GET_INFO_TIMEOUT,
            GET_CURVE_TIMEOUT,
            UPDATE_INFO_TIMEOUT,
            UPDATE_CURVE_TIMEOUT
        };

        // Get and update State Machine
        private const byte STATE_NOTHING = 0;
        /// <summary>
        /// rx_state holds one of these. timerDelaySend_Tick acts on the SEND, REQUEST, GET_CONFIG,
        /// SET_CONFIG and DISCONNECT states, and timer_Tick acts on the WAIT states, IDLE,
        /// REQUEST_REV and GET_CONFIG. REQUEST_REV and GET_CONFIG are handled by both: the delay
        /// tick sends the request, and the poll tick then waits for its reply in the same state.
        /// </summary>
        private const byte STATE_THROTTLE_REQUEST = 1;
        private const byte STATE_THROTTLE_SEND = 2;
        private const byte STATE_BRAKE_REQUEST = 3;
        private const byte STATE_BRAKE_SEND = 4;
        private const byte STATE_WAIT_THROTTLE_ACK = 5;
        private const byte STATE_WAIT_BRAKE_ACK = 6;
        private const byte STATE_WAIT_GET_CONFIG = 7;
        private const byte STATE_WAIT_GET_THROTTLE = 8;
        private const byte STATE_WAIT_GET_BRAKE = 9;
        private const byte STATE_WAIT_SET_ACK = 10;
        private const byte STATE_WAIT_UPDATE_ACK = 11;
        private const byte STATE_GET_CONFIG = 12;
        private const byte STATE_SET_CONFIG = 13;
        private const byte STATE_SET_CONFIG_LAST = 14;
        private const byte STATE_REQUEST_REV = 15;
        private const byte STATE_WAIT_THROTTLE_DATA = 16;
        private const byte STATE_WAIT_BRAKE_DATA = 17;
        private const byte STATE_WAIT_CONFIG_DATA = 18;
        private const byte STATE_IDLE = 19;
        private const byte STATE_DISCONNECT = 20;
        private const byte STATE_GET_TEMPERATURE = 21;
        /// <summary>
        /// Index into the whole received revision read, not an offset from where "rev" was found.
        /// Everything from there to the end of the read becomes Rev_Version.
        /// </summary>
        private const int POSITION_OF_VERSION_IN_REV_STR = 4;
        /// <summary>
        /// A curve is 256 bytes uploaded as 8 packets of 32 bytes each. getCurveBytes maps packet
        /// numbers 1 to 8 onto byte ranges 0–31 through 224–255.
        /// </summary>
        private const byte TOTAL_PACKETS = 8;
        /// <summary>
        /// Number of configuration packets uploaded, taken in turn from DataByte2, DataByte3,
        /// DataByte4 and DataByte5.
        /// </summary>
        private const byte TOTAL_CONFIG_PACKETS = 4;
        #endregion ------------------- constants ------------------
        /// <summary>
        /// Filled when the revision reply arrives, and cleared on an idle timeout or a disconnect.
        /// </summary>
        internal string Rev_Version = "";

        /// <summary>
        /// Shared by both timer ticks, the curve buttons, UpdateConfiguration and disconnect; each
        /// handler decides what to do from this value alone.
        /// </summary>
        byte rx_state = STATE_NOTHING;
        /// <summary>
        /// Its meaning depends on the phase. While reading, it names the configuration packet being
        /// requested (0, 3, 4, 5 or 6). While uploading, it counts packets already sent and is also
        /// the number appended to each header command.
        /// </summary>
        byte packetCounter = 0;
        /// <summary>
        /// Progress reported to code outside the form; the timers update it as steps start, finish
        /// or time out.
        /// </summary>
        internal CONNECT_STATUS ReceivedConfig;

        ClsFTDI ftdi;
        DataHandle dh;

        /// <summary>
        /// Counts poll ticks since the last progress. Each step resets it, and once it passes 48
        /// the timeout branch of timer_Tick ends the session.
        /// </summary>
        byte timeoutCounter;
        /// <summary>
        /// Progress window shown during UpdateConfiguration. It is closed when an upload finishes,
        /// when a timeout occurs or when a new update starts.
        /// </summary>
        frmUpdateStatus frmStatus;
 
        #region --------------- constructor ----------
        /// <summary>
        /// Stores the FTDI wrapper and the shared DataHandle, and prefills the send box. Neither
        /// timer is started here; getESCinfoTimer is internal and must be enabled from outside
        /// before any reply is read.
        /// </summary>
        internal FrmSerialToUSB(string sendStr, DataHandle d, ClsFTDI f)
        {
            InitializeComponent();

            ftdi = f;

            txtSend.Text = sendStr;
            ReceivedConfig = CONNECT_STATUS.NOT_CONNECTED;
            dh = d;
         }
        #endregion ------------------------ constructor ---------------

        internal void UpdateConfiguration()
        {
            // An update started while an earlier one is still showing replaces that progress
            // window.
            if (frmStatus != null)
            {
                frmStatus.Close();
            }

            frmStatus = new frmUpdateStatus();
            frmStatus.Show();

            // Any message left in ERROR_CHECK_OUT_STRING after CalculateRawData cancels the upload
            // before anything is written to the device.
            dh.CalculateRawData();

            if (dh.DataConfig.ERROR_CHECK_OUT_STRING != "")
            {
                MessageBox.Show(dh.DataConfig.ERROR_CHECK_OUT_STRING);
                frmStatus.Close();
            }
            else
            {
                // "s0" is written now, and the delay tick then sends DataByte2 as hex and waits
                // for "ack". Each acknowledgement brings the next "sN" header until four packets
                // are sent. Enabling the timer before the write is harmless because WinForms timer
                // ticks run on the UI thread only after this method returns.
                rx_state = STATE_SET_CONFIG;
                timerDelaySend.Enabled = true;
                packetCounter = 0;
                timeoutCounter = 0;

                ftdi.WriteData(SET_CONFIG + packetCounter.ToString());
                ReceivedConfig = CONNECT_STATUS.UPDATE_INFO;
            }
            // Cleared on both branches so that a later call does not see an old message.
            dh.DataConfig.ERROR_CHECK_OUT_STRING = "";
        }

        /// <summary>
        /// Poll tick, every 50 ms while getESCinfoTimer is enabled. It asks the device how many
        /// bytes are waiting and lets rx_state decide what to read and what to send next. It then
        /// counts the tick toward the timeout, except on branches that return early. Read failures
        /// and empty reads disable polling.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            try
            {
                #region -- look for received bytes ---

                FTD2XX_NET.FTDI.FT_STATUS ftStatus;
                UInt32 numOfBytes = 0;

                string rxStr;
                ftStatus = ftdi.Device.GetRxBytesAvailable(ref numOfBytes);
                // A failed status query stops polling at once, and nothing here turns it back on.
                if (ftStatus != FTD2XX_NET.FTDI.FT_STATUS.FT_OK)
                {
                    txtStatus.Text = "Failed to get number of bytes available to read (error " + ftStatus.ToString() + ")";
                    getESCinfoTimer.Enabled = false;
                    return;
                }

                #endregion -- look for received bytes ---
                #region --- process the received bytes ---
                // A single waiting byte is left queued; such ticks, like empty ones, still count
                // toward the timeout.
                if (numOfBytes > 1)
                {
                    switch (rx_state)
                    {
                        #region -- getting curves --
                        case STATE_WAIT_THROTTLE_DATA:
                        case STATE_WAIT_BRAKE_DATA:
                            // The 256 curve bytes arrive as two hex characters each, 512 in all,
                            // and nothing is read until that many are buffered. The whole buffer
                            // is then read, but only its first 512 characters are decoded.
                            if (numOfBytes >= 256 * 2)
                            {
                                rxStr = ftdi.ReadData(numOfBytes);
                                if (rxStr == "")
                                {
                                    getESCinfoTimer.Enabled = false;
                                    return;
                                }

                                byte[] curveData = new byte[256];

                                // Used for both curves; the current state decides below whether
                                // the result becomes the throttle curve or the brake curve.
                                loadThrottleCurve(rxStr, curveData);

                                // Brake data
                                if (rx_state == STATE_WAIT_BRAKE_DATA)
                                {
                                    timeoutCounter = 0;
                                    dh.DataConfig.BrakeConfig = curveData;

                                    // The brake curve is the last item of a read session, so the
                                    // device is marked connected and the form enters the idle
                                    // keep-alive loop.
                                    ReceivedConfig = CONNECT_STATUS.CONNECTED;
                                    rx_state = STATE_IDLE;

                                    // Keep connection alive
                                    ftdi.WriteData(INLINE_REV_REQUEST);
                                }
                                // Throttle data
                                else if (rx_state == STATE_WAIT_THROTTLE_DATA)
                                {
                                    timeoutCounter = 0;
                                    dh.DataConfig.ThrottleConfig = curveData;

                                    // With the throttle curve stored, this requests the brake
                                    // curve and waits for its "d" marker.
                                    ftdi.WriteData(BRAKE_REQUEST);
                                    rx_state = STATE_WAIT_GET_BRAKE;
                                }
                            }
                            break;
                        #endregion -- getting curves --

                        #region -- getting ESC info --
                        case STATE_WAIT_CONFIG_DATA:
                            if (numOfBytes >= 32 * 2) // waiting for 32 bytes of data, in hex so 64 characters
                            {
                                rxStr = ftdi.ReadData(numOfBytes);
                                if (rxStr == "")
                                {
                                    getESCinfoTimer.Enabled = false;
                                    return;
                                }

                                // The packet is stored in the DataConfig field chosen by
                                // packetCounter. The profile number is then read from byte 28 of
                                // the first packet, which later packets do not overwrite.
                                parseRXpacket(rxStr, packetCounter);
                                dh.DataConfig.CURRENT_PROFILE_NUMBER = dh.DataConfig.DataByte1[28];


                                // With a custom profile the request order is 0, 3, 4, 5, 6. Any
                                // other profile skips 3 and gives 0, 4, 5, 6, because packet 0
                                // then falls to the final branch. timerDelaySend_Tick sends each
                                // next request as "g" plus packetCounter, and after packet 6 the
                                // throttle curve is requested.
                                if ((packetCounter == 0) && (dh.DataConfig.CURRENT_PROFILE_NUMBER == (byte)(PROFILE.CUSTOM)))
                                {
                                    packetCounter = 3;
                                    rx_state = STATE_GET_CONFIG;
                                    timerDelaySend.Enabled = true;
                                    timeoutCounter = 0;
                                }
                                else if (packetCounter == 6)
                                {
                                    // Received all packets
                                    ftdi.WriteData(THROTTLE_REQUEST);
                                    ReceivedConfig = CONNECT_STATUS.GET_CURVE_INFO;
                                    rx_state = STATE_WAIT_GET_THROTTLE;
                                    timeoutCounter = 0;

                                }
                                else if (packetCounter == 5)
                                {
                                    packetCounter = 6;
                                    rx_state = STATE_GET_CONFIG;
                                    timerDelaySend.Enabled = true;
                                    timeoutCounter = 0;
                                }
                                else if (packetCounter == 4)
                                {
                                    packetCounter = 5;
                                    rx_state = STATE_GET_CONFIG;
                                    timerDelaySend.Enabled = true;
                                    timeoutCounter = 0;
                                }
                                else
                                {
                                    // Get the rest of the packets
                                    packetCounter = 4;
                                    rx_state = STATE_GET_CONFIG;
                                    timerDelaySend.Enabled = true;
                                    timeoutCounter = 0;
                                }
                            }
                            break;
                        case STATE_GET_CONFIG:
                            // Discards characters one at a time until the "p" marker, then reads
                            // and drops the one character after it. The 64 hex characters of the
                            // packet are read on a later tick, in STATE_WAIT_CONFIG_DATA.
                            for (int j = 0; j < numOfBytes; j++)
                            {
                                rxStr = ftdi.ReadData(1);

                                if (rxStr == CONFIG_STRING) // Good byte coming in
                                {
                                    rxStr = ftdi.ReadData(1);
                                    if (rxStr == "")
                                    {
                                        getESCinfoTimer.Enabled = false;
                                        return;
                                    }

									// ESC acknowledged that it is sending configuration
                                    timeoutCounter = 0;
                                    rx_state = STATE_WAIT_CONFIG_DATA;
                                    return;
                                }
                            }
                            break;
                        #endregion  -- get ecs info --

                        #region --- get throttle ---
                        case STATE_WAIT_GET_THROTTLE:
                            // The same marker scan as for configuration, here looking for "c". One
                            // character after it is dropped before the 512-character throttle
                            // curve.
                            for (int j = 0; j < numOfBytes; j++)
                            {
                                // Throttle acknowledge char
                                rxStr = ftdi.ReadData(1);
                                if (rxStr == THROTTLE_STRING)
                                {
                                    rxStr = ftdi.ReadData(1);
                                    if (rxStr == "")
                                    {
                                        getESCinfoTimer.Enabled = false;
                                        return;
                                    }
                                    timeoutCounter = 0;
                                    rx_state = STATE_WAIT_THROTTLE_DATA;
                                    return;
                                }
                            }
                            break;
                        #endregion -- get throttle ----

                        #region --- get brake ---
                        case STATE_WAIT_GET_BRAKE:
                            // The same scan, here for the brake marker "d".
                            for (int j = 0; j < numOfBytes; j++)
                            {
                                // Brake acknowledge char
                                rxStr = ftdi.ReadData(1);
                                if (rxStr == BRAKE_STRING)
                                {
                                    rxStr = ftdi.ReadData(1);
                                    if (rxStr == "")
                                    {
                                        getESCinfoTimer.Enabled = false;
                                        return;
                                    }
                                    timeoutCounter = 0;
                                    rx_state = STATE_WAIT_BRAKE_DATA;
                                    return;
                                }
                            }
                            break;
                        #endregion --- get brake ---
                          
                        #region --- revision information ---
                        // Example: after "t0" and bytes 0–31, packetCounter is 1, so "t1" is
                        // written and the delay tick sends bytes 32–63. After the eighth packet
                        // the counter is 8, and the brake upload starts with "b0". This match is
                        // case-sensitive, unlike the configuration acknowledgement.
                        case STATE_WAIT_THROTTLE_ACK:
                            rxStr = ftdi.ReadData(numOfBytes);
                                if (rxStr.Contains(ACKNOWLEGE_STRING))
                                {
                                    timeoutCounter = 0;

                                    if (packetCounter < TOTAL_PACKETS)
                                    {
                                        rx_state = STATE_THROTTLE_SEND;
                                        ftdi.WriteData(THROTTLE_SEND + packetCounter.ToString());
                                    }
                                    else
                                    {
                                        packetCounter = 0;
                                        ftdi.WriteData(BRAKE_SEND + packetCounter.ToString());
                                        rx_state = STATE_BRAKE_SEND;
                                    }
                                    timerDelaySend.Enabled = true;

                                }
                            break;
                        // Works like the throttle acknowledgement. After the eighth brake packet,
                        // "x" ends the upload and the status window closes. The delay tick enabled
                        // afterwards finds STATE_NOTHING and only disables itself.
                        case STATE_WAIT_BRAKE_ACK:
                            rxStr = ftdi.ReadData(numOfBytes);
                            if (rxStr.Contains(ACKNOWLEGE_STRING))
                            {
                                timeoutCounter = 0;

                                if (packetCounter < TOTAL_PACKETS)
                                {
                                    rx_state = STATE_BRAKE_SEND;
                                    ftdi.WriteData(BRAKE_SEND + packetCounter.ToString());
                                }
                                else
                                {
                                    ftdi.WriteData(END_CONFIG);
                                    rx_state = STATE_NOTHING;
                                    ReceivedConfig = CONNECT_STATUS.UPDATE_DONE;
                                    if (frmStatus != null)
                                    {
                                        frmStatus.Close();
                                    }
                                }
                                timerDelaySend.Enabled = true;
                                return;
                            }
                            break;

                        case STATE_WAIT_SET_ACK:
                            // Lower-cased, so "ACK" is accepted in any case.
                            rxStr = ftdi.ReadData(numOfBytes).ToLower();
                            if (rxStr.Contains(ACKNOWLEGE_STRING))
                            {
                                timeoutCounter = 0;
                                if (packetCounter < TOTAL_CONFIG_PACKETS)
                                {
                                    rx_state = STATE_SET_CONFIG;
                                    ftdi.WriteData(SET_CONFIG + packetCounter.ToString());
                                }
                                else
                                {
                                    // Once the four configuration packets are sent, a
                                    // throttle-curve profile uploads the throttle curve, and its
                                    // acknowledgement handler then continues with the brake curve.
                                    // Otherwise a brake-curve profile uploads only the brake
                                    // curve, and otherwise "x" ends the update.
                                    if (dh.DataConfig.Profile.throttle == (byte)THROTTLE.CURVE)
                                    {
                                        packetCounter = 0;
                                        ftdi.WriteData(THROTTLE_SEND + packetCounter.ToString());
                                        rx_state = STATE_THROTTLE_SEND;
                                    }
                                    else if (dh.DataConfig.Profile.brake == (byte)BRAKE.CURVE)
                                    {
                                        packetCounter = 0;
                                        ftdi.WriteData(BRAKE_SEND + packetCounter.ToString());
                                        rx_state = STATE_BRAKE_SEND;
                                    }
                                    else
                                    {
                                        ftdi.WriteData(END_CONFIG);
                                        rx_state = STATE_NOTHING;
                                        ReceivedConfig = CONNECT_STATUS.UPDATE_DONE;
                                        if (frmStatus != null)
                                        {
                                            frmStatus.Close();
                                        }
                                    }
                                }
                                timerDelaySend.Enabled = true;
                            }
                            break;
                        #endregion  -- revision information ---
                        // Every tick with at least two bytes waiting writes another "v". Only a
                        // reply containing "rev" resets the timeout, so 49 ticks without one mark
                        // the device as not connected.
                        case STATE_IDLE:
                            rxStr = ftdi.ReadData(numOfBytes);

                            // Have to keep this connection alive
                            if (rxStr.Contains(REV_STRING))
                            {
                                timeoutCounter = 0;
                            }
                            ftdi.WriteData(INLINE_REV_REQUEST);
                            break;

                        case STATE_REQUEST_REV:
                            rxStr = ftdi.ReadData(numOfBytes);
                            // A reply of exactly four characters yields an empty version and stops
                            // polling. A three-character reply makes Substring throw, which the
                            // catch below handles. Once a version is stored, the delay tick sends
                            // "g0", because packetCounter was zeroed at the greeting.
                            if (rxStr.Contains(REV_STRING)) // Good byte coming in
                            {
                                string version = rxStr.Substring(POSITION_OF_VERSION_IN_REV_STR);
                                if (version == "")
                                {
                                    getESCinfoTimer.Enabled = false;
                                    return;
                                }
                                Rev_Version = version;
                                timeoutCounter = 0;

                                timerDelaySend.Enabled = true;
                                rx_state = STATE_GET_CONFIG;
                                return;
                            }
                            break;
                        // Reached in STATE_NOTHING and in any state without its own case, for
                        // example while a send waits for the 20 ms delay tick. The bytes read are
                        // dropped unless they contain the greeting, which starts a new read
                        // session from any of these states.
                        default:
                            {
                                rxStr = ftdi.ReadData(numOfBytes);

                                if (rxStr == "")
                                {
                                    getESCinfoTimer.Enabled = false;
                                    return;
                                }

                                // The greeting starts a read session: the delay tick sends "o",
                                // and the next ticks wait for the revision.
                                if (rxStr.Contains(HELLO_STRING)) // Good byte coming in
                                {
                                    packetCounter = 0;
                                    rx_state = STATE_REQUEST_REV;
                                    timeoutCounter = 0;
                                    timerDelaySend.Enabled = true;
                                    ReceivedConfig = CONNECT_STATUS.INITIALIZE;
                                }
                                else
                                {
                                    // Returns before the timeout count, so STATE_NOTHING does not
                                    // time out while two or more bytes without the greeting keep
                                    // arriving.
                                    return;
                                }
                                break;
                            }
                    }
                }
                #endregion

                #region --- timeout handling ----
                // The 49th counted tick without a reset ends the step; at 50 ms per tick that is
                // about 2.5 seconds.
                if (++timeoutCounter > 48)
                {
                    switch (rx_state)
                    {
                        case STATE_GET_CONFIG:
                        case STATE_REQUEST_REV:
                        case STATE_WAIT_CONFIG_DATA:
                            ReceivedConfig = CONNECT_STATUS.GET_INFO_TIMEOUT;
                            break;
                        case STATE_WAIT_THROTTLE_ACK:
                        case STATE_WAIT_BRAKE_ACK:
                        case STATE_WAIT_GET_THROTTLE:
                        case STATE_WAIT_GET_BRAKE:
                            ReceivedConfig = CONNECT_STATUS.UPDATE_CURVE_TIMEOUT;
                            break;
                        case STATE_WAIT_SET_ACK:
                            ReceivedConfig = CONNECT_STATUS.UPDATE_INFO_TIMEOUT;
                            break;
                        // An idle timeout means the keep-alive stopped answering. States without a
                        // case here, such as waiting for curve data, keep their ReceivedConfig
                        // value but are still reset below.
                        case STATE_IDLE:
                            ReceivedConfig = CONNECT_STATUS.NOT_CONNECTED;
                            Rev_Version = "";
                            rx_state = STATE_NOTHING;
                            break;
                    }

                    if (frmStatus != null)
                    {
                        frmStatus.Close();
                    }
                    // Every timeout drops to STATE_NOTHING, so only a new greeting starts another
                    // read.
                    rx_state = STATE_NOTHING;
                    timeoutCounter = 0;
                }
                #endregion --- timout handling ---
            }
            catch (Exception ex)
            {
                // Any exception in the tick, including one from Substring or a device call,
                // disables polling and shows its message.
                ClsErrorLog err = new ClsErrorLog("timer_Tick", dh);
                getESCinfoTimer.Enabled = false;
                MessageBox.Show(ex.Message);
                // Polling stays off until something enables getESCinfoTimer again.
                rx_state = STATE_NOTHING;
            }
        }

        /// <summary>
        /// Decodes the first 64 hex characters of rxData into 32 bytes (for example "1f" becomes
        /// 31) and stores the array in a DataConfig field. Packet 0 goes to DataByte1. Otherwise
        /// the field packetCounter, which equals the argument in the only call, chooses: 3 raw
        /// values, 4 timing, 5 temperature, anything else extra data. Returns 1, or 0 when the text
        /// is too short or not hex, in which case nothing is stored.
        /// </summary>
        private byte parseRXpacket(string rxData, int packetNumber)
        {
            byte[] data = new byte[32];
            try {
                for (int i = 0; i < 64; i += 2)
                {
                    data[i / 2] = Convert.ToByte(rxData.Substring(i, 2), 16);
                }

                if (packetNumber == 0)
                {
                    dh.DataConfig.DataByte1 = data;
                }
                else if (packetCounter == 3)
                {
                    dh.DataConfig.RawDataValues = data;
                }
                else if (packetCounter == 4)
                    dh.DataConfig.RawTimingValues = data;
                else if (packetCounter == 5)
                {
                    dh.DataConfig.RawTempValues = data;
                }
                else
                {
                    dh.DataConfig.RawExtraData = data;
                }
                return 1;
            }
            catch (Exception ex)
            {
                ClsErrorLog err = new ClsErrorLog("parseRXpacket", dh);
                MessageBox.Show(ex.Message);
                return 0;
            }
        }

        /// <summary>
        /// Decodes the first 512 hex characters into the caller's 256-byte array. If the string is
        /// short or not hex, the bytes decoded before the error remain and the rest stay zero. The
        /// error is reported and the method still returns 1, so the caller stores the partial
        /// curve.
        /// </summary>
        private byte loadThrottleCurve(string rxData, byte[] data)
        {
            try {
                for (int i = 0; i < 512; i += 2)
                {
                    data[i / 2] = Convert.ToByte(rxData.Substring(i, 2), 16);
                }
            }
            catch (Exception ex)
            {
                ClsErrorLog err = new ClsErrorLog("loadThrottleCurve", dh);
                MessageBox.Show(ex.Message);
            }
  
            return 1;
        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            txtData.Text = "";
        }

        private void txtSend_KeyPress(object sender, KeyPressEventArgs e)
        {
            char c = e.KeyChar;
        }

        private void btnLoadText_Click(object sender, EventArgs e)
        {
            // Restores the text saved in the application setting InputText.
            txtSend.Text = Properties.Settings.Default.InputText;
        }


        private void btnSend_Click(object sender, EventArgs e)
        {
            // Writes the box contents to the device unchanged and without a state change, so any
            // reply is handled by whatever rx_state is current.
            ftdi.WriteData(txtSend.Text);
            txtSend.Text = "";
        }

        /// <summary>
        /// Returns curve packet counter (1 to 8) as 64 lowercase hex characters; counter 2, for
        /// example, covers indices 32 to 63. A counter of 0 would start at index −32, and both
        /// callers increment packetCounter before calling.
        /// </summary>
        private string getCurveBytes(byte counter, byte[] curveData)
        {
            System.Text.StringBuilder myStringBuilder = new System.Text.StringBuilder(64);

            for (int i = 32 * (counter - 1); i < 32 * counter; i++)
            {
                myStringBuilder.AppendFormat("{0:x2}", curveData[i]);
            }
            return myStringBuilder.ToString();
        }

        /// <summary>
        /// One-shot send tick: it performs the outbound step for rx_state and then disables itself,
        /// so each enable gives at most one send. Because the header command is written before the
        /// timer is enabled, the data packet follows it by at least one 20 ms interval.
        /// </summary>
        private void timerDelaySend_Tick(object sender, EventArgs e)
        {
            string send_hex = "";

            switch (rx_state)
            {
                case STATE_THROTTLE_SEND:
                    // Incremented first, so the header "tN" announces zero-based packet N. The
                    // data that follows is the 1-based slice N+1 from getCurveBytes.
                    packetCounter++;
 
                    ftdi.WriteData(getCurveBytes(packetCounter, dh.DataConfig.ThrottleConfig));

                    rx_state = STATE_WAIT_THROTTLE_ACK;
                    ReceivedConfig = CONNECT_STATUS.UPDATE_TCURVE_INFO;
                    timeoutCounter = 0;
                    break;

                case STATE_BRAKE_SEND:
                    packetCounter ++;
    
                    ftdi.WriteData(getCurveBytes(packetCounter, dh.DataConfig.BrakeConfig));

                    rx_state = STATE_WAIT_BRAKE_ACK;
                    ReceivedConfig = CONNECT_STATUS.UPDATE_BCURVE_INFO;
                    timeoutCounter = 0;
                    break;

                case STATE_THROTTLE_REQUEST:
                    ftdi.WriteData(THROTTLE_REQUEST);
                    break;

                case STATE_REQUEST_REV:
                    ftdi.WriteData(REV_REQUEST);
                    break;

                case STATE_GET_CONFIG:
                    // Appends the byte counter as decimal text, for example "g3".
                    ftdi.WriteData(GET_CONFIG + packetCounter);
                    timeoutCounter = 0;
                    break;
                
                case STATE_SET_CONFIG:
                    // Counters 0, 1, 2, and anything from 3 up send DataByte2 through DataByte5 in
                    // turn. BitConverter gives uppercase pairs joined by dashes, such as "0A-1B",
                    // which become "0A1B". The counter is incremented after sending, so the
                    // acknowledgement handler sees 4 after the last packet.
                    if (packetCounter == 0)
                    {
                        send_hex= BitConverter.ToString(dh.DataConfig.DataByte2);
                        send_hex = send_hex.Replace("-", "");

                        ftdi.WriteData(send_hex);
                        rx_state = STATE_WAIT_SET_ACK;
                        ReceivedConfig = CONNECT_STATUS.UPDATE_INFO;
                        packetCounter++;
                        timeoutCounter = 0;
                    }
                    else if (packetCounter == 1)
                    {
                        send_hex=BitConverter.ToString(dh.DataConfig.DataByte3);
                        send_hex = send_hex.Replace("-", "");
   
                        ftdi.WriteData(send_hex);
                        rx_state = STATE_WAIT_SET_ACK;
                        ReceivedConfig = CONNECT_STATUS.UPDATE_INFO;
                        packetCounter++;
                        timeoutCounter = 0;

                    }
                    else if (packetCounter == 2)
                    {
                        send_hex = BitConverter.ToString(dh.DataConfig.DataByte4);
                        send_hex = send_hex.Replace("-", "");
                        ftdi.WriteData(send_hex);
                        rx_state = STATE_WAIT_SET_ACK;
                        ReceivedConfig = CONNECT_STATUS.UPDATE_INFO;
                        packetCounter++;
                        timeoutCounter = 0;
                   }
                    else
                    {
                        send_hex= BitConverter.ToString(dh.DataConfig.DataByte5);
                        send_hex = send_hex.Replace("-", "");

                        ftdi.WriteData(send_hex);
                        rx_state = STATE_WAIT_SET_ACK;
                        ReceivedConfig = CONNECT_STATUS.UPDATE_INFO;
                        packetCounter++;
                        timeoutCounter = 0;
                    }
                    break;

                case STATE_DISCONNECT:
                    // Tells the device to disconnect and resets the connection status. No reply is
                    // awaited, because disconnect has already stopped polling.
                    ftdi.WriteData(DISCONNECT_DEVICE);
                    ReceivedConfig = CONNECT_STATUS.NOT_CONNECTED;
                    Rev_Version = "";
                    break;
            }
            // One-shot: the next send happens only when some handler enables the timer again.
            timerDelaySend.Enabled = false;
        }

        /// <summary>
        /// Starts a throttle curve upload on its own; when the eighth packet is acknowledged, the
        /// brake curve follows automatically. No status window is opened here.
        /// </summary>
        private void btnSendThrottleCurve_Click(object sender, EventArgs e)
        {
            packetCounter = 0;
            rx_state = STATE_THROTTLE_SEND;
            ftdi.WriteData(THROTTLE_SEND + packetCounter.ToString());
            timerDelaySend.Enabled = true;
        }

        /// <summary>
        /// Uploads only the brake curve, ending with "x".
        /// </summary>
        private void btnSendBrakeCurve_Click(object sender, EventArgs e)
        {
            packetCounter = 0;
            rx_state = STATE_BRAKE_SEND;
            ftdi.WriteData(BRAKE_SEND + packetCounter.ToString());
            timerDelaySend.Enabled = true;
        }

        /// <summary>
        /// Stops both timers and drains whatever the device has sent. It then schedules "q" through
        /// the delay tick in STATE_DISCONNECT, and polling stays off afterwards.
        /// </summary>
        internal void disconnect()
        {
            try
            {
                timerDelaySend.Enabled = false;
                getESCinfoTimer.Enabled = false;

                FTD2XX_NET.FTDI.FT_STATUS ftStatus;
                UInt32 numOfBytes = 0;

                ftStatus = ftdi.Device.GetRxBytesAvailable(ref numOfBytes);
                if (ftStatus != FTD2XX_NET.FTDI.FT_STATUS.FT_OK)
                {
                    txtStatus.Text = "Failed to get number of bytes available to read (error " + ftStatus.ToString() + ")";
                    getESCinfoTimer.Enabled = false;
                    return;
                }

                ftdi.ReadData(numOfBytes);

                timerDelaySend.Enabled = true;
                rx_state = STATE_DISCONNECT;
            }
            catch (Exception ex)
            {
                ClsErrorLog err = new ClsErrorLog("disconnect", dh);
                getESCinfoTimer.Enabled = false;
                MessageBox.Show(ex.Message);
                rx_state = STATE_NOTHING;
            }
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.RichTextBox txtData;
        private System.Windows.Forms.Button btnClear;
        private System.Windows.Forms.TextBox txtSend;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel txtStatus;
        private System.Windows.Forms.Button btnLoadText;
        private System.Windows.Forms.Button btnSend;
        /// <summary>
        /// Enabled for each send and disabled again by its own tick, with a 20 ms interval.
        /// </summary>
        private System.Windows.Forms.Timer timerDelaySend;
        private System.Windows.Forms.Button btnSendThrottleCurve;
        private System.Windows.Forms.Button btnSendBrakeCurve;
        /// <summary>
        /// Polling timer with a 50 ms interval; being internal, it can be enabled by code outside
        /// the form.
        /// </summary>
        internal System.Windows.Forms.Timer getESCinfoTimer;

        /// <summary>
        /// Disposing components also disposes both timers, since they were created with this
        /// container.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. Sets the 50 ms poll and 20 ms send intervals and wires both Tick events
        /// and the button clicks; neither timer is enabled here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.txtData = new System.Windows.Forms.RichTextBox();
            this.btnClear = new System.Windows.Forms.Button();
            this.getESCinfoTimer = new System.Windows.Forms.Timer(this.components);
            this.txtSend = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.txtStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.btnLoadText = new System.Windows.Forms.Button();
            this.btnSend = new System.Windows.Forms.Button();
            this.timerDelaySend = new System.Windows.Forms.Timer(this.components);
            this.btnSendThrottleCurve = new System.Windows.Forms.Button();
            this.btnSendBrakeCurve = new System.Windows.Forms.Button();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtData
            // 
            this.txtData.Location = new System.Drawing.Point(14, 13);
            this.txtData.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txtData.Name = "txtData";
            this.txtData.ReadOnly = true;
            this.txtData.Size = new System.Drawing.Size(678, 402);
            this.txtData.TabIndex = 0;
            this.txtData.TabStop = false;
            this.txtData.Text = "";
            // 
            // btnClear
            // 
            this.btnClear.Location = new System.Drawing.Point(617, 432);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(75, 23);
            this.btnClear.TabIndex = 1;
            this.btnClear.Text = "Clear";
            this.btnClear.UseVisualStyleBackColor = true;
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // getESCinfoTimer
            // 
            this.getESCinfoTimer.Interval = 50;
            this.getESCinfoTimer.Tick += new System.EventHandler(this.timer_Tick);
            // 
            // txtSend
            // 
            this.txtSend.Location = new System.Drawing.Point(63, 464);
            this.txtSend.Name = "txtSend";
            this.txtSend.Size = new System.Drawing.Size(536, 22);
            this.txtSend.TabIndex = 0;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(15, 470);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(42, 16);
            this.label2.TabIndex = 7;
            this.label2.Text = "Send:";
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.txtStatus});
            this.statusStrip1.Location = new System.Drawing.Point(0, 507);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(704, 22);
            this.statusStrip1.TabIndex = 8;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // txtStatus
            // 
            this.txtStatus.Name = "txtStatus";
            this.txtStatus.Size = new System.Drawing.Size(689, 17);
            this.txtStatus.Spring = true;
            // 
            // btnLoadText
            // 
            this.btnLoadText.Location = new System.Drawing.Point(14, 435);
            this.btnLoadText.Name = "btnLoadText";
            this.btnLoadText.Size = new System.Drawing.Size(75, 23);
            this.btnLoadText.TabIndex = 18;
            this.btnLoadText.Text = "Load Text";
            this.btnLoadText.UseVisualStyleBackColor = true;
            this.btnLoadText.Click += new System.EventHandler(this.btnLoadText_Click);
            // 
            // btnSend
            // 
            this.btnSend.Location = new System.Drawing.Point(617, 463);
            this.btnSend.Name = "btnSend";
            this.btnSend.Size = new System.Drawing.Size(75, 23);
            this.btnSend.TabIndex = 19;
            this.btnSend.Text = "Send";
            this.btnSend.UseVisualStyleBackColor = true;
            this.btnSend.Click += new System.EventHandler(this.btnSend_Click);
            // 
            // timerDelaySend
            // 
            this.timerDelaySend.Interval = 20;
            this.timerDelaySend.Tick += new System.EventHandler(this.timerDelaySend_Tick);
            // 
            // btnSendThrottleCurve
            // 
            this.btnSendThrottleCurve.Location = new System.Drawing.Point(111, 435);
            this.btnSendThrottleCurve.Name = "btnSendThrottleCurve";
            this.btnSendThrottleCurve.Size = new System.Drawing.Size(133, 23);
            this.btnSendThrottleCurve.TabIndex = 20;
            this.btnSendThrottleCurve.Text = "Send Throttle Curve";
            this.btnSendThrottleCurve.UseVisualStyleBackColor = true;
            this.btnSendThrottleCurve.Click += new System.EventHandler(this.btnSendThrottleCurve_Click);
            // 
            // btnSendBrakeCurve
            // 
            this.btnSendBrakeCurve.Location = new System.Drawing.Point(250, 435);
            this.btnSendBrakeCurve.Name = "btnSendBrakeCurve";
            this.btnSendBrakeCurve.Size = new System.Drawing.Size(133, 23);
            this.btnSendBrakeCurve.TabIndex = 21;
            this.btnSendBrakeCurve.Text = "Send Brake Curve";
            this.btnSendBrakeCurve.UseVisualStyleBackColor = true;
            this.btnSendBrakeCurve.Click += new System.EventHandler(this.btnSendBrakeCurve_Click);
            // 
            // FrmSerialToUSB
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(704, 529);
            this.Controls.Add(this.btnSendBrakeCurve);
            this.Controls.Add(this.btnSendThrottleCurve);
            this.Controls.Add(this.btnSend);
            this.Controls.Add(this.btnLoadText);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtSend);
            this.Controls.Add(this.btnClear);
            this.Controls.Add(this.txtData);
            this.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "FrmSerialToUSB";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Serial To USB";
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

	}
}
