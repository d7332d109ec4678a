/*
 * Loads one injector parameter set into two static properties: an InjectorData record with the
 * general fields and a list of TestData records, one per test step. ReadFile decrypts a key=value
 * text file with StreamCipher, fills the records line by line, then derives Points with CountPoint
 * and drops unwanted steps with RemoveInvalidTest. The ReadFileXML overloads XML-deserialize a
 * ParamData object, with or without decryption, and turn its numeric enums into the string codes
 * the text format uses. ReadFileXML2 deserializes a ParamInj and takes its record and list over
 * unchanged. Every reader resets both statics first and returns false on failure, so the last call
 * made on any instance decides what callers see.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace Ixrora
{
 #region rev. 007
   /// <summary>
   /// Holds no instance state. Instances only carry the reader methods, and all results go to the
   /// static properties, so data loaded through one instance is visible through every other.
   /// </summary>
   public class ParamDataInj
    {
        #region Iniettore Xml
        #region Struttura parametro
       
        /// <summary>
        /// Value type for the general data of one injector. Because it is a struct behind a static
        /// property, a caller cannot assign one field of current_InjectorData in place. The readers
        /// fill a local copy and store it whole at the end.
        /// </summary>
        public struct InjectorData
        {
            #region Injector file def structure (.par) dati generali
            /// <summary>
            /// Nome del profilo
            /// </summary>
            public string PulseFileName;
            /// <summary>
            /// Nomedel profilo cambiato per l'applicativo injector (primary)
            /// </summary>
            public string NewPulseFileName;
            /// <summary>
            /// Nomedel profilo cambiato per l'applicativo injector (coil 2)
            /// </summary>
            public string Coil2_NewPulseFileName;
            /// <summary>
            /// aggiunto per il trasferimento al server
            /// </summary>
            public string Serial;
            /// <summary>
            /// Informazione di rilascio
            /// </summary>
            public string Release;
            /// <summary>
            /// Numero dei punti del grafico
            /// </summary>
            public byte Points;
            /// <summary>
            ///  Nome del fornitore dell'iniettore
            /// </summary>
            public string Manufacturer;
            /// <summary>
            /// Codice dell'periettore
            /// </summary>
            public string InjectorCode;
            /// <summary>
            /// Kit richiesk
            /// </summary>
            public string G3P_Kit;
            /// <summary>
            ///  Primary/secondoario non usato è stato inglobato in InjectorType
            /// </summary>
            public string ArticleCode;
            /// <summary>
            /// Tipo di iniettore
            /// </summary>
            public string InjectorType;


            /// <summary>
            /// Filled from INJECTOR_CHARS_MAP, trimmed, or from ParamData.CharsMap.
            /// </summary>
            public string CharsMap;

            /// <summary>
            /// The text key CLASS goes through Convert.ToByte, so a value outside 0 to 255, or one
            /// that is not an integer, throws and marks the whole file invalid.
            /// </summary>
            public byte NominalClass;
            /// <summary>
            /// Modello
            /// </summary>
            public string Model;
            /// <summary>
            /// estensione
            /// </summary>
            public string estensione_parametro;
            /// <summary>
            /// Codice di produzione
            /// </summary>
            public string Calibration_Id;
            /// <summary>
            /// Only ReadFile sets this, from key TEST_TIME_CODING. The XML readers leave it null.
            /// </summary>
            public string QR_SubscriptionNeeded;
            public string CODICE;
            /// <summary>
            /// Only the plain ReadFileXML overload sets this, to the fixed marker "NO_CODICE".
            /// </summary>
            public string OLD_CODICE;
            public string SerialNumber;
            /// <summary>
            /// Text key RES_TIME is parsed with Convert.ToInt16, so only -32768 to 32767 is
            /// accepted although the field is int. For example, "40000" throws OverflowException
            /// and the read is reported as failed.
            /// </summary>
            public int ResponseTime;
            /// <summary>
            /// Text key MAX_PRESS, also parsed with Convert.ToInt16 and limited to the same range.
            /// </summary>
            public int MaxRequiredPressure;
            /// <summary>
            /// Text key VTR_TEST. ReadFile may replace the file value with "WITH_PRESSURE"
            /// depending on Manufacturer, and the plain ReadFileXML forces "NO_VTR_TEST".
            /// </summary>
            public string TestForResponseTime;
            /// <summary>
            /// Value1 to Value10 are free text slots. In text files they come from keys NAME_CECK,
            /// NAME_NEXT, LC, PARAM_NAME_NEXT, NAME_OTHER_TEST, PARAM_ULTRAMAX_DATA,
            /// PARAM_ULTRAMAX_DATA_FORM and PARAM_NAME_NEXT2 to PARAM_NAME_NEXT4, in that order. In
            /// XML they come from SpareText1 to SpareText10.
            /// </summary>
            public string Value1;
            public string Value2;
            public string Value3;
            public string Value4;
            public string Value5;
            public string Value6;
            public string Value7;
            public string Value8;
            public string Value9;
            public string Value10;
            /// <summary>
            /// The five Isa fields are filled only by the ReadFileXML overloads, from IsaL, IsaV,
            /// IsaVLP, IsaVMP and IsaVNP. ReadFile leaves them null.
            /// </summary>
            public string IsaLevel;
            public string IsaVoltage;
            public string IsaVoltageLowPressure;
            public string IsaVoltageMidPressure;
            public string IsaVoltageNominalPressure;
            #endregion Injector file def structure (.par) dati generali

            #region Injector file def structure (hex) cod_iniettore
            /// <summary>
            /// Tipo di codifica dell'iniettore
            /// </summary>
            public string CodeType;  //= T1, T4
            /// <summary>
            /// Checksum
            /// </summary>
            public int CheckSum_M;    
            
            /// <summary>
            /// In text files this comes from a key whose name is fetched from StringResources. The
            /// encrypted ReadFileXML sets it from the coding type as 9, 24 or 6. The plain overload
            /// leaves it 0.
            /// </summary>
            public int NumberOfCodeChars;
            #endregion Injector file def structure (hex) cod_iniettore

            #region Injector file def structure (dat) Image 
            /// <summary>
            /// immagine
            /// </summary>
            public string ImageFileName;
            #endregion Injector file def structure (dat) Image 

            /// <summary>
            /// Constante K usata come offset di r
            /// </summary>
            public int K_Coefficient;
            public byte DelayEnd { get; set; }
            #region Injector file def structure (lineare)


            #region Injector file def structure (par) test dati
            /// <summary>
            /// One test step. ReadFile builds it from the lines that follow a TEST_NAME key, and
            /// the XML readers build one for each ParamData test item. The list keeps copies, so
            /// changing a retrieved element does not change the list.
            /// </summary>
            public struct TestData
            {
                /// <summary>
                /// In ReadFile this is the TEST_NAME value. In the XML readers it is TP alone for
                /// adjust or coding steps, else TP + "_" + NameTest. Names of the form "#nn" feed
                /// CountPoint, and "NAME_OTHER_TEST" is removed by RemoveInvalidTest.
                /// </summary>
                public string Name;
                public string Info;
                /// <summary>
                /// The XML readers store "STANDARD", "ADJUSTMENT" or "CODING". ReadFile keeps the
                /// MEAS_MET text as it is.
                /// </summary>
                public string Measurement;

                /// <summary>
                /// Text key PARAM_ADJUST_TIME. The XML readers copy TimeAdj here and into TestTime.
                /// </summary>
                public int AdjustingTime;
                public int MeasurementTime;
                /// <summary>
                /// Text key PARAM_DIVISOR. The XML readers compute 84 divided by InjectionRate.
                /// </summary>
                public float FlowDivisor;
                /// <summary>
                /// Key PARAM_NOM sets only this field, while "PARAM_NOM." with a dot also sets
                /// DirectNominalFlow. The XML readers set both from Target.
                /// </summary>
                public float NominalFlow;
                /// <summary>
                /// PARAM_RANGE and "PARAM_RANGE." pair with DirectFlowRange in the same way. The
                /// XML readers set both from Tolerance.
                /// </summary>
                public float FlowRange;
                public float DirectNominalFlow;
                public float DirectFlowRange;
                public int MotorSpeed;
                /// <summary>
                /// Text key P_NOM_TEST or XML Pressure. A step whose value is -1 is dropped by
                /// RemoveInvalidTest.
                /// </summary>
                public int SettedPressure;
                public int TestPressure;
                public int InjectionRate;
                /// <summary>
                /// InRushTime and HoldTime are filled only by ReadFile, from PARAM_T_INRUSH and
                /// PARAM_T_HOLD.
                /// </summary>
                public float InRushTime;
                public float HoldTime;
                /// <summary>
                /// Text key LEN_IMP or XML Pulse.
                /// </summary>
                public float TotalPulseTime;
                public float Coil2_TotalPulseTime;
                public float Coil2_Delay;
                public float Coil1_Delay;
                public int priorita; 
               
                public float CodingFlowRange;
                public int MaxCorrection;
                /// <summary>
                /// A coding code string such as "T0", "T4" or "NO_CODING". The text path stores
                /// CODE_FIELD trimmed, and the XML readers map a number to the string.
                /// </summary>
                public string CodeField;
                /// <summary>
                /// In text files the key name is fetched from StringResources. In XML this takes
                /// TimeAdj, the same value as AdjustingTime.
                /// </summary>
                public int TestTime;
                /// <summary>
                /// Text key LTG_NR or XML Position.
                /// </summary>
                public int Position;
                public float Resolution;
                /// <summary>
                /// Only the XML readers set this.
                /// </summary>
                public int Pulser_HV;
            }
            #endregion Injector file def structure (par) test dati
            #endregion Injector file def structure (lineare)

         
        }
        #endregion Struttura parametro

        #region Variabili
        /// <summary>
        /// Shared by all instances. Each reader first stores a default record here, then stores the
        /// finished copy, or a copy marked "FILE_NON_VALIDO" when its outer catch runs.
        /// </summary>
        public static ParamDataInj.InjectorData current_InjectorData { get; set; }
        /// <summary>
        /// Each reader replaces this with a new list. ReadFileXML2 instead takes the list instance
        /// from the deserialized object, so the list can be null if that object had none.
        /// </summary>
        public static List<ParamDataInj.InjectorData.TestData> current_InjectorTestDataList
        {
            get;
            set;
        }
       
        #endregion Variabili


        #region Method
        /// <summary>
        /// Parses a decrypted key=value text file. It returns true on success, and false when
        /// opening, decrypting or any conversion throws. Even on failure it stores the values
        /// parsed so far, computes Points and filters the test list.
        /// </summary>
        public bool ReadFile(string filename, int offset)
        {
            bool result = true;

            // Both statics are reset before parsing, because finished test records are added
            // straight to the static list during the loop.
            ParamDataInj.current_InjectorData = new ParamDataInj.InjectorData();
            ParamDataInj.current_InjectorTestDataList = new List<ParamDataInj.InjectorData.TestData>();

            ParamDataInj.InjectorData injectorDataT = new ParamDataInj.InjectorData();
            // This is the record being filled. Test keys that appear before the first TEST_NAME
            // land in it and end up in the first named test.
            ParamDataInj.InjectorData.TestData testdataT = new ParamDataInj.InjectorData.TestData();

            // The offset argument is passed unchanged to StreamCipher.
            StreamCipher securityM = new StreamCipher(offset);
            try
            {
                // If the file does not exist, the constructor throws here, and the outer catch
                // reports the file as invalid.
                FileStream fs = new FileStream(filename, FileMode.Open,FileAccess.Read);

                MemoryStream ms = new MemoryStream();

                securityM.DecryptWithKey5(fs, ms);

                string line = "";
                string currentTestName = "";
                // The reader starts at the current position of ms. Whatever DecryptWithKey5 leaves
                // there decides where parsing begins.
                StreamReader sr = new StreamReader(ms);
                while (!sr.EndOfStream)
                {
                    line = sr.ReadLine();
                    // Only the text before the first '=' and between the first and second '=' is
                    // used. "A=b=c" yields field "A" and value "b". A non-empty line without '='
                    // makes parts[1] throw and ends the read as invalid.
                    string[] parts = line.Split(new char[] { '=' });
                    string field = null;
                    string value = null;
                    // Empty lines leave field null, so the switch below skips them.
                    if (line.Length > 0)
                    {
                        field = parts[0];
                        value = parts[1].Trim();

                        // A value of exactly "-1", after trimming, becomes nine asterisks.
                        // PARAM_TEST_INFO turns that marker back into an empty string, and any
                        // numeric conversion of it throws.
                        if (value == "-1")
                        {
                            value = "*********";
                        }
                        // Only " - " with one space on each side is rewritten. For example, "A -
                        // B" becomes "A/B", but "A-B" is left as it is.
                        value = value.Replace(" - ", "/");
                    }

                    if (field != null)
                    {
                        // Keys must match exactly and are case-sensitive. The field text is not
                        // trimmed, so "RPM_NOM =" with a space before '=' matches no case and is
                        // ignored.
                        switch (field)
                        {
                            case "INJECTOR_PULSE_FILE":
                                injectorDataT.PulseFileName = value.Trim();
                                break;
                            case "PARAM_NEW_PULSE_FILE":
                                injectorDataT.NewPulseFileName = value.Trim();
                                break;
                            case "INJECTOR_SN":
                                // An empty value makes Substring throw, which ends the read as
                                // invalid. If the first character equals the looked-up string,
                                // Replace removes every occurrence of it, not only the leading
                                // one.
                                if (value.Substring(0, 1) == StringResources.LookupString(11363))
                                {
                                    value = value.Replace(StringResources.LookupString(11363), null);
                                }
                                injectorDataT.Serial = value.Trim();
                                break;
                            case "INJECTOR_MODEL":
                                injectorDataT.Model = value.Trim();
                                break;
                            case "INJECTOR_CALIBRATION_ID":
                                injectorDataT.Calibration_Id = value.Trim();
                                break;
                            case "INJECTOR_RELEASE":
                                injectorDataT.Release = value.Trim();
                                break;
                            case "RES_TIME":
                                injectorDataT.ResponseTime = Convert.ToInt16(value);
                                break;
                            case "MAX_PRESS":
                                injectorDataT.MaxRequiredPressure = Convert.ToInt16(value);
                                break;
                            case "VTR_TEST":
                                // Manufacturer must already be set, so an INJECTOR_MANUFACTURER
                                // line has to come before VTR_TEST. Otherwise ToUpper on null
                                // throws and the file is reported invalid. For the one
                                // manufacturer compared here, upper-cased, the file value is
                                // ignored.
                                if (injectorDataT.Manufacturer.ToUpper() == "ZAGORA")
                                {
                                    injectorDataT.TestForResponseTime = "WITH_PRESSURE";
                                }
                                else
                                {
                                    injectorDataT.TestForResponseTime = value.Trim();
                                }
                                break;
                            case "NAME_CECK":
                                injectorDataT.Value1 = value;
                                break;
                            case "NAME_NEXT":
                                injectorDataT.Value2 = value;
                                break;
                            case "LC":
                                injectorDataT.Value3 = value;
                                break;
                            case "PARAM_NAME_NEXT":
                                injectorDataT.Value4 = value;
                                break;
                            case "NAME_OTHER_TEST":
                                injectorDataT.Value5 = value;
                                break;
                            case "PARAM_ULTRAMAX_DATA":
                                injectorDataT.Value6 = value;
                                break;
                            case "PARAM_ULTRAMAX_DATA_FORM":
                                injectorDataT.Value7 = value;
                                break;
                            case "PARAM_NAME_NEXT2":
                                injectorDataT.Value8 = value;
                                break;
                            case "PARAM_NAME_NEXT3":
                                injectorDataT.Value9 = value;
                                break;
                            case "PARAM_NAME_NEXT4":
                                injectorDataT.Value10 = value;
                                break;
                            case "TEST_TIME_CODING":
                                injectorDataT.QR_SubscriptionNeeded = value;
                                break;
                            case "TYPE_CODE":
                                injectorDataT.CodeType = value.Trim();
                                break;
                            case "N_COD":
                                // N_COD is stored as CheckSum_M through Convert.ToInt32.
                                injectorDataT.CheckSum_M = Convert.ToInt32(value);
                                break;
                            case "INJECTOR_IMAGE_FILE":
                                injectorDataT.ImageFileName = value;
                                break;
                            case "K_COEFFICENT":
                                injectorDataT.K_Coefficient = Convert.ToInt32(value);
                                break;
                            case "INJECTOR_MANUFACTURER":
                                injectorDataT.Manufacturer = value.Trim();
                                break;
                            case "INJECTOR_CODE":
                                injectorDataT.InjectorCode = value.Trim();
                                break;
                            case "INJECTOR_REQUIRED_KIT":
                                injectorDataT.G3P_Kit = value.Trim();
                                break;
                            case "I_ART":
                                injectorDataT.InjectorType = value.Trim();
                                break;
                            case "INJECTOR_CHARS_MAP":
                                injectorDataT.CharsMap = value.Trim();
                                break;
                            case "CLASS":
                                injectorDataT.NominalClass = Convert.ToByte(value);
                                break;
                            case "TEST_NAME":
                                // Each TEST_NAME closes the current record, but only if it already
                                // has a name. Because TestData is a struct, Add stores a copy, and
                                // the new default struct clears every field so that no value
                                // carries into the next test.
                                if (testdataT.Name != null)
                                {
                                    ParamDataInj.current_InjectorTestDataList.Add(testdataT);
                                    testdataT = new ParamDataInj.InjectorData.TestData();
                                }
                                // currentTestName keeps the name of the test currently being filled.
                                currentTestName = value.Trim();
                                testdataT.Name = currentTestName;
                                break;
                            case "PARAM_TEST_INFO":
                                // Both an empty value and the "-1" marker from above give an empty
                                // Info.
                                if (value.Trim() == "" || value.Trim() == "*********")
                                {
                                    testdataT.Info = "";
                                }
                                else
                                {
                                    testdataT.Info = value.Trim();
                                }
                                break;
                            case "RPM_NOM":
                                testdataT.MotorSpeed = Convert.ToInt32(value);
                                break;
                            case "P_NOM_TEST":
                                testdataT.SettedPressure = Convert.ToInt32(value);
                                break;
                            case "MEAS_MET":
                                testdataT.Measurement = value;
                                break;
                            case "PARAM_ADJUST_TIME":
                                testdataT.AdjustingTime = Convert.ToInt32(value);
                                break;
                            case "PARAM_MEAS_TIME":
                                testdataT.MeasurementTime = Convert.ToInt32(value);
                                break;
                            case "PARAM_DIVISOR":
                                // Float test fields are parsed through
                                // FastData.ParseCurrentToNonCurrentFloat, while integer fields use
                                // Convert and throw on bad text.
                                testdataT.FlowDivisor = FastData.ParseCurrentToNonCurrentFloat(value);
                                break;
                            case "PARAM_NOM":
                                testdataT.NominalFlow = FastData.ParseCurrentToNonCurrentFloat(value);
                                break;
                            case "PARAM_RANGE":
                                testdataT.FlowRange = FastData.ParseCurrentToNonCurrentFloat(value);
                                break;
                            // When both "PARAM_NOM" and "PARAM_NOM." appear for one test,
                            // whichever line comes later sets NominalFlow.
                            case "PARAM_NOM.":
                                testdataT.DirectNominalFlow = FastData.ParseCurrentToNonCurrentFloat(value);
                                testdataT.NominalFlow = FastData.ParseCurrentToNonCurrentFloat(value);
                                break;
                            case "PARAM_RANGE.":
                                testdataT.DirectFlowRange = FastData.ParseCurrentToNonCurrentFloat(value);
                                testdataT.FlowRange = FastData.ParseCurrentToNonCurrentFloat(value);
                                break;
                            case "PARAM_QT":
                                testdataT.InjectionRate = Convert.ToInt32(value);
                                break;
                            case "PARAM_T_INRUSH":
                                testdataT.InRushTime = FastData.ParseCurrentToNonCurrentFloat(value);
                                break;
                            case "PARAM_T_HOLD":
                                testdataT.HoldTime = FastData.ParseCurrentToNonCurrentFloat(value);
                                break;
                            case "LEN_IMP":
                                testdataT.TotalPulseTime = FastData.ParseCurrentToNonCurrentFloat(value);
                                break;
                            case "CODING_FLOW_RANGE":
                                testdataT.CodingFlowRange = FastData.ParseCurrentToNonCurrentFloat(value);
                                break;
                            case "PARAM_MAX":
                                testdataT.MaxCorrection = Convert.ToInt32(value);
                                break;
                            case "CODE_FIELD":
                                testdataT.CodeField = value.Trim();
                                break;
                            case "LTG_NR":
                                testdataT.Position = Convert.ToInt32(value);
                                break;
                            case "LIN_DIV":
                                testdataT.Resolution = FastData.ParseCurrentToNonCurrentFloat(value);
                                break;
                            // These two keys are compared with strings looked up at run time,
                            // which case labels cannot hold, so they are checked here. Any other
                            // key is ignored.
                            default:
                                if (field == StringResources.LookupString(12280))
                                {
                                    injectorDataT.NumberOfCodeChars = Convert.ToInt32(value);
                                }
                                else if (field == StringResources.LookupString(12097))
                                {
                                    testdataT.TestTime = Convert.ToInt32(value);
                                }
                                break;
                        }
                    }

                }
                // The last record is added after the loop even if no TEST_NAME was ever read,
                // which adds one record with a null Name. When an exception leaves the loop, this
                // line is skipped.
                ParamDataInj.current_InjectorTestDataList.Add(testdataT);
            }
            catch (Exception)
            {
                // Records and fields parsed before the exception are kept. Only the return value
                // and InjectorType show the failure.
                result = false;
                injectorDataT.InjectorType = "FILE_NON_VALIDO";
            }
            // CountPoint runs before RemoveInvalidTest, so steps removed next can still set
            // Points. It reads the static list, which already holds every finished test.
            injectorDataT.Points = CountPoint();
            ParamDataInj.current_InjectorData = injectorDataT;
            RemoveInvalidTest();
            return result;
        }

        /// <summary>
        /// Decrypts the file, XML-deserializes a ParamData and maps it into the statics. If the
        /// file does not exist, the method returns true and leaves an empty record with
        /// InjectorType null.
        /// </summary>
        public bool ReadFileXML(string filename, int offset)
        {
            bool result = true;
            ParamDataInj.InjectorData injectorDataT;
            ParamDataInj.InjectorData.TestData testdataT;
            testdataT = new ParamDataInj.InjectorData.TestData();

            injectorDataT = new ParamDataInj.InjectorData();
            // This stores a copy of the empty struct. Changes made to injectorDataT afterwards
            // become visible only when it is stored again at the end.
            ParamDataInj.current_InjectorData = injectorDataT;
            ParamDataInj.current_InjectorTestDataList = new List<ParamDataInj.InjectorData.TestData>();

            try
            {
                if (File.Exists(filename))
                {
                        StreamCipher securityM = new StreamCipher(offset);
                        
                        FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read);

                        MemoryStream ms = new MemoryStream();
                        // A decryption failure only clears result. Deserialization is still
                        // attempted on whatever ms holds.
                        try
                        {
                            securityM.DecryptWithKey5(fs, ms);

                        }
                        catch (Exception)
                        {
                            result = false;
                        }


                        // If deserialization fails, this default object is kept and the mapping
                        // below still runs on its values, after the error has been logged.
                        ParamData paramDataM = new ParamData();

                        try
                        {
                            paramDataM = DeserializeStreamParam(ms);
                        }
                        catch (Exception ex)
                        {
                            result = false;
                            LoggingSetup.LogError("Error Message DeserializeStreamParam(ms):" + ex.Message);
                        }

                        injectorDataT.InjectorCode = paramDataM.Injname;

                        injectorDataT.PulseFileName = paramDataM.Profile;
                        injectorDataT.NewPulseFileName = paramDataM.NewProfile;

                        injectorDataT.Release = paramDataM.DataParam;
                        injectorDataT.Points = (byte)paramDataM.Points;
                        injectorDataT.Manufacturer = paramDataM.Manufacturer;
                        injectorDataT.Model = paramDataM.Model;

                        // RequiredKit 4 gives "YES". Any other value leaves G3P_Kit null.
                        if ((int)(paramDataM.RequiredKit) == 4)
                        {
                            injectorDataT.G3P_Kit = "YES";
                        }

                        // InjType 0 gives "PRIMARY" and 4 gives "AUXILIARY". Other values leave
                        // InjectorType null.
                        if ((byte)(paramDataM.InjType) == 0)
                        {
                            injectorDataT.InjectorType = "PRIMARY";
                        }
                        else if ((byte)(paramDataM.InjType) == 4)
                        {
                            injectorDataT.InjectorType = "AUXILIARY";
                        }

                        // The string codes do not follow the enum numbering. For example, TYPE_1
                        // gives "T3" with 24 characters and TYPE_5 gives "T1" with 6. NO_CODING
                        // leaves NumberOfCodeChars at 0, and a value not listed leaves both fields
                        // at their defaults.
                        switch (paramDataM.CodeType)
                        {
                            case EncodingType.NO_CODING:
                                injectorDataT.CodeType = "NO_CODING";
                                break;
                            case EncodingType.TYPE_0:
                                injectorDataT.CodeType = "T0";
                                injectorDataT.NumberOfCodeChars = 9;
                                break;
                            case EncodingType.TYPE_1:
                                injectorDataT.CodeType = "T3";
                                injectorDataT.NumberOfCodeChars = 24;
                                break;
                            case EncodingType.TYPE_2:
                                injectorDataT.CodeType = "G2";
                                injectorDataT.NumberOfCodeChars = 6;
                                break;
                            case EncodingType.TYPE_3:
                                injectorDataT.CodeType = "ENCODED";
                                injectorDataT.NumberOfCodeChars = 6;
                                break;
                            case EncodingType.TYPE_4:
                                injectorDataT.CodeType = "T4";
                                injectorDataT.NumberOfCodeChars = 9;
                                break;
                            case EncodingType.TYPE_5:
                                injectorDataT.CodeType = "T1";
                                injectorDataT.NumberOfCodeChars = 6;
                                break;
                            case EncodingType.TYPE_6:
                                injectorDataT.CodeType = "WY";
                                injectorDataT.NumberOfCodeChars = 6;
                                break;
                            case EncodingType.TYPE_7:
                                injectorDataT.CodeType = "TS";
                                injectorDataT.NumberOfCodeChars = 6;
                                break;
                        }

                        injectorDataT.ResponseTime = paramDataM.ResponseTime;
                        injectorDataT.TestForResponseTime = paramDataM.TestForResponseTime;
                        injectorDataT.MaxRequiredPressure = paramDataM.MaxRequiredPressure;

                        injectorDataT.ImageFileName = paramDataM.ImageFileName;
                        injectorDataT.K_Coefficient = paramDataM.K_Coefficient;
                        injectorDataT.CheckSum_M = paramDataM.Checksum_M;
                        injectorDataT.Calibration_Id = paramDataM.Calibration_Id.ToString();
                        injectorDataT.NominalClass = (byte)paramDataM.NominalClass;
                        injectorDataT.CharsMap = paramDataM.CharsMap;
                        injectorDataT.Value1 = paramDataM.SpareText1;
                        injectorDataT.Value2 = paramDataM.SpareText2;
                        injectorDataT.Value3 = paramDataM.SpareText3;
                        injectorDataT.Value4 = paramDataM.SpareText4;
                        injectorDataT.Value5 = paramDataM.SpareText5;
                        injectorDataT.Value6 = paramDataM.SpareText6;
                        injectorDataT.Value7 = paramDataM.SpareText7;
                        injectorDataT.Value8 = paramDataM.SpareText8;
                        injectorDataT.Value9 = paramDataM.SpareText9;
                        injectorDataT.Value10 = paramDataM.SpareText10;

                        
                        injectorDataT.IsaLevel = paramDataM.IsaL;
                        injectorDataT.IsaVoltage = paramDataM.IsaV;
                        injectorDataT.IsaVoltageLowPressure = paramDataM.IsaVLP;
                        injectorDataT.IsaVoltageMidPressure = paramDataM.IsaVMP;
                        injectorDataT.IsaVoltageNominalPressure = paramDataM.IsaVNP;

                        foreach (TestData item in paramDataM.ListTestData)
                        {
                            testdataT.Info = item.NameTest;
                            // This is a substring test, so a TP of "PRE_ADJUST" also keeps TP as
                            // the name with an empty Info. Otherwise TP "FLOW" with NameTest
                            // "IDLE" gives the name "FLOW_IDLE".
                            if (item.TP.Contains("ADJUST")|| item.TP.Contains("CODING"))
                            {
                                testdataT.Info = "";
                                testdataT.Name = item.TP;
                            }
                            else
                            {
                                testdataT.Name = item.TP + "_" + testdataT.Info;
                            }

                            testdataT.TestTime = item.TimeAdj;
                            testdataT.AdjustingTime = item.TimeAdj;
                            testdataT.MeasurementTime = item.TimeMeas;
                            
                            // Measurement 3 gives "STANDARD", 4 gives "ADJUSTMENT", and every
                            // other value gives "CODING".
                            if ((byte)(item.Measurement) == 3)
                            {
                                testdataT.Measurement = "STANDARD";
                            }
                            else if ((byte)(item.Measurement) == 4)
                            {
                                testdataT.Measurement = "ADJUSTMENT";
                            }
                            else
                            {
                                testdataT.Measurement = "CODING";
                            }

                            // Of the listed numbers, 0 gives "NO_CODING", 4 gives "T0", 11 gives
                            // "T1" and 12 gives "T3". Numbers not in the chain leave CodeField
                            // null, because each item starts with a fresh record.
                            if ((int)(item.CodeField) == 0)
                            {
                                testdataT.CodeField = "NO_CODING";
                            }
                            else
                                if ((int)(item.CodeField) == 4)
                                {
                                    testdataT.CodeField = "T0";
                                }
                                else
                                    if ((int)(item.CodeField) == 11)
                                    {
                                        testdataT.CodeField = "T1";
                                    }
                                    else
                                        if ((int)(item.CodeField) == 12)
                                        {
                                            testdataT.CodeField = "T3";
                                        }
                                        else
                                            if ((int)(item.CodeField) == 3)
                                            {
                                                testdataT.CodeField = "G1";
                                            }
                                            else
                                                if ((int)(item.CodeField) == 42)
                                                {
                                                    testdataT.CodeField = "G2";
                                                }
                                                else
                                                    if ((int)(item.CodeField) == 43)
                                                    {
                                                        testdataT.CodeField = "ENCODED";
                                                    }
                                                    else
                                                        if ((int)(item.CodeField) == 6)
                                                        {
                                                            testdataT.CodeField = "T4";
                                                        }
                                                        else
                                                            if ((int)(item.CodeField) == 46)
                                                            {
                                                                testdataT.CodeField = "WY";
                                                            }
                                                            else
                                                                if ((int)(item.CodeField) == 47)
                                                                {
                                                                    testdataT.CodeField = "TS";
                                                                }

                            testdataT.MotorSpeed = item.RPM;
                            testdataT.SettedPressure = item.Pressure;
                            testdataT.InjectionRate = item.InjectionRate;
                            // Float division. For example, InjectionRate 42 gives 2.0, and
                            // InjectionRate 0 gives infinity instead of throwing.
                            testdataT.FlowDivisor = 84f / item.InjectionRate;
                            testdataT.TotalPulseTime = item.Pulse;
                            testdataT.CodingFlowRange = item.CodingFlowRange;
                            testdataT.Resolution = item.Resolution;
                            testdataT.MaxCorrection = item.MaxCorrection;
                            testdataT.Position = item.Position;
                            testdataT.Pulser_HV = item.Pulser_HV;
                            testdataT.NominalFlow = item.Target;
                            testdataT.DirectNominalFlow = item.Target;
                            testdataT.FlowRange = item.Tolerance;
                            testdataT.DirectFlowRange = item.Tolerance;
                           
                            // Add stores a copy. The fresh struct on the next line clears every
                            // field, so values such as CodeField do not carry over to the next
                            // item.
                            ParamDataInj.current_InjectorTestDataList.Add(testdataT);
                            testdataT = new ParamDataInj.InjectorData.TestData();
                        }
                }
            }
            catch (Exception)
            {
                result = false;
                injectorDataT.InjectorType = "FILE_NON_VALIDO";
            }

       
            ParamDataInj.current_InjectorData = injectorDataT;
           
            return result;
        }

        /// <summary>
        /// Reads an unencrypted XML ParamData file through Serializer.DeserializeFileObject, with
        /// no StreamCipher. Several header fields are then set to fixed values instead of file
        /// values.
        /// </summary>
        public bool ReadFileXML(string filename)
        {
            bool result = true;
            ParamDataInj.InjectorData injectorDataT;
            ParamDataInj.InjectorData.TestData testdataT;
            testdataT = new ParamDataInj.InjectorData.TestData();

            injectorDataT = new ParamDataInj.InjectorData();
            ParamDataInj.current_InjectorData = injectorDataT;
            ParamDataInj.current_InjectorTestDataList = new List<ParamDataInj.InjectorData.TestData>();

            try
            {
                if (File.Exists(filename))
                {

                    ParamData paramDataM = new ParamData();


                    // A deserialization failure here goes to the outer catch, so no mapping runs
                    // and InjectorType becomes "FILE_NON_VALIDO".
                    paramDataM = Serializer.DeserializeFileObject<ParamData>(filename);

                    injectorDataT.InjectorCode = paramDataM.Injname;

                    injectorDataT.PulseFileName = paramDataM.Profile;
                    injectorDataT.NewPulseFileName = paramDataM.Profile;

                    injectorDataT.Release = paramDataM.DataParam;
                    injectorDataT.Points = (byte)paramDataM.Points;
                    // The value read here is replaced on the next line, so Manufacturer ends as
                    // the fixed literal whenever this code runs.
                    injectorDataT.Manufacturer = paramDataM.Manufacturer;
                    injectorDataT.Manufacturer = "BOSCH"; //lo scrive per default nei par
                    injectorDataT.Model = paramDataM.Model;

                    if ((int)(paramDataM.RequiredKit) == 4)
                    {
                        injectorDataT.G3P_Kit = "YES";
                    }

                    if ((byte)(paramDataM.InjType) == 0)
                    {
                        injectorDataT.InjectorType = "PRIMARY";
                    }
                    else if ((byte)(paramDataM.InjType) == 4)
                    {
                        injectorDataT.InjectorType = "AUXILIARY";
                    }

                    // CodeType ends as "T4". NumberOfCodeChars is not set and stays 0.
                    injectorDataT.CodeType = "G2";
                    injectorDataT.CodeType ="T4";

                    injectorDataT.ResponseTime = paramDataM.ResponseTime;
                    // ResponseTime ends as 160, and TestForResponseTime ends as "NO_VTR_TEST" on
                    // the next lines, whatever the file holds.
                    injectorDataT.ResponseTime = 160;
                    injectorDataT.TestForResponseTime = paramDataM.TestForResponseTime;
                    injectorDataT.TestForResponseTime = "NO_VTR_TEST";

                    injectorDataT.MaxRequiredPressure = paramDataM.MaxRequiredPressure;

                    injectorDataT.OLD_CODICE = "NO_CODICE";


                    injectorDataT.ImageFileName = paramDataM.ImageFileName;
                    injectorDataT.K_Coefficient = paramDataM.K_Coefficient;
                    injectorDataT.CheckSum_M = paramDataM.Checksum_M;
                    injectorDataT.Calibration_Id = paramDataM.Calibration_Id.ToString();
                    injectorDataT.NominalClass = (byte)paramDataM.NominalClass;
                    injectorDataT.CharsMap = paramDataM.CharsMap;
                    injectorDataT.Value1 = paramDataM.SpareText1;
                    injectorDataT.Value2 = paramDataM.SpareText2;
                    injectorDataT.Value3 = paramDataM.SpareText3;
                    injectorDataT.Value4 = paramDataM.SpareText4;
                    injectorDataT.Value5 = paramDataM.SpareText5;
                    injectorDataT.Value6 = paramDataM.SpareText6;
                    injectorDataT.Value7 = paramDataM.SpareText7;
                    injectorDataT.Value8 = paramDataM.SpareText8;
                    injectorDataT.Value9 = paramDataM.SpareText9;
                    injectorDataT.Value10 = paramDataM.SpareText10;


                    injectorDataT.IsaLevel = paramDataM.IsaL;
                    injectorDataT.IsaVoltage = paramDataM.IsaV;
                    injectorDataT.IsaVoltageLowPressure = paramDataM.IsaVLP;
                    injectorDataT.IsaVoltageMidPressure = paramDataM.IsaVMP;
                    injectorDataT.IsaVoltageNominalPressure = paramDataM.IsaVNP;

                    foreach (TestData item in paramDataM.ListTestData)
                    {
                        testdataT.Info = item.NameTest;
                        if (item.TP.Contains("ADJUST") || item.TP.Contains("CODING"))
                        {
                            testdataT.Info = "";
                            testdataT.Name = item.TP;
                        }
                        else
                        {
                            testdataT.Name = item.TP + "_" + testdataT.Info;
                        }

                        testdataT.TestTime = item.TimeAdj;
                        testdataT.AdjustingTime = item.TimeAdj;
                        testdataT.MeasurementTime = item.TimeMeas;

                        if ((byte)(item.Measurement) == 3)
                        {
                            testdataT.Measurement = "STANDARD";
                        }
                        else if ((byte)(item.Measurement) == 4)
                        {
                            testdataT.Measurement = "ADJUSTMENT";
                        }
                        else
                        {
                            testdataT.Measurement = "CODING";
                        }

                        // This runs after the enum mapping. Any TP containing "CODING" ends as
                        // "ADJUSTMENT", so "CODING" is left only for other steps whose Measurement
                        // is neither 3 nor 4.
                        if (item.TP.Contains("CODING"))
                        {
                            testdataT.Measurement = "ADJUSTMENT";
                        }

                        if ((int)(item.CodeField) == 0)
                        {
                            testdataT.CodeField = "NO_CODING";
                        }
                        else
                            if ((int)(item.CodeField) == 4)
                            {
                                testdataT.CodeField = "T0";
                            }
                            else
                                if ((int)(item.CodeField) == 11)
                                {
                                    testdataT.CodeField = "T1";
                                }
                                else
                                    if ((int)(item.CodeField) == 12)
                                    {
                                        testdataT.CodeField = "T3";
                                    }
                                    else
                                        if ((int)(item.CodeField) == 3)
                                        {
                                            testdataT.CodeField = "G1";
                                        }
                                        else
                                            if ((int)(item.CodeField) == 42)
                                            {
                                                testdataT.CodeField = "G2";
                                            }
                                            else
                                                if ((int)(item.CodeField) == 43)
                                                {
                                                    testdataT.CodeField = "ENCODED";
                                                }
                                                else
                                                    if ((int)(item.CodeField) == 6)
                                                    {
                                                        testdataT.CodeField = "T4";
                                                    }
                                                    else
                                                        if ((int)(item.CodeField) == 46)
                                                        {
                                                            testdataT.CodeField = "WY";
                                                        }
                                                        else
                                                            if ((int)(item.CodeField) == 47)
                                                            {
                                                                testdataT.CodeField = "TS";
                                                            }

                        testdataT.MotorSpeed = item.RPM;
                        testdataT.SettedPressure = item.Pressure;
                        testdataT.InjectionRate = item.InjectionRate;
                        // This computes the same 84 divided by InjectionRate as the encrypted
                        // overload, with the same infinity on 0.
                        testdataT.FlowDivisor = 84f / item.InjectionRate;
                        testdataT.TotalPulseTime = item.Pulse;
                        testdataT.CodingFlowRange = item.CodingFlowRange;
                        testdataT.Resolution = item.Resolution;
                        testdataT.MaxCorrection = item.MaxCorrection;
                        testdataT.Position = item.Position;
                        testdataT.Pulser_HV = item.Pulser_HV;
                        testdataT.NominalFlow = item.Target;
                        testdataT.DirectNominalFlow = item.Target;
                        testdataT.FlowRange = item.Tolerance;
                        testdataT.DirectFlowRange = item.Tolerance;

                        ParamDataInj.current_InjectorTestDataList.Add(testdataT);
                        testdataT = new ParamDataInj.InjectorData.TestData();
                    }
                }
            }
            catch (Exception)
            {
                result = false;
                injectorDataT.InjectorType = "FILE_NON_VALIDO";
            }


            ParamDataInj.current_InjectorData = injectorDataT;

            return result;
        }

        /// <summary>
        /// Scans the static test list for names of exactly three characters starting with '#'. It
        /// trims every '#' and converts the rest to a byte: "#12" gives 12, and "#1#" gives 1. The
        /// last matching name wins, not the largest. Names that do not convert, such as "#ab", are
        /// skipped silently, and 0 is returned when nothing matches.
        /// </summary>
        private byte CountPoint()
        {
            byte num = 0;
            foreach (ParamDataInj.InjectorData.TestData item in ParamDataInj.current_InjectorTestDataList)
            {
                if (!string.IsNullOrEmpty(item.Name) && (item.Name[0] == '#') && (item.Name.Length == 3))
                {
                    try
                    {
                        num = Convert.ToByte(item.Name.Trim('#'));
                    }
                    catch
                    {
                    }
                }
            }
            return num;
        }

        /// <summary>
        /// Two passes over the static list. The first drops steps named "NAME_OTHER_TEST", and the
        /// second drops steps whose SettedPressure is -1.
        /// </summary>
        private void RemoveInvalidTest()
        {
            for (int i = 0; i < ParamDataInj.current_InjectorTestDataList.Count; i += 1)
            {
                ParamDataInj.InjectorData.TestData value = ParamDataInj.current_InjectorTestDataList[i];
                if (value.Name == "NAME_OTHER_TEST")
                {
                    // Remove uses field-wise struct equality and deletes the first equal element.
                    // Earlier equal elements were already removed, so that element is the one at
                    // i. Stepping i back rechecks the element that shifted into its slot. For
                    // example, [A, X, X, B] becomes [A, B].
                    ParamDataInj.current_InjectorTestDataList.Remove(value);
                    i -= 1;
                }
            }
            for (int i = 0; i < ParamDataInj.current_InjectorTestDataList.Count; i += 1)
            {
                ParamDataInj.InjectorData.TestData value = ParamDataInj.current_InjectorTestDataList[i];
                if (value.SettedPressure == -1)
                {
                    ParamDataInj.current_InjectorTestDataList.Remove(value);
                    i -= 1;
                }
            }
        }
        /// <summary>
        /// XmlSerializer reads from the stream's current position and throws
        /// InvalidOperationException on malformed XML. Callers catch that and report the read as
        /// failed.
        /// </summary>
        public ParamData DeserializeStreamParam(MemoryStream stream)
        {
            XmlSerializer x = new XmlSerializer(typeof(ParamData));
            return (ParamData)x.Deserialize(stream);
        }
        public ParamInj DeserializeStreamParam2(MemoryStream stream)
        {
            XmlSerializer x = new XmlSerializer(typeof(ParamInj));
           
            return (ParamInj)x.Deserialize(stream);
            
        }

        /// <summary>
        /// Decrypts the file and deserializes a ParamInj whose record and test list are stored as
        /// they are, with no field translation. A failure only returns false. It neither marks
        /// InjectorType nor runs CountPoint or RemoveInvalidTest, and if the file does not exist
        /// the method returns true with empty data.
        /// </summary>
        public bool ReadFileXML2(string filename, int offset)
        {
            bool result = true;
            ParamDataInj.InjectorData injectorDataT;
           
            injectorDataT = new ParamDataInj.InjectorData();
            ParamDataInj.current_InjectorData = injectorDataT;
            ParamDataInj.current_InjectorTestDataList = new List<ParamDataInj.InjectorData.TestData>();

            try
            {
                if (File.Exists(filename))
                {
                    StreamCipher securityM = new StreamCipher(offset);

                    FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read);

                    MemoryStream ms = new MemoryStream();
                    try
                    {
                        securityM.DecryptWithKey5(fs, ms);

                    }
                    catch (Exception)
                    {
                        // As in ReadFileXML, a decryption failure does not stop the
                        // deserialization attempt.
                        result = false;
                    }


                    ParamInj paramDataM = new ParamInj();

                    try
                    {
                        paramDataM = DeserializeStreamParam2(ms);
                        // The statics are replaced only after deserialization succeeds. If it
                        // throws, they keep the empty values stored at the start of the method.
                        ParamDataInj.current_InjectorData = paramDataM.injectorData;
                        ParamDataInj.current_InjectorTestDataList = paramDataM.InjectorTestDataList;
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

        #endregion Method
        #endregion Iniettore Xml

    }
   #endregion rev. 007

}
