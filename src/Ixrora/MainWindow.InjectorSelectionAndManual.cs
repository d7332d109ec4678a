/*
 * Runs the manual-injector tab of the main window. It starts and stops a manual run, switches flow
 * direction, checks and applies the typed pressure, sends pulse-profile settings, fills the
 * profile and brand lists, filters the injector and pump lists, and selects or deselects an
 * injector. Starting a run checks the stage, the pump and the pressure, then sends the regulator,
 * channel, direction, gain, RPM and pressure frames through PumpCommandSender before the profile
 * and channel-state messages and the final CommitSettings. Stop, profile and channel-state
 * requests are each a ThMessage with an id from ResourceAccess, enqueued on a new MessageQueues
 * with a second argument of 1. selectedInjectorFile is shared state: selection sets it,
 * deselection resets it to a lookup, and OnApplyPressureClick reads it to choose which pressure
 * limit to check.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;

namespace Ixrora
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Refuses to start when selectedPumpFile equals a lookup string. It runs the setup only
        /// when the active stage matches one lookup and IsTestRunnable returns true. Any other
        /// stage gets one of two alerts, chosen by whether the stage matches a second lookup.
        /// </summary>
        private void StartManualInjectorClick(object sender, RoutedEventArgs e)
        {
            string stage = dataStore.GetActiveStage();

            if (selectedPumpFile == StringResources.LookupString(29662))
            {
                Telerik.Windows.Controls.RadWindow.Alert(Application.Current.Resources[StringResources.LookupString(29649)] as string);
                return;
            }

            if (stage == StringResources.LookupString(29646) && IsTestRunnable())
            {
                // RefreshThermoButton is called only when the local thermoreg flag is off while
                // the hardware config's thermoreg flag is on.
                if (thermoreg == false && hWCongig.thermoreg == true)
                {
                    RefreshThermoButton();
                }

                // Only the injector limit is checked here (checkPump is false). A failed check
                // alerts and returns before any frame goes to the pump.
                if (!IsPressureValid(false, true))
                {
                    Telerik.Windows.Controls.RadWindow.Alert(Application.Current.Resources[StringResources.LookupString(29604)] as string);
                    return;
                }

                LoggingSetup.LogInfo(StringResources.LookupString(29636));
                bool new_pulse_file = false;
                // new_pulse_file is true only when G3P_Kit equals this lookup; SendPumpSettings
                // turns it into the gain frame argument.
                if (ParamDataInj.current_InjectorData.G3P_Kit == StringResources.LookupString(29621)) new_pulse_file = true;

                // Regulators are sent before the channel, direction and pressure frames that
                // SendPumpSettings sends.
                PumpCommandSender.SendPumpRegulators();

                byte channel = SelectManualChannel();
                SendPumpSettings(channel, chDir.IsChecked.Value, new_pulse_file);
                if (InverterController.featureFlags.actAllow)
                {
                    // With actAllow set, the start command goes out only for the back direction,
                    // that is when chDir is unchecked.
                    if (chDir.IsChecked == false) PumpCommandSender.SendStartCommand();
                }
                InitPlotLists();
                // The plot lists are reset, then one point is appended using the same
                // ResourceAccess.GetFloat(9) value for all three numeric arguments, under a lookup
                // label.
                AppendFlowPoints(ResourceAccess.GetFloat(9), ResourceAccess.GetFloat(9), ResourceAccess.GetFloat(9), StringResources.LookupString(29609));
                ButtonInjRate.IsEnabled = true;
                ButtonPulsetime.IsEnabled = true;
                ButtonSetPressure.IsEnabled = true;
                // From here on the run is live: manual channels and selection controls are locked,
                // old pressure samples are cleared, and the profile is sent with flags 1.
                DisableManualChannels();
                acquisition.ClearPressureSamples();
                SendProfileSettings(1);
                DisableSelectionControls(true, true);
                // The channel-state message mirrors the direction. GetValueOrDefault treats a null
                // check state as unchecked, so null sends false.
                if (chDir.IsChecked.GetValueOrDefault())
                {
                    SendChannelState(true);
                }
                else
                {
                    SendChannelState(false);
                }
                // CommitSettings runs last, after every frame and message of the start sequence.
                InverterController.CommitSettings();
                return;
            }

            if (stage == StringResources.LookupString(29599))
            {
                Telerik.Windows.Controls.RadWindow.Alert(Application.Current.Resources[StringResources.LookupString(29576)] as string);
            }
            else
            {
                Telerik.Windows.Controls.RadWindow.Alert(Application.Current.Resources[StringResources.LookupString(29574)] as string);
            }
        }

        /// <summary>
        /// Acts only when chDir is checked, repeating the direct branch of SendPumpSettings: status
        /// true, mode false. With DelayEnd equal to 1 it sends the enable flag true and stops
        /// there. Otherwise, when actAllow is set, it sends a reset and a true channel state.
        /// </summary>
        private void OnForwardToggled(object sender, RoutedEventArgs e)
        {
            if (chDir.IsChecked.GetValueOrDefault())
            {
                PumpCommandSender.SendStatusFrame(true);
                PumpCommandSender.SendModeFrame(false);
                if (ParamDataInj.current_InjectorData.DelayEnd == 1)
                {
                    PumpCommandSender.SendEnableFlag(true);
                    return;
                }
                if (InverterController.featureFlags.actAllow)
                {
                    PumpCommandSender.SendResetCommand();
                    SendChannelState(true);
                }
            }
        }

        /// <summary>
        /// Mirror of OnForwardToggled for chBack: status false, mode true. With DelayEnd equal to 1
        /// it sends the enable flag false and returns. Otherwise, when actAllow is set, it sends
        /// the start command and a false channel state.
        /// </summary>
        private void OnBackToggled(object sender, RoutedEventArgs e)
        {
            if (chBack.IsChecked.GetValueOrDefault())
            {
                PumpCommandSender.SendStatusFrame(false);
                PumpCommandSender.SendModeFrame(true);
                if (ParamDataInj.current_InjectorData.DelayEnd == 1)
                {
                    PumpCommandSender.SendEnableFlag(false);
                    return;
                }
                if (InverterController.featureFlags.actAllow)
                {
                    PumpCommandSender.SendStartCommand();
                    SendChannelState(false);
                }
            }
        }

        /// <summary>
        /// Empty or null text counts as valid. checkPump compares against the pump's
        /// MaxRequiredPressure. checkInjector compares against the injector's limit, but only while
        /// tab_auto_inj is enabled. A limit of 0 skips that comparison. The test is strict: with an
        /// injector limit of 1500, text "1500" passes and "1600" fails.
        /// </summary>
        private bool IsPressureValid(bool checkPump, bool checkInjector)
        {
            bool valid = true;

            if (textPressureMan.Text != "" && textPressureMan.Text != null)
            {
                ushort pressure;
                try
                {
                    pressure = Convert.ToUInt16(textPressureMan.Text);
                }
                catch
                {
                    // Text that fails to convert (not a number, or outside 0..65535) is invalid,
                    // since the callers convert it again. The pump limit plus
                    // ResourceAccess.GetInt(7) stands in for it in the comparisons below.
                    valid = false;
                    pressure = (ushort)(ParamDataPump.current_PumpData.MaxRequiredPressure + ResourceAccess.GetInt(7));
                }

                if (checkPump && ParamDataPump.current_PumpData.MaxRequiredPressure != 0 && pressure > ParamDataPump.current_PumpData.MaxRequiredPressure)
                    valid = false;

                if ((tab_auto_inj.IsEnabled & checkInjector) && ParamDataInj.current_InjectorData.MaxRequiredPressure != 0 && pressure > ParamDataInj.current_InjectorData.MaxRequiredPressure)
                    valid = false;
            }

            return valid;
        }

        /// <summary>
        /// Every channel from 1 to ResourceAccess.GetInt(24) other than activeChannel is switched
        /// off first, then activeChannel is switched on. Example: with a count of 4 and
        /// activeChannel 2, off frames go to 1, 3 and 4, then an on frame to 2.
        /// </summary>
        private void SendPumpSettings(byte activeChannel, bool direct, bool newPulseFile)
        {
            ushort pressureSetpoint = 0;

            for (byte channel = 1; channel <= ResourceAccess.GetInt(24); channel++)
            {
                if (channel != activeChannel)
                    PumpCommandSender.SendChannelFrame(channel, false);
            }

            PumpCommandSender.SendChannelFrame(activeChannel, true);
            PumpCommandSender.SendLimitFrame(false);
            // Debug flags are sent false only when default_vacuum equals this lookup; any other
            // value sends true.
            if (ParamDataPump.current_PumpData.default_vacuum == StringResources.LookupString(28784))
                PumpCommandSender.SendDebugFlags(false);
            else
                PumpCommandSender.SendDebugFlags(true);

            // The enable flag is sent only in direct mode and only when DelayEnd is 1; the back
            // branch sends just status and mode.
            if (direct)
            {
                PumpCommandSender.SendStatusFrame(true);
                PumpCommandSender.SendModeFrame(false);
                if (ParamDataInj.current_InjectorData.DelayEnd == 1)
                    PumpCommandSender.SendEnableFlag(true);
            }
            else
            {
                PumpCommandSender.SendStatusFrame(false);
                PumpCommandSender.SendModeFrame(true);
            }

            if (newPulseFile)
            {
                PumpCommandSender.SendGainFrame(true);
            }
            else
            {
                PumpCommandSender.SendGainFrame(false);
            }

            // The setpoint stays 0 when the text is empty. Text that fails conversion throws here,
            // since nothing catches it; StartManualInjectorClick screens it first through
            // IsPressureValid, which returns false for such text.
            if (textPressureMan.Text != "" && textPressureMan.Text != null)
                pressureSetpoint = Convert.ToUInt16(textPressureMan.Text);

            // RPM is sent only when textRPM holds a value, cast to short.
            if (textRPM.Value.HasValue)
                PumpCommandSender.SendNumericValue((short)textRPM.Value.Value);

            // The result of SendScaledReading is stored in PumpCommandSender.PumpId;
            // OnApplyPressureClick does the same when the pressure is changed mid-run.
            PumpCommandSender.PumpId = PumpCommandSender.SendScaledReading(pressureSetpoint);
            dataStore.SetCountdown();
            // The pump direction goes out last, after SetCountdown, converted to a byte.
            PumpCommandSender.SendByte(Convert.ToByte(ParamDataPump.current_PumpData.PumpDirection));
        }

        /// <summary>
        /// Enqueues a message with id ResourceAccess.GetInt(240) and no payload. It then calls
        /// SetProgressStatus(false, "", 0), whose exact arguments also clear the correction image
        /// and test labels. It disables the rate, pulse and pressure buttons and re-enables
        /// channels and groups.
        /// </summary>
        private void StopManualInjectorClick(object sender, RoutedEventArgs e)
        {
            ThMessage message = new ThMessage();
            message.id_message = ResourceAccess.GetInt(240);
            MessageQueues queues = new MessageQueues();
            queues.Enqueue(message, 1);

            SetProgressStatus(false, "", 0);
            ButtonInjRate.IsEnabled = false;
            ButtonPulsetime.IsEnabled = false;
            ButtonSetPressure.IsEnabled = false;
            RefreshChannelEnables();
            SetGroupsEnabled(true, true);

            LoggingSetup.LogInfo(StringResources.LookupString(28788));
        }

        private void OnPulsetimeClick(object sender, RoutedEventArgs e)
        {
            // Sends the profile with the flag value ResourceAccess.GetInt(3); the start sequence
            // sends 1 instead.
            SendProfileSettings((byte)ResourceAccess.GetInt(3));
        }

        private void OnInjRateClick(object sender, RoutedEventArgs e)
        {
            // Same as OnPulsetimeClick but with the flag value ResourceAccess.GetInt(11).
            SendProfileSettings((byte)ResourceAccess.GetInt(11));
        }

        /// <summary>
        /// Does nothing when no profile is selected. Otherwise it builds an InjectorPayload from
        /// the profile name and text boxes and enqueues it with id ResourceAccess.GetInt(241). Text
        /// that fails conversion throws out of this method.
        /// </summary>
        private void SendProfileSettings(byte pulsetime)
        {
            if (CboxProfile.SelectedItem == null)
                return;

            ThMessage message = new ThMessage();
            message.id_message = ResourceAccess.GetInt(241);
            MessageQueues queues = new MessageQueues();

            CivDataGrid.InjectorPayload pulseParams = new CivDataGrid.InjectorPayload();
            pulseParams.Label = CboxProfile.SelectedItem.ToString();
            pulseParams.Channel = Convert.ToUInt16(textInjRate.Text);
            // flowScale is ResourceAccess.GetFloat(84) divided by the rate. Because the division
            // is floating-point, a rate of 0 gives an infinite scale rather than an exception.
            InverterController.flowScale = ResourceAccess.GetFloat(84) / pulseParams.Channel;
            pulseParams.EndTick = Convert.ToUInt32(textPulsetime.Text);

            // The three coil fields are read only when the current user equals this lookup; for
            // every other user they are sent as 0.
            if (WinUser.GetCurrUser() == StringResources.LookupString(28766))
            {
                pulseParams.Offset = Convert.ToUInt32(textCoil2pulse.Text);
                pulseParams.StartTick = Convert.ToUInt32(textCoil1delay.Text);
                pulseParams.Length = Convert.ToUInt32(textCoil2delay.Text);
            }
            else
            {
                pulseParams.Offset = 0;
                pulseParams.StartTick = 0;
                pulseParams.Length = 0;
            }
            // Flags carries the caller's byte: 1 from the start sequence, or the ResourceAccess
            // values from the two buttons.
            pulseParams.Flags = pulsetime;

            message.message = pulseParams;
            queues.Enqueue(message, 1);
        }

        /// <summary>
        /// Enqueues a message with id ResourceAccess.GetInt(242) whose payload is the direction as
        /// a boxed bool.
        /// </summary>
        private void SendChannelState(bool direct)
        {
            ThMessage message = new ThMessage();
            message.id_message = ResourceAccess.GetInt(242);
            MessageQueues queues = new MessageQueues();
            message.message = direct;
            queues.Enqueue(message, 1);
        }

        /// <summary>
        /// Fills CboxProfile with the bare file names from DataFolder that match the lookup
        /// pattern. If the scan throws, the error is logged and the box stays empty.
        /// </summary>
        private void LoadProfileList()
        {
            CboxProfile.Items.Clear();
            string extension = StringResources.LookupString(28758);
            List<string> profilelist = new List<string>();
            try
            {
                // The second argument of Directory.GetFiles is a search pattern, so the lookup
                // string is matched as a wildcard pattern rather than a plain extension.
                string[] files = Directory.GetFiles(CivDataGrid.DataFolder, extension);
                foreach (string path in files)
                {
                    profilelist.Add(Path.GetFileName(path));
                }
                CboxProfile.ItemsSource = profilelist;
            }
            catch (Exception ex)
            {
                LoggingSetup.LogError(StringResources.LookupString(28748) + ex.Message);
            }

            profilelist = new List<string>();
            try
            {
                string[] files = Directory.GetFiles(profileFolder, StringResources.LookupString(28722));
                foreach (string path in files)
                {
                    profilelist.Add(Path.GetFileName(path));
                }
            }
            catch (Exception ex)
            {
                LoggingSetup.LogError(StringResources.LookupString(28712) + ex.Message);
            }
        }

        /// <summary>
        /// Lists the subfolder names of a folder under the application base directory. The same
        /// List instance is bound to both brand boxes, and each selects index 1, the second entry.
        /// </summary>
        private void LoadBrandLists()
        {
            // Both sources are cleared first, so a failed scan leaves both boxes empty instead of
            // showing stale brands.
            cbox_brandinj.ItemsSource = null;
            cbox_brandpump.ItemsSource = null;

            List<string> items = new List<string>();

            string folder = AppDomain.CurrentDomain.BaseDirectory + StringResources.LookupString(28699);
            try
            {
                string[] directories = Directory.GetDirectories(folder);
                foreach (string directory in directories)
                {
                    items.Add(Path.GetFileName(directory));
                }
                cbox_brandinj.ItemsSource = items;
                cbox_brandinj.SelectedIndex = 1;

                cbox_brandpump.ItemsSource = items;
                cbox_brandpump.SelectedIndex = 1;
            }
            catch (Exception ex)
            {
                LoggingSetup.LogError(StringResources.LookupString(28695) + ex.Message);
            }
        }

        private void OnInjectorSearchChanged(object sender, TextChangedEventArgs e)
        {
            // Refresh re-evaluates the view's filter on every keystroke in the injector search
            // box.
            CollectionViewSource.GetDefaultView(ListBoxInj.ItemsSource).Refresh();
        }

        private void OnPumpSearchChanged(object sender, TextChangedEventArgs e)
        {
            // Same refresh as OnInjectorSearchChanged, for the pump list and its search box.
            CollectionViewSource.GetDefaultView(ListBoxPump.ItemsSource).Refresh();
        }

        /// <summary>
        /// An empty search keeps every item. Otherwise an item is kept when the search text occurs
        /// anywhere in it, using the comparison mode ResourceAccess.GetInt(10) cast to
        /// StringComparison.
        /// </summary>
        private bool FilterInjector(object obj)
        {
            if (string.IsNullOrEmpty(TextBoxSearch.Text))
            {
                return true;
            }
            return (obj as string).IndexOf(TextBoxSearch.Text, (StringComparison)ResourceAccess.GetInt(10)) >= 0;
        }

        /// <summary>
        /// Same rule as FilterInjector, reading TextBoxSearchPump.
        /// </summary>
        private bool FilterPump(object obj)
        {
            if (string.IsNullOrEmpty(TextBoxSearchPump.Text))
            {
                return true;
            }
            return (obj as string).IndexOf(TextBoxSearchPump.Text, (StringComparison)ResourceAccess.GetInt(10)) >= 0;
        }

        /// <summary>
        /// enable true shows an indeterminate bar and ignores progress. enable false shows a
        /// determinate bar set to progress.
        /// </summary>
        private void SetProgressStatus(bool enable, string statustext, int progress)
        {
            textInfo.Text = statustext;

            if (enable)
            {
                progressBar.IsIndeterminate = true;
            }
            else
            {
                progressBar.IsIndeterminate = false;
                progressBar.Value = progress;
            }

            // The exact call (false, "", 0), as made by StopManualInjectorClick, also clears the
            // correction image and the test name/time.
            if (!enable && statustext == "" && progress == 0)
            {
                img_correction.Source = null;
                TestBlocktesttime.Text = StringResources.LookupString(28679);
                TestBlocknametest.Text = "";
            }
        }

        /// <summary>
        /// Empty text does nothing. A value that passes the chosen check is sent as the new scaled
        /// pressure; a failure shows the same alert in both branches.
        /// </summary>
        private void OnApplyPressureClick(object sender, RoutedEventArgs e)
        {
            if (textPressureMan.Text != "")
            {
                // If selectedInjectorFile equals this lookup, only the pump limit is checked;
                // otherwise only the injector limit is checked.
                if (selectedInjectorFile != StringResources.LookupString(28912))
                {
                    if (IsPressureValid(false, true))
                    {
                        PumpCommandSender.PumpId = PumpCommandSender.SendScaledReading(Convert.ToUInt16(textPressureMan.Text));
                    }
                    else
                    {
                        Telerik.Windows.Controls.RadWindow.Alert(Application.Current.Resources[StringResources.LookupString(28915)] as string);
                    }
                }
                else
                {
                    if (IsPressureValid(true, false))
                    {
                        PumpCommandSender.PumpId = PumpCommandSender.SendScaledReading(Convert.ToUInt16(textPressureMan.Text));
                    }
                    else
                    {
                        Telerik.Windows.Controls.RadWindow.Alert(Application.Current.Resources[StringResources.LookupString(28915)] as string);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true and enables the output grid and rate and pulse buttons only in one of three
        /// lookup stages. In any other stage it shows a message and returns false without disabling
        /// anything; DisableOutput does that separately.
        /// </summary>
        private bool ValidateOutputState()
        {
            bool allowed = true;
            string stage = dataStore.GetActiveStage();

            if (stage == StringResources.LookupString(28910) || stage == StringResources.LookupString(28900) || stage == StringResources.LookupString(28881))
            {
                GridOutput.IsEnabled = true;
                ButtonInjRate.IsEnabled = true;
                ButtonPulsetime.IsEnabled = true;
            }
            else
            {
                allowed = false;
                MessageBox.Show(Application.Current.Resources[StringResources.LookupString(28877)] as string, Application.Current.Resources[StringResources.LookupString(28857)] as string, System.Windows.MessageBoxButton.OK, (MessageBoxImage)ResourceAccess.GetInt(29));
            }

            return allowed;
        }

        private void DisableOutput()
        {
            GridOutput.IsEnabled = false;
            ButtonInjRate.IsEnabled = false;
            ButtonPulsetime.IsEnabled = false;
        }

        private void SelectCurrentProfile()
        {
            // Selects the first item whose text equals NewPulseFileName. If none matches, the
            // current selection is left as it was.
            foreach (object item in CboxProfile.Items)
            {
                if (item.ToString() == ParamDataInj.current_InjectorData.NewPulseFileName)
                {
                    CboxProfile.SelectedItem = item;
                    return;
                }
            }
        }

        /// <summary>
        /// Needs a selected list item. When lic_expired is set, only names on the license list
        /// open. LoadInjectorData then fills current_InjectorData, and checks run in this order:
        /// the file name must contain the loaded InjectorCode, the injector type must fit the
        /// pulser2 calibration, the pulse file must exist, and DelayEnd 1 needs enable_LDE.
        /// selectedInjectorFile is assigned before any check, so it keeps the new name even when a
        /// later check rejects it.
        /// </summary>
        private void OnSelectInjectorClick(object sender, RoutedEventArgs e)
        {
            if (ListBoxInj.SelectedItem == null)
                return;

            bool open = true;
            selectedInjectorFile = ListBoxInj.SelectedItem.ToString();

            if (lic_expired)
            {
                open = IsInjectorLicensed(selectedInjectorFile);
            }
            if (!open)
            {
                MessageBox.Show(Application.Current.Resources[StringResources.LookupString(29033)] as string, Application.Current.Resources[StringResources.LookupString(29016)] as string, System.Windows.MessageBoxButton.OK, (MessageBoxImage)ResourceAccess.GetInt(29));
                return;
            }

            LoadInjectorData(selectedInjectorFile);

            // Contains is an ordinal, case-sensitive substring test, so the code must appear in
            // the file name exactly as stored.
            if (!selectedInjectorFile.Contains(ParamDataInj.current_InjectorData.InjectorCode))
            {
                MessageBox.Show(Application.Current.Resources[StringResources.LookupString(29040)] as string, Application.Current.Resources[StringResources.LookupString(28835)] as string, System.Windows.MessageBoxButton.OK, (MessageBoxImage)ResourceAccess.GetInt(29));
                return;
            }

            if (ParamDataInj.current_InjectorData.InjectorType == StringResources.LookupString(28862) && !Calibration.curr_calibration.pulser2)
            {
                MessageBox.Show(Application.Current.Resources[StringResources.LookupString(28840)] as string, Application.Current.Resources[StringResources.LookupString(28835)] as string, System.Windows.MessageBoxButton.OK, (MessageBoxImage)ResourceAccess.GetInt(29));
                return;
            }

            // The pulse file path is DataFolder, plus a lookup, plus NewPulseFileName, joined by
            // plain string concatenation.
            if (!File.Exists(CivDataGrid.DataFolder + StringResources.LookupString(28824) + ParamDataInj.current_InjectorData.NewPulseFileName))
            {
                MessageBox.Show(Application.Current.Resources[StringResources.LookupString(28814)] as string, Application.Current.Resources[StringResources.LookupString(28835)] as string, System.Windows.MessageBoxButton.OK, (MessageBoxImage)ResourceAccess.GetInt(29));
                return;
            }

            bool allowed = true;
            if (ParamDataInj.current_InjectorData.DelayEnd == 1 && !enable_LDE)
            {
                allowed = false;
            }
            if (allowed)
            {
                buttonSelectInj.IsEnabled = false;
                SetChannelControlsState(true);
                TextTPInj.Text = selectedInjectorFile;
                SelectCurrentProfile();
                tab_autotest.IsEnabled = true;
                tab_manual.IsEnabled = true;
                tab_auto_inj.IsEnabled = true;
                grid_auto_inj.IsEnabled = true;
                tab_manual_inj.IsEnabled = true;
                grid_manual_inj.IsEnabled = true;

                // With actAllow set and more channels than ResourceAccess.GetInt(12), brands
                // containing either lookup get channels 5 and 6 disabled. OnDeselectInjectorClick
                // re-enables them under the same condition.
                if (InverterController.featureFlags.actAllow && Calibration.curr_calibration.num_channels > ResourceAccess.GetInt(12))
                {
                    string brand = cbox_brandinj.SelectedItem.ToString();
                    if (brand.Contains(StringResources.LookupString(28826)) || brand.Contains(StringResources.LookupString(28816)))
                    {
                        ChkChannel5.IsEnabled = false;
                        ChkChannel6.IsEnabled = false;
                    }
                }
            }
            else
            {
                MessageBox.Show(Application.Current.Resources[StringResources.LookupString(28823)] as string, Application.Current.Resources[StringResources.LookupString(28835)] as string, System.Windows.MessageBoxButton.OK, (MessageBoxImage)ResourceAccess.GetInt(29));
            }
        }

        /// <summary>
        /// True when inj equals any of the ten fields inj1 to inj10, using exact, case-sensitive
        /// string equality.
        /// </summary>
        private bool IsInjectorLicensed(string inj)
        {
            if (injectorList.inj1 == inj || injectorList.inj2 == inj || injectorList.inj3 == inj || injectorList.inj4 == inj || injectorList.inj5 == inj || injectorList.inj6 == inj || injectorList.inj7 == inj || injectorList.inj8 == inj || injectorList.inj9 == inj || injectorList.inj10 == inj)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Deselection is refused in two lookup stages. Otherwise it resets the selection and
        /// disables the injector tabs and grids, while tab_autotest and tab_manual stay enabled.
        /// With tab_auto_inj disabled, IsPressureValid skips the injector limit.
        /// </summary>
        private void OnDeselectInjectorClick(object sender, RoutedEventArgs e)
        {
            string stage = dataStore.GetActiveStage();

            if (stage == StringResources.LookupString(29012) || stage == StringResources.LookupString(29005))
            {
                MessageBox.Show(Application.Current.Resources[StringResources.LookupString(28998)] as string, Application.Current.Resources[StringResources.LookupString(28979)] as string, System.Windows.MessageBoxButton.OK, (MessageBoxImage)ResourceAccess.GetInt(29));
                return;
            }

            SetChannelControlsState(false);
            // selectedInjectorFile goes back to this lookup. OnApplyPressureClick compares it against
            // its own lookup to pick the pump-only check.
            selectedInjectorFile = StringResources.LookupString(28968);
            buttonSelectInj.IsEnabled = true;
            TextTPInj.Text = selectedInjectorFile;
            tab_auto_inj.IsEnabled = false;
            grid_auto_inj.IsEnabled = false;
            tab_manual_inj.IsEnabled = false;
            grid_manual_inj.IsEnabled = false;
            // A new empty FlowDocument clears the injector info box.
            RichTextBoxInfoInj.Document = new FlowDocument();
            if (InverterController.featureFlags.actAllow && Calibration.curr_calibration.num_channels > ResourceAccess.GetInt(12))
            {
                ChkChannel5.IsEnabled = true;
                ChkChannel6.IsEnabled = true;
            }
        }
    }
}
