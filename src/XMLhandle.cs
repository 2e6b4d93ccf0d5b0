/*
 * Moves settings between a DataDef object and XML files, and turns glossary XML into on-screen
 * text. Every read first runs ValidateXMLFile, a full schema-checked pass over the file, and opens
 * a second reader only when that returns false. GetConfig fills data from a configuration file
 * whose profile values, presets and two curves are read by position, in the order WriteConfigFile
 * writes them. The glossary methods scan definition elements and put the matching name,
 * descriptions and notes into a Label, or into new Labels in a Panel. Caught failures are logged
 * through ClsErrorLog and their message kept in errorStr.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Windows.Forms;
using System.Drawing;

namespace EscProgrammer
{
    class XMLhandle
    {
        /// <summary>
        /// Holds the last failure message. It is assigned only when a step fails and is not reset
        /// by a later successful call, so it should be read right after the call being checked.
        /// </summary>
        private string errorStr = "";
        #region XML Descriptors
        /// <summary>
        /// These names serve both as profile element names and as preset name attributes, so one
        /// constant links a profile field to its preset list.
        /// </summary>
        const string MINIMUM_BRAKE = "minBrake";
        const string DRAG_BRAKE = "dragBrake";
        const string DEAD_BAND = "deadBand";
        const string MINIMUM_DRIVE = "minDrive";
        const string DRIVE_FREQ = "driveFreq";
        const string LIPO_CUTOFF = "lipoCutoff";
        const string LIPO_FLAG = "lipoFlag";
        const string ROTOR_DIRECTION = "rotorDir";
        const string MOTOR_TIMING = "motorTiming";
        const string THROTTLECURVE = "throttle";
        const string BRAKECURVE = "brake";
        const string BRAKE_ENDPOINT = "brakeEndpoint";
        const string BRAKE_FREQ = "brakeFreq";
        const string CURRENT_LIMIT = "currentLimit";

        /* XML memory mapping */
        const string CONFIGURATION = "configuration";
        /// <summary>
        /// PRESET, PRESET_LENGTH and PRESET_VALUE name the preset element, its count attribute and
        /// its value children, as written by writePresetValue and read back in GetConfig.
        /// </summary>
        const string PROFILE = "profile";
        const string DRIVE_CURVE = "throttleCurve";
        const string BRAKE_CURVE = "brakeCurve";
        const string REVERSE = "reverse";
        const string PRESET = "preset";
        const string PRESET_LENGTH = "length";
        const string PRESET_VALUE = "value";
        const string TEMP_PROTECTION = "tempProtection";
        const string START_RPM = "startRPM";
        const string END_RPM = "endRPM";
        const string APPLIED_TIMING = "appliedTiming";
        const string BOOST_TIMING = "boostTiming";
        const string BOOST_RATE = "boostRate";
        const string TURBO_MODE = "turboMode";
        const string DBD_FLAG = "dradeBrakeDetach";
        const string NAME_STRING = "name";
        const string FORM_STRING = "formName";

        /// <summary>
        /// Element names used in the glossary file. Each definition element resets the scan, and
        /// name, formName, description and note are read inside it.
        /// </summary>
        const string DEFINITION_STRING = "definition";
        const string DESCRIPTION_STRING = "description";
        const string NOTE_STRING = "note";
        const string GRAPH_FILENAME_STRING = "graphFileName";
        #endregion

        private string xmlFileName;
        private string schemaFileName;
        /// <summary>
        /// Shared by the validation pass and every later read, so the schema validation and handler
        /// set by ValidateXMLFile also apply to those reads.
        /// </summary>
        private XmlReaderSettings objXMLReaderSettings;
        /// <summary>
        /// Set by validationFailed during the validation pass. ValidateXMLFile returns it, so true
        /// means the file failed.
        /// </summary>
        private Boolean failureFlag;
        /// <summary>
        /// Filled by GetConfig and serialized by WriteConfigFile. It is also passed to ClsErrorLog
        /// whenever an error is logged.
        /// </summary>
        internal DataDef data;

        public XMLhandle(string xFileName, string sFileName)
        {
            data = new DataDef();

            xmlFileName = xFileName;
            schemaFileName = sFileName;

            objXMLReaderSettings = new XmlReaderSettings();
            // The schema is added to the settings here, once per instance. A path containing c:\
            // or C:\ is used as given. Anything else is taken as relative to the application
            // folder, so settings.xsd becomes the startup path plus \settings.xsd.
            if (schemaFileName.Contains(@"c:\") || schemaFileName.Contains(@"C:\"))
            {
                objXMLReaderSettings.Schemas.Add(null, schemaFileName);
            }
            else
            {
                objXMLReaderSettings.Schemas.Add(null, Application.StartupPath.ToString() + @"\" + schemaFileName);
            }
        }

        /// <summary>
        /// Reads the whole file once with schema validation on. Returns true when the file is
        /// malformed or breaks the schema, and false when it passes; callers read the file only on
        /// false.
        /// </summary>
        private Boolean ValidateXMLFile()
        {
            // The reader copies its settings when it is created, so validation is set up first.
            objXMLReaderSettings.ValidationType = ValidationType.Schema;
            objXMLReaderSettings.ValidationEventHandler += new ValidationEventHandler(validationFailed);
            // Each file is judged on its own, so an earlier failure does not refuse it.
            failureFlag = false;
            XmlReader objXMLReader = XmlReader.Create(xmlFileName, objXMLReaderSettings);
            try
            {
                // Reading to the end is what drives validation. The loop body stays empty because
                // only the validation events raised along the way matter.
                while (objXMLReader.Read())
                {
                }
                return failureFlag;
            }
            catch (XmlException xe)
            {
                // A malformed document stops the reader with an XmlException instead of a
                // validation event. The exception is logged, its message kept, and true returned
                // as a failure.
                ClsErrorLog errorLog = new("ValidateXMLFile", null, data);
                errorStr = "Invalid XML File: " + xe.Message;
                return true;
            }
            finally
            {
                // Runs on both the return path and the exception path, so the file is released
                // before GetConfig or a glossary method opens it again.
                objXMLReader.Close();
            }
        }

        /// <summary>
        /// Exposes errorStr, the message of the most recent caught failure in this instance.
        /// </summary>
        internal string GetErrorString
        {
            get { return errorStr; }
        }

        private void validationFailed(object sender, ValidationEventArgs args)
        {
            failureFlag = true;
            errorStr = "Invalid XML File: " + args.Message;
        }

        /// <summary>
        /// Loads data from a configuration file once it passes validation. A failed validation
        /// leaves data untouched, with the reason in errorStr. Any exception during the read, such
        /// as a number that does not fit its field, stops loading partway and keeps its message in
        /// errorStr.
        /// </summary>
        internal void GetConfig()
        {
            try
            {
                if (!ValidateXMLFile())
                {
                    using XmlReader objXMLReader = XmlReader.Create(xmlFileName, objXMLReaderSettings);
                    string readValue = "";
                    // Only element start nodes are examined. Each case below consumes its own
                    // children, so the loop resumes after them.
                    while (objXMLReader.Read())
                    {
                        if (objXMLReader.NodeType == XmlNodeType.Element)
                        {
                            switch (objXMLReader.Name)
                            {
                                case CONFIGURATION:
                                    break;

                                case PROFILE:
                                    // Moves from profile onto its first child. The profile values
                                    // are then read strictly by position with no check of element
                                    // names, so their order must stay the same as in
                                    // WriteConfigFile. Each ReadElementContentAsString returns one
                                    // element's text and leaves the reader after its end tag,
                                    // ready for the next sibling.
                                    objXMLReader.Read();
                                    data.Profile.minimumBrake = Convert.ToDouble(objXMLReader.ReadElementContentAsString());
                                    data.Profile.dragBrake = Convert.ToDouble(objXMLReader.ReadElementContentAsString());
                                    data.Profile.deadBand = Convert.ToDouble(objXMLReader.ReadElementContentAsString());
                                    data.Profile.minimumDrive = Convert.ToDouble(objXMLReader.ReadElementContentAsString());
                                    readValue = objXMLReader.ReadElementContentAsString();
                                    // Only "1" keeps curve choice 1. Any other text, including
                                    // "0", selects 2.
                                    if (readValue == "1")
                                    {
                                        data.Profile.throttle = 1;
                                    }
                                    else
                                    {
                                        data.Profile.throttle = 2;
                                    }

                                    readValue = objXMLReader.ReadElementContentAsString();
                                    // The brake curve choice follows the same rule: "1" gives 1,
                                    // and anything else gives 2.
                                    if (readValue == "1")
                                    {
                                        data.Profile.brake = 1;
                                    }
                                    else
                                    {
                                        data.Profile.brake = 2;
                                    }

                                    // Convert.ToByte throws for values above 255 or with a
                                    // fraction, which ends the whole load through the outer catch.
                                    data.Profile.currentLimit = Convert.ToByte(objXMLReader.ReadElementContentAsString());
                                    data.Profile.brakeFreq = Convert.ToByte(objXMLReader.ReadElementContentAsString());
                                    data.Profile.brakeEndpoint = Convert.ToByte(objXMLReader.ReadElementContentAsString());
                                    data.Profile.driveFreq = Convert.ToByte(objXMLReader.ReadElementContentAsString());

                                    // Stored value "1" or "2" is read back as written, and anything
                                    // else falls back to 1.
                                    readValue = objXMLReader.ReadElementContentAsString();
                                    switch (readValue)
                                    {
                                        case "1":
                                            data.Profile.reverseDisable = 1;
                                            break;
                                        case "2":
                                            data.Profile.reverseDisable = 2;
                                            break;
                                        default:
                                            data.Profile.reverseDisable = 1;
                                            break;
                                    }

                                    readValue = objXMLReader.ReadElementContentAsString();
                                    // Only "0" and "1" are kept as read. Any other direction, and
                                    // likewise any other temperature regulation value below, falls
                                    // back to 0.
                                    switch (readValue)
                                    {
                                        case "0":
                                            data.Profile.rotationDirection = 0;
                                            break;
                                        case "1":
                                            data.Profile.rotationDirection = 1;
                                            break;
                                        default:
                                            data.Profile.rotationDirection = 0;
                                            break;
                                    }

                                    data.Profile.LipoCutoff = Convert.ToDouble(objXMLReader.ReadElementContentAsString());

                                    readValue = objXMLReader.ReadElementContentAsString();
                                    switch (readValue)
                                    {
                                        case "0":
                                            data.Profile.TempRegul = 0;
                                            break;
                                        case "1":
                                            data.Profile.TempRegul = 1;
                                            break;
                                        default:
                                            data.Profile.TempRegul = 0;
                                            break;
                                    }

                                    // Convert.ToInt32 accepts only whole numbers, so a value such
                                    // as "1500.0" fails here.
                                    data.Profile.startRPM = Convert.ToInt32(objXMLReader.ReadElementContentAsString());
                                    data.Profile.endRPM = Convert.ToInt32(objXMLReader.ReadElementContentAsString());
                                    data.Profile.appTiming = Convert.ToInt32(objXMLReader.ReadElementContentAsString());
                                    data.Profile.boostRate = Convert.ToInt32(objXMLReader.ReadElementContentAsString());

                                    // Same mapping as reverse: "1" and "2" as written, and everything
                                    // else gives 1.
                                    readValue = objXMLReader.ReadElementContentAsString();
                                    switch (readValue)
                                    {
                                        case "1":
                                            data.Profile.TurboModeFlag = 1;
                                            break;
                                        case "2":
                                            data.Profile.TurboModeFlag = 2;
                                            break;
                                        default:
                                            data.Profile.TurboModeFlag = 1;
                                            break;
                                    }
                                    data.Profile.DBDFlag = Convert.ToByte(objXMLReader.ReadElementContentAsString());

                                    break;

                                case PRESET:
                                    // The name attribute chooses which DataDef list to refill, and
                                    // the length attribute gives the number of value children to
                                    // read. A missing length yields null, which Convert.ToInt32
                                    // turns into 0, so no values are read.
                                    string presetName = objXMLReader.GetAttribute(NAME_STRING);
                                    Int32 presetLen = Convert.ToInt32(objXMLReader.GetAttribute(PRESET_LENGTH));
                                    List<string> p = new();

                                    // A name with no case here leaves p as the new local list.
                                    // That preset's values are then consumed from the reader
                                    // without touching data.
                                    switch (presetName)
                                    {
                                        case MINIMUM_BRAKE:
                                            p = data.MinimumBrakeDef;
                                            break;
                                        case DRAG_BRAKE:
                                            p = data.DragBrakeDef;
                                            break;
                                        case DEAD_BAND:
                                            p = data.DeadBandDef;
                                            break;
                                        case MINIMUM_DRIVE:
                                            p = data.MinimumDriveDef;
                                            break;
                                        case DRIVE_FREQ:
                                            p = data.DriveFreqDef;
                                            break;
                                        case BRAKE_FREQ:
                                            p = data.BrakeFreqDef;
                                            break;
                                        case MOTOR_TIMING:
                                            p = data.MotorTimingDef;
                                            break;
                                        case BRAKE_ENDPOINT:
                                            p = data.BrakeEndpointDef;
                                            break;
                                        case CURRENT_LIMIT:
                                            p = data.CurrentCutoffDef;
                                            break;
                                        default:
                                            break;
                                    }

                                    // The chosen list is emptied first, so afterwards it holds
                                    // exactly presetLen entries from the file. For example, length
                                    // 3 with values 10, 20 and 30 gives a three-entry list.
                                    p.Clear();
                                    
                                    // Steps from the preset element onto its first value child so
                                    // the loop can read presetLen values in a row. A length larger
                                    // than the real number of children makes the read past them
                                    // throw.
                                    objXMLReader.Read();
                                    for (int j = 0; j < presetLen; j++)
                                    {
                                        p.Add(objXMLReader.ReadElementContentAsString());
                                    }
                                    break;

                                case DRIVE_CURVE:
                                    // The throttle curve is read here and the brake curve from the
                                    // very next element. brakeCurve must therefore directly follow
                                    // throttleCurve, and it never reaches the switch on its own.
                                    readValue = objXMLReader.ReadElementContentAsString();
                                    // WriteConfigFile puts a comma after every value, so 255
                                    // values split into 256 parts, the last one empty. The loop
                                    // stops one short and fills entries 0 to 254.
                                    string[] curveValues = readValue.Split(',');
                                    if (curveValues != null)
                                    {
                                        for (int i = 0; i < (curveValues.GetLength(0) - 1); i++)
                                        {
                                            data.ThrottleConfig[i] = Convert.ToByte(curveValues[i]);
                                        }
                                        // Entry 255 is never stored in the file; the throttle
                                        // curve's last entry is restored as 255.
                                        data.ThrottleConfig[255] = 255;
                                    }

                                    readValue = objXMLReader.ReadElementContentAsString();
                                    curveValues = readValue.Split(',');
                                    if (curveValues != null)
                                    {
                                        for (int i = 0; i < (curveValues.GetLength(0) - 1); i++)
                                        {
                                            data.BrakeConfig[i] = Convert.ToByte(curveValues[i]);
                                        }
                                        // The brake curve's last entry is rebuilt from
                                        // minimumBrake through its text form. A whole value like
                                        // 30 gives 30, while 12.5 or a value above 255 throws and
                                        // ends the load.
                                        data.BrakeConfig[255] = Convert.ToByte(data.Profile.minimumBrake.ToString());
                                    }
                                    break;
                            }

                        }

                    }
                }

            }
            catch (Exception err)
            {
                ClsErrorLog errorLog = new("GetConfig", null, data);
                errorStr = err.Message;
            }
        }

        /// <summary>
        /// Shared between WriteConfigFile, writePresetValue and EndWriteFile. WriteConfigFile
        /// creates the writer, and the other two write through or close that same instance.
        /// </summary>
        XmlWriterSettings xmlWriterSettings;
        XmlWriter xmlWriter;

        /// <summary>
        /// Writes one preset as a preset element with name and length attributes and one value
        /// child per entry. The length comes from the list's count, so GetConfig reads back exactly
        /// that many values. Must be called while xmlWriter is open inside an element.
        /// </summary>
        void writePresetValue(string name, List<string> presetDef)
        {
            xmlWriter.WriteStartElement(PRESET);
            xmlWriter.WriteAttributeString(NAME_STRING, name);
            xmlWriter.WriteAttributeString(PRESET_LENGTH, presetDef.Count.ToString());
            foreach (string value in presetDef)
            {
                xmlWriter.WriteElementString(PRESET_VALUE, value);
            }
            xmlWriter.WriteEndElement();
            return;
        }

        /// <summary>
        /// Rebuilds the whole configuration file from data, replacing any existing file at
        /// xmlFileName. The profile values are written in the same order as the positional reads in
        /// GetConfig.
        /// </summary>
        internal void WriteConfigFile()
        {
            try
            {
                xmlWriterSettings = new XmlWriterSettings();
                xmlWriter = XmlWriter.Create(xmlFileName, xmlWriterSettings);

                if (xmlWriter.WriteState != WriteState.Closed)
                {
                    xmlWriter.Flush();

                    //Generate the XML file
                    xmlWriter.WriteStartDocument();
                    xmlWriter.WriteStartElement(CONFIGURATION);

                    // The profile element stays open through the presets and both curves, so all
                    // of them become its children. It is closed only by the WriteEndElement after
                    // the brake curve, and WriteEndDocument then closes configuration.
                    xmlWriter.WriteStartElement(PROFILE);
                    xmlWriter.WriteElementString(MINIMUM_BRAKE, data.Profile.minimumBrake.ToString());
                    xmlWriter.WriteElementString(DRAG_BRAKE, data.Profile.dragBrake.ToString());
                    xmlWriter.WriteElementString(DEAD_BAND, data.Profile.deadBand.ToString());
                    xmlWriter.WriteElementString(MINIMUM_DRIVE, data.Profile.minimumDrive.ToString());
                    xmlWriter.WriteElementString(THROTTLECURVE, data.Profile.throttle.ToString());
                    xmlWriter.WriteElementString(BRAKECURVE, data.Profile.brake.ToString());
                    xmlWriter.WriteElementString(CURRENT_LIMIT, data.Profile.currentLimit.ToString());
                    xmlWriter.WriteElementString(BRAKE_FREQ, data.Profile.brakeFreq.ToString());
                    xmlWriter.WriteElementString(BRAKE_ENDPOINT, data.Profile.brakeEndpoint.ToString());
                    xmlWriter.WriteElementString(DRIVE_FREQ, data.Profile.driveFreq.ToString());
                    // Written in the same order as the reads in GetConfig. Moving a line here
                    // without moving its read there shifts every later value into the wrong field.
                    xmlWriter.WriteElementString(REVERSE, data.Profile.reverseDisable.ToString());
                    xmlWriter.WriteElementString(ROTOR_DIRECTION, data.Profile.rotationDirection.ToString());
                    xmlWriter.WriteElementString(LIPO_CUTOFF, data.Profile.LipoCutoff.ToString());
                    xmlWriter.WriteElementString(TEMP_PROTECTION, data.Profile.TempRegul.ToString());
                    xmlWriter.WriteElementString(START_RPM, data.Profile.startRPM.ToString());
                    xmlWriter.WriteElementString(END_RPM, data.Profile.endRPM.ToString());
                    xmlWriter.WriteElementString(APPLIED_TIMING, data.Profile.appTiming.ToString());
                    xmlWriter.WriteElementString(BOOST_RATE, data.Profile.boostRate.ToString());
                    xmlWriter.WriteElementString(TURBO_MODE, data.Profile.TurboModeFlag.ToString());
                    xmlWriter.WriteElementString(DBD_FLAG, data.Profile.DBDFlag.ToString());

                    // Fourteen presets are written, but GetConfig's preset switch has cases for
                    // only the first nine names.
                    writePresetValue(MINIMUM_BRAKE, data.MinimumBrakeDef);
                    writePresetValue(DRAG_BRAKE, data.DragBrakeDef);
                    writePresetValue(DEAD_BAND, data.DeadBandDef);
                    writePresetValue(MINIMUM_DRIVE, data.MinimumDriveDef);
                    writePresetValue(DRIVE_FREQ, data.DriveFreqDef);
                    writePresetValue(BRAKE_FREQ, data.BrakeFreqDef);
                    writePresetValue(MOTOR_TIMING, data.MotorTimingDef);
                    writePresetValue(BRAKE_ENDPOINT, data.BrakeEndpointDef);
                    writePresetValue(CURRENT_LIMIT, data.CurrentCutoffDef);
                    writePresetValue(START_RPM, data.StartRPMDef);
                    writePresetValue(END_RPM, data.EndRPMDef);
                    writePresetValue(APPLIED_TIMING, data.AppliedTimingDef);
                    writePresetValue(BOOST_TIMING, data.BoostTimingDef);
                    writePresetValue(BOOST_RATE, data.BoostRateDef);

                    string dataStr = "";
                    int i;

                    // Entries 0 to 254 are joined with a comma after each, as in 0,1,2,...,254,
                    // and entry 255 is left out. GetConfig restores it when reading.
                    for (i = 0; i < 255; i++)
                    {
                        dataStr = dataStr + data.ThrottleConfig[i].ToString() + ",";
                    }

                    xmlWriter.WriteElementString(DRIVE_CURVE, dataStr);

                    dataStr = "";
                    // The brake curve is built the same way and written right after the throttle
                    // curve, which is the adjacency GetConfig relies on.
                    for (i = 0; i < 255; i++)
                    {
                        dataStr = dataStr + data.BrakeConfig[i].ToString() + ",";
                    }

                    xmlWriter.WriteElementString(BRAKE_CURVE, dataStr);

                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteEndDocument();
                    xmlWriter.Flush();
                    xmlWriter.Close();
                }
            }
            catch (XmlException err)
            {
                // Only XmlException is caught here. Other errors, such as the file being
                // unwritable when XmlWriter.Create runs, reach the caller.
                ClsErrorLog errorLog = new("WriteConfigFile", null, data);
                errorStr = err.ToString();
            }
        }

        /// <summary>
        /// If the shared writer is still open, closes one open element and the document. xmlWriter
        /// is set only by WriteConfigFile, so calling this first fails with a null reference, which
        /// the XmlException catch does not handle. After a completed WriteConfigFile the writer is
        /// already closed and nothing happens.
        /// </summary>
        internal void EndWriteFile() 
        {
            try
            {
                if (xmlWriter.WriteState != WriteState.Closed)
                {
                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteEndDocument();
                    xmlWriter.Flush();
                    xmlWriter.Close();
                }
            }
            catch (XmlException err)
            {
                ClsErrorLog errorLog = new("EndWriteFile", null, data);
                errorStr = err.ToString();
            }
        }
        /// <summary>
        /// Once the file passes validation, clears the label and rebuilds it for one glossary
        /// entry. The name matching keyword becomes a heading followed by a blank line, and that
        /// definition's descriptions and notes are appended, each prefixed with "- ". A keyword
        /// with no match leaves the label empty.
        /// </summary>
        internal void GetGlossaryInfo(string keyword, Label txtBox)
        {
            try
            {
                if (!ValidateXMLFile())
                {
                    using XmlReader objXMLReader = XmlReader.Create(xmlFileName, objXMLReaderSettings);
                    Boolean keyFound = false;

                    txtBox.Text = "";

                    while (objXMLReader.Read())
                    {
                        if (objXMLReader.NodeType == XmlNodeType.Element)
                        {
                            switch (objXMLReader.Name)
                            {
                                case NAME_STRING:
                                    // Extract user data
                                    string name;
                                    name = objXMLReader.ReadElementContentAsString();
                                    // Only enters the following if statement if name of profile is found
                                    if (name == keyword)
                                    {
                                        // The four radio-button keywords are shown with readable
                                        // titles; radBrakeCustom, for example, gives the heading
                                        // "Brake Custom". Other keywords are shown as given.
                                        if (keyword == "radThrottleDefault")
                                        {
                                            keyword = "Throttle Curve";
                                        }
                                        if (keyword == "radThrottleCustom")
                                        {
                                            keyword = "Throttle Custom";
                                        }
                                        if (keyword == "radBrakeDefault")
                                        {
                                            keyword = "Brake Curve";
                                        }
                                        if (keyword == "radBrakeCustom")
                                        {
                                            keyword = "Brake Custom";
                                        }
                                        keyFound = true;
                                        // The heading replaces all text built so far and is
                                        // followed by two CR LF pairs, that is, a blank line.
                                        txtBox.Text = keyword;
                                        txtBox.Text += new string('\r', 1);
                                        txtBox.Text += new string('\n', 1);
                                        txtBox.Text += new string('\r', 1);
                                        txtBox.Text += new string('\n', 1);
                                    }
                                    break;

                                case DESCRIPTION_STRING:
                                    if (keyFound == true)
                                    {
                                        string desc;
                                        desc = objXMLReader.ReadElementContentAsString();
                                        // The check is for the literal characters backslash, r,
                                        // backslash, n in the XML text, not for real line breaks.
                                        // A description without them gets a blank line after it.
                                        if (desc.Contains(@"\r\n") == false)
                                        { 
                                            txtBox.Text = txtBox.Text + "- " + desc;
                                            txtBox.Text += new string('\r', 1);
                                            txtBox.Text += new string('\n', 1);
                                            txtBox.Text += new string('\r', 1);
                                            txtBox.Text += new string('\n', 1);
                                        }
                                        else
                                        {
                                            // Trailing repeats of the literal text \r\n are
                                            // removed by the regex and one real CR LF is added.
                                            // For example, Speed limit\r\n\r\n becomes Speed limit
                                            // followed by one line break; such text earlier in the
                                            // description stays as written.
                                            txtBox.Text = txtBox.Text + "- " + System.Text.RegularExpressions.Regex.Replace(desc, @"(\\r\\n)+$", "");
                                            txtBox.Text += new string('\r', 1);
                                            txtBox.Text += new string('\n', 1);
                                        }
                                    }
                                    break;

                                case NOTE_STRING:
                                    if (keyFound == true)
                                    {
                                        string note;
                                        note = objXMLReader.ReadElementContentAsString();
                                        txtBox.Text = txtBox.Text + "- " + note;
                                    }
                                    break;

                                case DEFINITION_STRING:
                                    // Each definition start clears keyFound before that
                                    // definition's children are read. Descriptions and notes are
                                    // therefore collected only from the definition whose name
                                    // matched, and the name must come before them.
                                    keyFound = false;
                                    break;
                            }
                        }
                    }  
                }
            }
            catch (Exception err)
            {
                ClsErrorLog errorLog = new("GetGlossaryInfo", null, data);
                errorStr = err.ToString();
            } 
        }

        /// <summary>
        /// Once validation passes, empties the panel and fills it with labels for one form's
        /// glossary. A definition whose formName equals keyword turns on collection, and its name,
        /// descriptions and notes become labels stacked downward. The panel stays empty when
        /// nothing matches.
        /// </summary>
        internal void AdvGetGlossaryInfo(string keyword, Panel pnlBox)
        {
            try
            {
                if (!ValidateXMLFile())
                {
                    pnlBox.Controls.Clear();
                    // keyPos counts the description and note entries handled so far, and posY is
                    // the bottom of the last label. Together they decide where the next label
                    // goes: the first entry at y 30, later ones 5 px below posY.
                    int keyPos = 0;
                    int posY = 0;

                    using XmlReader objXMLReader = XmlReader.Create(xmlFileName, objXMLReaderSettings);
                    Boolean isForm = false;

                    while (objXMLReader.Read())
                    {
                        if (objXMLReader.NodeType == XmlNodeType.Element)
                        {
                            switch (objXMLReader.Name)
                            {
                                case FORM_STRING:
                                    string formName;
                                    formName = objXMLReader.ReadElementContentAsString();

                                    // A non-matching formName does not clear isForm; only the next
                                    // definition element does. formName therefore has to come
                                    // before name, description and note within its definition.
                                    if (formName == keyword)
                                    {
                                        isForm = true;
                                    }    
                                    break;
                                case NAME_STRING:
                                    // Extract user data
                                    if (isForm == true)
                                    {
                                        string name;
                                        name = objXMLReader.ReadElementContentAsString();

                                        Label nameLabel = new();
                                        nameLabel.Text = name;
                                        nameLabel.Location = new Point(6, 6);
                                        nameLabel.Size = new Size(300, 16);

                                        // The name label sits at y 6 and is 16 px high, so
                                        // following labels are placed from posY 24 (16 + 8).
                                        posY = 16 * 1 + 8;
                                        pnlBox.Controls.Add(nameLabel);
                                    }
                                    break;

                                case DESCRIPTION_STRING:
                                    if (isForm == true)
                                    {
                                        string desc;
                                        desc = objXMLReader.ReadElementContentAsString();
                                        if (desc.Contains(@"\r\n") == false)
                                        {
                                            Label descLabel = new();
                                            descLabel.Text = "- " + desc;
                                            if (keyPos != 0)
                                            {
                                                descLabel.Location = new Point(6, 5 + posY);
                                            }
                                            else
                                            {
                                                descLabel.Location = new Point(6, 30);
                                            }
                                            descLabel.AutoSize = false;
                                            // The height allows one 16-px row per nine counted
                                            // words, plus one row. A 20-word description gives 20
                                            // / 9 + 1 = 3 rows, or 48 px. Traced: after the name,
                                            // posY is 24; this first label sits at y 30, posY
                                            // becomes 72, and a following note lands at y 77.
                                            descLabel.Size = new Size(387, (countWords(desc) / 9 + 1) * 16);
                                            posY = posY + (countWords(desc) / 9 + 1) * 16;
                                            pnlBox.Controls.Add(descLabel);
                                        }
                                        // keyPos rises even when a description containing literal
                                        // \r\n text gets no label. The next entry is then placed
                                        // at 5 + posY instead of at y 30.
                                        keyPos++;
                                    }
                                    break;

                                case NOTE_STRING:
                                    if (isForm == true)
                                    {
                                        string note;
                                        note = objXMLReader.ReadElementContentAsString();

                                        Label noteLabel = new();
                                        noteLabel.Text = "- " + note;
                                        noteLabel.ForeColor = Color.Red;

                                        noteLabel.AutoSize = false;
                                        if (keyPos != 0)
                                        {
                                            noteLabel.Location = new Point(6, 5 + posY);
                                        }
                                        else
                                        {
                                            // A note that is the first entry goes at x 1, y 30,
                                            // while later notes line up with the other labels at x
                                            // 6.
                                            noteLabel.Location = new Point(1, 30);
                                        }
                                        noteLabel.Size = new Size(387, (countWords(note) / 9 + 1) * 16);
                                        posY = posY + (countWords(note) / 9 + 1) * 16;
                                        pnlBox.Controls.Add(noteLabel);
                                        keyPos++;
                                    }
                                    break;

                                case DEFINITION_STRING:
                                    isForm = false;
                                    break;
                            }
                        }
                    }
                }
            }
            catch (Exception err)
            {
                ClsErrorLog errorLog = new("AdvGetGlossaryInfo", null, data);
                errorStr = err.ToString();
            }
        }

        // Counts words of a string delimited by space.
        private int countWords(string value)
        {
            // Counts whitespace characters and hyphens, then adds one. "drag-brake on" gives 3, an
            // empty string gives 1, and consecutive spaces each count.
            int count = 0;
            foreach (char ch in value)
            {
                if (Char.IsWhiteSpace(ch))
                    count++;
                if (ch == '-')
                    count++;
            }
            count++;
            return count;
        }
    }
}
