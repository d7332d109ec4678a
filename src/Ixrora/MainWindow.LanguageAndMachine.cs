/*
 * Sets up the main window's language, its machine-specific layout and its startup services.
 * ApplyLanguageDictionary picks a string resource dictionary from the thread culture and checks
 * the matching language radio button. OnLanguageChecked swaps that dictionary when the radio
 * selection changes, then re-reads strings for controls whose text depends on the machine type.
 * TranslateKey reads a key from whichever loaded dictionary matches the checked radio button.
 * ConfigureForMachine fills combo boxes and shows or hides tabs from the license name and
 * calibration, InitializeServices creates the refresh timer, logging and data paths, and
 * ApplyThermoregSetting derives a flag from the machine name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Path = System.IO.Path;
using Window = System.Windows.Window;

namespace Ixrora
{
    /// <summary>
    /// Logica di interazione per MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Chooses the string dictionary from the current thread culture and leaves activeLanguage
        /// and the matching radio button in step with it, so later lookups in TranslateKey find the
        /// same dictionary.
        /// </summary>
        private void ApplyLanguageDictionary()
        {
            // The dictionary is only built here; it takes effect once it replaces the merged
            // dictionaries at the end of the method.
            ResourceDictionary langRd = new ResourceDictionary();

            string language = "en-US";
            activeLanguage = language;
            // The culture name is compared as an exact string such as "it-IT", so a neutral or
            // other regional culture such as "it-CH" falls through to the default branch.
            string culture = Thread.CurrentThread.CurrentCulture.ToString();

            switch (culture)
            {
                case "it-IT":
                    langRd.Source = new Uri("..\\Resources\\lang/StringResource_it.xaml", UriKind.Relative);
                    RadioItalian.IsChecked = true;
                    activeLanguage = "it-IT";
                    break;
                case "en-US":
                    langRd.Source = new Uri("..\\Resources\\lang/StringResource_en.xaml", UriKind.Relative);
                    RadioEnglish.IsChecked = true;
                    activeLanguage = "en-US";
                    break;
                case "pt-BR":
                    langRd.Source = new Uri("..\\Resources\\lang/StringResource_por.xaml", UriKind.Relative);
                    RadioPortuguese.IsChecked = true;
                    activeLanguage = "pt-BR";
                    break;
                case "de-DE":
                    langRd.Source = new Uri("..\\Resources\\lang/StringResource_ted.xaml", UriKind.Relative);
                    RadioGerman.IsChecked = true;
                    activeLanguage = "de-DE";
                    break;
                case "fr-FR":
                    langRd.Source = new Uri("..\\Resources\\lang/StringResource_fra.xaml", UriKind.Relative);
                    RadioFrench.IsChecked = true;
                    activeLanguage = "fr-FR";
                    break;
                case "es-PA":
                    langRd.Source = new Uri("..\\Resources\\lang/StringResource_spa.xaml", UriKind.Relative);
                    RadioSpanish.IsChecked = true;
                    activeLanguage = "es-Pa";
                    break;
                // Unknown cultures load the English file, but no radio button is checked here.
                default:
                    langRd.Source = new Uri("..\\Resources\\lang/StringResource_en.xaml", UriKind.Relative);
                    activeLanguage = "en-US";
                    break;

            }
            // Clearing before adding leaves exactly one merged dictionary, so a key can only
            // resolve from the selected language.
            Application.Current.Resources.MergedDictionaries.Clear();
            Application.Current.Resources.MergedDictionaries.Add(langRd);

        }

        /// <summary>
        /// Returns the string for key str from the loaded dictionary whose Source matches the
        /// checked language radio button, for example "_it" when Italian is checked. With no radio
        /// button checked it returns the empty string.
        /// </summary>
        private string TranslateKey(string str)
        {
            // Stays the empty string when no branch matches.
            var r = "";
            // FirstOrDefault returns null when no merged dictionary's Source contains the marker,
            // and indexing that null throws, so the dictionary for the checked language must
            // already be loaded, as OnLanguageChecked and ApplyLanguageDictionary do.
            if (RadioItalian.IsChecked == true)
                r = (string)Application.Current.Resources.MergedDictionaries.Where(g => g.Source.ToString().Contains("_it")).FirstOrDefault()[str];
            else if (RadioEnglish.IsChecked == true)
                r = (string)Application.Current.Resources.MergedDictionaries.Where(g => g.Source.ToString().Contains("_en")).FirstOrDefault()[str];
            else if (RadioSpanish.IsChecked == true)
                r = (string)Application.Current.Resources.MergedDictionaries.Where(g => g.Source.ToString().Contains("spa")).FirstOrDefault()[str];
            else if (RadioGerman.IsChecked == true)
                r = (string)Application.Current.Resources.MergedDictionaries.Where(g => g.Source.ToString().Contains("ted")).FirstOrDefault()[str];
            else if (RadioFrench.IsChecked == true)
                r = (string)Application.Current.Resources.MergedDictionaries.Where(g => g.Source.ToString().Contains("fra")).FirstOrDefault()[str];
            else if (RadioPortuguese.IsChecked == true)
                r = (string)Application.Current.Resources.MergedDictionaries.Where(g => g.Source.ToString().Contains("por")).FirstOrDefault()[str];
            else if (RadioSpanish.IsChecked == true)
                r = (string)Application.Current.Resources.MergedDictionaries.Where(g => g.Source.ToString().Contains("spa")).FirstOrDefault()[str];
            return r;
        }

        /// <summary>
        /// Runs when a language radio button is checked: loads the matching dictionary, records
        /// activeLanguage, and then refreshes the machine-specific texts that are assigned in code.
        /// </summary>
        private void OnLanguageChecked(object sender, RoutedEventArgs e)
        {

            // The first checked radio button in the order below decides the language; the rest are
            // not tested.
            ResourceDictionary langRd = new ResourceDictionary();

            if (RadioItalian.IsChecked == true)
            {
                langRd.Source = new Uri("/Resources\\lang\\StringResource_it.xaml", UriKind.Relative);
                activeLanguage = "it-IT";
            }
            else if (RadioEnglish.IsChecked == true)
            {
                langRd.Source = new Uri("/Resources\\lang\\StringResource_en.xaml", UriKind.Relative);
                activeLanguage = "en-US";
            }
            else if (RadioGerman.IsChecked == true)
            {
                langRd.Source = new Uri("/Resources\\lang\\StringResource_ted.xaml", UriKind.Relative);

                activeLanguage = "de-DE";
            }
            else if (RadioFrench.IsChecked == true)
            {
                langRd.Source = new Uri("/Resources\\lang\\StringResource_fra.xaml", UriKind.Relative);

                activeLanguage = "fr-FR";
            }
            else if (RadioPortuguese.IsChecked == true)
            {

                langRd.Source = new Uri("/Resources\\lang\\StringResource_por.xaml", UriKind.Relative);

                activeLanguage = "pt-BR";
            }
            else if (RadioSpanish.IsChecked == true)
            {

                langRd.Source = new Uri("/Resources\\lang\\StringResource_spa.xaml", UriKind.Relative);
                activeLanguage = "es-Pa";

            }


            // Replaces every merged dictionary with the new one, so strings from the previous
            // language are no longer found.
            Application.Current.Resources.MergedDictionaries.Clear();
            Application.Current.Resources.MergedDictionaries.Add(langRd);

            // These controls get their text by direct assignment, so they keep the old language
            // until they are assigned again here. The same button uses different keys per machine
            // type, for example BtnSetRPO1 on a "RationLAB" machine and BtnSetBFD1 on a
            // "SerialPort" machine.
            if (calibration.machine.Contains("RationLAB"))
            {

                label_temp2.Content = (string)Application.Current.Resources["C_backpump"];
                label_raw_temp2.Content = (string)Application.Current.Resources["R_backpump"];

                BtnSetRPO1.Content = (string)Application.Current.Resources["BtnSetRPO1"];
                BtnSetDRVP.Content = (string)Application.Current.Resources["BtnSetDRVP"];
            }

            else if (calibration.machine.Contains("SerialPort"))
            {
                // These tooltips and the fan text match the ones ConfigureForMachine sets for the
                // "IndySDR" license, so a language change keeps them translated.
                BtnSetRPO1.Content = (string)Application.Current.Resources["BtnSetBFD1"];
                BtnSetDRVP.Content = (string)Application.Current.Resources["BtnSetBFD2"];



                statebfd.ToolTip = (string)Application.Current.Resources["statebfdtxt"];
                gauge_back_pump.ToolTip = (string)Application.Current.Resources["back_pump_led_gauge"];
                statefilter2.ToolTip = (string)Application.Current.Resources["statefilter2bcktxt"];
                btn_Fan.Text = (string)Application.Current.Resources["button_fan"];

            }


        }
        /// <summary>
        /// Builds the machine-dependent parts of the window once: it fills the inverter, machine,
        /// drive and COM port lists and shows or hides tabs and indicators according to
        /// cur_license.SWName and the current calibration.
        /// </summary>
        private void ConfigureForMachine()
        {

            // Hidden by default; only the branches below make some of them visible again.
            statefilter2.Visibility = Visibility.Hidden; stateshort.Visibility = Visibility.Hidden;
            g_diagn_option.Visibility = Visibility.Hidden;

            // The inverter list always gets three looked-up entries followed by "MT6k", in that
            // order, so an item index maps to the same entry on every start.
            cbox_inverter.Items.Add(StringResources.LookupString(24954));
            cbox_inverter.Items.Add(StringResources.LookupString(24958));
            cbox_inverter.Items.Add(StringResources.LookupString(24946));
            cbox_inverter.Items.Add("MT6k");

            // The license name alone decides which machine entries are offered and which tabs
            // appear.
            if (cur_license.SWName == StringResources.LookupString(24943))
            {
                cbox_machine.Items.Add(StringResources.LookupString(24943));
                TabWeb.Visibility = Visibility.Collapsed;
                TabInfo.Visibility = Visibility.Collapsed;
                TabAcq.Visibility = Visibility.Visible;
                g_diagn_option.Visibility = Visibility.Visible;
            }
            else if (cur_license.SWName == "IndySDR")
            {
                cbox_machine.Items.Add("IndySDR");
                stateair.Visibility = Visibility.Hidden;
                // These tooltips and the fan text are read from the currently loaded dictionary,
                // so they reflect whatever language was applied before this method runs.
                statebfd.ToolTip = (string)Application.Current.Resources["statebfdtxt"];
                gauge_back_pump.ToolTip = (string)Application.Current.Resources["back_pump_led_gauge"];
                statefilter2.ToolTip = (string)Application.Current.Resources["statefilter2bcktxt"];
                btn_Fan.Text = (string)Application.Current.Resources["button_fan"];
                label_temp2.Visibility = Visibility.Hidden;
                tblock_injbacktemp.Visibility = Visibility.Hidden;
                label_raw_temp2.Visibility = Visibility.Hidden;
                tblock_temp_backinj.Visibility = Visibility.Hidden;
                TabAcq.Visibility = Visibility.Visible;
                TabAcqPress.Visibility = Visibility.Collapsed;
                TabWeb.Visibility = Visibility.Collapsed;
                TabInfo.Visibility = Visibility.Collapsed;
                g_diagn_option.Visibility = Visibility.Visible;
                statefilter2.Visibility = Visibility.Visible;
                textPressureMan.Visibility = Visibility.Hidden; ButtonSetPressure.Visibility = Visibility.Hidden;
                labelPressureMan.Visibility = Visibility.Hidden;
                labelbarLPP.Visibility = Visibility.Visible;

            }
            else
            {
                // Without a matching license, all eleven looked-up machine names are offered.
                cbox_machine.Items.Add(StringResources.LookupString(24894));
                cbox_machine.Items.Add(StringResources.LookupString(24885));
                cbox_machine.Items.Add(StringResources.LookupString(24876));
                cbox_machine.Items.Add(StringResources.LookupString(24867));
                cbox_machine.Items.Add(StringResources.LookupString(24851));
                cbox_machine.Items.Add(StringResources.LookupString(24842));
                cbox_machine.Items.Add(StringResources.LookupString(24834));
                cbox_machine.Items.Add(StringResources.LookupString(25074));
                cbox_machine.Items.Add(StringResources.LookupString(25065));
                cbox_machine.Items.Add(StringResources.LookupString(25059));
                cbox_machine.Items.Add(StringResources.LookupString(25054));
                TabWeb.Visibility = Visibility.Visible;
                // The acquisition tab is shown only when the current calibration reports an
                // acquisition board, and even then its current sub-tab and grid stay collapsed.
                if (Calibration.curr_calibration.acq_board == true)
                {
                    TabAcq.Visibility = Visibility.Visible;
                    TabAcqCurr.Visibility = Visibility.Collapsed;
                    gridAcqCurr.Visibility = Visibility.Collapsed;
                }
                else
                    TabAcq.Visibility = Visibility.Collapsed;

            }
            // Three fixed drive entries come first, followed by one entry per drive-array file.
            cbox_drv.Items.Add("MT6k");
            cbox_drv.Items.Add("MT12k standard");
            cbox_drv.Items.Add("MT12k v4.14");
            // Searches the whole application folder tree for files whose names contain
            // "driveArrays". Only the bare file name is listed, so files with the same name in
            // different subfolders show up as separate, identical entries.
            var driveArrayFiles = Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*driveArrays*", SearchOption.AllDirectories);
            for (int i = 0; i < driveArrayFiles.Length; i++)
            {

                var f = driveArrayFiles[i];
                cbox_drv.Items.Add(Path.GetFileName(f));
            }

            // Each list gets its own result from GetAvailablePorts, so ports appearing later are
            // not listed until this runs again.
            cbox_com.ItemsSource = ModbusLibrary.Modbus_RTU.GetAvailablePorts();
            cbox_com_crdev.ItemsSource = ModbusLibrary.Modbus_RTU.GetAvailablePorts();

            // The channel 5 and 6 controls are hidden for every license and machine.
            ChkChannel5.Visibility = Visibility.Hidden; btn_orcode5.Visibility = Visibility.Hidden;
            labelsnCH5.Visibility = Visibility.Hidden;
            tb_serialinj5.Visibility = Visibility.Hidden;
            tb_orcode_inj5.Visibility = Visibility.Hidden;
            ChkCalibration5.Visibility = Visibility.Hidden;
            ch5man.Visibility = Visibility.Hidden; chkbox_alltestch5.Visibility = Visibility.Hidden;
            ChkChannel6.Visibility = Visibility.Hidden;
            btn_orcode6.Visibility = Visibility.Hidden;
            labelsnCH6.Visibility = Visibility.Hidden;
            tb_serialinj6.Visibility = Visibility.Hidden;
            tb_orcode_inj6.Visibility = Visibility.Hidden;
            ChkCalibration6.Visibility = Visibility.Hidden;
            ch6man.Visibility = Visibility.Hidden;
            chkbox_alltestch6.Visibility = Visibility.Hidden;


        }

        /// <summary>
        /// Writes values from ResourceAccess.GetInt into a byte array sized by
        /// ResourceAccess.GetInt(55). Every index used must be below that length or the assignment
        /// throws IndexOutOfRangeException.
        /// </summary>
        private void ParseFrameBytes()
        {
            byte[] frame = new byte[ResourceAccess.GetInt(55)];
            frame[0] = (byte)ResourceAccess.GetInt(115);
            frame[1] = (byte)ResourceAccess.GetInt(76);
            frame[2] = (byte)ResourceAccess.GetInt(100);
            frame[ResourceAccess.GetInt(11)] = (byte)ResourceAccess.GetInt(76);
            frame[ResourceAccess.GetInt(12)] = (byte)ResourceAccess.GetInt(233);
            frame[ResourceAccess.GetInt(10)] = (byte)ResourceAccess.GetInt(234);
            frame[ResourceAccess.GetInt(24)] = (byte)ResourceAccess.GetInt(235);
            frame[ResourceAccess.GetInt(42)] = (byte)ResourceAccess.GetInt(116);
            // BitConverter.ToInt16 needs two bytes from the offset and ToSingle needs four, so the
            // array must extend that far past those offsets or these calls throw
            // ArgumentException.
            BitConverter.ToInt16(frame, 0);
            BitConverter.ToInt16(frame, ResourceAccess.GetInt(11));
            BitConverter.ToString(frame, 0);
            Encoding.UTF8.GetString(frame, 0, ResourceAccess.GetInt(12));
            BitConverter.ToSingle(frame, ResourceAccess.GetInt(12));
        }

        #region definition UITimer
        /// <summary>
        /// Prepares startup state: sample and queue-channel lists, the one-second refresh timer,
        /// logging, the data folder paths, the connection string, and the acquisition and
        /// data-store objects.
        /// </summary>
        private void InitializeServices()
        {
            // Both lists start empty, so any earlier samples or channels are dropped when this
            // runs again.
            flowSamples = new List<double>();
            queueChannels = new List<int>();
            // Queue channels 1 and 2 are the entries passed to InitializeEntries.
            queueChannels.Add(1);
            queueChannels.Add(2);
            var queues = new MessageQueues();
            queues.InitializeEntries(queueChannels);
            // A DispatcherTimer raises Tick on its dispatcher thread, so if this runs on the
            // window's thread the first RefreshDisplay call cannot happen before this method
            // returns and the fields below are set.
            refreshTimer = new DispatcherTimer();
            refreshTimer.Tick += RefreshDisplay;
            refreshTimer.Interval = new TimeSpan(0, 0, 1);
            refreshTimer.Start();
            startTicks = 0;
            // Logging must be initialized before the LogInfo calls that follow.
            LoggingSetup.InitializeLogging(StringResources.LookupString(25013));
            LoggingSetup.LogInfo("");
            // The null-conditional writes "no: " with nothing after it when FileVersion is null.
            LoggingSetup.LogInfo("no: " + Serializer.AppInfo.FileVersion?.ToString());
            LoggingSetup.LogInfo("");

            // These paths are joined by plain concatenation with no separator added, so each
            // relies on BaseDirectory ending with a separator, and the Data subfolders end with
            // one for later joins.
            profileFolder = AppDomain.CurrentDomain.BaseDirectory + StringResources.LookupString(28176);
            pathPiloting = AppDomain.CurrentDomain.BaseDirectory + @"Data\Pilotings\";
            pathTrg = AppDomain.CurrentDomain.BaseDirectory + @"Data\TRG\";
            pathCal = AppDomain.CurrentDomain.BaseDirectory + @"Data\Calibration\";
            pathDb = AppDomain.CurrentDomain.BaseDirectory + @"Data\";
            // Points the shared-mode connection at data.db in the Data folder.
            connstr = @"Filename=" + pathDb + @"data.db;Connection=shared;";

            // The acquisition controller and data grid are created last, after the paths and
            // connection string they may need are set.
            acquisition = new InverterController(true);
            dataStore = new CivDataGrid();
        }
        #endregion

        private void Placeholder()
        {

        }

        /// <summary>
        /// Sets hWCongig.thermoreg from the machine name. The checks run in order and the first
        /// name contained in calibration.machine wins, so a machine name containing two of these
        /// strings gets the value of the earlier check. If none match, the flag keeps its previous
        /// value.
        /// </summary>
        private void ApplyThermoregSetting()
        {
            if (calibration.machine.Contains(StringResources.LookupString(28344)))
                hWCongig.thermoreg = true;
            else if (calibration.machine.Contains(StringResources.LookupString(28351)))
                hWCongig.thermoreg = false;
            else if (calibration.machine.Contains(StringResources.LookupString(28343)) || calibration.machine.Contains(StringResources.LookupString(28335)) || calibration.machine.Contains(StringResources.LookupString(28326)))
                hWCongig.thermoreg = true;
            else if (calibration.machine.Contains(StringResources.LookupString(28317)))
                hWCongig.thermoreg = true;
            else if (calibration.machine.Contains(StringResources.LookupString(28307)))
                hWCongig.thermoreg = false;
        }

    }
}
