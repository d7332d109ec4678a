/*
 * Handles pump selection and per-channel injector activation for the main window. A pump chosen
 * from the list, or restored at load from the last pump stored in the database, is kept in
 * selectedPumpFile, passed to PumpAcquisition and unlocks the pump and test tabs. Clearing the
 * pump reverses most of that unless the active stage forbids it. Ticking a channel box first asks
 * MapInjectorCodeValue whether the current injector may use that channel, then CheckInjectorCoding
 * whether the active licences allow coding it, and PopulateChannelTests receives the outcome.
 * SetChannelControlsState resets or locks the whole channel group, and UpdateManualChannelState
 * keeps each manual-selection box in step with its channel box.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media.Imaging;

namespace Ixrora
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Resets and enables the Channel Checkboxes in Group Channel, or disables them together with all the Injector OrCode
        /// </summary>
        private void SetChannelControlsState(bool reset)
        {
            // With reset true every channel and calibration box is unticked, serial and OrCode
            // text is cleared and channel boxes are enabled by channel count; with reset false
            // nothing is unticked or cleared, controls are only disabled.
            if (reset)
            {
                chkb_ch1.IsChecked = false;
                chkb_ch2.IsChecked = false;
                chkb_ch3.IsChecked = false;
                chkb_ch4.IsChecked = false;
                ChkChannel5.IsChecked = false;
                ChkChannel6.IsChecked = false;
                ChkCalibration1.IsChecked = false;
                ChkCalibration2.IsChecked = false;
                ChkCalibration3.IsChecked = false;
                ChkCalibration4.IsChecked = false;
                ChkCalibration5.IsChecked = false;
                ChkCalibration6.IsChecked = false;
                // Calibration boxes stay disabled after a reset; OnChannel1Clicked to
                // OnChannel4Clicked re-enable their box only for a Continental(Siemens) OrCode PG
                // ST1 injector with the cod_c4 licence.
                ChkCalibration1.IsEnabled = false;
                ChkCalibration2.IsEnabled = false;
                ChkCalibration3.IsEnabled = false;
                ChkCalibration4.IsEnabled = false;
                ChkCalibration5.IsEnabled = false;
                ChkCalibration6.IsEnabled = false;
                btn_orcode1.IsEnabled = false;
                btn_orcode2.IsEnabled = false;
                btn_orcode3.IsEnabled = false;
                btn_orcode4.IsEnabled = false;
                btn_orcode5.IsEnabled = false;
                btn_orcode6.IsEnabled = false;
                tb_serialinj1.Text = "";
                tb_serialinj2.Text = "";
                tb_serialinj3.Text = "";
                tb_serialinj4.Text = "";
                tb_serialinj5.Text = "";
                tb_serialinj6.Text = "";
                tb_orcode_inj1.Content = "";
                tb_orcode_inj2.Content = "";
                tb_orcode_inj3.Content = "";
                tb_orcode_inj4.Content = "";
                tb_orcode_inj5.Content = "";
                tb_orcode_inj6.Content = "";
                tb_serialPump.Text = "";
                // Channel 1 is enabled on every reset; without multi_channel it is the only box
                // enabled here, and the other boxes keep whatever IsEnabled they already had.
                chkb_ch1.IsEnabled = true;
                if (calibration.multi_channel)
                {
                    // Each count enables channels 1 up to that count, e.g. num_channels 3 enables
                    // chkb_ch1, chkb_ch2 and chkb_ch3.
                    if (calibration.num_channels == 2)
                    {
                        chkb_ch1.IsEnabled = true;
                        chkb_ch2.IsEnabled = true;
                    }
                    else if (calibration.num_channels == 3)
                    {
                        chkb_ch1.IsEnabled = true;
                        chkb_ch2.IsEnabled = true;
                        chkb_ch3.IsEnabled = true;
                    }
                    else if (calibration.num_channels == 4)
                    {
                        chkb_ch1.IsEnabled = true;
                        chkb_ch2.IsEnabled = true;
                        chkb_ch3.IsEnabled = true;
                        chkb_ch4.IsEnabled = true;
                    }
                    else if (calibration.num_channels == 5)
                    {
                        chkb_ch1.IsEnabled = true;
                        chkb_ch2.IsEnabled = true;
                        chkb_ch3.IsEnabled = true;
                        chkb_ch4.IsEnabled = true;
                        ChkChannel5.IsEnabled = true;
                    }
                    else
                    {
                        // Any count not matched above, 6 or otherwise, lands here and enables
                        // channels 2 to 6, channel 1 having been enabled at the top of the reset.
                        chkb_ch2.IsEnabled = true;
                        chkb_ch3.IsEnabled = true;
                        chkb_ch4.IsEnabled = true;
                        ChkChannel5.IsEnabled = true;
                        ChkChannel6.IsEnabled = true;
                    }
                }                                                        
            }
            else
            {
                // The lock branch disables without clearing, so ticks, serials and OrCode text
                // stay visible but cannot be changed; the pump serial box and the calibration
                // boxes are not touched here.
                chkb_ch1.IsEnabled = false;
                chkb_ch2.IsEnabled = false;
                chkb_ch3.IsEnabled = false;
                chkb_ch4.IsEnabled = false;
                ChkChannel5.IsEnabled = false;
                ChkChannel6.IsEnabled = false;
                btn_orcode1.IsEnabled = false;
                btn_orcode2.IsEnabled = false;
                btn_orcode3.IsEnabled = false;
                btn_orcode4.IsEnabled = false;
                btn_orcode5.IsEnabled = false;
                btn_orcode6.IsEnabled = false;
                // The serial boxes disabled here are enabled again per channel by
                // OnChannel1Clicked to OnChannel4Clicked when their box is ticked, not by the
                // reset branch.
                tb_serialinj1.IsEnabled = false;
                tb_serialinj2.IsEnabled = false;
                tb_serialinj3.IsEnabled = false;
                tb_serialinj4.IsEnabled = false;
                tb_serialinj5.IsEnabled = false;
                tb_serialinj6.IsEnabled = false;
                tb_orcode_inj1.IsEnabled = false;
                tb_orcode_inj2.IsEnabled = false;
                tb_orcode_inj3.IsEnabled = false;
                tb_orcode_inj4.IsEnabled = false;
                tb_orcode_inj5.IsEnabled = false;
                tb_orcode_inj6.IsEnabled = false;
            }                 
        }

        /// <summary>
        /// It Wakes up/Starts the Pump
        /// </summary>
        private void OnSelectPumpClick(object sender, RoutedEventArgs e)
        {
            // With nothing selected in the list the click does nothing at all.
            if (ListBoxPump.SelectedItem != null)
            {
                // The item's text is the pump file name; it is kept in selectedPumpFile and later
                // stored as the last pump.
                selectedPumpFile = ListBoxPump.SelectedItem.ToString();
                // The select button stays disabled until OnClearPumpSelectionClicked enables it
                // again, so a second pump cannot be chosen on top of this one.
                buttonSelectPump.IsEnabled = false;
                TextTPPump.Text = selectedPumpFile;
                // PumpAcquisition runs before the tabs are enabled, so the pump and test tabs only
                // open once it returns.
                PumpAcquisition(selectedPumpFile);
                tab_autotest.IsEnabled = true;
                tab_manual.IsEnabled = true;
                tab_auto_pump.IsEnabled = true;
                grid_auto_pump.IsEnabled = true;
                tab_manual_pump.IsEnabled = true;
                grid_manual_pump.IsEnabled = true;
                ButtonSetPressure.IsEnabled = true;
                ButtonSetRPM.IsEnabled = true;
                tb_serialPump.IsEnabled = true;

                // Any exception from the image, the resource lookup or the database save is caught
                // and discarded, so the pump stays selected in the UI even when it was not stored.
                try
                {
                    // Machines other than "1.5" get the TP pump install picture and label; for
                    // "1.5" the image and label are left as they were.
                    if (Calibration.curr_calibration.machine != "1.5")
                    {
                        Uri resourceUri = new Uri("/Icons/pump_pic_1.4-TP.png", UriKind.Relative);
                        img_pump_install.Source = new BitmapImage(resourceUri);
                        label_pump_install.Content = (string)System.Windows.Application.Current.Resources["STR_InstallPump"];
                    }
                    // Storing the name here is what lets LoadPumpParameterFiles restore this pump
                    // on the next load.
                    new DatabaseRepository(connstr).SaveLastPump(selectedPumpFile);
                }
                catch (Exception)
                {
                }
            }
        }


        /// <summary>
        /// it loads the last used Pump and its parameter files
        /// </summary>
        void LoadPumpParameterFiles()
        {          
            // An empty string from the repository means no pump was stored, and then nothing is
            // loaded or enabled.
            string lastPump = new DatabaseRepository(connstr).GetLastPump();
        
            if (lastPump != "")
            {
                // The stored name serves as the search pattern over Parameters/Pump and all its
                // subfolders under the application directory.
                string[] fileEntries = System.IO.Directory.GetFiles(string.Concat(AppDomain.CurrentDomain.BaseDirectory, "Parameters/Pump/"), lastPump, SearchOption.AllDirectories);  

                // When several subfolders hold a file of that name, the path returned last is the
                // one kept.
                foreach (string file in fileEntries)
                {                   
                    pathParametersPump = file;
                }
                // Cutting the file name off leaves the folder with its trailing separator, e.g.
                // .../Parameters/Pump/A/p1.par with lastPump p1.par becomes
                // .../Parameters/Pump/A/.
                if (pathParametersPump.EndsWith(lastPump))
                    pathParametersPump = pathParametersPump.Substring(0, pathParametersPump.Length - lastPump.Length);

                selectedPumpFile = lastPump;
                buttonSelectPump.IsEnabled = false;
                TextTPPump.Text = selectedPumpFile;

                // This mirrors OnSelectPumpClick but does not save the last pump, since the pump
                // was just read from there.
                PumpAcquisition(selectedPumpFile);
                tab_autotest.IsEnabled = true;
                tab_manual.IsEnabled = true;
                tab_auto_pump.IsEnabled = true;
                grid_auto_pump.IsEnabled = true;
                tab_manual_pump.IsEnabled = true;
                grid_manual_pump.IsEnabled = true;
                ButtonSetPressure.IsEnabled = true;
                ButtonSetRPM.IsEnabled = true;
                tb_serialPump.IsEnabled = true;

                try
                {
                    // For machines other than "1.6" the install picture and the STR_InstallPumpEng
                    // label are shown; exceptions are discarded here as well, leaving the restored
                    // pump selected.
                    if (Calibration.curr_calibration.machine != "1.6")
                    {
                        Uri resourceUri = new Uri("/Icons/installPump.bmp", UriKind.Relative);
                        img_pump_install.Source = new BitmapImage(resourceUri);
                        label_pump_install.Content = (string)System.Windows.Application.Current.Resources["STR_InstallPumpEng"];
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// It Resets the Pump
        /// </summary>
        private void OnClearPumpSelectionClicked(object sender, RoutedEventArgs e)
        {
            // The active stage comes from dataStore; during ProceedFR or CancelFR the pump is not
            // cleared and only a warning is shown.
            string stage = dataStore.GetActiveStage();
   
            if (stage == "ProceedFR" || stage == "CancelFR")
            {
                MessageBox.Show((string)System.Windows.Application.Current.Resources["STR_NotReset"], (string)System.Windows.Application.Current.Resources["STR_WindowTitle_Warning"], MessageBoxButton.OK, MessageBoxImage.Warning);

                return;
            }

            // Clearing selectedPumpFile and enabling the select button undo OnSelectPumpClick; the
            // last pump stored in the database is left unchanged, so LoadPumpParameterFiles would
            // still find it.
            selectedPumpFile = "";
            buttonSelectPump.IsEnabled = true;
            TextTPPump.Text = selectedPumpFile;

            // Only the pump tabs and pump buttons are disabled; tab_autotest and tab_manual stay
            // enabled.
            tab_auto_pump.IsEnabled = false;
            grid_auto_pump.IsEnabled = false;
            tab_manual_pump.IsEnabled = false;
            grid_manual_pump.IsEnabled = false;
            ButtonSetPressure.IsEnabled = false;
            ButtonSetRPM.IsEnabled = false;

            img_pump_install.Source = null;
            label_pump_install.Content = "";
            // A new empty FlowDocument clears the pump info box.
            RichTextBoxInfoPump.Document = new FlowDocument();
            tb_serialPump.IsEnabled = false;
        }

        /// <summary>
        /// Check if the current injector can be coded with the active licences
        /// </summary>
        /// <returns>True if the injector can be coded</returns>
        private bool CheckInjectorCoding(bool show)
        {
            // Starts false, so any manufacturer not named below, and any Continental(Siemens) code
            // type other than ST1 to ST3, yields false.
            bool Correct_serial = false;
                        
            // An expired licence or an OrCode HD injector returns false with no alert even when
            // show is true, because both alerts sit only inside the last branch.
            if (curr_status_coding.license_exp)
            {
                Correct_serial = false;
            }
            else if (ParamDataInj.current_InjectorData.CodeType == "OrCode HD")
            {
                Correct_serial = false;
            }
            else
            {
                // Bosch Diesel defaults to true; only a QR subscription injector or, without one,
                // a Piezo injector depends on a licence flag.
                if (ParamDataInj.current_InjectorData.Manufacturer == "Bosch Diesel")
                {
                    Correct_serial = true;

                    // QR_SubscriptionNeeded is compared as the exact text "true", so any other
                    // value, including a different case, takes the Piezo branch.
                    if (ParamDataInj.current_InjectorData.QR_SubscriptionNeeded == "true")
                    {
                        if (curr_status_coding.cod_bosch120)
                        {
                            Correct_serial = true;
                        }
                        else
                        {
                            Correct_serial = false;
                        }                       
                    }
                    else
                    {
                        if (ParamDataInj.current_InjectorData.InjectorType == "Piezo")
                        {
                            if (curr_status_coding.cod_bosch_piezo)
                            {
                                Correct_serial = true;
                            }
                            else
                            {
                                Correct_serial = false;
                            }
                        }
                    }
                }
                else if (ParamDataInj.current_InjectorData.Manufacturer == "Continental(Siemens)")
                {
                    if (ParamDataInj.current_InjectorData.CodeType == "OrCode PG ST1")
                    {
                        if (curr_status_coding.cod_c2)
                        {
                            Correct_serial = true;
                        }
                        else
                        {
                            Correct_serial = false;
                        }
                    }
                    else if (ParamDataInj.current_InjectorData.CodeType == "OrCode PG ST2")
                    {
                        if (curr_status_coding.cod_c3)
                        {
                            Correct_serial = true;
                        }
                        else
                        {
                            Correct_serial = false;
                        }
                    }
                    else if (ParamDataInj.current_InjectorData.CodeType == "OrCode PG ST3")
                    {
                        if (curr_status_coding.cod_c4)
                        {
                            // Besides cod_c4, ST3 needs a .par file named after the injector code
                            // in pathTrg, e.g. code ABC gives pathTrg + "ABC.par"; fileTrg keeps
                            // that path after the call.
                            fileTrg = pathTrg + ParamDataInj.current_InjectorData.InjectorCode + ".par";
                            if (File.Exists(fileTrg))
                            {
                                Correct_serial = true;
                            }
                            else
                            {
                                Correct_serial = false;
                                // A missing file with show true raises this alert and then the
                                // general STR_NotCoded alert below, so the user sees two.
                                if (show)
                                    Telerik.Windows.Controls.RadWindow.Alert((string)System.Windows.Application.Current.Resources["STR_NotTrgFile"]);
                            }
                        }
                        else
                        {
                            Correct_serial = false;
                        }
                    }
                }
                else if (ParamDataInj.current_InjectorData.Manufacturer == "Delphi")
                {
                    // Delphi injectors are decided by the cod_denso flag alone.
                    if (curr_status_coding.cod_denso)
                    {
                        Correct_serial = true;
                    }
                    else
                    {
                        Correct_serial = false;
                    }
                }
                else if (ParamDataInj.current_InjectorData.Manufacturer == "Siemens")
                {
                    if (curr_status_coding.cod_siemens)
                    {
                        Correct_serial = true;
                    }
                    else
                    {
                        Correct_serial = false;
                    }
                }

                // One STR_NotCoded alert covers every refusal reached in this branch, and only
                // when show is true.
                if ((Correct_serial == false) && (show))
                {
                    Telerik.Windows.Controls.RadWindow.Alert((string)System.Windows.Application.Current.Resources["STR_NotCoded"]);
                }
            }

            return Correct_serial;
        }

        /// <summary>
        /// It Converts the "remote value" to "Inj. status value"
        /// </summary>
        private byte MapInjectorCodeValue(byte channel)
        {
            // Returns 1 when the channel may be used; the click handlers show STR_ChangeChan1 for
            // 2 and STR_ChangeChan for any other value such as 0 or 3. An unknown manufacturer
            // leaves 0.
            byte result=0;
            string current_type = ParamDataInj.current_InjectorData.Manufacturer;

            // A null manufacturer skips the switch and allows every channel with 1.
            if (current_type != null)
            {
                switch (current_type)
                {
                    case "Bosch Diesel":
                        result = 1;
                        break;
                    case "Continental(Siemens)":
                        result = 1;
                        // An e-drift injector may only use channel 1: any other channel gives 2,
                        // and channel 1 gives 3 when pulser2 is off, e.g. channel 1 with pulser2
                        // true stays 1.
                        if (ParamDataInj.current_InjectorData.InjectorType == "e-drift")
                        {
                            if (channel != 1)
                            {
                                result = 2;
                            }
                            else if (!Calibration.curr_calibration.pulser2)
                            {
                                result = 3;
                            }                                                      
                        }                        
                        break;
                    case "Denso":
                        // A Denso injector of type "--" with cod_denso is allowed only on channel
                        // 1, other channels giving 2; without cod_denso it falls through to the
                        // QR_SubscriptionNeeded test.
                        if (ParamDataInj.current_InjectorData.InjectorType == "--" && curr_status_coding.cod_denso)
                        {
                            if (channel == 1)
                            {
                                result = 1;
                            }
                            else
                            {
                                result = 2;
                            }
                        }
                        else if(ParamDataInj.current_InjectorData.QR_SubscriptionNeeded == "--")
                        {
                            // With QR_SubscriptionNeeded "--" the result is 1 only with cod_denso;
                            // otherwise it stays 0 and the channel is refused.
                            if (curr_status_coding.cod_denso)
                            {
                                result = 1;                                
                            }                           
                        }
                        else
                        {
                            // Any other Denso injector is allowed on every channel regardless of
                            // licence.
                            result = 1;                          
                        }
                        break;
                    case "Delphi":
                        result = 1;
                        break;
                    case "Inj-BD":
                        result = 1;
                        break;
                    case "Inj-CP":
                        result = 1;
                        break;
                    case "Inj-D":
                        result = 1;
                        break;
                    default:

                        break;
                }

            }
            else
            {
                result = 1;
            }

            return result;
        }
        /// <summary>
        /// It enables the manual selection of the given Channel if the Channel is active
        /// </summary>
        private void UpdateManualChannelState(byte channel)
        {
            // The manual box follows its channel box: enabled while the channel is ticked,
            // otherwise disabled and unticked so a channel that is off cannot stay selected for
            // manual testing. A null IsChecked counts as unticked, and numbers outside 1 to 6
            // change nothing.
            if (channel == 1)
            {
                if (this.chkb_ch1.IsChecked.GetValueOrDefault())
                {
                    this.ch1man.IsEnabled = true;
                }
                else
                {
                    this.ch1man.IsEnabled = false;
                    this.ch1man.IsChecked = false;
                }
            }
            else if (channel == 2)
            {
                if (this.chkb_ch2.IsChecked.GetValueOrDefault())
                {
                    this.ch2man.IsEnabled = true;
                }
                else
                {
                    this.ch2man.IsEnabled = false;
                    this.ch2man.IsChecked = false;
                }
            }
            else if (channel == 3)
            {
                if (this.chkb_ch3.IsChecked.GetValueOrDefault())
                {
                    this.ch3man.IsEnabled = true;
                }
                else
                {
                    this.ch3man.IsEnabled = false;
                    this.ch3man.IsChecked = false;
                }
            }
            else if (channel == 4)
            {
                if (this.chkb_ch4.IsChecked.GetValueOrDefault())
                {
                    this.ch4man.IsEnabled = true;
                }
                else
                {
                    this.ch4man.IsEnabled = false;
                    this.ch4man.IsChecked = false;
                }
            }
            else if (channel == 5)
            {
                if (this.ChkChannel5.IsChecked.GetValueOrDefault())
                {
                    this.ch5man.IsEnabled = true;
                }
                else
                {
                    this.ch5man.IsEnabled = false;
                    this.ch5man.IsChecked = false;
                }
            }
            else if (channel == 6)
            {
                if (this.ChkChannel6.IsChecked.GetValueOrDefault())
                {
                    this.ch6man.IsEnabled = true;
                }
                else
                {
                    this.ch6man.IsEnabled = false;
                    this.ch6man.IsChecked = false;
                }
            }
        }

        /// <summary>
        /// It checks if activate the Channel 1
        /// </summary>
        private void OnChannel1Clicked(object sender, RoutedEventArgs e)
        {
            // Stays false unless the licences allow coding, and is handed to PopulateChannelTests
            // so calibration is only set up for a codable injector.
            bool setCalibration = false;
            // The status is read after the click has toggled the box. When it is not 1, the box
            // is unticked and an alert is shown.
            byte trimStatus = MapInjectorCodeValue(1);

            if (trimStatus == 1)
            {
                // IsChecked already holds the new state, so true means the user has just ticked
                // the box.
                if (chkb_ch1.IsChecked.GetValueOrDefault())
                {
                    tb_serialinj1.IsEnabled = true;
                    btn_orcode1.IsEnabled = true;

                    // Called with show true, so a refusal may raise its alerts; on success
                    // SelectAllTestChannels runs before the channel's tests are populated.
                    if (CheckInjectorCoding(true))
                    {
                        SelectAllTestChannels();
                        setCalibration = true;
                    }
                    PopulateChannelTests(1, true, setCalibration);
                    // The calibration box is offered only for a Continental(Siemens) OrCode PG ST1
                    // injector with cod_c4; for channel 1 it is set after PopulateChannelTests,
                    // for channels 2 to 4 before.
                    if ((ParamDataInj.current_InjectorData.CodeType == "OrCode PG ST1") && (ParamDataInj.current_InjectorData.Manufacturer == "Continental(Siemens)") && (curr_status_coding.cod_c4 == true))
                    {
                        ChkCalibration1.IsEnabled = true;
                    }
                    else
                    {
                        ChkCalibration1.IsEnabled = false;
                    }
                }
                else
                {
                    // Unticking disables the serial box and OrCode button but keeps their text;
                    // PopulateChannelTests is told the channel is off, with setCalibration still
                    // false.
                    tb_serialinj1.IsEnabled = false;
                    btn_orcode1.IsEnabled = false;

                    PopulateChannelTests(1, false, setCalibration);
                }
            }
            else
            {
                // A refused channel is forced unticked whatever the click did; trimStatus 2 gets
                // STR_ChangeChan1 and any other refused value STR_ChangeChan.
                chkb_ch1.IsChecked = false;
                if (trimStatus == 2)
                {
                    Telerik.Windows.Controls.RadWindow.Alert((string)System.Windows.Application.Current.Resources["STR_ChangeChan1"]);
                }
                else
                {
                    Telerik.Windows.Controls.RadWindow.Alert((string)System.Windows.Application.Current.Resources["STR_ChangeChan"]);
                }               
            }

            // Runs on every path, so the manual box always matches the final state of the channel
            // box, including after a forced untick.
            UpdateManualChannelState(1);

        }
        
        /// <summary>
        /// It checks if activate the Channel 2
        /// </summary>
        private void OnChannel2Clicked(object sender, RoutedEventArgs e)
        {
            bool setCalibration = false;
            // Same flow as OnChannel1Clicked with MapInjectorCodeValue(2); a Continental(Siemens)
            // e-drift injector is refused here with status 2.
            byte trimStatus = MapInjectorCodeValue(2);

            if (trimStatus == 1)
            {
                if (chkb_ch2.IsChecked.GetValueOrDefault())
                {
                    tb_serialinj2.IsEnabled = true;
                    btn_orcode2.IsEnabled = true;

                    if (CheckInjectorCoding(true))
                    {
                        SelectAllTestChannels();
                        setCalibration = true;
                    }

                    // The calibration box is decided before PopulateChannelTests for this channel,
                    // with the same ST1 and cod_c4 condition as channel 1.
                    if ((ParamDataInj.current_InjectorData.CodeType == "OrCode PG ST1") && (ParamDataInj.current_InjectorData.Manufacturer == "Continental(Siemens)") && (curr_status_coding.cod_c4 == true))
                    {
                        ChkCalibration2.IsEnabled = true;
                    }
                    else
                    {
                        ChkCalibration2.IsEnabled = false;
                    }

                    PopulateChannelTests(2, true, setCalibration);
                }
                else
                {
                    tb_serialinj2.IsEnabled = false;
                    btn_orcode2.IsEnabled = false;

                    PopulateChannelTests(2, false, setCalibration);
                }
            }
            else
            {
                // Refusal unticks the box and chooses the alert from trimStatus as for channel 1.
                chkb_ch2.IsChecked = false;
                if (trimStatus == 2)
                {
                    Telerik.Windows.Controls.RadWindow.Alert((string)System.Windows.Application.Current.Resources["STR_ChangeChan1"]);
                }
                else
                {
                    Telerik.Windows.Controls.RadWindow.Alert((string)System.Windows.Application.Current.Resources["STR_ChangeChan"]);
                }
                
            }

            // Keeps ch2man in step with the final state of chkb_ch2.
            UpdateManualChannelState(2);
        }

        /// <summary>
        /// It checks if activate the Channel 3
        /// </summary>
        private void OnChannel3Clicked(object sender, RoutedEventArgs e)
        {
            bool setCalibration = false;
            // Channel 3 follows the same flow; as for every channel other than 1, a
            // Continental(Siemens) e-drift injector gives status 2 and the STR_ChangeChan1 alert.
            byte trimStatus = MapInjectorCodeValue(3);

            if (trimStatus == 1)
            {
                if (chkb_ch3.IsChecked.GetValueOrDefault())
                {
                    tb_serialinj3.IsEnabled = true;
                    btn_orcode3.IsEnabled = true;

                    // A successful licence check selects all test channels and lets
                    // PopulateChannelTests set up calibration for channel 3.
                    if (CheckInjectorCoding(true))
                    {
                        SelectAllTestChannels();
                        setCalibration = true;
                    }

                    if ((ParamDataInj.current_InjectorData.CodeType == "OrCode PG ST1") && (ParamDataInj.current_InjectorData.Manufacturer == "Continental(Siemens)") && (curr_status_coding.cod_c4 == true))
                    {
                        ChkCalibration3.IsEnabled = true;
                    }
                    else
                    {
                        ChkCalibration3.IsEnabled = false;
                    }

                    PopulateChannelTests(3, true, setCalibration);
                }
                else
                {
                    tb_serialinj3.IsEnabled = false;
                    btn_orcode3.IsEnabled = false;

                    PopulateChannelTests(3, false, setCalibration);
                }
            }
            else
            {
                chkb_ch3.IsChecked = false;
                if (trimStatus == 2)
                {
                    Telerik.Windows.Controls.RadWindow.Alert((string)System.Windows.Application.Current.Resources["STR_ChangeChan1"]);
                }
                else
                {
                    Telerik.Windows.Controls.RadWindow.Alert((string)System.Windows.Application.Current.Resources["STR_ChangeChan"]);
                }
            }

            // Keeps ch3man in step with the final state of chkb_ch3, including after a forced
            // untick.
            UpdateManualChannelState(3);
        }
        /// <summary>
        /// It checks if activate the Channel 4
        /// </summary>
        private void OnChannel4Clicked(object sender, RoutedEventArgs e)
        {
            bool setCalibration = false;
            // Channel 4 follows the same flow as channels 2 and 3, reading MapInjectorCodeValue(4)
            // before acting on the new tick state.
            byte trimStatus = MapInjectorCodeValue(4);

            if (trimStatus == 1)
            {
                if (chkb_ch4.IsChecked.GetValueOrDefault())
                {
                    tb_serialinj4.IsEnabled = true;
                    btn_orcode4.IsEnabled = true;

                    // Alerts from the licence check may appear here, since show is true; a refusal
                    // still leaves the channel ticked with setCalibration false.
                    if (CheckInjectorCoding(true))
                    {
                        SelectAllTestChannels();
                        setCalibration = true;
                    }

                    if ((ParamDataInj.current_InjectorData.CodeType == "OrCode PG ST1") && (ParamDataInj.current_InjectorData.Manufacturer == "Continental(Siemens)") && (curr_status_coding.cod_c4 == true))
                    {
                        ChkCalibration4.IsEnabled = true;
                    }
                    else
                    {
                        ChkCalibration4.IsEnabled = false;
                    }

                    PopulateChannelTests(4, true, setCalibration);
                }
                else
                {
                    tb_serialinj4.IsEnabled = false;
                    btn_orcode4.IsEnabled = false;

                    PopulateChannelTests(4, false, setCalibration);
                }
            }
            else
            {
                // A refused channel is unticked, so only the alert and the disabled manual box
                // remain from the click.
                chkb_ch4.IsChecked = false;
                if (trimStatus == 2)
                {
                    Telerik.Windows.Controls.RadWindow.Alert((string)System.Windows.Application.Current.Resources["STR_ChangeChan1"]);
                }
                else
                {
                    Telerik.Windows.Controls.RadWindow.Alert((string)System.Windows.Application.Current.Resources["STR_ChangeChan"]);
                }
            }

            // Keeps ch4man in step with the final state of chkb_ch4.
            UpdateManualChannelState(4);
        }
    }
}
