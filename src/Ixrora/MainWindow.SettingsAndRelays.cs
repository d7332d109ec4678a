/*
 * Handles the calibration settings page and the manual relay and channel controls of the main
 * window. Saving is allowed only in one configuration state and only for an admin. It reads every
 * calibration control into a new Calibration, saves it and reloads the window's calibration. It
 * then queues a thread message, reapplies machine visibility and, when
 * InverterController.featureFlags.isSingleQ100 is set, sends the shots value to the pump. Input
 * filters limit what can be typed into numeric boxes, and the inverter choice enables or disables
 * the speed fields. Relay indicators, the fan and valve helpers and manual channel selection all
 * build byte payloads for a "shm_th_input" Frame sent through acquisition.transmit_message_to_CAN.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace Ixrora
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {

        #region Load Data from Calibration and save

        /// <summary>
        /// Runs only when GetConfState returns "1" and WinUser.IsAdmin is true; otherwise one of
        /// two alerts is shown and nothing is read or saved. Every control is read before Save is
        /// called, so a single bad field aborts the whole save and leaves the stored calibration as
        /// it was.
        /// </summary>
        private void OnSaveClick(object sender, RoutedEventArgs e)
        {
            if (dataStore.GetConfState() == "1")
            {
                if (WinUser.IsAdmin())
                {
                    try
                    {
                        // Fields not assigned below keep whatever value the Calibration
                        // constructor gives them. This covers num_channels when num_ch is null and
                        // the COM ports when nothing is selected.
                        Calibration new_calib = new Calibration();
                        // A null SelectedItem throws NullReferenceException here, which the catch
                        // below turns into the error dialog.
                        new_calib.machine = cbox_machine.SelectedItem.ToString();
                        new_calib.serial = tbox_sn.Text;
                        new_calib.ip_board = tbox_ip.Text;
                        // Convert.ToInt32 on text throws FormatException for an empty or
                        // non-numeric box and OverflowException beyond the Int32 range. Either one
                        // skips to the catch before Save, so nothing is stored.
                        new_calib.port_board = Convert.ToInt32(tbox_port.Text);
                        new_calib.ip_server = tbox_ip_server.Text;
                        new_calib.ip_inverter = tbox_ip_inverter.Text;
                        new_calib.port_server = Convert.ToInt32(tbox_port_server.Text);
                        new_calib.ztemp1 = Convert.ToInt32(tbox_ztemp1.Text);
                        new_calib.ztemp2 = Convert.ToInt32(tbox_ztemp2.Text);
                        new_calib.ztemp3 = Convert.ToInt32(tbox_ztemp3.Text);
                        new_calib.ktemp1 = Convert.ToSingle(num_ktemp1.Value);
                        new_calib.ktemp2 = Convert.ToSingle(num_ktemp2.Value);
                        new_calib.ktemp3 = Convert.ToSingle(num_ktemp3.Value);
                        new_calib.min_temp_test = Convert.ToInt32(tbox_mintemp.Text);
                        new_calib.setpoint_temp = Convert.ToInt32(tbox_setpoint.Text); 

                        new_calib.kf_inj = Convert.ToInt32(tbox_kfinj.Text);
                        new_calib.kf_inj2 = Convert.ToInt32(tbox_kfinj2.Text);

                        new_calib.kf_pump = Convert.ToInt32(tbox_kfpump.Text);
                        new_calib.cyl_diam = Convert.ToSingle(textbox_kcyl.Value);
                        new_calib.shots_cyl = Convert.ToInt32(num_shots_ave.Value);
                        new_calib.n_meausure = Convert.ToInt32(num_meas_test.Value);
                        new_calib.kobold_toll = Convert.ToSingle(num_koboldtoll.Value);

                        new_calib.zrds = Convert.ToInt32(tbox_zrds.Text);
                        new_calib.krds = Convert.ToSingle(num_krds.Value);

                        // Casting the nullable IsChecked to bool throws InvalidOperationException
                        // if the checkbox is indeterminate, which also ends in the error dialog.
                        new_calib.internal_pump = (bool)chkb_intpump.IsChecked;
                        new_calib.zintpump = Convert.ToInt32(tbox_zintpump.Text);
                        new_calib.kintpump = Convert.ToSingle(num_kintpump.Value);

                        new_calib.input_pump = (bool)chkb_inppump.IsChecked;
                        new_calib.zinp_pump = Convert.ToSingle(tbox_zinppump.Value);
                        new_calib.kinp_pump = Convert.ToSingle(num_kinppump.Value);

                        new_calib.ziart = Convert.ToInt32(tbox_ziart.Text);
                        new_calib.kiart = Convert.ToSingle(num_kiart.Value);

                        new_calib.pump_rpo_current = Convert.ToSingle(num_Irpo.Value);
                        // The offset is the displayed value multiplied by
                        // ResourceAccess.GetInt(46) and stored as Int16; a product outside the
                        // Int16 range throws OverflowException and aborts the save.
                        new_calib.offset_prox = Convert.ToInt16(num_DeltaProx.Value * ResourceAccess.GetInt(46));
                        new_calib.pump_backflow = (bool)ckbox_pumpback.IsChecked;

                        new_calib.cooling_low = Convert.ToInt32(tbox_coolLow.Text);
                        new_calib.cooling_high = Convert.ToInt32(tbox_coolHigh.Text);
                        new_calib.cooling_pressure = Convert.ToInt32(tbox_coolPress.Text);
                        new_calib.cooling_pulsetime = Convert.ToInt32(tbox_coolPulse.Text);

                        new_calib.inverter_type = cbox_inverter.SelectedItem.ToString();
                        // An empty COM port selection does not fail the save: the field is simply
                        // left untouched, unlike the machine, inverter and drive combo boxes,
                        // which throw on a null selection.
                        if (cbox_com.SelectedItem != null)
                        {
                            new_calib.com_port_modbus = cbox_com.SelectedItem.ToString();
                        }
                        new_calib.drv_type = cbox_drv.SelectedItem.ToString();
                        // Max speed and kspeed are read even when OnInverterSelectionChanged has
                        // disabled them, so a disabled box must still hold a valid integer or the
                        // save fails.
                        new_calib.max_speed = Convert.ToInt32(tbox_maxspeed.Text);
                        new_calib.kspeed = Convert.ToSingle(num_kspeed.Value);

                        new_calib.ip_board = tbox_ip.Text;
                        new_calib.port_board = Convert.ToInt32(tbox_port.Text);
                        new_calib.ip_server = tbox_ip_server.Text;
                        new_calib.ip_inverter = tbox_ip_inverter.Text;
                        new_calib.port_server = Convert.ToInt32(tbox_port_server.Text);
                        // Convert.ToInt16 rounds to the nearest whole number, with ties going to
                        // the even value (2.5 becomes 2, 3.5 becomes 4), rather than truncating;
                        // the per-channel thresholds below behave the same way.
                        new_calib.rt_threshold = Convert.ToInt16(num_rt_th.Value);
                        new_calib.rt_offset = Convert.ToInt32(num_rt_off.Value);
                        new_calib.kv_piezo = Convert.ToSingle(num_kpiezo.Value);

                        new_calib.pulser2 = (bool)checkb_puls2.IsChecked;
                        new_calib.shortc = (bool)checkb_short.IsChecked;
                        new_calib.acq_board = (bool)check_acq_board.IsChecked;
                        new_calib.use_coriolis = (bool)check_coriol.IsChecked;
                        new_calib.low_pressure_ctrl = (bool)check_low_press_ctrl.IsChecked;

                        // Rounded to ResourceAccess.GetInt(3) decimal places with Math.Round's
                        // default to-even rounding before being stored as float.
                        new_calib.max_I_drv3 = (float)Math.Round(Convert.ToSingle(num_max_Idrv3.Value), ResourceAccess.GetInt(3));

                        new_calib.k_plot = Convert.ToSingle(num_k_plot.Value);
                        new_calib.z_plot = Convert.ToSingle(num_z_plot.Value);

                        // Each backflow radio button's state is stored as its own flag rather than
                        // as a single choice.
                        new_calib.backf_pump_kob = (bool)rb_back_kobold.IsChecked;
                        new_calib.backf_pump_tit = (bool)rb_back_titan.IsChecked;

                        //new calibration parameters
                        new_calib.ztemp_ch1 = Convert.ToInt32(tbox_ztemp_ch1.Text);
                        new_calib.ztemp_ch2 = Convert.ToInt32(tbox_ztemp_ch2.Text);
                        new_calib.ztemp_ch3 = Convert.ToInt32(tbox_ztemp_ch3.Text);
                        new_calib.ztemp_ch4 = Convert.ToInt32(tbox_ztemp_ch4.Text);

                        new_calib.ktemp_ch1 = Convert.ToSingle(num_ktemp_ch1.Value);
                        new_calib.ktemp_ch2 = Convert.ToSingle(num_ktemp_ch2.Value);
                        new_calib.ktemp_ch3 = Convert.ToSingle(num_ktemp_ch3.Value);
                        new_calib.ktemp_ch4 = Convert.ToSingle(num_ktemp_ch4.Value);

                        new_calib.rt_threshold_ch1 = Convert.ToInt16(num_rt_th_ch1.Value);
                        new_calib.rt_threshold_ch2 = Convert.ToInt16(num_rt_th_ch2.Value);
                        new_calib.rt_threshold_ch3 = Convert.ToInt16(num_rt_th_ch3.Value);
                        new_calib.rt_threshold_ch4 = Convert.ToInt16(num_rt_th_ch4.Value);

                        new_calib.rt_offset_ch1 = Convert.ToInt32(num_rt_off_ch1.Value);
                        new_calib.rt_offset_ch2 = Convert.ToInt32(num_rt_off_ch2.Value);
                        new_calib.rt_offset_ch3 = Convert.ToInt32(num_rt_off_ch3.Value);
                        new_calib.rt_offset_ch4 = Convert.ToInt32(num_rt_off_ch4.Value);

                        // num_ch may be null, in which case num_channels is not set;
                        // Convert.ToByte throws OverflowException for values above 255 or below 0.
                        if (num_ch != null)
                            new_calib.num_channels = Convert.ToByte(num_ch.Value);

                        if (cbox_com_crdev.SelectedItem != null)
                        {
                            new_calib.com_cr_port = cbox_com_crdev.SelectedItem.ToString();
                        }

                        // Save is handed the same object it is called on. ApplyMachineVisibility
                        // below runs only after the window's calibration field has been reloaded
                        // from storage.
                        new_calib.Save(new_calib);

                        // Set local to new calibration 
                        calibration = calibration.GetData();

                        // This message is queued only after a successful save and reload. An
                        // exception from here on still shows the error dialog even though the
                        // calibration is already saved.
                        ThMessage msg = new ThMessage();
                        msg.id_message = ResourceAccess.GetInt(239);
                        MessageQueues thmsg = new MessageQueues();
                        thmsg.Enqueue(msg, ResourceAccess.GetInt(3));

                        ApplyMachineVisibility();

                        // shots_cyl is pushed to the pump only in the single Q100 configuration.
                        // The byte cast keeps the low eight bits, so a value of 300 would be sent
                        // as 44.
                        if (InverterController.featureFlags.isSingleQ100)
                        {
                            PumpCommandSender.SendReserveByte((byte)new_calib.shots_cyl);
                        }

                        // The success dialog is reached only when the save and every follow-up
                        // step have completed.
                        MessageBox.Show(Application.Current.Resources["sentence118"].ToString(), Application.Current.Resources["sentence56"].ToString(), MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                    catch(Exception)
                    {
                        // Every exception type from the whole block ends up here; the exception
                        // itself is discarded and only a generic dialog is shown.
                        MessageBox.Show(Application.Current.Resources["sentence77"].ToString(), Application.Current.Resources["sentence76"].ToString(), MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
                else
                {
                    RadWindow.Alert(Application.Current.Resources["sentence117"].ToString());
                    return;
                }
            }
            else
            {
                // Reached when the configuration state is anything other than "1"; the admin check
                // is then not performed.
                RadWindow.Alert(Application.Current.Resources["sentence116"].ToString());
            }
        }

        private void OnRefreshClick(object sender, RoutedEventArgs e)
        {
            // Unlike saving, reloading requires neither the configuration state nor admin rights.
            LoadCalibrationToUi();
        }


        #endregion

        #region interface functions !

        /// <summary>
        /// Blocks a text input event when any character in e.Text is not a digit; an empty e.Text
        /// passes. char.IsDigit accepts all Unicode decimal digits, not just 0 to 9.
        /// </summary>
        private void OnDigitsOnlyInput(object sender, TextCompositionEventArgs e)
        {
            string txt = e.Text;
            int i = 0;
            while (i < txt.Length)
            {
                if (!char.IsDigit(txt[i]))
                {
                    e.Handled = true;
                    return;
                }
                i += 1;
            }
        }

        /// <summary>
        /// Lets through only digits, '.', ',', '+' and '-'. It checks each character but not their
        /// order or count, so "1-2,3." is accepted keystroke by keystroke and is only rejected
        /// later by the conversion in OnSaveClick.
        /// </summary>
        void OnDecimalInput(object sender, TextCompositionEventArgs e)
        {
            string sep = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            string txt = e.Text;
            int i = 0;
            while (i < txt.Length)
            {
                char c = txt[i];
                if (!Char.IsDigit(c) && !c.Equals('.') && !c.Equals(',') && !c.Equals('+') && !c.Equals('-'))
                {
                    e.Handled = true;
                    return;
                }
        
                i += 1;
            }
        }

        /// <summary>
        /// An inverter entry of "-" disables the max speed and kspeed inputs; any other entry
        /// enables both. Only IsEnabled changes, and the values stay in the boxes.
        /// </summary>
        private void OnInverterSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbox_inverter.SelectedItem.ToString() == "-")
            {
                tbox_maxspeed.IsEnabled = false;
                num_kspeed.IsEnabled = false;
                return;
            }
            else
            {
                tbox_maxspeed.IsEnabled = true;
                num_kspeed.IsEnabled = true;
            }
        }
        /// <summary>
        /// Toggles the relay behind the clicked indicator. It reads the current RelayFlags and
        /// picks the command code for the indicator's Name. Byte 1 is set to 1 to switch on, or
        /// left at 0 to switch off when that relay is already on. Example: clicking valve1_in while
        /// PumpRelay is true sends code 0x01 with byte 1 at 0.
        /// </summary>
        private void OnStateIndicatorMouseDown(object sender, MouseButtonEventArgs e)
        {
            byte msg_i = 0;
            bool switch_on = true;

            InverterController.RelayFlags relays = acquisition.GetRelayFlags();
            // The sender is cast directly, so the handler may only be attached to Telerik
            // StateIndicator controls; any other sender throws InvalidCastException. Mapping is by
            // Name, so renaming an indicator in XAML changes which branch it takes.
            var source = ((Telerik.Windows.Controls.Gauge.StateIndicator)sender).Name;

            switch (source)
            {
                case "valve1_in":
                    msg_i = 0x01;
                    if (relays.PumpRelay)
                        switch_on = false;
                    break;
                case "valve2_in":
                    msg_i = (byte)ResourceAccess.GetInt(3);
                    if (relays.ValveRelay)
                        switch_on = false;
                    break;
                case "valve3_in":
                    msg_i = (byte)ResourceAccess.GetInt(12);
                    if (relays.StartRelay)
                        switch_on = false;
                    break;
                case "valve4_in":
                    msg_i = (byte)ResourceAccess.GetInt(24);
                    if (relays.DriveRelay)
                        switch_on = false;
                    break;
                case "valve5_in":
                    msg_i = (byte)ResourceAccess.GetInt(6);
                    if (relays.HeaterRelay)
                        switch_on = false;
                    break;
                case "valve6_in":
                    msg_i = (byte)ResourceAccess.GetInt(43);
                    if (relays.FanRelay)
                        switch_on = false;
                    break;
                case "valve7_in":
                    msg_i = (byte)ResourceAccess.GetInt(46);
                    if (relays.LampRelay)
                        switch_on = false;
                    break;
                case "valve8_in":
                    msg_i = (byte)ResourceAccess.GetInt(47);
                    if (relays.ChargeRelay)
                        switch_on = false;
                    break;
                case "valve9_in":
                    msg_i = (byte)ResourceAccess.GetInt(11);
                    if (relays.AlarmRelay)
                        switch_on = false;
                    break;
                case "valve9_out":
                    msg_i = (byte)ResourceAccess.GetInt(10);
                    if (relays.StopRelay)
                        switch_on = false;
                    break;
                case "valve11_out":
                    msg_i = (byte)ResourceAccess.GetInt(42);
                    if (relays.BrakeRelay)
                        switch_on = false;
                    break;
                case "pump_ap":
                    msg_i = (byte)ResourceAccess.GetInt(29);
                    if (relays.ResetRelay)
                        switch_on = false;
                    break;
                // Four further indicator names come from StringResources lookups rather than
                // literals. A null Name, or a Name matching nothing, leaves msg_i at 0 and
                // switch_on true, and that frame is still sent below.
                default:
                    if (source == null)
                        break;
                    if (source == StringResources.LookupString(29482))
                    {
                        msg_i = (byte)ResourceAccess.GetInt(44);
                        if (relays.BypassRelay)
                            switch_on = false;
                    }
                    else if (source == StringResources.LookupString(29479))
                    {
                        msg_i = (byte)ResourceAccess.GetInt(48);
                        if (relays.PurgeRelay)
                            switch_on = false;
                    }
                    else if (source == StringResources.LookupString(29445))
                    {
                        msg_i = (byte)ResourceAccess.GetInt(49);
                        if (relays.DrainRelay)
                            switch_on = false;
                    }
                    else if (source == StringResources.LookupString(29350))
                    {
                        msg_i = (byte)ResourceAccess.GetInt(50);
                        if (relays.LockRelay)
                            switch_on = false;
                    }
                    break;
            }

            // The payload length comes from ResourceAccess.GetInt(3). Byte 0 is the command code
            // and byte 1 the on flag, which stays 0 for off because new arrays are zero-filled.
            byte[] d2w = new byte[ResourceAccess.GetInt(3)];
            d2w[0] = msg_i;

            if (switch_on)
            {
                d2w[1] = 1;
            }
            Frame frame = new Frame("shm_th_input", d2w);
            acquisition.transmit_message_to_CAN(frame);
        }

        /// <summary>
        /// This uses the same two-byte layout as the indicator frames, with byte 1 set to 1 only
        /// when on is true.
        /// </summary>
        void SendFanFrame(bool on)
        {
            byte[] byte_array = new byte[ResourceAccess.GetInt(3)];

            // Uses the same code, ResourceAccess.GetInt(50), that the indicator handler sends for
            // the LockRelay indicator. Unlike that handler, this helper does not read relay state;
            // the caller chooses on or off.
            byte_array[0] = (byte)ResourceAccess.GetInt(50);

            if (on == true)
            {
                byte_array[1] = 1;
            }

            Frame frame = new Frame("shm_th_input", byte_array);
            acquisition.transmit_message_to_CAN(frame);
        }

        /// <summary>
        /// Sends the ResourceAccess.GetInt(11) code that the valve9_in indicator uses, with the on
        /// flag taken from the argument instead of from AlarmRelay.
        /// </summary>
        void SendValve9InFrame(bool on)
        {
            byte[] byte_array = new byte[ResourceAccess.GetInt(3)];

            byte_array[0] = (byte)ResourceAccess.GetInt(11);

            if (on == true)
            {
                byte_array[1] = 1;
            }

            Frame frame = new Frame("shm_th_input", byte_array);
            acquisition.transmit_message_to_CAN(frame);
        }
        /// <summary>
        /// Sends code 0x01, the same code the valve1_in indicator uses, with the on flag set from
        /// the argument rather than from PumpRelay.
        /// </summary>
        void SendValve1InFrame(bool on)
        {
            byte[] byte_array = new byte[ResourceAccess.GetInt(3)];

            byte_array[0] = 0x01;

            if (on == true)
            {
                byte_array[1] = 1;
            }

            Frame frame = new Frame("shm_th_input", byte_array);
            acquisition.transmit_message_to_CAN(frame);
        }

        /// <summary>
        /// PumpId is reset to 0 before SendPumpFlag(false) is called.
        /// </summary>
        private void OnSetModeClick(object sender, RoutedEventArgs e)
        {
            PumpCommandSender.PumpId = 0;
            PumpCommandSender.SendPumpFlag(false);
        }

        /// <summary>
        /// Does nothing when the diagnostic value is empty. Otherwise the value is cast to ushort,
        /// dropping its fraction (12.9 is sent as 12), and PumpId is replaced by what
        /// SendScaledReading returns.
        /// </summary>
        private void OnPressDiagnosticClick(object sender, RoutedEventArgs e)
        {
            if (PressDiagnVal.Value != null)
            {
                double k = (double)PressDiagnVal.Value;
                PumpCommandSender.PumpId = PumpCommandSender.SendScaledReading((ushort)k);
            }
        }
 
        /// <summary>
        /// Picks the first ticked manual channel radio in order from ch1man to ch6man and ticks the
        /// matching chkRele box. It stores the channel code in manual_inj_channel and sends it as a
        /// one-byte shm_th_input frame, with no on flag after the code. Channel 1 uses code 1; the
        /// others use ResourceAccess values.
        /// </summary>
        private byte SelectManualChannel()
        {
            byte inj_channel = 0;

            if (ch1man.IsChecked == true)
            {
                chkRele1.IsChecked = true;
                inj_channel = 1;
            }
            else
            {
                
                if(ch2man.IsChecked == true)
                {
                    chkRele2.IsChecked = true;
                    inj_channel = (byte)ResourceAccess.GetInt(3); 
                }
                else
                {
                    if (ch3man.IsChecked == true)
                    {
                        chkRele3.IsChecked = true;
                        inj_channel = (byte)ResourceAccess.GetInt(11); 
                    }
                    else
                    {
                        if (ch4man.IsChecked == true)
                        {
                            chkRele4.IsChecked = true;
                            inj_channel = (byte)ResourceAccess.GetInt(12); 
                        }
                        else
                        {
                            if (ch5man.IsChecked == true)
                            {
                                chkRele5.IsChecked = true;
                                inj_channel = (byte)ResourceAccess.GetInt(10); 
                            }
                            else
                            {
                                if (ch6man.IsChecked == true)
                                {
                                    chkRele6.IsChecked = true;
                                    inj_channel = (byte)ResourceAccess.GetInt(24); 
                                }
                            }
                        }
                        
                    }
                    
                }
            }
            

            // With no manual channel ticked, channel 1 is forced: its radio and relay box are
            // ticked and code 1 is used, so the frame and return value are never 0.
            if (inj_channel == 0)
            {
                ch1man.IsChecked = true;
                chkRele1.IsChecked = true;
                inj_channel = 1;
            }

            manual_inj_channel = inj_channel;

            byte[] d2w = new byte[1];
            d2w[0] = inj_channel;
            Frame frame = new Frame("shm_th_input", d2w);
            acquisition.transmit_message_to_CAN(frame);

            return inj_channel;
        }

        private void DisableManualChannels()
        {
            // Only IsEnabled changes and IsChecked is kept, so a selector that is still ticked but
            // disabled is still picked by SelectManualChannel.
            ch3man.IsEnabled = false;
            ch4man.IsEnabled = false;
            ch5man.IsEnabled = false;
            
            ch1man.IsEnabled = false;
            ch2man.IsEnabled = false;
            ch6man.IsEnabled = false;
        }

        /// <summary>
        /// This only ever enables, never disables. Call DisableManualChannels first so channels
        /// unticked since the last refresh are turned off. An indeterminate checkbox counts as
        /// unticked.
        /// </summary>
        private void RefreshChannelEnables()
        {
            // Channels 1 to 4 follow the chkb_ch boxes, while channels 5 and 6 follow ChkChannel5
            // and ChkChannel6.
            if (chkb_ch1.IsChecked == true)
                ch1man.IsEnabled = true;

            if (chkb_ch2.IsChecked == true)
                ch2man.IsEnabled = true;

            if (chkb_ch3.IsChecked == true)
                ch3man.IsEnabled = true;

            if (chkb_ch4.IsChecked == true)
                ch4man.IsEnabled = true;

            if (ChkChannel5.IsChecked == true)
                ch5man.IsEnabled = true;

            if (ChkChannel6.IsChecked == true)
                ch6man.IsEnabled = true;
        }
        #endregion

    }

}
