/*
 * Handles the main window's touch-screen actions for a manual pump run and for per-channel
 * authorization codes. Starting the pump checks the machine type and IsTestRunnable, sends a fixed
 * series of frames through PumpCommandSender and queues ThMessage items through MessageQueues.
 * Machines whose calibration name contains "Sport" take a shorter path that returns before the
 * pressure and torque steps. Code entry shares the promptChannel field: a click handler sets it,
 * PromptForCode opens the prompt, and OnCodePromptClosed later reads it to check the code with
 * ChkCode, store it in the static OrCodeInj fields read by GetOrCode, and copy checkbox state into
 * injResults. Other helpers set or clear isSelect on injResults and rebind listViewAuto, and tab
 * changes rebuild report documents.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Data;
using System.Resources;
using System.Windows.Media.Effects;
using System.Windows.Interop;
using MahApps.Metro.Controls;

using Telerik.Windows.Controls;

using OxyPlot;

namespace Ixrora
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : System.Windows.Window
    {
        #region Touch Screen Buttons

        /// <summary>
        /// Nothing is sent unless the machine type equals one looked-up string and IsTestRunnable
        /// returns true. Otherwise an alert is shown, and its resource key depends on whether the
        /// machine type equals a second looked-up string.
        /// </summary>
        private void StartPumpClick(object sender, RoutedEventArgs e)
        {
            string machine = dataStore.GetMachineType();
            if (machine != StringResources.LookupString(31059) || !IsTestRunnable())
            {
                if (machine == StringResources.LookupString(30988))
                    Telerik.Windows.Controls.RadWindow.Alert((string)Application.Current.Resources[StringResources.LookupString(30981)]);
                else
                    Telerik.Windows.Controls.RadWindow.Alert((string)Application.Current.Resources[StringResources.LookupString(31219)]);
                return;
            }

            // This regulator message is queued before the path split, so both the Sport path and
            // the normal path send it first.
            if (ParamDataPump.current_PumpData.RegulatorType == "IxroraDWA")
            {
                ThMessage messageRegulator = new ThMessage();
                messageRegulator.id_message = ResourceAccess.GetInt(245);
                new MessageQueues().Enqueue(messageRegulator, 1);
            }

            // The Sport path skips IsPressureValid and the manual pressure reading. It sends the
            // same frames, RPM and direction as the normal path, then queues the thermo value and
            // returns. It never reaches the torque message, the Set Pressure button or the debug
            // flags below.
            if(calibration.machine.Contains("Sport"))
            {
                // The thermo button is refreshed only when the local thermoreg flag is off and the
                // hardware configuration has it on.
                if(!thermoreg && hWCongig.thermoreg)
                {
                    RefreshThermoButton();
                }
                PumpCommandSender.SendLimitFrame(true);
                PumpCommandSender.SendStatusFrame(false);
                PumpCommandSender.SendModeFrame(false);
                // RPM goes out twice: as a numeric frame cast to short, and as an int message on
                // the queue. An empty box sends neither.
                if (textRPM.Value != null)
                {
                    PumpCommandSender.SendNumericValue((short)textRPM.Value);
                    ThMessage messageRpm = new ThMessage();
                    messageRpm.id_message = ResourceAccess.GetInt(190);
                    MessageQueues rpmQueue = new MessageQueues();
                    messageRpm.message = (int)textRPM.Value;
                    rpmQueue.Enqueue(messageRpm, 1);
                }
                // The PumpDirection string from the pump data is parsed into the
                // Conversions.PumpDirection enum and sent as its integer value. Enum.Parse throws
                // if the string matches no member name or number, and nothing below then runs.
                PumpCommandSender.SendNumericValue((int)(Conversions.PumpDirection)Enum.Parse(typeof(Conversions.PumpDirection), ParamDataPump.current_PumpData.PumpDirection));
                // The plot lists are reset, and the first flow point uses the same looked-up float
                // for all three values.
                InitPlotLists();
                AppendFlowPoints(ResourceAccess.GetFloat(9), ResourceAccess.GetFloat(9), ResourceAccess.GetFloat(9), StringResources.LookupString(31037));
                ThMessage messageThermo = new ThMessage();
                // An empty DRVP box sends 0 because of GetValueOrDefault.
                messageThermo.message = (float)NumUpDwDRVP.Value.GetValueOrDefault();
                messageThermo.id_message = ResourceAccess.GetInt(244);
                MessageQueues thermoQueue = new MessageQueues();
                // The pressure samples are cleared right before the thermo message is queued, the
                // same order the normal path uses before the torque message.
                acquisition.ClearPressureSamples();
                thermoQueue.Enqueue(messageThermo, 1);
                DisableSelectionControls(true, true);
                InverterController.Update();
                return;
            }
            // On the normal path the pressure settings must pass IsPressureValid(true, false), or
            // an alert is shown and nothing is sent.
            if (!IsPressureValid(true, false))
            {
                Telerik.Windows.Controls.RadWindow.Alert((string)Application.Current.Resources["ConfigPumpSettingsContent"]);
                return;
            }

            if (!thermoreg && hWCongig.thermoreg)
            {
                RefreshThermoButton();
            }

            // These are the same three frames, in the same order, as on the Sport path.
            PumpCommandSender.SendLimitFrame(true);
            PumpCommandSender.SendStatusFrame(false);
            PumpCommandSender.SendModeFrame(false);

            // Empty or null text sends 0. Text that Convert.ToUInt16 refuses (non-digits,
            // negatives, values above 65535) was already refused by IsPressureValid above.
            ushort pressure_man = 0;
            if (textPressureMan.Text != "" && textPressureMan.Text != null)
                pressure_man = Convert.ToUInt16(textPressureMan.Text);

            if (textRPM.Value != null)
            {
                PumpCommandSender.SendNumericValue((short)textRPM.Value);
                ThMessage messageRpm = new ThMessage();
                messageRpm.id_message = ResourceAccess.GetInt(190);
                MessageQueues rpmQueue = new MessageQueues();
                messageRpm.message = (int)textRPM.Value;
                rpmQueue.Enqueue(messageRpm, 1);
            }

            // The return value of SendScaledReading replaces PumpId, and the pump flag countdown
            // is restarted after that.
            PumpCommandSender.PumpId = PumpCommandSender.SendScaledReading(pressure_man);
            dataStore.SetCountdown();

            // Direction and plot reset work as on the Sport path; they come after the scaled
            // pressure reading and the countdown restart.
            PumpCommandSender.SendNumericValue((int)(Conversions.PumpDirection)Enum.Parse(typeof(Conversions.PumpDirection), ParamDataPump.current_PumpData.PumpDirection));
            InitPlotLists();
            AppendFlowPoints(ResourceAccess.GetFloat(9), ResourceAccess.GetFloat(9), ResourceAccess.GetFloat(9), StringResources.LookupString(31037));

            // The payload of msTorque is filled below, with the array m or with m2 depending on
            // the regulator type.
            ThMessage msTorque = new ThMessage();
            msTorque.id_message = ResourceAccess.GetInt(246);

            MessageQueues torqueQueue = new MessageQueues();

            // m holds the RPO1, RPO2 and DRVP values in that order. A new array starts zeroed, so
            // an empty box leaves 0 in its slot.
            ushort[] m = new ushort[3];

            if(NumUpDwRPO1.Value != null){

                // With equipment "WesTestDB1", an RPO1 above the looked-up threshold is
                // overwritten in the box itself by SwitchingCurrent times a looked-up factor. That
                // value is then sent. For example, with a SwitchingCurrent of 1.5 and a factor of
                // 100, the box shows 150 and m[0] is 150. An RPO1 at or below the threshold sends
                // 0 and leaves the box unchanged.
                if(ParamDataPump.current_PumpData.PumpEquipment == "WesTestDB1"){

                    if(NumUpDwRPO1.Value > ResourceAccess.GetDouble(1))
                    {
                        NumUpDwRPO1.Value = (ParamDataPump.current_PumpData.SwitchingCurrent * ResourceAccess.GetFloat(11));
                        m[0] = (ushort)NumUpDwRPO1.Value;
                    }
                    else
                        m[0] = 0;
                }
                else
                    m[0] = (ushort)NumUpDwRPO1.Value;
            }

            // Casting the double to ushort drops the fraction, so 12.9 is sent as 12.
            if (NumUpDwRPO2.Value != null)
                m[1] = (ushort)NumUpDwRPO2.Value;

            if (NumUpDwDRVP.Value != null)
                m[2] = (ushort)NumUpDwDRVP.Value;

            // For this regulator the message carries m2 in place of m. m2 holds the pumping mode
            // as a 1-based combo index and the scaled angle.
            if (ParamDataPump.current_PumpData.RegulatorType == "IxroraDWA")
            {
                // The angle is scaled by a looked-up factor; an empty angle box counts as 0, as
                // the boxes of the array m do. In the branch below the offset is added before
                // scaling, so the fraction is kept. For example, with angle 10.5, an offset of 90
                // and 3 lobes, 10.5 + 30 makes 40.5, and 40.5 is then scaled.
                ushort value = (ushort)(NumUpDwAngle.Value.GetValueOrDefault() * ResourceAccess.GetInt(46));

                // The angle shift applies only when the pump data has Pumping equal to 2 and the
                // second combo item is selected. In every other case the plain scaled angle is
                // sent.
                if(ParamDataPump.current_PumpData.Pumping == 2 && cbox_pumping.SelectedIndex == 1)
                {
                    double shifted = NumUpDwAngle.Value.GetValueOrDefault() + ((double)ResourceAccess.GetInt(247) / ParamDataPump.current_PumpData.Lobes);
                    value = (ushort)(shifted * ResourceAccess.GetInt(46));
                }

                // The first element is SelectedIndex plus one, so the first item sends 1 and no
                // selection (-1) sends 0.
                ushort[] m2 = { (ushort)(cbox_pumping.SelectedIndex + 1), value };
                msTorque.message = m2;
            }
            else
                msTorque.message = m;

            // Samples are cleared before the torque message is queued, and the selection controls
            // are disabled.
            acquisition.ClearPressureSamples();
            torqueQueue.Enqueue(msTorque, 1);
            DisableSelectionControls(true, true);
            // Set Pressure is enabled only on this path. StopManualPumpClick disables it again.
            ButtonSetPressure.IsEnabled = true;
            InverterController.Update();

            // Debug flags are turned on only when default_vacuum equals a looked-up string, and
            // turned off for any other value.
            if (ParamDataPump.current_PumpData.default_vacuum == StringResources.LookupString(31006))
                PumpCommandSender.SendDebugFlags(true);
            else
                PumpCommandSender.SendDebugFlags(false);
        }

        /// <summary>
        /// The message with the looked-up id is queued first, and only then is the UI reset. The
        /// progress bar is cleared, the groups are re-enabled and setting pressure is locked. On
        /// injector machines the manual button is also disabled and manualPumpStopTicks goes back to
        /// startTicks.
        /// </summary>
        private void StopManualPumpClick(object sender, RoutedEventArgs e)
        {
            ThMessage messageStop = new ThMessage();
            messageStop.id_message = ResourceAccess.GetInt(240);
            new MessageQueues().Enqueue(messageStop, 1);

            SetProgressStatus(false, "", 0);
            SetGroupsEnabled(true, true);
            ButtonSetPressure.IsEnabled = false;

            // This check reads the static Calibration.curr_calibration, while StartPumpClick reads
            // the calibration field.
            if (Calibration.curr_calibration.machine == "Injector")
            {
                ButtonStartManPump.IsEnabled = false;
                manualPumpStopTicks = startTicks;
            }
        }

        /// <summary>
        /// Acts only for the "LowPress" machine type and only while low_pressure_ctrl is off; other
        /// machine types fall through with no effect. The new state is chosen from
        /// PumpCommandSender.Verbose. When it is false, the button gets one looked-up label, a
        /// YellowGreen background and debug flags on. Otherwise it gets the other label, Azure and
        /// debug flags off.
        /// </summary>
        private void UpdateVacuumButton(object sender, RoutedEventArgs e) {

            switch(dataStore.GetMachineType()){

                case "LowPress":

                    if(!Calibration.curr_calibration.low_pressure_ctrl){

                        if(PumpCommandSender.Verbose == false)
                        {
                            btn_Vacuum.Content = StringResources.LookupString(31194);
                            btn_Vacuum.Background = Brushes.YellowGreen;
                            PumpCommandSender.SendDebugFlags(true);
                        }
                        else
                        {
                            btn_Vacuum.Content = StringResources.LookupString(31197);
                            btn_Vacuum.Background = Brushes.Azure;
                            PumpCommandSender.SendDebugFlags(false);
                        }
                    }           

                    break;
            }

        }

        /// <summary>
        /// The index is read from the sender, but nothing happens unless the event's Source is
        /// itself a RadTabControl. Selection events whose source is some other control are ignored.
        /// </summary>
        private void TabSelectionChanged(object sender, RadSelectionChangedEventArgs e)
        {
            int selectedIndex = (sender as RadTabControl).SelectedIndex;
            RadTabControl c = e.Source as RadTabControl;
           
            if (c != null)
            {
                // Each time tab 6 is selected its report document is rebuilt from scratch and
                // assigned to fdsv. The looked-up tab index does the same for the pump report. If
                // that index also equalled 6, only the first branch would run.
                if (selectedIndex == 6)
                {
                    fdsv.Document = this.BuildReportDocument();
                    fdsv.IsEnabled = true;
                    fdsv.Find(); 
                }
                else if (selectedIndex == ResourceAccess.GetInt(42))
                {
                    fdsv_pump.Document = this.BuildPumpReportDocument();
                    fdsv_pump.IsEnabled = true;
                    fdsv_pump.Find(); 
                }
            }
        }

        /// <summary>
        /// Show does not block, so each click opens another separate WinUser window.
        /// </summary>
        private void OpenUserWindow(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            WinUser win = new WinUser();

            win.Show();

        }

        /// <summary>
        /// promptChannel must be set before the prompt, because the close handler reads it later to
        /// pick the channel.
        /// </summary>
        private void OnOrCode1Click(object sender, RoutedEventArgs e)
        {
            promptChannel = 1;
            PromptForCode();
        }

        /// <summary>
        /// Channels 2 to 6 follow the same pattern as channel 1: the channel is set first, then the
        /// prompt opens.
        /// </summary>
        private void OnOrCode2Click(object sender, RoutedEventArgs e)
        {
            promptChannel = 2;
            PromptForCode();
        }

        private void OnOrCode3Click(object sender, RoutedEventArgs e)
        {
            promptChannel = 3;
            PromptForCode();
        }

        private void OnOrCode4Click(object sender, RoutedEventArgs e)
        {
            promptChannel = 4;
            PromptForCode();
        }

        private void OnOrCode5Click(object sender, RoutedEventArgs e)
        {
            promptChannel = 5;
            PromptForCode();
        }

        private void OnOrCode6Click(object sender, RoutedEventArgs e)
        {
            promptChannel = 6;
            PromptForCode();
        }


        /// <summary>
        /// Returns true as soon as the prompt is shown. The code itself is checked later in
        /// OnCodePromptClosed, so true says nothing about the code. It returns false only when
        /// RadWindow.Prompt throws.
        /// </summary>
        private bool PromptForCode()
        {
            try
            {
                RadWindow.Prompt((string)Application.Current.Resources["Authorization"], new EventHandler<WindowClosedEventArgs>(this.OnCodePromptClosed));
                return true;
                
            }
            catch
            {
                return false;
            }
        }
    
        /// <summary>
        /// This reads promptChannel, which was set before the prompt opened. A valid code is stored
        /// in upper case and syncs the target flags of that channel. A rejected code unchecks the
        /// channel box and stores "", replacing any earlier code. isTrg is not touched in that
        /// case. If PromptResult is null, ToUpper throws and the empty catch leaves everything
        /// unchanged. A channel outside 1 to 6 stores nothing.
        /// </summary>
        private void OnCodePromptClosed(object sender, WindowClosedEventArgs e)
        {
            try
            {
                string authorization = e.PromptResult;

                // ChkCode upper-cases its argument itself. The local value is upper-cased here
                // too, so the stored code is upper case.
                if (ChkCode(authorization.ToUpper()))
                {
                    authorization = authorization.ToUpper();
                    // isTrg takes the channel box's current state. A valid code entered while the
                    // box is unchecked therefore sets isTrg to false.
                    SyncTargetFlagsFromCheckboxes(promptChannel);
                }


                else
                {
                    Telerik.Windows.Controls.RadWindow.Alert((string)Application.Current.Resources["IncorrectAuthorization"]);

                    switch (promptChannel)
                    {
                        case 1:
                            ChkCalibration1.IsChecked = false;
                            break;
                        case 2:
                            ChkCalibration2.IsChecked = false;
                            break;
                        case 3:
                            ChkCalibration3.IsChecked = false;
                            break;
                        case 4:
                            ChkCalibration4.IsChecked = false;
                            break;
                        case 5:
                            ChkCalibration5.IsChecked = false;
                            break;
                        case 6:
                            ChkCalibration6.IsChecked = false;
                            break;
                    }
                    authorization = "";
                }


                //Write Authorization Code in Channel
                switch (promptChannel)
                {
                    case 1:
                        tb_orcode_inj1.Content = authorization;
                        OrCodeInj1 = authorization;
                        break;

                    case 2:
                        tb_orcode_inj2.Content = authorization;
                        OrCodeInj2 = authorization;
                        break;

                    case 3:
                        tb_orcode_inj3.Content = authorization;
                        OrCodeInj3 = authorization;
                        break;

                    case 4:
                        tb_orcode_inj4.Content = authorization;
                        OrCodeInj4 = authorization;
                        break;

                    case 5:
                        tb_orcode_inj5.Content = authorization;
                        OrCodeInj5 = authorization;
                        break;

                    case 6:
                        tb_orcode_inj6.Content = authorization;
                        OrCodeInj6 = authorization;
                        break;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Reads the static per-channel code fields, so every MainWindow instance sees the same
        /// codes. A channel outside 1 to 6 returns "".
        /// </summary>
        public static string GetOrCode(byte channel)
        {
            string orCode = "";

            switch (channel)
            {
                case 1:
                    orCode = OrCodeInj1;
                    break;

                case 2:
                    orCode = OrCodeInj2;
                    break;

                case 3:
                    orCode = OrCodeInj3;
                    break;

                case 4:
                    orCode = OrCodeInj4;
                    break;

                case 5:
                    orCode = OrCodeInj5;
                    break;

                case 6:
                    orCode = OrCodeInj6;
                    break;
            }
            return orCode;
        }

        /// <summary>
        /// Only entries whose channel equals the argument are changed, so the inner switch always
        /// hits the case for that channel. IsChecked is a bool?, and a null (indeterminate) box
        /// counts as false. A channel outside 1 to 6 matches no case and changes nothing.
        /// </summary>
        private void SyncTargetFlagsFromCheckboxes(byte channel)
        {
            #region Calibration Channels to be Tested

            for (int i = 0; i < injResults.Count; i++)
            {
                if (injResults[i].channel != channel)
                    continue;

                switch (injResults[i].channel)
                {
                    case 1:
                        if (ChkCalibration1.IsChecked == true)
                            injResults[i].isTrg = true;
                        else
                            injResults[i].isTrg = false;
                        break;
                    case 2:
                        if (ChkCalibration2.IsChecked == true)
                            injResults[i].isTrg = true;
                        else
                            injResults[i].isTrg = false;
                        break;

                    case 3:
                        if (ChkCalibration3.IsChecked == true)
                            injResults[i].isTrg = true;
                        else
                            injResults[i].isTrg = false;
                        break;

                    case 4:
                        if (ChkCalibration4.IsChecked == true)
                            injResults[i].isTrg = true;
                        else
                            injResults[i].isTrg = false;
                        break;

                    case 5:
                        if (ChkCalibration5.IsChecked == true)
                            injResults[i].isTrg = true;
                        else
                            injResults[i].isTrg = false;
                        break;

                    case 6:
                        if (ChkCalibration6.IsChecked == true)
                            injResults[i].isTrg = true;
                        else
                            injResults[i].isTrg = false;
                        break;

                }
            }

            #endregion
        }


        /// <summary>
        /// Every entry becomes selected. ItemsSource is set to the same list again and
        /// Items.Refresh makes the view read the changed isSelect values. Only enabled channel
        /// boxes are checked; disabled ones keep their state.
        /// </summary>
        private void SelectAllTestChannels()
        {
            for (int i = 0; i < injResults.Count; i++)
            {
                injResults[i].isSelect = true;
            }

            listViewAuto.ItemsSource = injResults;
            listViewAuto.Items.Refresh();

            if (chkbox_alltestch1.IsEnabled)
                chkbox_alltestch1.IsChecked = true;

            if (chkbox_alltestch2.IsEnabled)
                chkbox_alltestch2.IsChecked = true;

            if (chkbox_alltestch3.IsEnabled)
                chkbox_alltestch3.IsChecked = true;

            if (chkbox_alltestch4.IsEnabled)
                chkbox_alltestch4.IsChecked = true;

            if (chkbox_alltestch5.IsEnabled)
                chkbox_alltestch5.IsChecked = true;

            if (chkbox_alltestch6.IsEnabled)
                chkbox_alltestch6.IsChecked = true;

        }


        /// <summary>
        /// Unlike SelectAllTestChannels, this unchecks all six channel boxes whether they are
        /// enabled or not.
        /// </summary>
        private void ResetTestChannelSelection()
        {
            for (int i = 0; i < injResults.Count; i++)
            {
                injResults[i].isSelect = false;
            }

            listViewAuto.ItemsSource = injResults;
            listViewAuto.Items.Refresh();

            chkbox_alltestch1.IsChecked = false;
            chkbox_alltestch2.IsChecked = false;
            chkbox_alltestch3.IsChecked = false;
            chkbox_alltestch4.IsChecked = false;
            chkbox_alltestch5.IsChecked = false;
            chkbox_alltestch6.IsChecked = false;
         }


        /// <summary>
        /// Selects every injResults entry of the given channel and leaves other channels as they
        /// are. The channel boxes are not touched.
        /// </summary>
        private void SetChannelSelection(byte channel)
        {
            int i = 0;
            while (i < injResults.Count)
            {
                
                if (injResults[i].channel == channel)
                {
                    injResults[i].isSelect = true;
                }
                i=i + 1;
            }

            listViewAuto.ItemsSource = injResults;
            listViewAuto.Items.Refresh();
        }

        /// <summary>
        /// Mirrors SetChannelSelection: it clears isSelect only for entries of the given channel,
        /// then refreshes the list.
        /// </summary>
        private void ClearChannelSelection(byte channel)
        {
            int i = 0;

            while (i < injResults.Count)
            {
                if (injResults[i].channel == channel)
                {
                    injResults[i].isSelect = false;
                }
                i=i + 1;
               
            }

            listViewAuto.ItemsSource = injResults;
            listViewAuto.Items.Refresh();
        }

        /// <summary>
        /// Checks a code against the current injector data, with the method chosen by Manufacturer.
        /// A manufacturer matching no branch returns false. The code is upper-cased here, so
        /// callers may pass any case; a null code throws.
        /// </summary>
        public bool ChkCode(string code)
        {
            bool response = false;

            code = code.ToUpper();

            string manufacturer = ParamDataInj.current_InjectorData.Manufacturer;

            if (manufacturer == "BOSCH")
            {
                // A K_Coefficient of -1 is passed to the coder as 0. The comparison below still
                // uses the unadjusted K_Coefficient.
                int coefficient = ParamDataInj.current_InjectorData.K_Coefficient;
                if (coefficient == -1)
                    coefficient = 0;

                BoschCoding.BoschCode cod = BoschCoding.BoschCoding.CreateInstance
                    (ParamDataInj.current_InjectorData.CodeType, coefficient);

                // If CreateInstance returns null for this code type, no check runs and the result
                // stays false.
                if (cod != null)
                {
                    cod.ResetFields();

                    BoschCoding.EnteredCodeInfo result = cod.SetCode(code);

                    // The code is accepted only when the K value read back from the coder equals
                    // the configured K_Coefficient and SetCode returned a result of 0 or below.
                    // Any result above 0 rejects it.
                    if (ParamDataInj.current_InjectorData.K_Coefficient
                        == cod.GetData(StringResources.LookupString(31136)))
                    {
                        if (result > 0)
                            response = false;
                        else
                            response = true;
                    }
                    else
                    {
                        // On a K mismatch the error is logged with the InjectorCode, and the
                        // result stays false.
                        LoggingSetup.LogError(
                        "Configure Pump with K = " + ParamDataInj.current_InjectorData.InjectorCode);
                    }
                }
            }
            else if (manufacturer == StringResources.LookupString(31163))
            {
                // Each of the three code types must match an exact looked-up length before its
                // CodeEncoder check runs. A code of the wrong length, or of another type, leaves
                // the result false.
                if (ParamDataInj.current_InjectorData.CodeType == StringResources.LookupString(31107))
                    if (code.Length == ResourceAccess.GetInt(29))
                        response = CodeEncoder.VerifyCheckDigit(code, ParamDataInj.current_InjectorData.CheckSum_M);

                if (ParamDataInj.current_InjectorData.CodeType == StringResources.LookupString(31109))
                    if(code.Length == ResourceAccess.GetInt(55))
                        response = CodeEncoder.VerifyPayload(code);

                if (ParamDataInj.current_InjectorData.CodeType == StringResources.LookupString(31111))
                    if (code.Length == ResourceAccess.GetInt(55))
                        response = CodeEncoder.VerifyPayloadAlt(code);
            }
            else if (manufacturer == "SIEMENS")
            {
                // SIEMENS and VERDE codes go straight to CodeEncoder with no length check here.
                // SIEMENS also passes the code type and Calibration_Id.
                response = CodeEncoder.VerifyCheckedString(ParamDataInj.current_InjectorData.CodeType, code, ParamDataInj.current_InjectorData.Calibration_Id);
            }
            else if (manufacturer == "VERDE")
            {
                response = CodeEncoder.VerifySegmentsA(code);
            }
            return response;
        }

        /// <summary>
        /// An empty box sends nothing. Casting to byte drops the fraction, so 12.7 is sent as 12.
        /// </summary>
        private void SetVoltageFromInput(object sender, RoutedEventArgs e)
        {
            if ((NumUpDwVolt).Value != null)
                PumpCommandSender.SendTimingByte((byte)(NumUpDwVolt).Value);
        }

        /// <summary>
        /// If OldCodeFileExists returns false, an alert is shown, the box is unchecked and no
        /// prompt opens. Otherwise a second alert is shown and the channel 1 prompt opens. Only
        /// channel 1 also unchecks its box when PromptForCode returns false.
        /// </summary>
        private void OnCalibrationOption1Click(object sender, RoutedEventArgs e)
        {
            if (!OldCodeFileExists())
            {
                Telerik.Windows.Controls.RadWindow.Alert((string)Application.Current.Resources[StringResources.LookupString(18037)]);
                ChkCalibration1.IsChecked = false;
                return;
            }
            else
            {
                Telerik.Windows.Controls.RadWindow.Alert((string)Application.Current.Resources[StringResources.LookupString(18041)]);
                promptChannel = 1;
                if (!PromptForCode())
                    ChkCalibration1.IsChecked = false;
            }
        }

        /// <summary>
        /// Same flow as channel 1 with different alert keys. The result of PromptForCode is
        /// ignored, so a prompt that failed to open leaves the box checked.
        /// </summary>
        private void OnCalibrationOption2Click(object sender, RoutedEventArgs e)
        {
            if (!OldCodeFileExists())
            {
                Telerik.Windows.Controls.RadWindow.Alert((string)Application.Current.Resources[StringResources.LookupString(18003)]);
                ChkCalibration2.IsChecked = false;
                return;
            }
            else
            {
                Telerik.Windows.Controls.RadWindow.Alert((string)Application.Current.Resources[StringResources.LookupString(18023)]);
                promptChannel = 2;
                PromptForCode();
            }
            return;
        }

        private void OnCalibrationOption3Click(object sender, RoutedEventArgs e)
        {
            if (!OldCodeFileExists())
            {
                Telerik.Windows.Controls.RadWindow.Alert((string)Application.Current.Resources[StringResources.LookupString(17969)]);
                ChkCalibration3.IsChecked = false;
                return;
            }
            else
            {
                Telerik.Windows.Controls.RadWindow.Alert((string)Application.Current.Resources[StringResources.LookupString(17989)]);
                promptChannel = 3;
                PromptForCode();
            }
            return;
        }

        /// <summary>
        /// Channels 3 to 6 repeat the channel 2 flow, each with its own alert keys and channel
        /// number.
        /// </summary>
        private void OnCalibrationOption4Click(object sender, RoutedEventArgs e)
        {
            if (!OldCodeFileExists())
            {
                Telerik.Windows.Controls.RadWindow.Alert((string)Application.Current.Resources[StringResources.LookupString(17951)]);
                ChkCalibration4.IsChecked = false;
                return;
            }
            else
            {
                Telerik.Windows.Controls.RadWindow.Alert((string)Application.Current.Resources[StringResources.LookupString(17955)]);
                promptChannel = 4;
                PromptForCode();
            }
            return;
        }

        private void OnCalibrationOption5Click(object sender, RoutedEventArgs e)
        {
            if (!OldCodeFileExists())
            {
                Telerik.Windows.Controls.RadWindow.Alert((string)Application.Current.Resources[StringResources.LookupString(18173)]);
                ChkCalibration5.IsChecked = false;
                return;
            }
            else
            {
                Telerik.Windows.Controls.RadWindow.Alert((string)Application.Current.Resources[StringResources.LookupString(17921)]);
                promptChannel = 5;
                PromptForCode();
            }
            return;
        }

        private void OnCalibrationOption6Click(object sender, RoutedEventArgs e)
        {
            if (!OldCodeFileExists())
            {
                Telerik.Windows.Controls.RadWindow.Alert((string)Application.Current.Resources[StringResources.LookupString(18139)]);
                ChkCalibration6.IsChecked = false;
                return;
            }
            else
            {
                Telerik.Windows.Controls.RadWindow.Alert((string)Application.Current.Resources[StringResources.LookupString(18159)]);
                promptChannel = 6;
                PromptForCode();
            }
            return;
        }
        #endregion
    }
}
