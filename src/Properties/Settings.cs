/*
 * Exposes read-only application-scoped settings through one shared instance, Default, created when
 * the class is first used. Each property reads its value from the ApplicationSettingsBase indexer
 * under its own name and casts it. That value comes from the application's config file when the
 * file holds the setting, and otherwise from the DefaultSettingValue text. For the lists, that
 * text is XML in ArrayOfString form and becomes a StringCollection. Because the settings are
 * application-scoped, none has a setter, and saving settings does not write them.
 */
using System.Collections.Specialized;
using System.Configuration;

namespace EscProgrammer.Properties
{
    /// <summary>
    /// The application settings: the preset lists, each from its lowest entry to its highest,
    /// and two strings.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance for use from several threads. The cast back to Settings
        /// is needed because Synchronized is declared to return SettingsBase.
        /// </summary>
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// The string passed to the indexer must equal the property name, because the base class
        /// looks settings up by property name, so renaming only one of them makes the getter throw.
        /// This list has eleven entries, 0 to 50 in steps of 5.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("<ArrayOfString><string>0</string><string>5</string><string>10</string><string>15</string><string>20</string><string>25</string><string>30</string><string>35</string><string>40</string><string>45</string><string>50</string></ArrayOfString>")]
        public StringCollection defaultMinBrake
        {
            get { return (StringCollection)this["defaultMinBrake"]; }
        }

        /// <summary>
        /// The same eleven-entry 0 to 50 list as defaultMinBrake, held as its own setting so that
        /// either can be changed in config alone.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("<ArrayOfString><string>0</string><string>5</string><string>10</string><string>15</string><string>20</string><string>25</string><string>30</string><string>35</string><string>40</string><string>45</string><string>50</string></ArrayOfString>")]
        public StringCollection defaultDragBrake
        {
            get { return (StringCollection)this["defaultDragBrake"]; }
        }

        /// <summary>
        /// Eight entries, 1 to 8 in steps of 1.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("<ArrayOfString><string>1</string><string>2</string><string>3</string><string>4</string><string>5</string><string>6</string><string>7</string><string>8</string></ArrayOfString>")]
        public StringCollection defaultDeadBand
        {
            get { return (StringCollection)this["defaultDeadBand"]; }
        }

        /// <summary>
        /// Eleven entries, 0 to 50 in steps of 5, as for the two brake lists.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("<ArrayOfString><string>0</string><string>5</string><string>10</string><string>15</string><string>20</string><string>25</string><string>30</string><string>35</string><string>40</string><string>45</string><string>50</string></ArrayOfString>")]
        public StringCollection defaultMinDrive
        {
            get { return (StringCollection)this["defaultMinDrive"]; }
        }

        /// <summary>
        /// Only two entries, 1 and 2; defaultBrakeCurve has the same pair.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("<ArrayOfString><string>1</string><string>2</string></ArrayOfString>")]
        public StringCollection defaultThrottleCurve
        {
            get { return (StringCollection)this["defaultThrottleCurve"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("<ArrayOfString><string>1</string><string>2</string></ArrayOfString>")]
        public StringCollection defaultBrakeCurve
        {
            get { return (StringCollection)this["defaultBrakeCurve"]; }
        }

        /// <summary>
        /// The entries are display text with units: "Off" first, then 40 to 100 A in steps of 20,
        /// five in all, so none of them is a plain number.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("<ArrayOfString><string>Off</string><string>40 A</string><string>60 A</string><string>80 A</string><string>100 A</string></ArrayOfString>")]
        public StringCollection defaultCurrentLimit
        {
            get { return (StringCollection)this["defaultCurrentLimit"]; }
        }

        /// <summary>
        /// Four entries that double from 1 kHz to 8 kHz; defaultDriveFreq has the same four and
        /// adds 16 kHz as a fifth.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("<ArrayOfString><string>1 kHz</string><string>2 kHz</string><string>4 kHz</string><string>8 kHz</string></ArrayOfString>")]
        public StringCollection defaultBrakeFreq
        {
            get { return (StringCollection)this["defaultBrakeFreq"]; }
        }

        /// <summary>
        /// Five entries, 60 % to 100 % in steps of 10, each with a space before the percent sign.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("<ArrayOfString><string>60 %</string><string>70 %</string><string>80 %</string><string>90 %</string><string>100 %</string></ArrayOfString>")]
        public StringCollection defaultBrakeEndpoints
        {
            get { return (StringCollection)this["defaultBrakeEndpoints"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("<ArrayOfString><string>1 kHz</string><string>2 kHz</string><string>4 kHz</string><string>8 kHz</string><string>16 kHz</string></ArrayOfString>")]
        public StringCollection defaultDriveFreq
        {
            get { return (StringCollection)this["defaultDriveFreq"]; }
        }

        /// <summary>
        /// From here to defaultVoltageCutoff, each list has only two entries, its lowest and its
        /// highest value; here they are 0 and 30.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("<ArrayOfString><string>0</string><string>30</string></ArrayOfString>")]
        public StringCollection defaultMotorTiming
        {
            get { return (StringCollection)this["defaultMotorTiming"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("<ArrayOfString><string>0</string><string>255</string></ArrayOfString>")]
        public StringCollection defaultMotorTimingTrip
        {
            get { return (StringCollection)this["defaultMotorTimingTrip"]; }
        }

        /// <summary>
        /// The range is 1200 to 10000, while the defaultEndRPM pair starts at 5000, so the two
        /// ranges overlap between 5000 and 10000.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("<ArrayOfString><string>1200</string><string>10000</string></ArrayOfString>")]
        public StringCollection defaultStartRPM
        {
            get { return (StringCollection)this["defaultStartRPM"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("<ArrayOfString><string>5000</string><string>50000</string></ArrayOfString>")]
        public StringCollection defaultEndRPM
        {
            get { return (StringCollection)this["defaultEndRPM"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("<ArrayOfString><string>0</string><string>30</string></ArrayOfString>")]
        public StringCollection defaultAppTiming
        {
            get { return (StringCollection)this["defaultAppTiming"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("<ArrayOfString><string>0</string><string>30</string></ArrayOfString>")]
        public StringCollection defaultBoostTiming
        {
            get { return (StringCollection)this["defaultBoostTiming"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("<ArrayOfString><string>0</string><string>500</string></ArrayOfString>")]
        public StringCollection defaultBoostRate
        {
            get { return (StringCollection)this["defaultBoostRate"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("<ArrayOfString><string>0</string><string>12</string></ArrayOfString>")]
        public StringCollection defaultVoltageCutoff
        {
            get { return (StringCollection)this["defaultVoltageCutoff"]; }
        }

        /// <summary>
        /// For the two plain string settings, the indexer value is cast to string, and an entry in
        /// the config file replaces the default text.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("suggestions@escprogrammer.example")]
        public string suggestionEmail
        {
            get { return (string)this["suggestionEmail"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("o")]
        public string InputText
        {
            get { return (string)this["InputText"]; }
        }
    }
}
