/*
 * Loads one pump's header parameters and its list of test steps into two static properties that
 * every ParamDataPump instance shares. ReadFile decrypts a file with StreamCipher and parses
 * "key;value" lines, filling header fields and building TestData steps as it goes. ReadFileXML and
 * ReadFileCrXML instead deserialize a ParamPump, the latter after decrypting it into memory. Each
 * reader first resets the static data, so a failed load leaves empty or partial data behind and
 * returns false. ReadFile ends by dropping steps through RemoveInvalidTest.
 */
using System;
using System.Collections.Generic;

namespace Ixrora
{
    /// <summary>
    /// Serialized shape of a pump parameter set: the XML readers deserialize this class and copy
    /// both fields into the static current_PumpData and current_PumpTestDataList.
    /// </summary>
    public class ParamPump
    {
        public ParamDataPump.PumpData pumpData;
        public List<ParamDataPump.PumpData.TestData> PumpTestDataList;
    }

    public class ParamDataPump
    {
        /// <summary>
        /// Header values of one pump. Being a struct it is copied on assignment, so ReadFile fills
        /// a local copy and publishes it to the static property only after parsing.
        /// </summary>
        public struct PumpData
        {
            /// <summary>
            /// ReadFile never assigns estensione, PressureLostTest, AuxInfoOne, the two header
            /// regulator currents without the InjTests suffix, Lubrication, Pumping or Lobes, so
            /// after a text load they keep default values and only the XML readers can fill them.
            /// </summary>
            public string estensione          ;
            public string PulseFileName      ;
            public string Serial;
            public string Model;
            public string CalibrationTests;
            public string PressureLostTest;
            public string Release;
            public string AuxInfoOne;
            public string AuxInfoTwo;
            public string AuxInfoThree;
            public string AuxInfoFour;
            public string AuxInfoFive;
            public string AuxInfoSix;
            public string AuxInfoSeven;
            public string AuxInfoEight;
            public string AuxInfoNine;
            public string AuxInfoTen;
            public string date;
            public string Manufacturer;
            /// <summary>
            /// Int16 fields are parsed with Convert.ToInt16, so text outside -32768..32767 throws
            /// and ReadFile returns false.
            /// </summary>
            public Int16 MaxRequiredPressure;
            public string PumpCode;
            public string PumpType;
            public string PumpEquipment;
            public string PressureControl;
            public float DRVP_NominalCurrent;
            public string RegulatorType;
            public string PumpDirection;
            public Int16 WorkingTemperature;
            public float I_RegulatorCurrent;
            public float II_RegulatorCurrent;
            public Int16 InnerVolume;
            public float I_RegulatorCurrentForInjTests;
            public float II_RegulatorCurrentForInjTests;
            public string RPO_Table;
            public float SwitchingCurrent;
            public float MaximumRegulatorCurrent;
            public float MinimumRegulatorCurrent;
            public float SCV_HighVoltage;
            public float SCV_CurrentLevel;
            public float SCV_SlopeUp;
            public string SCV_SlopeMultiplier;
            /// <summary>
            /// Set from every Vacuum line, so after parsing it holds the vacuum of the last step
            /// that had one.
            /// </summary>
            public string default_vacuum;
            public string VacuumPressure;
            public float SupplyPressure;
            public string Lubrication;
            public byte Pumping;
            public byte Lobes;


            // sub struct.
            public struct TestData
            {
                /// <summary>
                /// One test step. ReadFile puts the Test line's text into Test, while TestName
                /// receives the latest TestType value.
                /// </summary>
                public string TestName;
                /// <summary>
                /// ReadFile never assigns TestType, Info, the three SCV voltage, level and slope
                /// fields, LPP_Pressure or Angle; they stay at defaults after a text load.
                /// </summary>
                public int TestType;
                public string Info;
                public string Test;
                /// <summary>
                /// A non-null Vacuum is what ReadFile uses to treat a step as complete: the step is
                /// appended on the next Test line only if this is set.
                /// </summary>
                public string Vacuum;
                public int AdjustingTime;
                public int AdjustingTime_I1;
                public int AdjustingTime_I2;
                /// <summary>
                /// Though declared int, TestTime, SlopeTime, MeasurementTime, MotorSpeed,
                /// SettedPressure, MinPressure, SCV_DutyCycle and FlowRange are parsed with
                /// Convert.ToInt16 in ReadFile, so their text must fit the Int16 range; the
                /// AdjustingTime fields use ToInt32.
                /// </summary>
                public int TestTime;
                public int SlopeTime;
                public int MeasurementTime;
                public int MotorSpeed;
                public int SettedPressure;
                public int MinPressure;
                public float MinFlow;
                public float MaxFlow;
                public float Min_Is;
                public float Max_Is;
                public float I1;
                public float I2;
                public float Is_Offset;
                public float MinBackFlow;
                public float MaxBackFlow;
                public float I_RegulatorCurrent;
                public float II_RegulatorCurrent;
                public float DRV_Current;
                public bool SCV1_Enable;
                public bool SCV2_Enable;
                public float SCV_HighVoltage;
                public float SCV_CurrentLevel;
                public float SCV_SlopeUp;
                public int SCV_DutyCycle;
                public float NominalFlow;
                public int FlowRange;
                public float LPP_Pressure;
                public float Angle;
            }
        }

        /// <summary>
        /// Static, so one loaded pump is shared by every instance, including ResultTestPump
        /// objects; each reader overwrites it.
        /// </summary>
        public static PumpData current_PumpData { get; set; }
        public static List<ParamDataPump.PumpData.TestData> current_PumpTestDataList { get; set; }


        public ParamDataPump()
        {
        
        }
       
        /// <summary>
        /// Returns false if decryption or any parse step throws; in that case PumpType is set to a
        /// marker string, yet the partial header and the steps added so far are still published.
        /// </summary>
        public bool ReadFile(string filename, int offset)
        {
            bool result = true;

            // This local shadows the static property of the same name; fields are set on this copy
            // and the static is replaced with it once the loop ends.
            ParamDataPump.PumpData current_PumpData = new PumpData();

            ParamDataPump.PumpData.TestData current_PumpTestData = new PumpData.TestData();

            // Reset before parsing so the previous pump is never mixed into this one; until the
            // end of the method the static header is an empty default.
            ParamDataPump.current_PumpData = new PumpData();

            // Steps are appended straight to this static list during parsing, not to a local one.
            ParamDataPump.current_PumpTestDataList = new List<PumpData.TestData>();

            StreamCipher cipher = new StreamCipher(offset);

            try
            {
                System.IO.MemoryStream m = new System.IO.MemoryStream();

                // The file is closed as soon as its content is decrypted into m; all parsing then
                // reads from memory.
                using (System.IO.FileStream file = new System.IO.FileStream(filename, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                    cipher.DecryptWithKey5(file, m);


                string s = "testo lalalal";

                System.IO.StreamReader reader = new System.IO.StreamReader(m);

                char[] StrSplit1 = { ';' };

                string testType = "";

                while (!reader.EndOfStream)
                {
                    s = reader.ReadLine();
                    // The first part is the key and the second the value; further parts are
                    // ignored. A non-empty line with no ';' has no second part, so parser1[1]
                    // throws and the load ends in the catch with false.
                    string[] parser1 = s.Split(StrSplit1);

                    string name = null;
                    string value = "";


                    // Empty lines leave name null and are skipped by the switch.
                    if (s.Length > 0)
                    {
                        name = parser1[0];
                        value = parser1[1];
                        // Degree signs become apostrophes before any field is set.
                        value = value.Replace("°", "'");
                    }

                    // Applies to every key: a value of "Pump", ignoring surrounding spaces, is
                    // stored as "Type 2".
                    if (value != null && value.Trim() == "Pump")
                    {
                        value = "Type 2";
                    }

                    if (name != null)
                    {
                        // Unknown keys fall to default and are ignored; a repeated key overwrites
                        // the earlier value. N6 fills both date and Release, and N31 fills both
                        // VacuumPressure and AuxInfoThree.
                        switch (name)
                        {
                            case "N1": current_PumpData.PulseFileName = value.Trim(); break;
                            case "N2": current_PumpData.Serial = value.Trim(); break;
                            case "N4": current_PumpData.CalibrationTests = value.Trim(); break;
                            case "N3": current_PumpData.Model = value.Trim(); break;
                            case "N6": current_PumpData.date = value.Trim(); current_PumpData.Release = value.Trim(); break;
                            case "N7": current_PumpData.Manufacturer = value.Trim(); break;
                            case "N8": current_PumpData.PumpCode = value.Trim(); break;
                            // Integer keys are parsed with the current culture, whereas float keys
                            // use InvariantCulture, so decimals must use a dot, e.g. "12.5" reads
                            // as 12.5.
                            case "MaxRequiredPressure": current_PumpData.MaxRequiredPressure = Convert.ToInt16(value); break;
                            case "N9": current_PumpData.PumpType = value.Trim(); break;
                            case "N30": current_PumpData.AuxInfoTwo = value.Trim(); break;
                            case "N31": current_PumpData.VacuumPressure = value.Trim(); current_PumpData.AuxInfoThree = value.Trim() ; break;
                            case "N32": current_PumpData.AuxInfoFour = value.Trim();  break;
                            case "N33": current_PumpData.AuxInfoFive = value.Trim(); break;
                            case "N34": current_PumpData.AuxInfoSix = value.Trim(); break;
                            case "N35": current_PumpData.AuxInfoSeven = value.Trim(); break;
                            case "N36": current_PumpData.AuxInfoEight = value.Trim(); break;
                            case "N37": current_PumpData.AuxInfoNine = value.Trim(); break;
                            case "N38": current_PumpData.AuxInfoTen = value.Trim(); break;
                            case "N10": current_PumpData.PumpEquipment = value.Trim(); break;
                            case "N11": current_PumpData.PressureControl = value.Trim(); break;
                            case "N12": current_PumpData.DRVP_NominalCurrent = (float)Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture); break;
                            case "N13": current_PumpData.PumpDirection = value.Trim(); break;
                            case "N14": current_PumpData.RegulatorType = value.Trim(); break;
                            case "N15": current_PumpData.WorkingTemperature = Convert.ToInt16(value); break;
                            case "N16": current_PumpData.InnerVolume = Convert.ToInt16(value); break;
                            case "N19": current_PumpData.RPO_Table = value.Trim(); break;
                            case "N17": current_PumpData.I_RegulatorCurrentForInjTests =  (float)Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture) ; break;
                            case "N18": current_PumpData.II_RegulatorCurrentForInjTests = (float)Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture); break;
                            case "N20": current_PumpData.SwitchingCurrent = (float)Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture); break;
                            case "N21": current_PumpData.MaximumRegulatorCurrent = (float)Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture); break;
                            case "N22": current_PumpData.MinimumRegulatorCurrent = (float)Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture); break;
                            case "N23": current_PumpData.SCV_HighVoltage = (float)Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture); break;
                            case "N24": current_PumpData.SCV_CurrentLevel = (float)Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture); break;
                            case "N25": current_PumpData.SCV_SlopeUp = (float)Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture); break;
                            case "N26": current_PumpData.SCV_SlopeMultiplier = value.Trim(); break;
                            case "SupplyPressure": current_PumpData.SupplyPressure = (float)Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture); break;
                            // Kept across steps: a step with no TestType line of its own inherits
                            // the last one seen.
                            case "TestType": testType = value.Trim(); break;
                            // Example: lines "Test;A", "Vacuum;V", "TestType;X", "Test;B" store
                            // step A with TestName X at the second Test line and then start B. If
                            // a step had no Vacuum line, its values carry into the next step and
                            // its Test text is overwritten.
                            case "Test":
                                // new test 
                                if (current_PumpTestData.Vacuum != null)
                                {
                                    // The stored step takes the latest TestType value, which is
                                    // its own when it has one.
                                    current_PumpTestData.TestName = testType;


                                    current_PumpTestDataList.Add(current_PumpTestData);
                                    // A fresh struct clears every field; the list already holds
                                    // its own copy of the stored step.
                                    current_PumpTestData = new PumpData.TestData();
                                }

                                current_PumpTestData.Test = value.Trim(); 
                                break;
                            case "Vacuum": current_PumpTestData.Vacuum = value.Trim(); current_PumpData.default_vacuum = current_PumpTestData.Vacuum; break; 
                            case "AdjustingTime": current_PumpTestData.AdjustingTime = Convert.ToInt32(value); break;
                            case "TestTime": current_PumpTestData.TestTime = Convert.ToInt16(value); break;
                            case "MotorSpeed": current_PumpTestData.MotorSpeed = Convert.ToInt16(value); break;
                            case "SettedPressure": current_PumpTestData.SettedPressure = Convert.ToInt16(value); break;
                            case "MinPressure": current_PumpTestData.MinPressure = Convert.ToInt16(value); break;
                            case "I_RegulatorCurrent": current_PumpTestData.I_RegulatorCurrent = (float)Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture); break;
                            case "II_RegulatorCurrent": current_PumpTestData.II_RegulatorCurrent = (float)Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture); break;
                            case "DRV_Current": current_PumpTestData.DRV_Current = (float)Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture); break;
                            case "SlopeTime": current_PumpTestData.SlopeTime = Convert.ToInt16(value); break;
                            case "MeasurementTime": current_PumpTestData.MeasurementTime = Convert.ToInt16(value); break;

                            case "MinFlow": current_PumpTestData.MinFlow = (float)Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture); break;
                            case "MinBackFlow": current_PumpTestData.MinBackFlow = (float)Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture); break;
                            case "MaxFlow": current_PumpTestData.MaxFlow = (float)Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture); break;
                            case "MaxBackFlow": current_PumpTestData.MaxBackFlow = (float)Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture); break;
                            // Convert.ToBoolean accepts True or False in any letter case; other
                            // text throws.
                            case "SCV1_Enable": current_PumpTestData.SCV1_Enable = Convert.ToBoolean(value); break;
                            case "SCV2_Enable": current_PumpTestData.SCV2_Enable = Convert.ToBoolean(value); break;
                            case "SCV_DutyCycle": current_PumpTestData.SCV_DutyCycle = Convert.ToInt16(value); break;
                            case "NominalFlow": current_PumpTestData.NominalFlow = (float)Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture); break;
                            case "FlowRange": current_PumpTestData.FlowRange = Convert.ToInt16(value); break;
                            case "Min_Is": current_PumpTestData.Min_Is = (float)Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture); break;
                            case "Max_Is": current_PumpTestData.Max_Is = (float)Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture); break;
                            case "I1": current_PumpTestData.I1 = (float)Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture); break;
                            case "I2": current_PumpTestData.I2 = (float)Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture); break;
                            case "Is_Offset": current_PumpTestData.Is_Offset = (float)Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture); break;
                            case "AdjustingTime_I1": current_PumpTestData.AdjustingTime_I1 = Convert.ToInt32(value); break;
                            case "AdjustingTime_I2": current_PumpTestData.AdjustingTime_I2 = Convert.ToInt32(value); break;
                            default:
                                break;
                        }
                    }

                }

                // The last step is added unconditionally, even without a Vacuum line; a file with
                // no test lines therefore yields one default step whose TestName is the last
                // TestType or the empty string.
                current_PumpTestData.TestName = testType;

                current_PumpTestDataList.Add(current_PumpTestData);

            }
            catch (Exception)
            {
                // The step being built when the exception occurred is not added to the list.
                result = false;
                current_PumpData.PumpType = "OORANGED";
            }
            // Published on success and failure alike.
            ParamDataPump.current_PumpData = current_PumpData;


            // Runs only after the list is complete, whether or not parsing failed.
            RemoveInvalidTest();

            return result;
        }

        /// <summary>
        /// A missing file is not an error: it returns true with an empty header and an empty list.
        /// A deserialization exception returns false and leaves those reset values in place.
        /// </summary>
        public bool ReadFileXML(string filename)
        {
            ParamDataPump.current_PumpData = new PumpData();

            ParamDataPump.current_PumpTestDataList = new List<PumpData.TestData>();


            if (System.IO.File.Exists(filename))
            {
                try
                {
                    ParamPump pumpParam = new ParamPump();
                    pumpParam = Serializer.DeserializeFileObject<ParamPump>(filename);

                    ParamDataPump.current_PumpData = pumpParam.pumpData;
                    ParamDataPump.current_PumpTestDataList = pumpParam.PumpTestDataList;

                }

                catch (Exception)
                {

                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Decrypts into memory, then deserializes through DeserializeStreamParam3. A decryption
        /// failure sets result to false, but deserialization is still attempted on whatever reached
        /// m; the static data is replaced only if that succeeds. A missing file returns true with
        /// empty data.
        /// </summary>
        public bool ReadFileCrXML(string filename, int offset)
        {
            bool result = true;

            ParamDataPump.current_PumpData = new PumpData();

            ParamDataPump.current_PumpTestDataList = new List<PumpData.TestData>();

            try
            {
                if (System.IO.File.Exists(filename))
                {

                    StreamCipher cipher = new StreamCipher(offset);


                    // The outer try catches failures opening the file; the inner finally closes it
                    // whether or not decryption throws.
                    System.IO.FileStream file = new System.IO.FileStream(filename, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                    System.IO.MemoryStream m = new System.IO.MemoryStream();
                    try
                    {
                        cipher.DecryptWithKey5(file, m);
                    }
                    catch (Exception)
                    {
                        result = false;
                    }
                    finally
                    {
                        file.Close();
                    }



                    try
                    {
                        ParamPump pumpParam = new ParamPump();
                        pumpParam = DeserializeStreamParam3(m);
                        ParamDataPump.current_PumpData = pumpParam.pumpData;
                        ParamDataPump.current_PumpTestDataList = pumpParam.PumpTestDataList;
                    }
                    catch (Exception)
                    {
                        result = false;
                    }

                }
            }
            catch (Exception)
            {

                result = false;

            }
            return result;
        }
        /// <summary>
        /// Deserializes a ParamPump from the stream as XML. DTDs are prohibited and no resolver is
        /// set, so a document declaring a DTD throws XmlException and external references are not
        /// fetched; the caller turns any exception into false.
        /// </summary>
        public ParamPump DeserializeStreamParam3(System.IO.MemoryStream stream)
        {
            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(ParamPump));
            System.Xml.XmlReaderSettings settings = new System.Xml.XmlReaderSettings();
            settings.DtdProcessing = System.Xml.DtdProcessing.Prohibit;
            settings.XmlResolver = null;
            using (System.Xml.XmlReader xmlReader = System.Xml.XmlReader.Create(stream, settings))
            {
                return (ParamPump)serializer.Deserialize(xmlReader);
            }
        }


        /// <summary>
        /// Removes, in place on the static list, every step whose TestName equals the literal "oo".
        /// </summary>
        private void RemoveInvalidTest()
        {
            for (int i = 0; i < ParamDataPump.current_PumpTestDataList.Count; i++)
            {
                PumpData.TestData step = ParamDataPump.current_PumpTestDataList[i];

                if (step.TestName == "oo")
                {
                    // Remove drops the first element equal by struct value; any earlier equal step
                    // would have had the same TestName and been removed already, so the match is
                    // the one at i. Decrementing i rechecks the element that shifted into that
                    // index, e.g. matches at 2 and 3 are both removed.
                    ParamDataPump.current_PumpTestDataList.Remove(step);
                    i--;
                }
            }

          

        }

    }
}
