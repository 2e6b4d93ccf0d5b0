using System.Collections.Generic;

namespace EscProgrammer
{
    /// <summary>
    /// Throttle curve choice kept in ProfileDef.throttle.
    /// </summary>
    enum THROTTLE
    {
        DEFAULT = 1,
        CURVE = 2
    }

    /// <summary>
    /// Brake curve choice kept in ProfileDef.brake.
    /// </summary>
    enum BRAKE
    {
        DEFAULT = 1,
        CURVE = 2
    }

    /// <summary>
    /// Profile number kept in byte 28 of settings packet 0.
    /// </summary>
    enum PROFILE
    {
        CUSTOM = 2
    }

    /// <summary>
    /// Holds the settings packets read from and written to the controller, the two curves, the
    /// preset lists and the decoded profile.
    /// </summary>
    class DataDef
    {
        /// <summary>
        /// The decoded settings. XMLhandle reads and writes these public fields.
        /// </summary>
        internal class ProfileDef
        {
            public double minimumBrake;
            public double dragBrake;
            public double deadBand;
            public double minimumDrive;
            public byte throttle = (byte)THROTTLE.DEFAULT;
            public byte brake = (byte)BRAKE.DEFAULT;
            public byte currentLimit;
            public byte brakeFreq;
            public byte brakeEndpoint;
            public byte driveFreq;
            public byte motorTiming;
            public byte motorTimingTrip;
            public byte reverseDisable;
            public byte rotationDirection;
            public byte LipoFlag;
            public byte DBDFlag;
            public byte TempRegul;
            public double LipoCutoff;
            public double startRPM;
            public double endRPM;
            public int appTiming;
            public int boostTiming;
            public int boostRate;
            public byte TurboModeFlag;
            public string DataTimeValue;
        }

        // Packet 0 as read, and the four packets written: settings, tenths, timing, time stamp
        public byte[] DataByte1 = new byte[32];
        public byte[] DataByte2 = new byte[32];
        public byte[] DataByte3 = new byte[32];
        public byte[] DataByte4 = new byte[32];
        public byte[] DataByte5 = new byte[32];
        // Packets 3, 5, 4 and 6 as read
        public byte[] RawDataValues = new byte[32];
        public byte[] RawTempValues = new byte[32];
        public byte[] RawTimingValues = new byte[32];
        public byte[] RawExtraData = new byte[32];

        public byte[] ThrottleConfig = new byte[256];
        public byte[] BrakeConfig = new byte[256];

        public List<string> MinimumBrakeDef;
        public List<string> DragBrakeDef;
        public List<string> DeadBandDef;
        public List<string> MinimumDriveDef;
        public List<string> ThrottleCurveDef;
        public List<string> BrakeCurveDef;
        public List<string> CurrentCutoffDef;
        public List<string> BrakeFreqDef;
        public List<string> BrakeEndpointDef;
        public List<string> DriveFreqDef;
        public List<string> MotorTimingDef;
        public List<string> MotorTimingTripDef;
        public List<string> StartRPMDef;
        public List<string> EndRPMDef;
        public List<string> AppliedTimingDef;
        public List<string> BoostTimingDef;
        public List<string> BoostRateDef;

        /// <summary>
        /// The profile file that DataHandle.InitData reads, when set.
        /// </summary>
        public string FileName;

        public ProfileDef Profile = new ProfileDef();

        public byte CURRENT_PROFILE_NUMBER;
        public byte UPDATED;
        public byte DATA_IN_CHECKED;
        public byte DATA_OUT_CHECKED;
        public byte REVERESE_TRANSMITTER;
        public int Throttle_EE_Mark;
        public int Throttle_Neutral;
        public int Throttle_HighVal;
        public int Throttle_LowVal;
        public string ERROR_CHECK_STRING = "";
        public string ERROR_CHECK_OUT_STRING = "";
    }
}
