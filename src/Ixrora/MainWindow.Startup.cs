/*
 * Runs the main window's startup: a single-instance guard, XAML and service setup, decoding of an
 * encrypted key/value config file, version checks, and mapping of the calibrated machine name onto
 * InverterController.featureFlags. CheckLicense is the central path: it fills the licence, ticket,
 * option and credit fields and the dec_credit flags, and shuts the application down unless the
 * outcome string equals the success value. Only after that success does it call
 * UpdateCodingStatus, which turns the licence dates and those fields into the enable flags in
 * curr_status_coding. CheckRequiredVersions parses configValue, which ReadConfigFile sets, so the
 * config file must be read first. The two rolling sample buffers feed the chart that
 * UpdateChartCurve draws.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows;
using Newtonsoft.Json;
using Telerik.Windows.Controls;

namespace Ixrora
{
    /// <summary>
    /// Logica di interazione per MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Static, so every MainWindow instance shares it; like the five similar properties below,
        /// it passes straight through to its backing field with no checks.
        /// </summary>
        private static string OrCodeInj1
        {
            get => orCodeInj1;
            set => orCodeInj1 = value;
        }

        private static string OrCodeInj2
        {
            get => orCodeInj2;
            set => orCodeInj2 = value;
        }

        private static string OrCodeInj3
        {
            get => orCodeInj3;
            set => orCodeInj3 = value;
        }

        private static string OrCodeInj4
        {
            get => orCodeInj4;
            set => orCodeInj4 = value;
        }

        private static string OrCodeInj5
        {
            get => orCodeInj5;
            set => orCodeInj5 = value;
        }

        private static string OrCodeInj6
        {
            get => orCodeInj6;
            set => orCodeInj6 = value;
        }

        /// <summary>
        /// The order here matters: the fields that must never be null are set first, then the
        /// single-instance guard may end construction early, and only then are the XAML, services
        /// and lists loaded.
        /// </summary>
        public MainWindow()
        {
            // Both selection fields start from the same looked-up default string.
            selectedInjectorFile = StringResources.LookupString(25663);
            selectedPumpFile = StringResources.LookupString(25663);

            // The sample lists and the generator are created before the instance check, so they
            // exist even in a window that returns early below.
            pressureSamples = new List<float>();
            currentSamples = new List<float>();
            random = new Random();

            // Collects every running process whose name matches the entry assembly's file name
            // without extension. This process is always one of them, so a length above 1 means
            // another copy is already running.
            Process[] byName = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(Assembly.GetEntryAssembly().Location));
            if (byName.Length > 1)
            {
                // Shutdown is requested and exitRequested is set, then the constructor returns
                // before InitializeComponent. This instance therefore has no XAML controls, and
                // later code can use exitRequested to detect that case.
                Application.Current.Shutdown();
                exitRequested = true;
                return;
            }
            InitializeComponent();

            // Must come after InitializeComponent, because that is where XAML fills the window's
            // Resources. A missing key gives null, and a resource of another type throws
            // InvalidCastException.
            acqData = (GraphAcqData)Resources[StringResources.LookupString(25650)];

            InitializeServices();
            LoadBrandLists();
            LoadProfileList();

            saveReport = new SaveReport(SaveReportType);
            reportCopyEnabled = AppConfig.ReadOptionFlag();
            exportCopyPath = AppConfig.ReadNamedString();
        }

        void RoundBaseDirectoryValue()
        {
            Math.Round(Serializer.ReadFloatFromFile(AppDomain.CurrentDomain.BaseDirectory + StringResources.LookupString(25646), ResourceAccess.GetFloat(378)));
        }

        void LoadTriggerData()
        {
            var trg = new TargetCorrector();

            // The lookup result is passed to File.ReadAllText as a path. Read errors, decryption
            // errors and JSON errors are all caught and ignored inside the try.
            string jsonRoutineRev = StringResources.LookupString(25631);
            try
            {
                var rev = JsonConvert.DeserializeObject<trgdata>(CryptoHelper.DecryptText(File.ReadAllText(jsonRoutineRev)));
            }
            catch
            {
            }
        }

        void ProcessStartupConfig()
        {
            Math.Min(ResourceAccess.GetFloat(366), ResourceAccess.GetFloat(379));
        }

        void ApplySequence()
        {
            // The list keeps a fixed element order, including the literal -1 and the repeated
            // entry. EncodeList turns it into one result, and only its Text is handed to
            // VerifyPayloadAlt.
            CodeEncoder.VerifyPayloadAlt(CodeEncoder.EncodeList(new List<int>()
            {
                ResourceAccess.GetInt(94),
                ResourceAccess.GetInt(215),
                ResourceAccess.GetInt(34),
                ResourceAccess.GetInt(216),
                ResourceAccess.GetInt(139),
                ResourceAccess.GetInt(217),
                ResourceAccess.GetInt(218),
                -1,
                ResourceAccess.GetInt(219),
                ResourceAccess.GetInt(3),
                ResourceAccess.GetInt(59),
                ResourceAccess.GetInt(220),
                ResourceAccess.GetInt(70),
                ResourceAccess.GetInt(24),
                ResourceAccess.GetInt(221),
                ResourceAccess.GetInt(97),
                ResourceAccess.GetInt(97),
                ResourceAccess.GetInt(222)
            }).Text);
        }

        void BuildSequenceTable()
        {
            // Fills a table with 1..n, where n is GetInt(48). For n = 4 the table is {1, 2, 3, 4}.
            var sequence = new int[ResourceAccess.GetInt(48)];
            for (var index = 0; index < ResourceAccess.GetInt(48); index += 1) sequence[index] = index + 1;
            CodeEncoder.BuildResult(StringResources.LookupString(25832), ResourceAccess.GetInt(46),
                StringResources.LookupString(25834), sequence);

            // The channel table is sized by GetInt(44), and each listed value is stored at its own
            // index, so every other slot stays 0. Every listed value must be below that size, or
            // the assignment throws IndexOutOfRangeException.
            var channels = new int[ResourceAccess.GetInt(44)];
            foreach (var channel in new[]
            {
                0,
                1,
                ResourceAccess.GetInt(3),
                ResourceAccess.GetInt(11),
                ResourceAccess.GetInt(12),
                ResourceAccess.GetInt(10),
                ResourceAccess.GetInt(24),
                ResourceAccess.GetInt(42),
                ResourceAccess.GetInt(6),
                ResourceAccess.GetInt(43),
                ResourceAccess.GetInt(46),
                ResourceAccess.GetInt(47)
            })
            {
                channels[channel] = channel;
            }

            var result = CodeEncoder.BuildResult(StringResources.LookupString(25837), ResourceAccess.GetInt(44),
                StringResources.LookupString(25839), channels);
            // The same first and third lookup strings are paired with three different middle
            // texts. The first text is the channel result just built; the other two are fixed
            // lookup strings.
            CodeEncoder.VerifyCheckedString(StringResources.LookupString(25826), result.Text,
                StringResources.LookupString(25839));
            CodeEncoder.VerifyCheckedString(StringResources.LookupString(25826), StringResources.LookupString(25828),
                StringResources.LookupString(25839));
            CodeEncoder.VerifyCheckedString(StringResources.LookupString(25826), StringResources.LookupString(25807),
                StringResources.LookupString(25839));

            result = CodeEncoder.EncodeList(new List<int>()
            {
                ResourceAccess.GetInt(61),
                ResourceAccess.GetInt(224),
                ResourceAccess.GetInt(224),
                ResourceAccess.GetInt(93),
                ResourceAccess.GetInt(225),
                ResourceAccess.GetInt(63),
                ResourceAccess.GetInt(226),
                ResourceAccess.GetInt(24),
                ResourceAccess.GetInt(29),
                ResourceAccess.GetInt(221),
                ResourceAccess.GetInt(47),
                ResourceAccess.GetInt(33),
                ResourceAccess.GetInt(6),
                ResourceAccess.GetInt(227),
                ResourceAccess.GetInt(228),
                ResourceAccess.GetInt(229),
                ResourceAccess.GetInt(230),
                0
            });
            CodeEncoder.VerifyPayloadAlt(result.Text);
        }

        /// <summary>
        /// Appends one random value to each of two bounded FIFO buffers that back the chart.
        /// Random.Next treats its upper bound as exclusive, so the first value lies in
        /// 1..GetInt(179)-1.
        /// </summary>
        void GenerateRandomSamples()
        {
            float speed = random.Next(1, ResourceAccess.GetInt(179));
            // The oldest sample is dropped once the count reaches the cap GetInt(33), so the count
            // never rises above the cap. With a cap of N and N samples present, the count goes
            // N-1, then back to N after the Add.
            if (pressureSamples.Count >= ResourceAccess.GetInt(33)) pressureSamples.RemoveAt(0);
            pressureSamples.Add(speed);

            // Random.Next(min, max) throws ArgumentOutOfRangeException if min exceeds max, so
            // GetInt(11) must not be greater than GetInt(33).
            float current = random.Next(ResourceAccess.GetInt(11), ResourceAccess.GetInt(33));
            if (currentSamples.Count >= ResourceAccess.GetInt(33)) currentSamples.RemoveAt(0);
            currentSamples.Add(current);
        }

        void UpdateChartCurve()
        {
            var vm = new MyViewModel();
            // GetValueOrDefault turns an indeterminate (null) check state into false. Unchecked or
            // null plots currentSamples; checked plots pressureSamples.
            var val = radio_curr.IsChecked.GetValueOrDefault();
            if (!val)
            {
                chart_vect_curr.Model = vm.CurveVector(currentSamples, StringResources.LookupString(25766));
            }
            else
            {
                chart_vect_curr.Model = vm.CurveVector(pressureSamples, StringResources.LookupString(25770));
            }

            // The debug log always joins pressureSamples, whichever buffer the chart is showing.
            var rep_curr_str = string.Join(StringResources.LookupString(25748), pressureSamples);
            LoggingSetup.LogDebug(StringResources.LookupString(25750) + rep_curr_str);
        }

        /// <summary>
        /// Applies the language dictionary, then evaluates the licence. The local result holds the
        /// success string only when activation passed. Any other outcome logs the result, stops
        /// services and shuts the application down without calling UpdateCodingStatus.
        /// </summary>
        void CheckLicense()
        {
            ApplyLanguageDictionary();
            string result = "";
            lic_expired = false;
            var checker = new LicenseChecker();
            int days = checker.GetDaysRemaining();

            // A value of -1 sends control to the StatusMessage branches below. Any other value,
            // including 0, goes on to the activation check.
            if (days != -1)
            {
                if (checker.CheckActivation(true, LicenseChecker.LicenseCode))
                {
                    // Zero is tested first, so it never reaches the less-than branch. An expired
                    // licence still loads its data, but lic_expired blocks the credit-device path
                    // further down.
                    if (days == 0)
                    {
                        RadWindow.Alert((string)Application.Current.Resources[StringResources.LookupString(25979)]);
                        lic_expired = true;
                        injectorList = checker.LoadInjectorList();
                    }
                    else if (days < ResourceAccess.GetInt(33))
                    {
                        // Warns with the exact day count whenever 0 < days < GetInt(33). For
                        // example, 5 days remaining shows the message followed by "5".
                        RadWindow.Alert((string)Application.Current.Resources[StringResources.LookupString(25975)] +
                                        days.ToString());
                    }
                    else if (days == ResourceAccess.GetInt(172))
                    {
                        RadWindow.Alert((string)Application.Current.Resources[StringResources.LookupString(25975)] +
                                        StringResources.LookupString(25955));
                    }

                    cur_license = checker.LoadLicense();
                    DataScadenzaTicket = cur_license.ExiredDateISACoder;
                    DataTicket = cur_license.ExiredDateIQACoder;
                    result = StringResources.LookupString(25957);
                    ticket_expired = false;
                    // Ticket expiry is checked only when the year exceeds GetInt(231). Other dates
                    // leave ticket_expired false without any alert.
                    if (DataScadenzaTicket.Year > ResourceAccess.GetInt(231))
                    {
                        // DateTime.Today has no time part, and TimeSpan.Days truncates toward
                        // zero. An expiry later today gives 0 and still warns, while an expiry
                        // yesterday gives -1 and marks the ticket expired.
                        int ticketDays = (DataScadenzaTicket - DateTime.Today).Days;
                        if (ticketDays >= 0 && ticketDays <= ResourceAccess.GetInt(33))
                        {
                            RadWindow.Alert((string)Application.Current.Resources[StringResources.LookupString(25948)] +
                                            ticketDays.ToString());
                        }
                        else if (ticketDays < 0)
                        {
                            ticket_expired = true;
                            RadWindow.Alert((string)Application.Current.Resources[StringResources.LookupString(25931)]);
                        }
                    }

                    xml_enabled = false;
                    // connectionLost is set to true exactly when an option record was loaded.
                    // UpdateCodingStatus relies on this, reading cur_lic_option.DataExpC4I only
                    // when the flag is true.
                    cur_lic_option = checker.LoadOption();
                    if (cur_lic_option != null)
                    {
                        connectionLost = true;
                        // The option only counts when its ID_options matches the licence id. Only
                        // then are the C4 date and the XML switch taken from it; otherwise
                        // xml_enabled stays false.
                        if (cur_lic_option.ID_options == cur_license.id)
                        {
                            DataScadenzaC4 = cur_lic_option.DataExpC4I;
                            if (cur_lic_option.id_opt9 == StringResources.LookupString(25914))
                            {
                                xml_enabled = true;
                            }
                        }
                    }
                    else
                    {
                        connectionLost = false;
                    }

                    // A serial containing the marker string makes this a credit device, but only
                    // if the licence is not expired. Later, credit_device forces every coder flag
                    // in UpdateCodingStatus to true.
                    if (cur_license.RFUcoderSN.Contains(StringResources.LookupString(25909)) && !lic_expired)
                    {
                        credit_device = true;
                        // A serial that equals the marker exactly enables all six decoder
                        // families. Any longer serial enables each family only when its own
                        // substring appears in it.
                        if (cur_license.RFUcoderSN == StringResources.LookupString(25909))
                        {
                            dec_credit.dec_120 = true;
                            dec_credit.dec_piezo = true;
                            dec_credit.dec_c3 = true;
                            dec_credit.dec_c4 = true;
                            dec_credit.dec_siem = true;
                            dec_credit.dec_denso = true;
                        }
                        else
                        {
                            dec_credit.dec_120 = false;
                            dec_credit.dec_piezo = false;
                            dec_credit.dec_c3 = false;
                            dec_credit.dec_c4 = false;
                            dec_credit.dec_siem = false;
                            dec_credit.dec_denso = false;
                            if (cur_license.RFUcoderSN.Contains(StringResources.LookupString(25891)))
                                dec_credit.dec_120 = true;
                            if (cur_license.RFUcoderSN.Contains(StringResources.LookupString(25894)))
                                dec_credit.dec_piezo = true;
                            if (cur_license.RFUcoderSN.Contains(StringResources.LookupString(25881)))
                                dec_credit.dec_c3 = true;
                            if (cur_license.RFUcoderSN.Contains(StringResources.LookupString(25884)))
                                dec_credit.dec_c4 = true;
                            if (cur_license.RFUcoderSN.Contains(StringResources.LookupString(25887)))
                                dec_credit.dec_siem = true;
                            if (cur_license.RFUcoderSN.Contains(StringResources.LookupString(25874)))
                                dec_credit.dec_denso = true;
                        }

                        cred_recharge = checker.LoadCreditItem();
                        if (cred_recharge != null)
                        {
                            // The age is the file's last write time minus the credit record's
                            // date. TimeSpan.Days truncates toward zero, so any gap under one full
                            // day in either direction counts as 0.
                            DateTime lastWrite = File.GetLastWriteTime(AppDomain.CurrentDomain.BaseDirectory +
                                                                       StringResources.LookupString(25877));
                            TimeSpan age = lastWrite - cred_recharge.Date_item;
                            // With a same-day record and credits at or below GetInt(39), a
                            // recharge is requested unless the file's write time is at least a
                            // full day ahead of the current time. In that case an error is logged
                            // instead.
                            if (age.Days == 0 && cred_recharge.credits <= ResourceAccess.GetInt(39))
                            {
                                age = DateTime.Now - lastWrite;
                                // req_recharge is only ever set to true in this method, so a value
                                // set earlier survives every path that does not request a
                                // recharge.
                                if (age.Days >= 0)
                                    req_recharge = true;
                                else
                                    LoggingSetup.LogError(StringResources.LookupString(25856));
                            }
                            else if (cred_recharge.credits == ResourceAccess.GetInt(232))
                            {
                                if (age.Days == 0)
                                    req_recharge = true;
                                else
                                    LoggingSetup.LogError(StringResources.LookupString(26096));
                            }
                            else
                            {
                                LoggingSetup.LogError(StringResources.LookupString(26080));
                            }
                        }
                    }
                }
                else
                {
                    RadWindow.Alert((string)Application.Current.Resources[StringResources.LookupString(26064)]);
                    result = StringResources.LookupString(26064);
                }
            }
            else if (checker.StatusMessage == StringResources.LookupString(26062))
            {
                RadWindow.Alert((string)Application.Current.Resources[StringResources.LookupString(26042)]);
                result = StringResources.LookupString(26042);
            }
            else if (checker.StatusMessage == StringResources.LookupString(26038))
            {
                RadWindow.Alert((string)Application.Current.Resources[StringResources.LookupString(26020)]);
                result = StringResources.LookupString(26020);
            }
            else
            {
                RadWindow.Alert((string)Application.Current.Resources[StringResources.LookupString(26002)] +
                                checker.StatusMessage);
                result = StringResources.LookupString(26002);
                LoggingSetup.LogInfo(StringResources.LookupString(25984));
            }

            // All non-success outcomes end here. ShutdownServices runs before the application
            // shutdown is requested, and the return skips UpdateCodingStatus.
            if (result != StringResources.LookupString(25957))
            {
                LoggingSetup.LogInfo(StringResources.LookupString(25202) + result);
                ShutdownServices();
                Application.Current.Shutdown();
                return;
            }

            UpdateCodingStatus();
        }

        /// <summary>
        /// Reads an encrypted key/value file in two attempts. Any exception in the first
        /// decode-and-parse pass, including one from a malformed line or a bad number, falls
        /// through to a second pass with a different decryption. Values assigned before the failure
        /// are kept. The second pass does not read the info_cr key and parses the number in a
        /// different base. A failure there is logged and not rethrown.
        /// </summary>
        void ReadConfigFile(string path)
        {
            try
            {
                var fileStream = new FileStream(path, FileMode.Open, FileAccess.Read);
                var memoryStream = new MemoryStream();
                var cipher = new StreamCipher(ResourceAccess.GetInt(26), (byte)0);
                using (fileStream)
                    cipher.DecodeToStream(fileStream, memoryStream);
                var streamReader = new StreamReader(memoryStream);
                var separator = (char)ResourceAccess.GetInt(110);
                string textLine;
                while ((textLine = streamReader.ReadLine()) != null)
                {
                    // An empty line leaves key and value null, so it matches no key. A non-empty
                    // line without the separator has no parts[1], which throws
                    // IndexOutOfRangeException and triggers the fallback.
                    var parts = textLine.Split(separator);
                    string key = null;
                    string value = null;
                    if (textLine.Length > 0)
                    {
                        key = parts[0].Trim();
                        // Only the key is trimmed. The value keeps any surrounding spaces, and
                        // Convert.ToInt32 and Convert.ToByte will reject them.
                        value = parts[1];
                    }

                    if (key == StringResources.LookupString(25186))
                        configValue = value;
                    else if (key == StringResources.LookupString(25174))
                        configNumber = Convert.ToInt32(value, ResourceAccess.GetInt(46));
                    else if (key == StringResources.LookupString(25148))
                        info_cr = Convert.ToByte(value);
                }

                streamReader.Close();
                new StreamCipher(configNumber, info_cr);
            }
            catch
            {
                try
                {
                    // The file is opened again from the start, so this attempt does not depend on
                    // where the first one stopped.
                    var fileStream = new FileStream(path, FileMode.Open, FileAccess.Read);
                    var memoryStream = new MemoryStream();
                    using (fileStream)
                        new StreamCipher(0).DecryptWithKey1(fileStream, memoryStream);
                    var streamReader = new StreamReader(memoryStream);
                    var separator = (char)ResourceAccess.GetInt(110);
                    string textLine;
                    while ((textLine = streamReader.ReadLine()) != null)
                    {
                        var parts = textLine.Split(separator);
                        string key = null;
                        string value = null;
                        if (textLine.Length > 0)
                        {
                            key = parts[0].Trim();
                            value = parts[1];
                        }

                        if (key == StringResources.LookupString(25186))
                            configValue = value;
                        else if (key == StringResources.LookupString(25174))
                            configNumber = Convert.ToInt32(value, ResourceAccess.GetInt(29));
                    }

                    streamReader.Close();
                }
                catch (Exception ex)
                {
                    LoggingSetup.LogError(StringResources.LookupString(25139) + ex);
                }
            }
        }

        /// <summary>
        /// Compares the running software version and the hardware version from configValue against
        /// the required pair. It needs ReadConfigFile to have set configValue, because a null value
        /// throws inside the try and is only logged.
        /// </summary>
        void CheckRequiredVersions()
        {
            string[] versions = Serializer.AppInfo.ReadRequiredVersions();
            // A first entry that equals either sentinel string, or is empty, turns the whole check
            // off, and the second entry is not read.
            if (versions[0] == StringResources.LookupString(25127) ||
                versions[0] == StringResources.LookupString(25119) ||
                versions[0] == "")
                return;

            try
            {
                // Each version has every occurrence of its lookup string removed and is then
                // parsed as one integer. Any other non-digit text throws FormatException, and a
                // versions array with fewer than two entries throws IndexOutOfRangeException; both
                // are caught and logged.
                int softwareVersion = int.Parse(Serializer.AppInfo.FileVersion.ToString().Replace(StringResources.LookupString(25107), ""));
                int hardwareVersion = int.Parse(configValue.Replace(StringResources.LookupString(25109), ""));
                int requiredSoftware = int.Parse(versions[0].Replace(StringResources.LookupString(25107), ""));
                int requiredHardware = int.Parse(versions[1].Replace(StringResources.LookupString(25109), ""));
                // The two comparisons are independent, so both warnings can appear in turn. A
                // newer version than the required one shows nothing.
                if (requiredSoftware > softwareVersion)
                {
                    MessageBox.Show((string)Application.Current.Resources[StringResources.LookupString(25111)],
                        (string)Application.Current.Resources[StringResources.LookupString(25090)],
                        MessageBoxButton.OK, MessageBoxImage.Warning);
                }

                if (requiredHardware > hardwareVersion)
                {
                    MessageBox.Show((string)Application.Current.Resources[StringResources.LookupString(25095)],
                        (string)Application.Current.Resources[StringResources.LookupString(25090)],
                        MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
            catch (Exception ex)
            {
                LoggingSetup.LogError(StringResources.LookupString(25330) + ex);
            }
        }

        /// <summary>
        /// Starts from a fixed baseline for the flags it lists, then applies machine-name rules in
        /// order, and later blocks overwrite earlier ones. The if/else-if chain applies only the
        /// first matching Contains test, so a name holding two markers gets the earlier branch.
        /// calibration.machine must not be null, because Contains would throw.
        /// </summary>
        void ApplyMachineFeatures()
        {
            InverterController.featureFlags.SupportsPressureSensor = false;
            InverterController.featureFlags.SupportsFlowSensor = false;
            InverterController.featureFlags.SupportsTempSensor = false;
            InverterController.featureFlags.SupportsSpeedControl = false;
            InverterController.featureFlags.SupportsValveControl = false;
            InverterController.featureFlags.SupportsDualChannel = true;
            InverterController.featureFlags.SupportsRemoteStart = false;
            InverterController.featureFlags.SupportsCylinderTemp = false;
            InverterController.featureFlags.SupportsPressureLimit = true;
            InverterController.featureFlags.SupportsOverload = true;
            InverterController.featureFlags.SupportsCurrentSense = false;
            InverterController.featureFlags.SupportsAlarmOutput = false;
            InverterController.featureFlags.SupportsPhaseCheck = false;
            InverterController.featureFlags.SupportsFaultReset = false;
            InverterController.featureFlags.SupportsEnergyMeter = false;
            InverterController.featureFlags.SupportsInjectionControl = false;
            InverterController.featureFlags.SupportsStepMode = true;
            InverterController.featureFlags.SupportsRdsTemp = true;
            InverterController.featureFlags.SupportsAuxRelay = true;
            InverterController.featureFlags.SupportsDoorSwitch = false;
            InverterController.featureFlags.SupportsBrakeControl = true;
            InverterController.featureFlags.SupportsExtendedStatus = false;
            InverterController.featureFlags.SupportsExtendedAlarm = false;
            // These two flags come straight from calibration instead of a fixed value, and every
            // later block leaves them unchanged.
            InverterController.featureFlags.SupportsDirectionSense = calibration.shortc;
            InverterController.featureFlags.SupportsLevelSensor = calibration.pulser2;

            if (calibration.machine.Contains(StringResources.LookupString(25314)))
            {
                InverterController.featureFlags.SupportsValveControl = true;
                InverterController.featureFlags.SupportsCurrentSense = true;
                InverterController.featureFlags.SupportsInjectionControl = true;
                InverterController.featureFlags.SupportsDoorSwitch = true;
                InverterController.featureFlags.SupportsAuxRelay = false;
            }
            else if (calibration.machine.Contains(StringResources.LookupString(25305)))
            {
                InverterController.featureFlags.SupportsRemoteStart = true;
                InverterController.featureFlags.SupportsEnergyMeter = true;
                // A second marker in the same name turns remote start back off and adds injection
                // control.
                if (calibration.machine.Contains(StringResources.LookupString(25296)))
                {
                    InverterController.featureFlags.SupportsRemoteStart = false;
                    InverterController.featureFlags.SupportsInjectionControl = true;
                }
            }
            else if (calibration.machine.Contains(StringResources.LookupString(25289)))
            {
                InverterController.featureFlags.SupportsPressureSensor = true;
                InverterController.featureFlags.SupportsValveControl = true;
                InverterController.featureFlags.SupportsRemoteStart = false;
                InverterController.featureFlags.SupportsCurrentSense = true;
                InverterController.featureFlags.SupportsInjectionControl = true;
                InverterController.featureFlags.SupportsDoorSwitch = true;
                InverterController.featureFlags.SupportsCylinderTemp = true;
                InverterController.featureFlags.SupportsPhaseCheck = true;
                InverterController.featureFlags.SupportsFaultReset = true;
                showPumpTemperature = true;
                showInputPressure = true;
                showInternalPressure = true;
            }
            else if (calibration.machine.Contains(StringResources.LookupString(25280)))
            {
                InverterController.featureFlags.SupportsPressureSensor = false;
                InverterController.featureFlags.SupportsValveControl = true;
                InverterController.featureFlags.SupportsRemoteStart = false;
                InverterController.featureFlags.SupportsCurrentSense = true;
                InverterController.featureFlags.SupportsInjectionControl = true;
                InverterController.featureFlags.SupportsDoorSwitch = true;
                InverterController.featureFlags.SupportsCylinderTemp = false;
                InverterController.featureFlags.SupportsPhaseCheck = true;
                InverterController.featureFlags.SupportsFaultReset = true;
                showPumpTemperature = true;
                showInputPressure = true;
                showInternalPressure = true;
                // The same secondary marker used above adds the energy meter here.
                if (calibration.machine.Contains(StringResources.LookupString(25296)))
                {
                    InverterController.featureFlags.SupportsEnergyMeter = true;
                }
            }
            else if (calibration.machine.Contains(StringResources.LookupString(25287)))
            {
                InverterController.featureFlags.SupportsPressureSensor = true;
                InverterController.featureFlags.SupportsValveControl = true;
                InverterController.featureFlags.SupportsRemoteStart = false;
                InverterController.featureFlags.SupportsCurrentSense = true;
                InverterController.featureFlags.SupportsInjectionControl = true;
                InverterController.featureFlags.SupportsDoorSwitch = true;
                InverterController.featureFlags.SupportsCylinderTemp = true;
                InverterController.featureFlags.SupportsPhaseCheck = true;
                InverterController.featureFlags.SupportsFaultReset = true;
                InverterController.featureFlags.SupportsAuxRelay = false;
                showPumpTemperature = true;
                showInputPressure = true;
                showInternalPressure = true;
            }

            // This test is outside the chain, so it can add its flags on top of any family branch
            // that already matched.
            if (calibration.machine.Contains(StringResources.LookupString(25278)))
            {
                InverterController.featureFlags.SupportsPressureSensor = true;
                InverterController.featureFlags.SupportsCylinderTemp = true;
                InverterController.featureFlags.SupportsValveControl = true;
                InverterController.featureFlags.SupportsCurrentSense = true;
                InverterController.featureFlags.SupportsInjectionControl = true;
                InverterController.featureFlags.SupportsDoorSwitch = true;
                InverterController.featureFlags.SupportsAuxRelay = false;
            }

            // Uses exact equality rather than Contains, so only these three full names match. This
            // block runs after all the others and so has the final say on every flag it sets. It
            // also shows statebfd, which nothing here hides again.
            if (calibration.machine == StringResources.LookupString(25257) ||
                calibration.machine == StringResources.LookupString(25249) ||
                calibration.machine == StringResources.LookupString(25240))
            {
                InverterController.featureFlags.SupportsCurrentSense = true;
                InverterController.featureFlags.SupportsStepMode = false;
                InverterController.featureFlags.SupportsPhaseCheck = true;
                InverterController.featureFlags.SupportsFaultReset = true;
                InverterController.featureFlags.SupportsDoorSwitch = true;
                InverterController.featureFlags.SupportsPressureSensor = false;
                InverterController.featureFlags.SupportsValveControl = true;
                InverterController.featureFlags.SupportsInjectionControl = true;
                InverterController.featureFlags.SupportsRemoteStart = false;
                InverterController.featureFlags.SupportsAuxRelay = false;
                InverterController.featureFlags.SupportsExtendedStatus = true;
                statebfd.Visibility = Visibility.Visible;
                // Only the third name adds the extended alarm and turns the overload flag off.
                if (calibration.machine == StringResources.LookupString(25240))
                {
                    InverterController.featureFlags.SupportsExtendedAlarm = true;
                    InverterController.featureFlags.SupportsOverload = false;
                }

                showPumpTemperature = true;
                showInputPressure = true;
                showInternalPressure = true;
            }

            if (calibration.use_coriolis)
            {
                // This flag is not in the baseline list, so without use_coriolis it keeps whatever
                // value it already had.
                InverterController.featureFlags.SupportsVibrationSensor = true;
                statecor.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Derives the coder enable flags from cur_license, which CheckLicense loads before calling
        /// it. A date counts as valid while its day difference from today is 0 or more, so expiry
        /// today is still valid and expiry yesterday (-1) is not.
        /// </summary>
        void UpdateCodingStatus()
        {
            if ((cur_license.ExipedDateLic - DateTime.Today).Days < 0)
            {
                curr_status_coding.license_exp = true;
                curr_status_coding.cod_bosch = false;
                curr_status_coding.cod_c2 = false;
            }
            else
            {
                curr_status_coding.license_exp = false;
                curr_status_coding.cod_bosch = true;
                curr_status_coding.cod_c2 = true;
            }

            if ((cur_license.ExiredDateRFUCoder - DateTime.Today).Days >= 0)
            {
                // Each family is set true only when its substring is present. If the date is valid
                // but the substring is absent, the flag keeps its previous value.
                if (cur_license.RFUcoderSN.Contains(StringResources.LookupString(25247)))
                    curr_status_coding.cod_bosch_piezo = true;
                if (cur_license.RFUcoderSN.Contains(StringResources.LookupString(25235)))
                    curr_status_coding.cod_bosch120 = true;
            }
            else
            {
                curr_status_coding.cod_bosch_piezo = false;
                curr_status_coding.cod_bosch120 = false;
            }

            curr_status_coding.cod_c3 = (cur_license.ExiredDateCoder - DateTime.Today).Days >= 0;
            curr_status_coding.cod_denso = (cur_license.ExiredDateQRCoder - DateTime.Today).Days >= 0;
            curr_status_coding.cod_siemens = (cur_license.ExiredDateIICCoder - DateTime.Today).Days >= 0;
            curr_status_coding.tickext_exp = (cur_license.ExiredDateISACoder - DateTime.Today).Days < 0;

            // connectionLost is true only when CheckLicense loaded a non-null option, which keeps
            // this dereference guarded. Without an option, C4 is always off.
            if (connectionLost)
                curr_status_coding.cod_c4 = (cur_lic_option.DataExpC4I - DateTime.Today).Days >= 0;
            else
                curr_status_coding.cod_c4 = false;

            // A credit device turns all eight coder flags on, whatever the dates say. license_exp
            // and tickext_exp keep the values computed above.
            if (credit_device)
            {
                curr_status_coding.cod_c3 = true;
                curr_status_coding.cod_c4 = true;
                curr_status_coding.cod_c2 = true;
                curr_status_coding.cod_bosch = true;
                curr_status_coding.cod_bosch120 = true;
                curr_status_coding.cod_bosch_piezo = true;
                curr_status_coding.cod_denso = true;
                curr_status_coding.cod_siemens = true;
            }
        }
    }
}
