/*
 * Keeps one shared DataDef and converts it between three forms: default option lists and curve
 * files loaded at construction, a Profile shown in WinForms combo boxes, and raw byte arrays.
 * FindESCConfig decodes a received byte block, plus the RawDataValues, RawTimingValues and
 * RawExtraData arrays, into Profile values. CalculateRawData encodes Profile back into DataByte2
 * to DataByte5, so any edits made between the two calls are what gets encoded. Each direction runs
 * its range check once, guarded by the DATA_IN_CHECKED and DATA_OUT_CHECKED flags, and leaves its
 * messages in a string on DataDef. The UPDATED flag links the two: a successful encode sets it,
 * and the next custom-profile decode shows a short notice and clears it.
 */
namespace EscProgrammer {
    using System;
    using System.Collections.Generic;
    using System.Drawing.Imaging;
    using System.Globalization;
    using System.Threading;
    using System.Windows.Forms;
    using EscProgrammer.Properties;

    public class DataHandle {
        /// <summary>
        /// The single object every method reads and writes; the constructor creates it, InitData
        /// fills it, and decode, display and encode all work on it in place.
        /// </summary>
        private DataDef data;
        
        /// <summary>
        /// The DataDef must exist before InitData runs, because InitData assigns straight into its
        /// curves and lists.
        /// </summary>
        internal DataHandle() {
            this.data = new DataDef();
            
            this.InitData();
        }
        
        /// <summary>
        /// Assigning a new DataDef here does not rerun InitData, so the new object keeps only the
        /// lists and curves it already holds.
        /// </summary>
        internal DataDef DataConfig {
            get {
                return this.data;
            }
            set {
                this.data = value;
            }
        }
        
        /// <summary>
        /// Loads both curve files through IOhandle and rebuilds every option list as a new
        /// List&lt;string&gt; from the matching Settings.Default collection. When data.FileName is
        /// non-empty, it then hands the same DataDef to XMLhandle with the XMLSchemaProfiles.xsd
        /// schema. Calling it again replaces each list rather than appending to it.
        /// </summary>
        internal void InitData() {
            //initialize throttle and brake curves
            IOhandle io = new IOhandle(Application.StartupPath + "\\default\\throttleCurve.dat");
            // Both paths are built from Application.StartupPath, so the default folder must sit
            // beside the executable; the read results replace any curves already held in data.
            this.data.ThrottleConfig = io.read();
            io = new IOhandle(Application.StartupPath + "\\default\\brakeCurve.dat");
            this.data.BrakeConfig = io.read();
            //initialize profile defaults
            this.data.MinimumBrakeDef = new List<string>();
            foreach (string def in Settings.Default.defaultMinBrake) {
                this.data.MinimumBrakeDef.Add(def);
            }
            this.data.DragBrakeDef = new List<string>();
            foreach (string def in Settings.Default.defaultDragBrake) {
                this.data.DragBrakeDef.Add(def);
            }
            this.data.DeadBandDef = new List<string>();
            foreach (string def in Settings.Default.defaultDeadBand) {
                this.data.DeadBandDef.Add(def);
            }
            this.data.MinimumDriveDef = new List<string>();
            foreach (string def in Settings.Default.defaultMinDrive) {
                this.data.MinimumDriveDef.Add(def);
            }
            this.data.ThrottleCurveDef = new List<string>();
            foreach (string def in Settings.Default.defaultThrottleCurve) {
                this.data.ThrottleCurveDef.Add(def);
            }
            this.data.BrakeCurveDef = new List<string>();
            foreach (string def in Settings.Default.defaultBrakeCurve) {
                this.data.BrakeCurveDef.Add(def);
            }
            this.data.CurrentCutoffDef = new List<string>();
            foreach (string def in Settings.Default.defaultCurrentLimit) {
                this.data.CurrentCutoffDef.Add(def);
            }
            this.data.BrakeFreqDef = new List<string>();
            foreach (string def in Settings.Default.defaultBrakeFreq) {
                this.data.BrakeFreqDef.Add(def);
            }
            this.data.BrakeEndpointDef = new List<string>();
            foreach (string def in Settings.Default.defaultBrakeEndpoints) {
                this.data.BrakeEndpointDef.Add(def);
            }
            this.data.DriveFreqDef = new List<string>();
            foreach (string def in Settings.Default.defaultDriveFreq) {
                this.data.DriveFreqDef.Add(def);
            }
            this.data.MotorTimingDef = new List<string>();
            foreach (string def in Settings.Default.defaultMotorTiming) {
                this.data.MotorTimingDef.Add(def);
            }
            this.data.MotorTimingTripDef = new List<string>();
            foreach (string def in Settings.Default.defaultMotorTimingTrip) {
                this.data.MotorTimingTripDef.Add(def);
            }
            this.data.StartRPMDef = new List<string>();
            foreach (string def in Settings.Default.defaultStartRPM) {
                this.data.StartRPMDef.Add(def);
            }
            this.data.EndRPMDef = new List<string>();
            foreach (string def in Settings.Default.defaultEndRPM) {
                this.data.EndRPMDef.Add(def);
            }
            this.data.AppliedTimingDef = new List<string>();
            foreach (string def in Settings.Default.defaultAppTiming) {
                this.data.AppliedTimingDef.Add(def);
            }
            this.data.BoostTimingDef = new List<string>();
            foreach (string def in Settings.Default.defaultBoostTiming) {
                this.data.BoostTimingDef.Add(def);
            }
            this.data.BoostRateDef = new List<string>();
            foreach (string def in Settings.Default.defaultBoostRate) {
                this.data.BoostRateDef.Add(def);
            }
            //now read in the config file
            if ((this.data.FileName != null) && (this.data.FileName != "")) {
                // io2.data is pointed at this same DataDef before GetConfig runs, so whatever
                // GetConfig writes through that field lands in the shared object.
                XMLhandle io2 = new XMLhandle(this.data.FileName, "XMLSchemaProfiles.xsd");
                io2.data = this.data;
                io2.GetConfig();
            }
        }

        /// <summary>
        /// Refills eight boxes from the Def lists, then shows the current Profile. Free values are
        /// set through Text, while currentLimit, brakeFreq, brakeEndpoint and driveFreq are list
        /// positions and are set through SelectedIndex.
        /// </summary>
        internal void SetupProfileDisplay(ComboBox cbMinBrake, ComboBox cbDragBrake, ComboBox cbDeadBand, ComboBox cbMinForward
            , ComboBox cbCurrentLimit, ComboBox cbBrakeFreq, ComboBox cbBrakeEndpoint, ComboBox cbDriveFreq
            , ComboBox cbThrottleCurve, ComboBox cbBrakeCurve) {

            // The data source is cleared first because WinForms refuses changes to Items while a
            // DataSource is bound.
            cbMinBrake.DataSource = null;
            cbMinBrake.Items.Clear();
            // The box receives the list's items as they are now; later changes to MinimumBrakeDef
            // show only after this method runs again.
            object[] arr = data.MinimumBrakeDef.ToArray();
            cbMinBrake.Items.AddRange(arr);

            cbDragBrake.DataSource = null;
            cbDragBrake.Items.Clear();
            arr = data.DragBrakeDef.ToArray();
            cbDragBrake.Items.AddRange(arr);

            cbDeadBand.DataSource = null;
            cbDeadBand.Items.Clear();
            cbDeadBand.Items.AddRange(this.data.DeadBandDef.ToArray());

            cbMinForward.DataSource = null;
            cbMinForward.Items.Clear();
            cbMinForward.Items.AddRange(this.data.MinimumDriveDef.ToArray());

            cbCurrentLimit.Visible = true;
            cbCurrentLimit.DataSource = null;
            cbCurrentLimit.Items.Clear();
            cbCurrentLimit.Items.AddRange(this.data.CurrentCutoffDef.ToArray());
                
            cbBrakeFreq.Visible = true;
            cbBrakeFreq.DataSource = null;
            cbBrakeFreq.Items.Clear();
            cbBrakeFreq.Items.AddRange(this.data.BrakeFreqDef.ToArray());
            cbBrakeEndpoint.Visible = true;
            cbBrakeEndpoint.DataSource = null;
            cbBrakeEndpoint.Items.Clear();
            cbBrakeEndpoint.Items.AddRange(this.data.BrakeEndpointDef.ToArray());
            cbDriveFreq.Visible = true;
            cbDriveFreq.DataSource = null;
            cbDriveFreq.Items.Clear();
            cbDriveFreq.Items.AddRange(this.data.DriveFreqDef.ToArray());

            DataDef.ProfileDef ls = data.Profile;
            // Text takes the double's current-culture string, so it lines up with a list entry
            // only when both are written the same way, such as 10 against "10".
            cbMinBrake.Text = ls.minimumBrake.ToString();
            cbDragBrake.Text = ls.dragBrake.ToString();
            cbDeadBand.Text = ls.deadBand.ToString();
            cbMinForward.Text = ls.minimumDrive.ToString();
            // SelectedIndex must lie between -1 and the item count minus one, or WinForms throws
            // ArgumentOutOfRangeException. checkIncomingConfig resets these four fields to 0 when
            // they fall outside their lists.
            cbCurrentLimit.SelectedIndex = ls.currentLimit;
            cbBrakeFreq.SelectedIndex = ls.brakeFreq;
            cbBrakeEndpoint.SelectedIndex = ls.brakeEndpoint;
            cbDriveFreq.SelectedIndex = ls.driveFreq;
        }

        /// <summary>
        /// configBytes must hold at least 28 entries, since index 0x1B is read. RawDataValues,
        /// RawTimingValues and RawExtraData must already be filled, because custom values, RPM,
        /// timing and the timestamp come from them. While DATA_IN_CHECKED is 0 the method ends with
        /// the incoming range check.
        /// </summary>
        internal void FindESCConfig(byte[] configBytes) {
            // Each pair is combined high byte first; for example, bytes 0x05 and 0xDC give 1500.
            this.data.Throttle_EE_Mark = (configBytes[2] << 8) | configBytes[3];
            this.data.Throttle_Neutral = (configBytes[4] << 8) | configBytes[5];
            this.data.Throttle_HighVal = (configBytes[6] << 8) | configBytes[7];
            this.data.Throttle_LowVal = (configBytes[8] << 8) | configBytes[9];
            // A custom profile takes the dead band from tenths stored in
            // RawDataValues[0x12..0x13], so 0x00 0x3C gives 60 / 10.0 = 6.0. Other profiles take
            // the DeadBandDef entry at position configBytes[12].
            if (this.data.CURRENT_PROFILE_NUMBER == (byte) PROFILE.CUSTOM) {
                this.data.Profile.deadBand = ((this.data.RawDataValues[0x12] << 8) | this.data.RawDataValues[0x13]) / 10.0;
                // CalculateRawData sets UPDATED to 1, so this notice appears on the first
                // custom-profile decode after an encode, and then the flag is cleared.
                if (this.data.UPDATED == 1) {
                    FrmUpdated updatedForm = new FrmUpdated();
                    updatedForm.Show();
                    // DoEvents lets the new form paint before Thread.Sleep blocks the UI thread
                    // for three seconds.
                    Application.DoEvents();
                    Thread.Sleep(3000);
                    updatedForm.Close();
                    this.data.UPDATED = 0;
                }
            }
            else {
                this.data.Profile.deadBand = Convert.ToDouble(this.data.DeadBandDef[configBytes[12]]);
            }
            // Bit 0 of configBytes[0] carries the reverse flag; CalculateRawData writes it back
            // into bit 0 of DataByte2[0].
            if ((configBytes[0] & 1) == 1) {
                this.data.REVERESE_TRANSMITTER = 1;
            }
            else {
                this.data.REVERESE_TRANSMITTER = 0;
            }
            if (this.data.CURRENT_PROFILE_NUMBER == (byte) PROFILE.CUSTOM) {
                // These use the same tenths encoding as the dead band, at the offsets
                // CalculateRawData writes in DataByte3: 12..13 minimum brake, 14..15 minimum
                // drive, 0x10..0x11 drag brake.
                this.data.Profile.minimumDrive = ((this.data.RawDataValues[14] << 8) | this.data.RawDataValues[15]) / 10.0;
                this.data.Profile.minimumBrake = ((this.data.RawDataValues[12] << 8) | this.data.RawDataValues[13]) / 10.0;
                this.data.Profile.dragBrake = ((this.data.RawDataValues[0x10] << 8) | this.data.RawDataValues[0x11]) / 10.0;
            }
            else {
                // Preset profiles store list positions in bytes 10 to 13 rather than values; the
                // dead band is read again here from the same byte as above.
                this.data.Profile.minimumBrake = Convert.ToDouble(this.data.MinimumBrakeDef[configBytes[10]]);
                this.data.Profile.dragBrake = Convert.ToDouble(this.data.DragBrakeDef[configBytes[11]]);
                this.data.Profile.deadBand = Convert.ToDouble(this.data.DeadBandDef[configBytes[12]]);
                this.data.Profile.minimumDrive = Convert.ToDouble(this.data.MinimumDriveDef[configBytes[13]]);
            }
            this.data.Profile.throttle = configBytes[14];
            this.data.Profile.brake = configBytes[15];
            // When CURRENT_PROFILE_NUMBER is 1, these four bytes are shifted down by one. The byte
            // cast wraps, so a raw 0 becomes 255, which the first incoming check resets to 0.
            this.data.Profile.currentLimit = (this.data.CURRENT_PROFILE_NUMBER == 1) ? ((byte) (configBytes[0x10] - 1)) : configBytes[0x10];
            this.data.Profile.brakeFreq = (this.data.CURRENT_PROFILE_NUMBER == 1) ? ((byte) (configBytes[0x11] - 1)) : configBytes[0x11];
            this.data.Profile.brakeEndpoint = (this.data.CURRENT_PROFILE_NUMBER == 1) ? ((byte) (configBytes[0x12] - 1)) : configBytes[0x12];
            this.data.Profile.driveFreq = (this.data.CURRENT_PROFILE_NUMBER == 1) ? ((byte) (configBytes[0x13] - 1)) : configBytes[0x13];
            this.data.Profile.motorTiming = configBytes[20];
            this.data.Profile.motorTimingTrip = configBytes[0x15];
            this.data.Profile.reverseDisable = configBytes[0x16];
            this.data.Profile.rotationDirection = configBytes[0x17];
            this.data.Profile.LipoFlag = configBytes[0x18];
            // configBytes[0] is widened to int, so (b << 1) >> 7 equals b >> 6. The test is
            // therefore true only with bit 6 set and bit 7 clear: 0x41 gives 1, while 0xC1 gives 3
            // and leaves the flag at 0. CalculateRawData writes the flag back as 0x40.
            if ((configBytes[0] << 1) >> 7 == 1) {
                this.data.Profile.DBDFlag = 1;
            }
            else {
                this.data.Profile.DBDFlag = 0;
            }
            // In the same way, (b << 5) >> 7 equals b >> 2, so only bit 2 set with bits 3 to 7
            // clear yields 1; for example, 0x04 passes but 0x0C does not.
            if ((configBytes[1] << 5) >> 7 == 1) {
                this.data.Profile.TempRegul = 1;
            }
            else {
                this.data.Profile.TempRegul = 0;
            }
            // The raw 16-bit count is multiplied by both factors and divided by 1000, so a raw 700
            // gives 700 × 4.88 × 4.828 / 1000 ≈ 16.49. CalculateRawData divides the same factors
            // back out.
            this.data.Profile.LipoCutoff = (configBytes[0x1a] << 8) | configBytes[0x1b];
            this.data.Profile.LipoCutoff = ((this.data.Profile.LipoCutoff * 4.88) * 4.828) / 1000.0;
            // RawTimingValues[0..1] and [14..15] hold big-endian periods, converted to rpm as 60 /
            // (raw × 0.8 / 1,000,000); a raw 5000 gives 60 / 0.004 = 15000.
            this.data.Profile.startRPM = (this.data.RawTimingValues[0] << 8) | this.data.RawTimingValues[1];
            this.data.Profile.startRPM = (1.0 / (((this.data.Profile.startRPM * 0.8) / 1000000.0)) * 60.0);
            this.data.Profile.endRPM = (this.data.RawTimingValues[14] << 8) | this.data.RawTimingValues[15];
            this.data.Profile.endRPM = (1.0 / (((this.data.Profile.endRPM * 0.8) / 1000000.0)) * 60.0);
            // Applied timing is stored as 60 minus the value, so a raw 40 shows as 20;
            // CalculateRawData subtracts from 60 again when writing DataByte4[0x10].
            this.data.Profile.appTiming = 60 - this.data.RawTimingValues[0x10];
            this.data.Profile.boostTiming = this.data.RawTimingValues[0x11];
            this.data.Profile.boostRate = (this.data.RawTimingValues[0x12] << 8) | this.data.RawTimingValues[0x13];
            this.data.Profile.TurboModeFlag = this.data.RawTimingValues[20];
            // The int casts drop the fraction left by the period conversion; for example, 15000.6
            // becomes 15000.
            this.data.Profile.startRPM = (int) this.data.Profile.startRPM;
            this.data.Profile.endRPM = (int) this.data.Profile.endRPM;
            // TempRegul ends up as RawDataValues[0x1F], replacing the bit taken from
            // configBytes[1] above; CalculateRawData writes this field to DataByte4[0x1F].
            this.data.Profile.TempRegul = this.data.RawDataValues[0x1f];
            // Four big-endian bytes give seconds since 1970-01-01, the layout CalculateRawData
            // writes into DataByte5. The result is formatted with the current culture's short date
            // and time pattern "g".
            int timeStamp = this.data.RawExtraData[0] << 0x18;
            timeStamp |= this.data.RawExtraData[1] << 0x10;
            timeStamp |= this.data.RawExtraData[2] << 8;
            timeStamp |= this.data.RawExtraData[3];
            this.data.Profile.DataTimeValue = new DateTime(1970, 1, 1, 0, 0, 0).AddSeconds(timeStamp).ToString("g");
            // The incoming check sets DATA_IN_CHECKED itself, so only the first decode after the
            // flag is cleared gets checked.
            if (this.data.DATA_IN_CHECKED == 0) {
                this.checkIncomingConfig();
            }
        }
        
        /// <summary>
        /// Encodes Profile and the throttle readings. DataByte3 receives dead-band edges, threshold
        /// counts and values in tenths; DataByte2 the flags, readings and profile bytes; DataByte4
        /// the eight-step RPM and timing tables; DataByte5 the current time. It always marks the
        /// data as the custom profile and sets UPDATED only if every step succeeds.
        /// </summary>
        internal void CalculateRawData() {
            //mark the current profile number
            try {
                int forwardThreshold = 0;
                int brake = 0;
                int temp = 0;
                // This must be set first, because DataByte2[28] and the conditions on bytes 10 to
                // 13 read it; with it fixed to CUSTOM, those four bytes always get 0xA5.
                this.data.CURRENT_PROFILE_NUMBER = (byte) PROFILE.CUSTOM;	
                this.data.DataByte2[28] = this.data.CURRENT_PROFILE_NUMBER;
                if (this.data.REVERESE_TRANSMITTER == 1) {
                    // Both branches centre a band of 600 × deadBand percent on Throttle_Neutral.
                    // With neutral 1500 and a dead band of 6, the half-width is 600 × 0.06 / 2 =
                    // 18, giving edges 1482 and 1518; the int cast truncates the half-width.
                    int lowerEdge = this.data.Throttle_Neutral - (int) (600.0 * (this.data.Profile.deadBand / 100.0) / 2.0);
                    int upperEdge = this.data.Throttle_Neutral + (int) (600.0 * (this.data.Profile.deadBand / 100.0) / 2.0);
                    this.data.DataByte3[10] = (byte) (lowerEdge >> 8);
                    this.data.DataByte3[11] = (byte) lowerEdge;
                    this.data.DataByte3[8] = (byte) (upperEdge >> 8);
                    this.data.DataByte3[9] = (byte) upperEdge;
                    // Bytes 6..7 get only the whole part of the dead band; its tenths form goes to
                    // 0x12..0x13 further down.
                    this.data.DataByte3[6] = (byte) (((int) this.data.Profile.deadBand) >> 8);
                    this.data.DataByte3[7] = (byte) this.data.Profile.deadBand;
                    // With a reversed transmitter, the forward span runs from the lower edge to
                    // Throttle_HighVal and the brake span from Throttle_LowVal to the upper edge.
                    forwardThreshold = lowerEdge - this.data.Throttle_HighVal;
                    brake = this.data.Throttle_LowVal - upperEdge;
                }
                else {
                    int lowerEdge = this.data.Throttle_Neutral - (int) (600.0 * (this.data.Profile.deadBand / 100.0) / 2.0);
                    int upperEdge = this.data.Throttle_Neutral + (int) (600.0 * (this.data.Profile.deadBand / 100.0) / 2.0);
                    this.data.DataByte3[10] = (byte) (lowerEdge >> 8);
                    this.data.DataByte3[11] = (byte) lowerEdge;
                    this.data.DataByte3[8] = (byte) (upperEdge >> 8);
                    this.data.DataByte3[9] = (byte) upperEdge;
                    this.data.DataByte3[6] = (byte) (((int) this.data.Profile.deadBand) >> 8);
                    this.data.DataByte3[7] = (byte) this.data.Profile.deadBand;
                    // In the normal direction, with high 2000, low 1000 and the edges above, both
                    // spans come to 482.
                    forwardThreshold = this.data.Throttle_HighVal - upperEdge;
                    brake = lowerEdge - this.data.Throttle_LowVal;
                }
                // Each threshold is the span times the percentage, truncated: a brake span of 482
                // and a minimum brake of 10 give 48, stored as 0x00 0x30.
                temp = (int) (brake * (this.data.Profile.minimumBrake / 100.0));
                this.data.DataByte3[0] = (byte) (temp >> 8);
                this.data.DataByte3[1] = (byte) temp;
                // This keeps one decimal and stores it as tenths: 12.34 becomes (int)123.4 = 123,
                // then 12.3, then 123. FindESCConfig divides by 10.0 to get 12.3 back.
                temp = (int) ((((int) (this.data.Profile.minimumBrake * 10.0)) / 10.0) * 10.0);
                this.data.DataByte3[12] = (byte) (temp >> 8);
                this.data.DataByte3[13] = (byte) temp;
                temp = (int) (forwardThreshold * (this.data.Profile.minimumDrive / 100.0));
                this.data.DataByte3[2] = (byte) (temp >> 8);
                this.data.DataByte3[3] = (byte) temp;
                temp = (int) ((((int) (this.data.Profile.minimumDrive * 10.0)) / 10.0) * 10.0);
                this.data.DataByte3[14] = (byte) (temp >> 8);
                this.data.DataByte3[15] = (byte) temp;
                temp = (int) (brake * (this.data.Profile.dragBrake / 100.0));
                this.data.DataByte3[4] = (byte) (temp >> 8);
                this.data.DataByte3[5] = (byte) temp;
                temp = (int) ((((int) (this.data.Profile.dragBrake * 10.0)) / 10.0) * 10.0);
                this.data.DataByte3[0x10] = (byte) (temp >> 8);
                this.data.DataByte3[0x11] = (byte) temp;
                temp = (int) ((((int) (this.data.Profile.deadBand * 10.0)) / 10.0) * 10.0);
                this.data.DataByte3[0x12] = (byte) (temp >> 8);
                this.data.DataByte3[0x13] = (byte) temp;
                // Bit 0 carries the reverse flag and bit 6 (0x40) the DBD flag, the same bits
                // FindESCConfig reads from configBytes[0].
                this.data.DataByte2[0] = (this.data.Profile.DBDFlag == 0) ? this.data.REVERESE_TRANSMITTER : ((byte) (this.data.REVERESE_TRANSMITTER | 0x40));
                // Bit 2 is only ever ORed in here; when TempRegul is 0, the byte keeps whatever it
                // already held.
                this.data.DataByte2[1] = (this.data.Profile.TempRegul == 0) ? this.data.DataByte2[1] : ((byte) (this.data.DataByte2[1] | 4));
                // Throttle readings are written high byte first, mirroring how configBytes[2..9]
                // are read on decode.
                this.data.DataByte2[2] = (byte) (this.data.Throttle_EE_Mark >> 8);
                this.data.DataByte2[3] = (byte) this.data.Throttle_EE_Mark;
                this.data.DataByte2[4] = (byte) (this.data.Throttle_Neutral >> 8);
                this.data.DataByte2[5] = (byte) this.data.Throttle_Neutral;
                this.data.DataByte2[6] = (byte) (this.data.Throttle_HighVal >> 8);
                this.data.DataByte2[7] = (byte) this.data.Throttle_HighVal;
                this.data.DataByte2[8] = (byte) (this.data.Throttle_LowVal >> 8);
                this.data.DataByte2[9] = (byte) this.data.Throttle_LowVal;
                this.data.DataByte2[10] = (this.data.CURRENT_PROFILE_NUMBER == (byte) PROFILE.CUSTOM) ? ((byte) 0xa5) : this.data.DataByte1[10];
                this.data.DataByte2[11] = (this.data.CURRENT_PROFILE_NUMBER == (byte) PROFILE.CUSTOM) ? ((byte) 0xa5) : this.data.DataByte1[11];
                this.data.DataByte2[12] = (this.data.CURRENT_PROFILE_NUMBER == (byte) PROFILE.CUSTOM) ? ((byte) 0xa5) : this.data.DataByte1[12];            
                this.data.DataByte2[13] = (this.data.CURRENT_PROFILE_NUMBER == (byte) PROFILE.CUSTOM) ? ((byte) 0xa5) : this.data.DataByte1[13];
                this.data.DataByte2[14] = this.data.Profile.throttle;
                this.data.DataByte2[15] = this.data.Profile.brake;
                // These are written as stored in Profile, the same positions SetupProfileDisplay
                // uses for SelectedIndex.
                this.data.DataByte2[0x10] = this.data.Profile.currentLimit;
                this.data.DataByte2[0x11] = this.data.Profile.brakeFreq;
                this.data.DataByte2[0x12] = this.data.Profile.brakeEndpoint;
                this.data.DataByte2[0x13] = this.data.Profile.driveFreq;
                this.data.DataByte2[20] = this.data.Profile.motorTiming;
                this.data.DataByte2[0x15] = this.data.Profile.motorTimingTrip;
                this.data.DataByte2[0x16] = this.data.Profile.reverseDisable;
                this.data.DataByte2[0x17] = this.data.Profile.rotationDirection;
                this.data.DataByte2[0x18] = this.data.Profile.LipoFlag;
                // This reverses the decode scaling. Convert.ToUInt16 rounds to the nearest
                // integer, so 16.492 gives 700; a result outside 0 to 65535 throws
                // OverflowException, which the catch below reports.
                ushort lipoCutoff = Convert.ToUInt16(((this.data.Profile.LipoCutoff * 1000.0) / 4.828) / 4.88);
                // Division and remainder by 0x100 split the value high byte first, the same as the
                // shifts used elsewhere.
                this.data.DataByte2[0x1a] = (byte) (lipoCutoff / 0x100);
                this.data.DataByte2[0x1b] = (byte) (lipoCutoff % 0x100);
                this.data.DataByte4[0x1f] = this.data.Profile.TempRegul;
                // Builds eight big-endian periods in DataByte4[0..15]. Steps 0 to 6 step rpm up
                // from startRPM by (endRPM − startRPM) / 7 each, and step 7 uses endRPM directly.
                // Each rpm r becomes 1 / (r / 60) × 1,000,000 / 0.8, so with start 1000 and end
                // 8000, step 3 is 4000 rpm, giving 18750 = 0x49 0x3E.
                for (int i = 0; i < 8; i++) {
                    if (i == 7) {
                        this.data.DataByte4[i * 2] = (byte) (((uint) (1.0 / ((this.data.Profile.endRPM / 60.0)) * 1000000.0 / 0.80)) >> 8);
                        this.data.DataByte4[(i * 2) + 1] = (byte) ((uint) (1.0 / ((this.data.Profile.endRPM / 60.0)) * 1000000.0 / 0.80));
                    }
                    else {
                        this.data.DataByte4[i * 2] = (byte) (((uint) (1.0 / (((this.data.Profile.startRPM + (((this.data.Profile.endRPM - this.data.Profile.startRPM) / 7.0) * i)) / 60.0)) * 1000000.0 / 0.80)) >> 8);
                        this.data.DataByte4[(i * 2) + 1] = (byte) ((uint) (1.0 / (((this.data.Profile.startRPM + (((this.data.Profile.endRPM - this.data.Profile.startRPM) / 7.0) * i)) / 60.0)) * 1000000.0 / 0.80));
                    }
                }
                // Stored as 60 minus applied timing, the inverse of the decode.
                this.data.DataByte4[0x10] = (byte) (60 - this.data.Profile.appTiming);
                this.data.DataByte4[0x12] = (byte) (this.data.Profile.boostRate >> 8);
                this.data.DataByte4[0x13] = (byte) this.data.Profile.boostRate;
                this.data.DataByte4[0x11] = (byte) this.data.Profile.boostTiming;
                this.data.DataByte4[20] = this.data.Profile.TurboModeFlag;
                // Fills DataByte4[0x15..0x1C] with eight values stepping down from 55 toward 60 −
                // appTiming in sevenths, rounded down. With appTiming 20 the target is 40 and the
                // step is 15/7, so the entries begin 55, 52, 50.
                for (int i = 0; i < 8; i++) {
                    this.data.DataByte4[0x15 + i] = (byte) Math.Floor(55.0 - (((55.0 - (60 - this.data.Profile.appTiming)) / 7.0) * i));
                }                
                // Seconds since 1970-01-01 UTC. The invariant-culture string is cut at the decimal
                // point so int.Parse sees only whole seconds; for example, "123.75" becomes 123.
                TimeSpan sinceEpoch = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0);
                string seconds = sinceEpoch.TotalSeconds.ToString(CultureInfo.InvariantCulture).Split('.')[0];
                int timeStamp = int.Parse(seconds, CultureInfo.InvariantCulture);
                // This splits the value big-endian into four bytes. Each shift pair isolates one
                // byte, the same as (timeStamp >> n) & 0xFF.
                this.data.DataByte5[0] = (byte) (timeStamp >> 0x18);
                this.data.DataByte5[1] = (byte) ((timeStamp << 8) >> 0x18);
                this.data.DataByte5[2] = (byte) ((timeStamp << 0x10) >> 0x18);
                this.data.DataByte5[3] = (byte) ((timeStamp << 0x18) >> 0x18);
                // The outgoing check runs after the bytes are filled, so a value it resets reaches
                // the byte arrays only on a later call.
                if (this.data.DATA_OUT_CHECKED == 0) {
                    this.checkOutgoingConfig();
                }                                
                // Reached only when no step threw; FindESCConfig shows the notice for this flag
                // and clears it.
                this.data.UPDATED = 1;
            }
            catch (Exception ex) {
                // On any failure the error is logged and shown, UPDATED keeps its earlier value,
                // and bytes written before the failing step stay in their arrays.
                new ClsErrorLog("ClsData", this, null);
                MessageBox.Show("An error occured when converting data for transmit.  Please reset the values and try again. \n" + ex.Message);
            }
        }
       
        /// <summary>
        /// Checks decoded Profile and throttle values, replaces each out-of-range value with a
        /// default and collects one line per problem in ERROR_CHECK_STRING, which is empty when all
        /// pass. Limits for free values are the first and last Settings entries, parsed with the
        /// current culture, so those collections must be in ascending order.
        /// </summary>
        private void checkIncomingConfig() {
            this.data.DATA_IN_CHECKED = 1;
            string errorString = "";
            if (this.data.Profile.minimumBrake < double.Parse(Settings.Default.defaultMinBrake[0].ToString()) || this.data.Profile.minimumBrake > double.Parse(Settings.Default.defaultMinBrake[Settings.Default.defaultMinBrake.Count - 1].ToString())) {
                errorString = errorString + "Minimum Brake out of range\r\n";
                this.data.Profile.minimumBrake = double.Parse(Settings.Default.defaultMinBrake[0].ToString());
            }
            if (this.data.Profile.dragBrake < double.Parse(Settings.Default.defaultDragBrake[0].ToString()) || this.data.Profile.dragBrake > double.Parse(Settings.Default.defaultDragBrake[Settings.Default.defaultDragBrake.Count - 1].ToString())) {
                errorString = errorString + "Drag Brake out of range\r\n";
                this.data.Profile.dragBrake = double.Parse(Settings.Default.defaultDragBrake[0].ToString());
            }
            if (this.data.Profile.deadBand < double.Parse(Settings.Default.defaultDeadBand[0].ToString()) || this.data.Profile.deadBand > double.Parse(Settings.Default.defaultDeadBand[Settings.Default.defaultDeadBand.Count - 1].ToString())) {
                errorString = errorString + "Dead Band out of range\r\n";
                this.data.Profile.deadBand = double.Parse(Settings.Default.defaultDeadBand[0].ToString());
            }
            if (this.data.Profile.minimumDrive < double.Parse(Settings.Default.defaultMinDrive[0].ToString()) || this.data.Profile.minimumDrive > double.Parse(Settings.Default.defaultMinDrive[Settings.Default.defaultMinDrive.Count - 1].ToString())) {
                errorString = errorString + "Minimum Drive out of range\r\n";
                this.data.Profile.minimumDrive = double.Parse(Settings.Default.defaultMinDrive[0].ToString());
            }
            // Throttle and brake curve selections must be 1 or 2; anything else falls back to 1.
            if (this.data.Profile.throttle < 1 || this.data.Profile.throttle > 2) {
                errorString = errorString + "Throttle Graph out of range\r\n";
                this.data.Profile.throttle = 1;
            }
            if (this.data.Profile.brake < 1 || this.data.Profile.brake > 2) {
                errorString = errorString + "Brake Graph out of range\r\n";
                this.data.Profile.brake = 1;
            }
            // Index fields are valid from 0 to the option count minus one, the SelectedIndex range
            // SetupProfileDisplay needs.
            if (this.data.Profile.currentLimit < 0 || this.data.Profile.currentLimit > Settings.Default.defaultCurrentLimit.Count - 1) {
                errorString = errorString + "Current Limit out of range\r\n";
                this.data.Profile.currentLimit = 0;
            }
            if (this.data.Profile.brakeFreq < 0 || this.data.Profile.brakeFreq > Settings.Default.defaultBrakeFreq.Count - 1) {
                errorString = errorString + "Brake Frequency out of range\r\n";
                this.data.Profile.brakeFreq = 0;
            }
            if (this.data.Profile.brakeEndpoint < 0 || this.data.Profile.brakeEndpoint > Settings.Default.defaultBrakeEndpoints.Count - 1) {
                errorString = errorString + "Brake Endpoints out of range\r\n";
                this.data.Profile.brakeEndpoint = 0;
            }
            if (this.data.Profile.driveFreq < 0 || this.data.Profile.driveFreq > Settings.Default.defaultDriveFreq.Count - 1) {
                errorString = errorString + "Drive Frequency out of range\r\n";
                this.data.Profile.driveFreq = 0;
            }
            // These flags pass only as 1 or 2; any other value is reset to 0 and reported.
            if (this.data.Profile.reverseDisable < 1 || this.data.Profile.reverseDisable > 2) {
                errorString = errorString + "Reverse Disable out of range\r\n";
                this.data.Profile.reverseDisable = 0;
            }
            if (this.data.Profile.rotationDirection < 1 || this.data.Profile.rotationDirection > 2) {
                errorString = errorString + "Rotation Direction out of range\r\n";
                this.data.Profile.rotationDirection = 0;
            }
            if (this.data.Profile.LipoFlag < 1 || this.data.Profile.LipoFlag > 2) {
                errorString = errorString + "Lipo Flag out of range\r\n";
                this.data.Profile.LipoFlag = 0;
            }
            if (this.data.Profile.startRPM < double.Parse(Settings.Default.defaultStartRPM[0].ToString()) || this.data.Profile.startRPM > double.Parse(Settings.Default.defaultStartRPM[Settings.Default.defaultStartRPM.Count - 1].ToString())) {
                errorString = errorString + "Start RPM out of range\r\n";
                this.data.Profile.startRPM = double.Parse(Settings.Default.defaultStartRPM[0].ToString());
            }
            if (this.data.Profile.endRPM < double.Parse(Settings.Default.defaultEndRPM[0].ToString()) || this.data.Profile.endRPM > double.Parse(Settings.Default.defaultEndRPM[Settings.Default.defaultEndRPM.Count - 1].ToString())) {
                errorString = errorString + "End RPM out of range\r\n";
                this.data.Profile.endRPM = double.Parse(Settings.Default.defaultEndRPM[0].ToString());
            }
            if (this.data.Profile.boostRate < int.Parse(Settings.Default.defaultBoostRate[0].ToString()) || this.data.Profile.boostRate > int.Parse(Settings.Default.defaultBoostRate[Settings.Default.defaultBoostRate.Count - 1].ToString())) {
                errorString = errorString + "Boost Rate out of range\r\n";
                this.data.Profile.boostRate = int.Parse(Settings.Default.defaultBoostRate[0].ToString());
            }
            if (this.data.Profile.appTiming < int.Parse(Settings.Default.defaultAppTiming[0].ToString()) || this.data.Profile.appTiming > int.Parse(Settings.Default.defaultAppTiming[Settings.Default.defaultAppTiming.Count - 1].ToString())) {
                errorString = errorString + "Applied Timing out of range\r\n";
                this.data.Profile.appTiming = int.Parse(Settings.Default.defaultAppTiming[0].ToString());
            }
            if (this.data.Profile.TurboModeFlag < 1 || this.data.Profile.TurboModeFlag > 2) {
                errorString = errorString + "Turbo Mode out of range\r\n";
                this.data.Profile.TurboModeFlag = 1;
            }
            // Transmitter readings outside 500 to 5000 only add advice text; the readings
            // themselves are left unchanged.
            if (this.data.Throttle_Neutral < 500 || this.data.Throttle_Neutral > 5000 || this.data.Throttle_LowVal < 500 || this.data.Throttle_LowVal > 5000 || this.data.Throttle_HighVal < 500 || this.data.Throttle_HighVal > 5000) {
                errorString = errorString + "Transmitter values out of range\r\n";
                errorString = errorString + "You are advised to do a one-touch on your speed controller";
            }
            this.data.ERROR_CHECK_STRING = errorString;
        }
        
        /// <summary>
        /// Checks Profile before sending and writes the findings, with each free value's allowed
        /// range, to ERROR_CHECK_OUT_STRING. Unlike the incoming check, it covers LipoCutoff
        /// against defaultVoltageCutoff and resets only minimum drive and applied timing.
        /// </summary>
        private void checkOutgoingConfig() {
            this.data.DATA_OUT_CHECKED = 1;
            string errorString = "";
            if (this.data.Profile.minimumBrake < double.Parse(Settings.Default.defaultMinBrake[0].ToString()) || this.data.Profile.minimumBrake > double.Parse(Settings.Default.defaultMinBrake[Settings.Default.defaultMinBrake.Count - 1].ToString())) {
                errorString = errorString + "Minimum Brake out of range:" + Settings.Default.defaultMinBrake[0].ToString() + "-" + Settings.Default.defaultMinBrake[Settings.Default.defaultMinBrake.Count - 1].ToString() + "\r\n";
            }
            if (this.data.Profile.dragBrake < double.Parse(Settings.Default.defaultDragBrake[0].ToString()) || this.data.Profile.dragBrake > double.Parse(Settings.Default.defaultDragBrake[Settings.Default.defaultDragBrake.Count - 1].ToString())) {
                errorString = errorString + "Drag Brake out of range:" + Settings.Default.defaultDragBrake[0].ToString() + "-" + Settings.Default.defaultDragBrake[Settings.Default.defaultDragBrake.Count - 1].ToString() + "\r\n";
            }
            if (this.data.Profile.deadBand < double.Parse(Settings.Default.defaultDeadBand[0].ToString()) || this.data.Profile.deadBand > double.Parse(Settings.Default.defaultDeadBand[Settings.Default.defaultDeadBand.Count - 1].ToString())) {
                errorString = errorString + "Dead Band out of range:" + Settings.Default.defaultDeadBand[0].ToString() + "-" + Settings.Default.defaultDeadBand[Settings.Default.defaultDeadBand.Count - 1].ToString() + "\r\n";
            }
            if (this.data.Profile.minimumDrive < double.Parse(Settings.Default.defaultMinDrive[0].ToString()) || this.data.Profile.minimumDrive > double.Parse(Settings.Default.defaultMinDrive[Settings.Default.defaultMinDrive.Count - 1].ToString())) {
                errorString = errorString + "Minimum Drive out of range:" + Settings.Default.defaultMinDrive[0].ToString() + "-" + Settings.Default.defaultMinDrive[Settings.Default.defaultMinDrive.Count - 1].ToString() + "\r\n";
                // Minimum drive is reset to the first allowed value after being reported; the
                // other free values are reported but left as they are.
                this.data.Profile.minimumDrive = double.Parse(Settings.Default.defaultMinDrive[0].ToString());
            }
            if (this.data.Profile.throttle < 1 || this.data.Profile.throttle > 2) {
                errorString = errorString + "Throttle Graph out of range\r\n";
            }
            if (this.data.Profile.brake < 1 || this.data.Profile.brake > 2) {
                errorString = errorString + "Brake Graph out of range\r\n";
            }
            // LipoCutoff is compared in its decoded form, before CalculateRawData scales it back
            // with the two factors.
            if (this.data.Profile.LipoCutoff < double.Parse(Settings.Default.defaultVoltageCutoff[0].ToString()) || this.data.Profile.LipoCutoff > double.Parse(Settings.Default.defaultVoltageCutoff[Settings.Default.defaultVoltageCutoff.Count - 1].ToString())) {
                errorString = errorString + "Voltage Cut-off out of range:" + Settings.Default.defaultVoltageCutoff[0].ToString() + "-" + Settings.Default.defaultVoltageCutoff[Settings.Default.defaultVoltageCutoff.Count - 1].ToString() + "\r\n";
            }
            if (this.data.Profile.startRPM < double.Parse(Settings.Default.defaultStartRPM[0].ToString()) || this.data.Profile.startRPM > double.Parse(Settings.Default.defaultStartRPM[Settings.Default.defaultStartRPM.Count - 1].ToString())) {
                errorString = errorString + "Start RPM out of range: " + Settings.Default.defaultStartRPM[0].ToString() + "-" + Settings.Default.defaultStartRPM[Settings.Default.defaultStartRPM.Count - 1].ToString() + "\r\n";
            }
            if (this.data.Profile.endRPM < double.Parse(Settings.Default.defaultEndRPM[0].ToString()) || this.data.Profile.endRPM > double.Parse(Settings.Default.defaultEndRPM[Settings.Default.defaultEndRPM.Count - 1].ToString())) {
                errorString = errorString + "End RPM out of range: " + Settings.Default.defaultEndRPM[0].ToString() + "-" + Settings.Default.defaultEndRPM[Settings.Default.defaultEndRPM.Count - 1].ToString() + "\r\n";
            }
            if (this.data.Profile.boostRate < int.Parse(Settings.Default.defaultBoostRate[0].ToString()) || this.data.Profile.boostRate > int.Parse(Settings.Default.defaultBoostRate[Settings.Default.defaultBoostRate.Count - 1].ToString())) {
                errorString = errorString + "Boost Rate out of range: " + Settings.Default.defaultBoostRate[0].ToString() + "-" + Settings.Default.defaultBoostRate[Settings.Default.defaultBoostRate.Count - 1].ToString() + "\r\n";
            }
            if (this.data.Profile.appTiming < int.Parse(Settings.Default.defaultAppTiming[0].ToString()) || this.data.Profile.appTiming > int.Parse(Settings.Default.defaultAppTiming[Settings.Default.defaultAppTiming.Count - 1].ToString())) {
                errorString = errorString + "Applied Timing out of range: " + Settings.Default.defaultAppTiming[0].ToString() + "-" + Settings.Default.defaultAppTiming[Settings.Default.defaultAppTiming.Count - 1].ToString() + "\r\n";
                this.data.Profile.appTiming = int.Parse(Settings.Default.defaultAppTiming[0].ToString());
            }
            this.data.ERROR_CHECK_OUT_STRING = errorString;
        }
        
        /// <summary>
        /// Step lookup that returns the result of the first band whose upper bound is at least
        /// temp. For example, 30 gives 165, 11 or anything lower gives 200, and anything above 160
        /// gives 0.
        /// </summary>
        internal int motor_Temp_Tables_F(int temp) {
            if (temp <= 11) return 200;
            else if (temp <= 14) return 190;
            else if (temp <= 20) return 180;
            else if (temp <= 28) return 170;
            else if (temp <= 32) return 165;
            else if (temp <= 36) return 160;
            else if (temp <= 40) return 155;
            else if (temp <= 43) return 150;
            else if (temp <= 47) return 145;
            else if (temp <= 51) return 140;
            else if (temp <= 55) return 135;
            else if (temp <= 59) return 130;
            else if (temp <= 65) return 125;
            else if (temp <= 70) return 120;
            else if (temp <= 76) return 115;
            else if (temp <= 82) return 110;
            else if (temp <= 89) return 105;
            else if (temp <= 95) return 100;
            else if (temp <= 104) return 95;
            else if (temp <= 109) return 90;
            else if (temp <= 124) return 80;
            else if (temp <= 128) return 68;
            else if (temp <= 160) return 40;			
            return 0;
        }
        
        /// <summary>
        /// Same bands as motor_Temp_Tables_F with a second set of results, so 30 gives 74; anything
        /// above 160 also gives 0.
        /// </summary>
        internal int motor_Temp_Tables_C(int temp) {
            if (temp <= 11) return 93;
            else if (temp <= 14) return 88;
            else if (temp <= 20) return 82;
            else if (temp <= 28) return 77;
            else if (temp <= 32) return 74;
            else if (temp <= 36) return 71;
            else if (temp <= 40) return 68;
            else if (temp <= 43) return 66;
            else if (temp <= 47) return 63;
            else if (temp <= 51) return 60;
            else if (temp <= 55) return 57;
            else if (temp <= 59) return 54;
            else if (temp <= 65) return 52;
            else if (temp <= 70) return 49;
            else if (temp <= 76) return 46;
            else if (temp <= 82) return 43;
            else if (temp <= 89) return 41;
            else if (temp <= 95) return 38;
            else if (temp <= 104) return 35;
            else if (temp <= 109) return 32;
            else if (temp <= 124) return 27;
            else if (temp <= 128) return 20;
            else if (temp <= 160) return 4;			
            return 0;
        }
        
        /// <summary>
        /// Truncates num toward zero, keeping the given number of significant figures; order is the
        /// digit count of the integer part, found as the ceiling of log10. For 1234.5 with two
        /// digits, order is 4 and scalePower is 0.01, so 12.345 truncates to 12 and the result is
        /// 12 / 0.01 = 1200.
        /// </summary>
        private double TruncateSignificant(double num, int digits) {
            if (digits < 1) {
                throw new ArgumentOutOfRangeException("digits", digits, "number of digits must be >= 1");
            }
            // Math.Log10 returns NaN for negative num and negative infinity for zero, so only
            // positive num yields a usable order. For an exact power of ten such as 100, the order
            // is 2.
            int order = (int) Math.Ceiling(Math.Log10(num));
            double scalePower = Math.Pow(10, digits - order);
            // scalePower drops below 1 when order exceeds digits, so large values are scaled down
            // before the int cast removes the fraction.
            return ((int) (num * scalePower)) / scalePower;
        }
    }
}
