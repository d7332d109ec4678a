/*
 * Refreshes the main window from the acquisition layer once per call. Each call counts a tick,
 * runs one-shot actions at fixed tick counts, and reads one set of readings, status flags and
 * relay flags. It then sets the status text from the stage reported by dataStore. Only when
 * dataStore's current mode is 2 does it repaint the indicator lights, numeric text blocks and
 * gauges and append chart points. Every fifth tick it updates the connection light, user-dependent
 * controls and acquisition-tab curves, and every call ends by draining queued status messages into
 * rabottiWindow. Fields such as startTicks, profileSendCountdown, shortPressureLatched and
 * lastCreditStatus carry state from one call to the next.
 */
namespace Ixrora
{
    using log4net;
    using log4net.Appender;
    using Microsoft.Win32;
    using OxyPlot;
    using OxyPlot.Axes;
    using OxyPlot.Series;
    using System;
    using System.IO.Ports;
    using System.Linq;
    using System.Net.NetworkInformation;
    using System.Runtime.Remoting.Messaging;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using Telerik.Windows.Controls;
    using Telerik.Windows.Controls.Gauge;
    using System.Runtime.CompilerServices;
    using System.Windows.Media.Imaging;
    
    
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// The sender and e arguments are never read. The method writes WPF control properties
        /// directly, so it has to run on the window's dispatcher thread.
        /// </summary>
        private void RefreshDisplay(object sender, EventArgs e)
        {
            // Each tick adds exactly one, so the equality tests below fire exactly once each. For
            // example, with manualPumpStopTicks 40 the manual pump button is re-enabled on tick 50.
            startTicks = startTicks + 1;
            // The recharge step runs on every call while credit_device is set. It runs before the
            // readings below are fetched, so it cannot see this tick's snapshot.
            if (credit_device) ProcessRechargeStep();
            // Because this is an equality test on a counter that only grows, the version check
            // runs on the single call where the counter reaches 3.
            if (startTicks == 3) CheckRequiredVersions();
            // This is also an equality test. If manualPumpStopTicks + 10 is already behind
            // startTicks when the field is set, this line never re-enables the button.
            if (manualPumpStopTicks + 10 == startTicks) ButtonStartManPump.IsEnabled = true;
            // Readings, status flags and relay flags are each fetched once here. Every light, text
            // block and gauge below reads from these three locals, so they all come from the same
            // fetch.
            InverterController.InverterReadings dev = acquisition.GetReadings();
            InverterController.InverterStatusFlags card = acquisition.GetStatusFlags();
            InverterController.RelayFlags relays = acquisition.GetRelayFlags();
            // This is a countdown in ticks while a profile send is pending. For example, with
            // profileSendCountdown 5 the profile settings are sent on the fifth tick after it was set. If
            // profileSendCountdown is already 0, nothing happens here and profileSendPending stays true.
            if (profileSendPending && profileSendCountdown > 0)
            {
                // The cast is needed because byte arithmetic in C# produces an int.
                profileSendCountdown = (byte)(profileSendCountdown - 1);
                if (profileSendCountdown == 0)
                {
                    // The pending flag is cleared before the send. If SendProfileSettings starts a
                    // new pending send with a fresh countdown, that new request is kept and not
                    // wiped out afterwards.
                    profileSendPending = false;
                    SendProfileSettings(0);
                }
            }
            // Only the stage values listed below change the status text. Any other stage leaves
            // textStatus and textInfo as they were on the last tick.
            string stage = dataStore.GetActiveStage();
            if (stage == "waiting")
            {
                // The status text is a string resource looked up by key, so the shown text follows
                // the application's loaded resources.
                textStatus.Text = (string)Application.Current.Resources["status_wait"];
            }
            else if (stage == "world_connection")
            {
                textStatus.Text = (string)Application.Current.Resources["status_conn"];
                // The manual-connection hint is written on every tick of this stage, which
                // overwrites anything else placed in textInfo earlier.
                if (CivDataGrid.isManual)
                {
                    textInfo.Text = (string)Application.Current.Resources["info_manual_conn"];
                }
            }
            else if (stage == "config_read")
            {
                textStatus.Text = (string)Application.Current.Resources["status_conf"];
            }
            else if (stage == StringResources.LookupString(26772))
            {
                textStatus.Text = (string)Application.Current.Resources[StringResources.LookupString(26960)];
            }
            else if (stage == "testing_ready")
            {
                textStatus.Text = (string)Application.Current.Resources["status_test"];
                // ReportTestErrors is called on every tick in this stage. ApplyStartupSettings
                // runs on each tick where it returns true, not just once.
                if (ReportTestErrors()) ApplyStartupSettings();
                // The clear happens before the credit and machine-error code further down, so
                // those can still write textInfo later in the same call.
                if (!CivDataGrid.isManual) textInfo.Text = "";
            }
            else if (stage == "manual_testing")
            {
                textStatus.Text = (string)Application.Current.Resources["status_manual"];
                // This matches the testing_ready stage, but textInfo is not cleared here, so
                // manual-testing messages stay visible.
                if (ReportTestErrors()) ApplyStartupSettings();
            }
            bool quickupdate = false;
            // Mode 2 paints the LAN light green and enables the full refresh, and mode 1 paints it
            // red. Any other value leaves the light at its last color and skips the refresh.
            if (dataStore.GetCurrentMode() == 2)
            {
                ledLAN.Background = System.Windows.Media.Brushes.LimeGreen;
                quickupdate = true;
            }
            else if (dataStore.GetCurrentMode() == 1)
            {
                ledLAN.Background = System.Windows.Media.Brushes.Red;
            }
            // Everything from here to the every-fifth-tick block runs only on ticks where the
            // current mode reads 2. That includes the lights, text fields, gauges and chart points.
            // With any other value, all of them keep whatever they showed last.
            if (quickupdate)
            {
                // Each block like this is gated by its feature flag, and a light whose flag is off
                // is never repainted here. The chiller light turns red when readyFlag is set and
                // green when it is clear.
                if (InverterController.featureFlags.use_chiller)
                {
                    if (card.readyFlag)
                    {
                        statechiller.Background = System.Windows.Media.Brushes.Red;
                    }
                    else
                    {
                        statechiller.Background = System.Windows.Media.Brushes.LimeGreen;
                    }
                }
                if (InverterController.featureFlags.use_short_pressure)
                {
                    // shortPressureLatched acts as a latch. The message is queued only on the first
                    // tick the flag is seen, and the latch is not cleared in this method. The
                    // light itself follows the flag every tick.
                    if (card.highPressureAlarm)
                    {
                        if (!shortPressureLatched)
                        {
                            shortPressureLatched = true;
                            ThMessage mess = new ThMessage();
                            // The message id comes from ResourceAccess, and a new MessageQueues
                            // instance is created for this one enqueue.
                            mess.id_message = ResourceAccess.GetInt(236);
                            new MessageQueues().Enqueue(mess, 1);
                        }
                        stateshort.Background = System.Windows.Media.Brushes.Red;
                    }
                    else
                    {
                        stateshort.Background = System.Windows.Media.Brushes.LimeGreen;
                    }
                }
                // The magnetothermal light follows card.inputLowAlarm.
                if (InverterController.featureFlags.use_magnetothermal)
                {
                    if (card.inputLowAlarm)
                    {
                        statemagneto.Background = System.Windows.Media.Brushes.Red;
                    }
                    else
                    {
                        statemagneto.Background = System.Windows.Media.Brushes.LimeGreen;
                    }
                }
                // When the calibration's inverter type equals this looked-up string, neither
                // inverter light is repainted, whatever its feature flag says.
                if (Calibration.curr_calibration.inverter_type != StringResources.LookupString(26938))
                {
                    if (InverterController.featureFlags.use_inverter)
                    {
                        // Light I1 follows inverterFault, and light I2 further down follows
                        // commFault.
                        if (card.inverterFault)
                        {
                            stateI1.Background = System.Windows.Media.Brushes.Red;
                        }
                        else
                        {
                            stateI1.Background = System.Windows.Media.Brushes.LimeGreen;
                        }
                    }
                    if (InverterController.featureFlags.use_inverter2)
                    {
                        if (card.commFault)
                        {
                            stateI2.Background = System.Windows.Media.Brushes.Red;
                        }
                        else
                        {
                            stateI2.Background = System.Windows.Media.Brushes.LimeGreen;
                        }
                    }
                }
                // The status flag behind each light is set only by these lines and cannot be
                // guessed from the light's name. The flow light follows currentLimitAlarm, bfd
                // follows thermalFault, filter2 follows shortCircuitAlarm, air follows
                // phaseLossAlarm, oil follows groundFault, emergency follows sensorFault, door
                // follows motorStall and thermo follows lowPressureAlarm.
                if (InverterController.featureFlags.use_flowswitch)
                {
                    if (card.currentLimitAlarm)
                    {
                        stateflow.Background = System.Windows.Media.Brushes.Red;
                    }
                    else
                    {
                        stateflow.Background = System.Windows.Media.Brushes.LimeGreen;
                    }
                }
                if (InverterController.featureFlags.use_bfdswitch)
                {
                    if (card.thermalFault)
                    {
                        statebfd.Background = System.Windows.Media.Brushes.Red;
                    }
                    else
                    {
                        statebfd.Background = System.Windows.Media.Brushes.LimeGreen;
                    }
                }
                if (InverterController.featureFlags.use_bfdswitch2)
                {
                    if (card.shortCircuitAlarm)
                    {
                        statefilter2.Background = System.Windows.Media.Brushes.Red;
                    }
                    else
                    {
                        statefilter2.Background = System.Windows.Media.Brushes.LimeGreen;
                    }
                }
                if (InverterController.featureFlags.use_airswitch)
                {
                    if (card.phaseLossAlarm)
                    {
                        stateair.Background = System.Windows.Media.Brushes.Red;
                    }
                    else
                    {
                        stateair.Background = System.Windows.Media.Brushes.LimeGreen;
                    }
                }
                if (InverterController.featureFlags.use_oilswitch)
                {
                    if (card.groundFault)
                    {
                        stateoil.Background = System.Windows.Media.Brushes.Red;
                    }
                    else
                    {
                        stateoil.Background = System.Windows.Media.Brushes.LimeGreen;
                    }
                }
                if (InverterController.featureFlags.use_emergencyswitch)
                {
                    if (card.sensorFault)
                    {
                        stateEmergency.Background = System.Windows.Media.Brushes.Red;
                    }
                    else
                    {
                        stateEmergency.Background = System.Windows.Media.Brushes.LimeGreen;
                    }
                }
                if (InverterController.featureFlags.use_doorswitch)
                {
                    if (card.motorStall)
                    {
                        statedoor.Background = System.Windows.Media.Brushes.Red;
                    }
                    else
                    {
                        statedoor.Background = System.Windows.Media.Brushes.LimeGreen;
                    }
                }
                if (InverterController.featureFlags.use_thermoswitch)
                {
                    if (card.lowPressureAlarm)
                    {
                        statethermo.Background = System.Windows.Media.Brushes.Red;
                    }
                    else
                    {
                        statethermo.Background = System.Windows.Media.Brushes.LimeGreen;
                    }
                }
                // The five timeout lights (rele, DRV, pulser, pulser2, power) are repainted on
                // every refreshed tick whatever their feature flag says. A timeout always shows
                // red, and the flag only decides whether the healthy state shows green or slate
                // gray.
                if (InverterController.featureFlags.use_rele)
                {
                    if (card.timeoutA)
                    {
                        ledRele.Background = System.Windows.Media.Brushes.Red;
                    }
                    else
                    {
                        ledRele.Background = System.Windows.Media.Brushes.LimeGreen;
                    }
                }
                else
                {
                    if (card.timeoutA)
                    {
                        ledRele.Background = System.Windows.Media.Brushes.Red;
                    }
                    else
                    {
                        ledRele.Background = System.Windows.Media.Brushes.LightSlateGray;
                    }
                }
                if (InverterController.featureFlags.use_DRV)
                {
                    if (card.timeoutB)
                    {
                        ledDRV.Background = System.Windows.Media.Brushes.Red;
                    }
                    else
                    {
                        ledDRV.Background = System.Windows.Media.Brushes.LimeGreen;
                    }
                }
                else
                {
                    if (card.timeoutB)
                    {
                        ledDRV.Background = System.Windows.Media.Brushes.Red;
                    }
                    else
                    {
                        ledDRV.Background = System.Windows.Media.Brushes.LightSlateGray;
                    }
                }
                if (InverterController.featureFlags.use_pulser)
                {
                    if (card.timeoutD)
                    {
                        ledPulser.Background = System.Windows.Media.Brushes.Red;
                    }
                    else
                    {
                        ledPulser.Background = System.Windows.Media.Brushes.LimeGreen;
                    }
                }
                else
                {
                    if (card.timeoutD)
                    {
                        ledPulser.Background = System.Windows.Media.Brushes.Red;
                    }
                    else
                    {
                        ledPulser.Background = System.Windows.Media.Brushes.LightSlateGray;
                    }
                }
                if (InverterController.featureFlags.use_pulser2)
                {
                    if (card.timeoutE)
                    {
                        ledPulser2.Background = System.Windows.Media.Brushes.Red;
                    }
                    else
                    {
                        ledPulser2.Background = System.Windows.Media.Brushes.LimeGreen;
                    }
                }
                else
                {
                    if (card.timeoutE)
                    {
                        ledPulser2.Background = System.Windows.Media.Brushes.Red;
                    }
                    else
                    {
                        ledPulser2.Background = System.Windows.Media.Brushes.LightSlateGray;
                    }
                }
                // The power light follows timeoutC, not a flag named after power.
                if (InverterController.featureFlags.use_24germh)
                {
                    if (card.timeoutC)
                    {
                        ledPower.Background = System.Windows.Media.Brushes.Red;
                    }
                    else
                    {
                        ledPower.Background = System.Windows.Media.Brushes.LimeGreen;
                    }
                }
                else
                {
                    if (card.timeoutC)
                    {
                        ledPower.Background = System.Windows.Media.Brushes.Red;
                    }
                    else
                    {
                        ledPower.Background = System.Windows.Media.Brushes.LightSlateGray;
                    }
                }
                // Unlike the timeout lights above, the balance light has no fallback color. With
                // use_balance off it keeps its last color.
                if (InverterController.featureFlags.use_balance)
                {
                    if (card.timeoutG)
                    {
                        ledRDS.Background = System.Windows.Media.Brushes.Red;
                    }
                    else
                    {
                        ledRDS.Background = System.Windows.Media.Brushes.LimeGreen;
                    }
                }
                // Only bit value 2 of alarmCode matters here. For example, alarmCode 3 gives 3 & 2
                // = 2 and shows green, while alarmCode 5 gives 0 and shows gray.
                if ((dev.alarmCode & 2) == 2)
                {
                    ledPID.Background = System.Windows.Media.Brushes.LimeGreen;
                }
                else
                {
                    ledPID.Background = System.Windows.Media.Brushes.Gray;
                }
                // The calibration light follows timeoutF and is left alone when use_calibration is
                // off.
                if (InverterController.featureFlags.use_calibration)
                {
                    if (card.timeoutF)
                    {
                        ledCAL.Background = System.Windows.Media.Brushes.Red;
                    }
                    else
                    {
                        ledCAL.Background = System.Windows.Media.Brushes.LimeGreen;
                    }
                }
                // With the cylinder system enabled, four lights, the position text and the
                // injector channel texts are refreshed. Otherwise only ledmodcyl is updated,
                // showing slate gray when no reset is requested.
                if (InverterController.featureFlags.use_cylindersys)
                {
                    if (card.resetRequest)
                    {
                        ledmodcyl.Background = System.Windows.Media.Brushes.Red;
                    }
                    else
                    {
                        ledmodcyl.Background = System.Windows.Media.Brushes.LimeGreen;
                    }
                    if (card.overTempAlarm)
                    {
                        statecyl.Background = System.Windows.Media.Brushes.Red;
                    }
                    else
                    {
                        statecyl.Background = System.Windows.Media.Brushes.LimeGreen;
                    }
                    if (card.standbyFlag)
                    {
                        ledcyl_cal_err.Background = System.Windows.Media.Brushes.Red;
                    }
                    else
                    {
                        ledcyl_cal_err.Background = System.Windows.Media.Brushes.LimeGreen;
                    }
                    // Bits 4 and 8 of auxCodeB drive two separate lights. For example, auxCodeB 12
                    // lights both, auxCodeB 4 lights only ledcyl_on, and auxCodeB 8 lights only
                    // ledcyl_prox.
                    if ((dev.auxCodeB & 4) == 4)
                    {
                        ledcyl_on.Background = System.Windows.Media.Brushes.LimeGreen;
                    }
                    else
                    {
                        ledcyl_on.Background = System.Windows.Media.Brushes.Gray;
                    }
                    if ((dev.auxCodeB & 8) == 8)
                    {
                        ledcyl_prox.Background = System.Windows.Media.Brushes.LimeGreen;
                    }
                    else
                    {
                        ledcyl_prox.Background = System.Windows.Media.Brushes.Gray;
                    }
                    tblock_cyl_pos.Text = dev.auxInt.ToString();
                    // The second literal contains the first, so the first test has to exclude it.
                    // Without that exclusion, those machines would also take the four-channel
                    // branch. Machines matching neither literal leave all four channel texts
                    // untouched.
                    if (Calibration.curr_calibration.machine.Contains("SYRIO") && !Calibration.curr_calibration.machine.Contains("EVOSYRIO"))
                    {
                        tblock_inj_t1.Text = dev.channel1Raw.ToString();
                        tblock_inj_t2.Text = dev.channel2Raw.ToString();
                        tblock_inj_t3.Text = dev.channel3Raw.ToString();
                        tblock_inj_t4.Text = dev.channel4Raw.ToString();
                    }
                    else if (Calibration.curr_calibration.machine.Contains("EVOSYRIO"))
                    {
                        tblock_inj_t1.Text = dev.channel1Raw.ToString();
                        tblock_inj_t2.Text = dev.channel2Raw.ToString();
                    }
                }
                else
                {
                    if (card.resetRequest)
                    {
                        ledmodcyl.Background = System.Windows.Media.Brushes.Red;
                    }
                    else
                    {
                        ledmodcyl.Background = System.Windows.Media.Brushes.LightSlateGray;
                    }
                }
                // creditStatusChanged is true only on the tick where the credit state differs from
                // the one seen last. The red and yellow states therefore set their light and text
                // once, on that change, and leave textInfo free for other messages afterwards.
                // State 1 is different: it refreshes every tick and shows any pending reply.
                if (credit_device && controllerLink != null)
                {
                    // lastCreditStatus keeps its value across calls. On the first call it differs
                    // from the link status unless the two already match, in which case no change
                    // is flagged.
                    if (lastCreditStatus != controllerLink.Status)
                    {
                        creditStatusChanged = true;
                        lastCreditStatus = controllerLink.Status;
                    }
                    else
                    {
                        creditStatusChanged = false;
                    }
                    if (controllerLink.Status == 1)
                    {
                        led_cred.Background = System.Windows.Media.Brushes.LimeGreen;
                        // The reply is split on a separator character whose code comes from
                        // ResourceAccess. The first part is used as a resource key and the second
                        // part is appended as is. For example, "keyXtext" with X as the separator
                        // shows the resource for "key" followed by "text".
                        var reply = controllerLink.TakePendingMessage();
                        if (reply != null)
                        {
                            var pair = reply.Split((char)ResourceAccess.GetInt(93));
                            textInfo.Text = (string)Application.Current.Resources[pair[0]] + pair[1];
                        }
                    }
                    else if (controllerLink.Status == 2)
                    {
                        // Status 2 shows red, and statuses 3 and 4 show yellow with different
                        // texts. Each is applied only on the tick of the change. Any status
                        // outside 1 to 4 leaves the light and text as they were.
                        if (creditStatusChanged)
                        {
                            led_cred.Background = System.Windows.Media.Brushes.Red;
                            textInfo.Text = (string)Application.Current.Resources["credit_error"];
                        }
                    }
                    else if (controllerLink.Status == 3)
                    {
                        if (creditStatusChanged)
                        {
                            led_cred.Background = System.Windows.Media.Brushes.Yellow;
                            textInfo.Text = (string)Application.Current.Resources["credit_wait"];
                        }
                    }
                    else if (controllerLink.Status == 4)
                    {
                        if (creditStatusChanged)
                        {
                            led_cred.Background = System.Windows.Media.Brushes.Yellow;
                            textInfo.Text = (string)Application.Current.Resources["credit_wait_debit"];
                        }
                    }
                }
                else
                {
                    // The credit light goes gray on every refreshed tick when there is no credit
                    // device or no controller link.
                    led_cred.Background = System.Windows.Media.Brushes.LightSlateGray;
                }
                // This block runs only for the one machine whose name exactly equals the looked-up
                // string. A non-empty error text from InverterController replaces textInfo on
                // every tick, after the stage and credit texts above.
                if (Calibration.curr_calibration.machine == StringResources.LookupString(26893))
                {
                    tblock_VSams.Text = PumpCommandSender.Setpoint.ToString();
                    string error = InverterController.GetErrorText();
                    if (error != "")
                    {
                        textInfo.Text = error;
                    }
                    // The fan button color follows PumpCommandSender.Armed: yellow-green when
                    // armed, azure when not.
                    if (PumpCommandSender.Armed)
                    {
                        btn_Fan.Background = System.Windows.Media.Brushes.YellowGreen;
                    }
                    else
                    {
                        btn_Fan.Background = System.Windows.Media.Brushes.Azure;
                    }
                }
                // The raw readings are shown with plain ToString. These texts are not rounded and
                // use the current culture's number format.
                tblock_press_inp_pump.Text = dev.inputPumpRaw.ToString();
                tblock_press_int_pump.Text = dev.pumpTempRaw.ToString();
                tblock_temp_tank.Text = dev.temp1Raw.ToString();
                tblock_temp_backinj.Text = dev.temp2Raw.ToString();
                tblock_temp_outpump.Text = dev.temp3Raw.ToString();
                tblock_kobold.Text = dev.injectionTimeRaw.ToString();
                tblock_titan.Text = dev.pumpFlowRaw.ToString();
                tblock_rds.Text = dev.rdsTempRaw.ToString();
                tblock_I_DRVR.Text = dev.speedRaw.ToString();
                tblock_ch3.Text = dev.auxRaw2.ToString();
                // The value -1 leaves the frame counter text unchanged, so the last valid count
                // stays on screen.
                if (dev.auxRaw != -1) tblock_cnt_frame.Text = dev.auxRaw.ToString();
                tblock_rele_status.Text = dev.auxCodeA.ToString();
                // The six input states are joined with line feeds (character 10) so that they
                // stack one per line in a single text block.
                tblock_counter.Text = dev.inputStateA.ToString() + (char)10 + dev.inputStateB.ToString() + (char)10 +
                                      dev.inputStateC.ToString() + (char)10 + dev.inputStateD.ToString() + (char)10 +
                                      dev.inputStateE.ToString() + (char)10 + dev.inputStateF.ToString();
                tblock_I_DRVP.Text = dev.pressureRaw.ToString();
                tblock_I_RPO.Text = dev.flowRaw.ToString();
                tblock_anl2.Text = dev.intakeTempRaw.ToString();
                tblock_anl3.Text = dev.coilTempRaw.ToString();
                tblock_meas_dens.Text = dataStore.density.ToString();
                tblock_alcol1.Text = dataStore.alarmsWord1.ToString();
                tblock_alcol2.Text = dataStore.alarmsWord2.ToString();
                tblock_coriolis_temp.Text = dataStore.temperature.ToString();
                tblock_rr_status.Text = InverterController.statusWord.ToString();
                // Rounding to one decimal place turns, for example, 23.46 into 23.5.
                tblock_oiltemp.Text = Math.Round(dev.temperature1, 1).ToString();
                // StartRelay takes precedence over StopRelay. When neither is set the image is
                // cleared, and a new BitmapImage is created on every tick either relay is on.
                if (relays.StartRelay)
                {
                    img_temp_tank.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("res/temp1.png", UriKind.Relative));
                }
                else if (relays.StopRelay)
                {
                    img_temp_tank.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("res/temp2.png", UriKind.Relative));
                }
                else
                {
                    img_temp_tank.Source = null;
                }
                if (showPumpTemperature)
                {
                    tblock_PumpTemp.Text = dev.temperature3.ToString();
                }
                if (showInputPressure)
                {
                    // The rounded value is written back into dev. It is then shown with each
                    // occurrence of one character, whose code comes from ResourceAccess, replaced
                    // by another.
                    dev.supplyPressure = (float)Math.Round(dev.supplyPressure, 2);
                    tblock_input_press.Text = dev.supplyPressure.ToString().Replace((char)ResourceAccess.GetInt(84), (char)ResourceAccess.GetInt(94));
                }
                if (showInternalPressure)
                {
                    // This writes back into dev as well, so the pressure gauge further down reads
                    // the two-decimal value of pumpTempAverage when showInternalPressure is set.
                    dev.pumpTempAverage = (float)Math.Round(dev.pumpTempAverage, 2);
                    tblock_internal_press.Text = dev.pumpTempAverage.ToString().Replace((char)ResourceAccess.GetInt(84), (char)ResourceAccess.GetInt(94));
                }
                bool showBackTemp = true;
                // For machines whose name contains the looked-up substring, when the injector
                // manufacturer differs from the looked-up name, the back-temperature text is fixed
                // to a looked-up string and the live value is not shown.
                if (Calibration.curr_calibration.machine.Contains(StringResources.LookupString(27080)) && !(ParamDataInj.current_InjectorData.Manufacturer == StringResources.LookupString(27086)))
                {
                    tblock_injbacktemp.Text = StringResources.LookupString(27076);
                    showBackTemp = false;
                }

                if (showBackTemp)
                {
                    // Values below the threshold from ResourceAccess are shown with the same
                    // character swap as the pressures. A value at or above the threshold shows
                    // "-".
                    if (dev.temperature2 < ResourceAccess.GetFloat(131))
                    {
                        tblock_injbacktemp.Text = dev.temperature2.ToString().Replace((char)ResourceAccess.GetInt(84), (char)ResourceAccess.GetInt(94));
                    }
                    else
                    {
                        tblock_injbacktemp.Text = "-";
                    }
                }

                // This checks the instance field calibration, not the static
                // Calibration.curr_calibration used elsewhere. When it is null, the pressure gauge
                // gets the value from ResourceAccess.GetDouble(1).
                if (calibration != null)
                {
                    if (calibration.machine.Contains(StringResources.LookupString(26893)))
                    {
                        pressureIndicator.Value = dev.pumpTempAverage;
                    }
                    else
                    {
                        // A PumpId of 0 shows the GetDouble(1) value. A PumpId below the limit
                        // from GetInt(56) shows rpmAverage directly. Larger ids snap to the id
                        // when rpmAverage is close to it.
                        if (PumpCommandSender.PumpId == 0)
                        {
                            pressureIndicator.Value = ResourceAccess.GetDouble(1);
                        }
                        else
                        {
                            if (PumpCommandSender.PumpId < ResourceAccess.GetInt(56))
                            {
                                pressureIndicator.Value = dev.rpmAverage;
                            }
                            else
                            {
                                // With PumpId 1500 and a tolerance T from GetInt(100), any
                                // rpmAverage from 1500 − T to 1500 + T, ends included, shows
                                // exactly 1500. Anything outside that range shows the measured
                                // average.
                                if (dev.rpmAverage >= PumpCommandSender.PumpId - ResourceAccess.GetInt(100) && dev.rpmAverage <= PumpCommandSender.PumpId + ResourceAccess.GetInt(100))
                                {
                                    pressureIndicator.Value = PumpCommandSender.PumpId;
                                }
                                else
                                {
                                    pressureIndicator.Value = dev.rpmAverage;
                                }
                            }
                        }
                    }
                }
                else
                {
                    pressureIndicator.Value = ResourceAccess.GetDouble(1);
                }
                // The gauge first gets the instantaneous speed. It is replaced by the average when
                // the machine name contains one literal while grouprpm is visible, or when it
                // contains the other literal.
                pumpRMP.Value = dev.rotationSpeed;
                if ((Calibration.curr_calibration.machine.Contains("INTEL") && grouprpm.Visibility == Visibility.Visible) || Calibration.curr_calibration.machine.Contains("EVOSYRIO"))
                {
                    pumpRMP.Value = dev.rotationSpeedAverage;
                }
                string running_process_type = dataStore.GetActiveProfile();
                // In this looked-up profile, all three flow gauges are reset to the GetDouble(1)
                // value and acquisition readings are reset on every refreshed tick.
                if (running_process_type == StringResources.LookupString(26938))
                {
                    flowInjIndicator.Value = ResourceAccess.GetDouble(1);
                    flowPumpIndicator.Value = ResourceAccess.GetDouble(1);
                    backflowPumpIndicator.Value = ResourceAccess.GetDouble(1);
                    acquisition.ResetReadings();
                }
                else if (running_process_type == "inj_man" || running_process_type == "inj_auto")
                {
                    if (InverterController.featureFlags.use_cylindersys)
                    {
                        // In the cylinder system with DelayEnd 0, inj_auto shows flowAverage and
                        // inj_man shows cylinderPressureAverage, and only this path updates the
                        // backflow gauge. With any other DelayEnd the backflow gauge keeps its
                        // last value.
                        if (ParamDataInj.current_InjectorData.DelayEnd == 0)
                        {
                            if (running_process_type == "inj_auto")
                                flowInjIndicator.Value = dev.flowAverage;
                            else
                                flowInjIndicator.Value = dev.cylinderPressureAverage;
                            backflowPumpIndicator.Value = dev.backflowAverage;
                        }
                        else
                            flowInjIndicator.Value = dev.flowAverage;
                    }
                    else
                        flowInjIndicator.Value = dev.flowAverage;

                    // The text shows "N.A." for inj_auto and for an rtOffsetTemp of -1. It shows
                    // "Ov." when the value reaches the limit from GetInt(179).
                    if (running_process_type == "inj_man" && dev.rtOffsetTemp != -1)
                    {
                        if (dev.rtOffsetTemp < ResourceAccess.GetInt(179))
                            tblock_RTinj.Text = dev.rtOffsetTemp.ToString();
                        else
                            tblock_RTinj.Text = "Ov.";
                    }
                    else
                        tblock_RTinj.Text = "N.A.";
                }
                else if (running_process_type == "pump_auto")
                {
                    // The pump flow is flowAverage divided by the GetFloat(11) factor. If
                    // use_coriolis is set, the pump gauge is then overwritten with
                    // dataStore.averageFlow, but the backflow gauge keeps the scaled or backflow
                    // value chosen just above.
                    flowPumpIndicator.Value = dev.flowAverage / ResourceAccess.GetFloat(11);
                    if (Calibration.curr_calibration.backf_pump_kob)
                        backflowPumpIndicator.Value = dev.flowAverage / ResourceAccess.GetFloat(11);
                    else
                        backflowPumpIndicator.Value = dev.backflowAverage;

                    if (Calibration.curr_calibration.use_coriolis)
                        flowPumpIndicator.Value = dataStore.averageFlow;
                }

                // The stage is read a second time, and the chart branches follow this reading. It
                // can differ from the one used for the status text if the stage changed during the
                // steps above.
                stage = dataStore.GetActiveStage();
                if (stage == "testing_ready")
                {
                    // The points come from the gauges, not from dev. They carry whatever the
                    // gauges show now, including values left over from earlier ticks for any gauge
                    // this tick did not set.
                    AppendFlowPoints((float)flowInjIndicator.Value, (float)flowPumpIndicator.Value, (float)pressureIndicator.Value, dataStore.GetActiveProfile());
                    UpdateChartSeries(dataStore.GetActiveProfile());
                }
                else if (stage == "manual_testing")
                {
                    if (running_process_type == "inj_man" || running_process_type == "inj_auto")
                    {
                        if (InverterController.featureFlags.use_cylindersys)
                        {
                            if (ParamDataInj.current_InjectorData.DelayEnd == 0)
                            {
                                // The source choice here matches the flow gauge above:
                                // cylinderPressureAverage for inj_man in the cylinder system with
                                // DelayEnd 0, and flowAverage in every other case.
                                if (running_process_type == "inj_man")
                                    AppendInjectionPoint(dev.cylinderPressureAverage);
                                else
                                    AppendInjectionPoint(dev.flowAverage);
                            }
                            else
                                AppendInjectionPoint(dev.flowAverage);
                        }
                        else
                            AppendInjectionPoint(dev.flowAverage);
                        // Setting ItemsSource to null before assigning the same collection again
                        // matters. Assigning an equal reference to a dependency property raises no
                        // change, so without the null step the series would not rebind to the new
                        // points.
                        SerieFlowAutoInj.ItemsSource = null;
                        SerieFlowAutoInj.ItemsSource = injectionPlotGraphs;
                        RefreshInjectionView();

                    }
                    else if (running_process_type == "pump_auto")
                    {
                        // The auto-pump chart uses the same source rule as the pump flow gauge:
                        // dataStore.averageFlow with coriolis, otherwise flowAverage scaled by
                        // GetFloat(11).
                        if (Calibration.curr_calibration.use_coriolis)
                            AppendAutoPumpFlowPoint(dataStore.averageFlow);
                        else
                            AppendAutoPumpFlowPoint(dev.flowAverage / ResourceAccess.GetFloat(11));
                        SerieFlowAutoPump.ItemsSource = null;
                        SerieFlowAutoPump.ItemsSource = autoPumpFlowPlotGraphs;
                        RefreshPumpView();
                    }
                }
                else if (stage == "world_connection")
                {
                    // While the stage is world_connection, the test enabled state is recomputed
                    // and the control groups are re-enabled on every refreshed tick.
                    RefreshTestEnabledState();
                    SetGroupsEnabled(true, true);
                }
                if (stage == "manual_testing" || stage == "world_connection")
                {
                    // In these two stages, the vacuum button's caption and color follow
                    // PumpCommandSender.Verbose: yellow-green when it is set, azure when not.
                    if (!PumpCommandSender.Verbose)
                    {
                        btn_Vacuum.Content = StringResources.LookupString(27009);
                        btn_Vacuum.Background = System.Windows.Media.Brushes.Azure;
                    }
                    else
                    {
                        btn_Vacuum.Content = StringResources.LookupString(27012);
                        btn_Vacuum.Background = System.Windows.Media.Brushes.YellowGreen;
                    }
                }
                // Each relay flag drives one fixed light, and the pairing is set only by these
                // lines. For example, StartRelay lights the cooling light and StopRelay lights the
                // reserve-tank light, the same two flags that choose the tank image above.
                if (relays.PumpRelay)
                {
                    ledEV_DIR.Background = System.Windows.Media.Brushes.GreenYellow;
                }
                else
                {
                    ledEV_DIR.Background = System.Windows.Media.Brushes.Gray;
                }
                if (relays.ValveRelay)
                {
                    ledEV_BACK.Background = System.Windows.Media.Brushes.GreenYellow;
                }
                else
                {
                    ledEV_BACK.Background = System.Windows.Media.Brushes.Gray;
                }
                if (relays.AlarmRelay)
                {
                    ledEV_PUMP.Background = System.Windows.Media.Brushes.GreenYellow;
                }
                else
                {
                    ledEV_PUMP.Background = System.Windows.Media.Brushes.Gray;
                }
                if (relays.StartRelay)
                {
                    ledEV_COOLING.Background = System.Windows.Media.Brushes.GreenYellow;
                }
                else
                {
                    ledEV_COOLING.Background = System.Windows.Media.Brushes.Gray;
                }
                if (relays.StopRelay)
                {
                    ledEV_RES_TANK.Background = System.Windows.Media.Brushes.GreenYellow;
                }
                else
                {
                    ledEV_RES_TANK.Background = System.Windows.Media.Brushes.Gray;
                }
                if (relays.DriveRelay)
                {
                    ledEV_CH1.Background = System.Windows.Media.Brushes.GreenYellow;
                }
                else
                {
                    ledEV_CH1.Background = System.Windows.Media.Brushes.Gray;
                }
                if (relays.BrakeRelay)
                {
                    ledEV_CH2.Background = System.Windows.Media.Brushes.GreenYellow;
                }
                else
                {
                    ledEV_CH2.Background = System.Windows.Media.Brushes.Gray;
                }
                if (relays.HeaterRelay)
                {
                    ledEV_CH3.Background = System.Windows.Media.Brushes.GreenYellow;
                }
                else
                {
                    ledEV_CH3.Background = System.Windows.Media.Brushes.Gray;
                }
                if (relays.FanRelay)
                {
                    ledEV_CH4.Background = System.Windows.Media.Brushes.GreenYellow;
                }
                else
                {
                    ledEV_CH4.Background = System.Windows.Media.Brushes.Gray;
                }
                if (relays.LampRelay)
                {
                    ledEV_CH5.Background = System.Windows.Media.Brushes.GreenYellow;
                }
                else
                {
                    ledEV_CH5.Background = System.Windows.Media.Brushes.Gray;
                }
                if (relays.ChargeRelay)
                {
                    ledEV_CH6.Background = System.Windows.Media.Brushes.GreenYellow;
                }
                else
                {
                    ledEV_CH6.Background = System.Windows.Media.Brushes.Gray;
                }
                if (relays.BypassRelay)
                {
                    ledEV_VACUUM.Background = System.Windows.Media.Brushes.GreenYellow;
                }
                else
                {
                    ledEV_VACUUM.Background = System.Windows.Media.Brushes.Gray;
                }
                if (relays.PurgeRelay)
                {
                    ledEV_PRESSURE.Background = System.Windows.Media.Brushes.GreenYellow;
                }
                else
                {
                    ledEV_PRESSURE.Background = System.Windows.Media.Brushes.Gray;
                }
                if (relays.DrainRelay)
                {
                    ledEV_MEAS_PUMP.Background = System.Windows.Media.Brushes.GreenYellow;
                }
                else
                {
                    ledEV_MEAS_PUMP.Background = System.Windows.Media.Brushes.Gray;
                }
                if (relays.LockRelay)
                {
                    ledEV_AIR.Background = System.Windows.Media.Brushes.GreenYellow;
                }
                else
                {
                    ledEV_AIR.Background = System.Windows.Media.Brushes.Gray;
                }
                if (relays.ResetRelay)
                {
                    ledEV_KIT.Background = System.Windows.Media.Brushes.GreenYellow;
                }
                else
                {
                    ledEV_KIT.Background = System.Windows.Media.Brushes.Gray;
                }
            }
            // This block runs on ticks 5, 10, 15 and so on, whatever the current mode. With a mode
            // other than 2, it is the only light and control update that still happens.
            if ((startTicks % 5) == 0)
            {
                // The connection light reflects CivDataGrid.isConnectionOpen, so a dropped
                // connection can take up to five ticks to show red.
                if (InverterController.featureFlags.use_thermik)
                {
                    if (!CivDataGrid.isConnectionOpen)
                    {
                        statecor.Background = System.Windows.Media.Brushes.Red;
                    }
                    else
                    {
                        statecor.Background = System.Windows.Media.Brushes.LimeGreen;
                    }
                }

                // The user is compared with one fixed literal name, and the extra voltage and coil
                // controls are shown only for that user. Because this is rechecked every fifth
                // tick, a user change takes effect within five ticks.
                if (WinUser.GetCurrUser() == "TECHNICIAN A.")
                {
                    if (rabottiWindow != null)
                    {
                        rabottiWindow.SetTextInfo(debug_information);
                        rabottiWindow.SetTextVolt(volt_information);
                        rabottiWindow.SetTextiART(dev.intakeTemp.ToString());
                        rabottiWindow.SetTextDRV3(PumpCommandSender.RegulatorCode.ToString());
                    }
                    NumUpDwVolt.Visibility = Visibility.Visible;
                    BtnSetVolt.Visibility = Visibility.Visible;
                    textCoil1delay.Visibility = Visibility.Visible;
                    textCoil2delay.Visibility = Visibility.Visible;
                    textCoil2pulse.Visibility = Visibility.Visible;
                    // The three controls specific to this machine are shown or hidden only when
                    // the machine name exactly equals the looked-up string. On other machines they
                    // keep their current visibility.
                    if (Calibration.curr_calibration.machine == StringResources.LookupString(26893))
                    {
                        BtnSetRPO1.Visibility = Visibility.Visible;
                        NumUpDwRPO1.Visibility = Visibility.Visible;
                        chk_skip_samson.Visibility = Visibility.Visible;
                    }
                }
                else
                {
                    NumUpDwVolt.Visibility = Visibility.Hidden;
                    BtnSetVolt.Visibility = Visibility.Hidden;
                    textCoil1delay.Visibility = Visibility.Hidden;
                    textCoil2delay.Visibility = Visibility.Hidden;
                    textCoil2pulse.Visibility = Visibility.Hidden;
                    if (Calibration.curr_calibration.machine == StringResources.LookupString(26893))
                    {
                        BtnSetRPO1.Visibility = Visibility.Hidden;
                        NumUpDwRPO1.Visibility = Visibility.Hidden;
                        chk_skip_samson.Visibility = Visibility.Hidden;
                    }
                }
                if (TabAcq.Visibility == Visibility.Visible)
                {
                    // IsChecked is a nullable bool, so comparing it with true treats an
                    // indeterminate checkbox the same as an unchecked one. Both curves are
                    // refreshed only while the acquisition tab is visible.
                    if (chk_auto_ref.IsChecked == true) RefreshVectorCurve();
                    if (chk_auto_press.IsChecked == true) PlotCurveData();
                }
            }

            // The first message is taken before the window check. When rabottiWindow is null,
            // that one message is discarded and the rest stay queued for later ticks.
            string info = acquisition.NextStatusMessage();
            if (rabottiWindow != null)
            {
                // The info panel is shown only for the same fixed user name checked above. Unlike
                // that check, this one runs on every call whenever rabottiWindow exists.
                if (WinUser.GetCurrUser() == "TECHNICIAN A.")
                {
                    rabottiWindow.winRabottiInfo.Visibility = Visibility.Visible;
                }
                else
                {
                    rabottiWindow.winRabottiInfo.Visibility = Visibility.Hidden;
                }
                rabottiWindow.SetTextDRV3(PumpCommandSender.RegulatorCode.ToString());
                // The loop stops at the first null from NextStatusMessage, so every message queued
                // up to that point is added to the scroll view in a single call.
                while (true)
                {
                    if (info != null)
                    {
                        rabottiWindow.AddScrollData(info);
                        info = acquisition.NextStatusMessage();
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }
    }
}
