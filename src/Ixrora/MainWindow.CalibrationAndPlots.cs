/*
 * Fills the settings controls from a stored Calibration, switches the channel 3 and 4 controls,
 * keeps the rolling point lists behind the flow, pump, rpm, injection and auto pump charts, stops
 * background services on shutdown and runs a polled credit recharge sequence. The append methods
 * all use plotSampleCount both as their X axis counter and in their trim test, and each Init
 * method resets it, so starting one series restarts the count for the others too.
 * UpdateChartSeries rebinds chart series to those lists after points are added.
 * ProcessRechargeStep keeps its progress in errorCode and retryCount between calls and advances
 * only when called again, so it has to be invoked repeatedly to move through its cases.
 */
using CryptoLib;
using MccDaq;
using OxyPlot;
using OxyPlot.Series;
using OxyPlot.Wpf;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using Telerik.Windows.Controls;
 
using Button = System.Windows.Controls.Button;
using CheckBox = System.Windows.Controls.CheckBox;
using Label = System.Windows.Controls.Label;
using Menu = System.Windows.Controls.Menu;
using MessageBox = System.Windows.MessageBox;
using TextBox = System.Windows.Controls.TextBox;

namespace Ixrora
{
    /// <summary>
    /// Logica di interazione per MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {

        /// <summary>
        /// Reads no state, so every call gives the same result: all listed channel 3 and 4 controls
        /// take the single Visibility cast from ResourceAccess.GetInt(4), and their air buttons and
        /// ztemp, ktemp, rt_th and rt_off inputs are enabled exactly when ResourceAccess.GetInt(1)
        /// is nonzero. The two channels therefore always end up in matching states.
        /// </summary>
        private void UpdateChannelControlState()
        {
                    chkb_ch3.Visibility = (Visibility)ResourceAccess.GetInt(4);
                    chkb_ch4.Visibility = (Visibility)ResourceAccess.GetInt(4);
                    labelsnCH3.Visibility = (Visibility)ResourceAccess.GetInt(4);
                    labelsnCH4.Visibility = (Visibility)ResourceAccess.GetInt(4);
                    tb_serialinj3.Visibility = (Visibility)ResourceAccess.GetInt(4);
                    tb_serialinj4.Visibility = (Visibility)ResourceAccess.GetInt(4);
                    btn_orcode3.Visibility = (Visibility)ResourceAccess.GetInt(4);
                    btn_orcode4.Visibility = (Visibility)ResourceAccess.GetInt(4);
                    ChkCalibration3.Visibility = (Visibility)ResourceAccess.GetInt(4);
                    ChkCalibration4.Visibility = (Visibility)ResourceAccess.GetInt(4);
                    tb_orcode_inj3.Visibility = (Visibility)ResourceAccess.GetInt(4);
                    tb_orcode_inj4.Visibility = (Visibility)ResourceAccess.GetInt(4);
                    ch3man.Visibility = (Visibility)ResourceAccess.GetInt(4);
                    ch4man.Visibility = (Visibility)ResourceAccess.GetInt(4);
                    Btn_air3.IsEnabled = ResourceAccess.GetInt(1) != 0;
                    Btn_air4.IsEnabled = ResourceAccess.GetInt(1) != 0;
                    tbox_ztemp_ch3.IsEnabled = ResourceAccess.GetInt(1) != 0;
                    tbox_ztemp_ch4.IsEnabled = ResourceAccess.GetInt(1) != 0;
                    num_ktemp_ch3.IsEnabled = ResourceAccess.GetInt(1) != 0;
                    num_ktemp_ch4.IsEnabled = ResourceAccess.GetInt(1) != 0;
                    num_rt_th_ch3.IsEnabled = ResourceAccess.GetInt(1) != 0;
                    num_rt_th_ch4.IsEnabled = ResourceAccess.GetInt(1) != 0;
                    num_rt_off_ch3.IsEnabled = ResourceAccess.GetInt(1) != 0;
                    num_rt_off_ch4.IsEnabled = ResourceAccess.GetInt(1) != 0;

        }

        /// <summary>
        /// Loads the stored calibration into the calibration field, derives its multi_channel,
        /// board_pulser and board_drv flags from the machine name, and copies the values into the
        /// settings controls. Returns ResourceAccess.GetInt(4) != 0 when every assignment succeeds
        /// and ResourceAccess.GetInt(1) != 0 when one throws; in that case the error is logged and
        /// the controls after the failing one keep their previous content.
        /// </summary>
        private Boolean LoadCalibrationToUi()
        {
            Boolean out_v = ResourceAccess.GetInt(4) != 0;
            // GetData runs before the try, so an exception from it reaches the caller rather than
            // the catch, and by then the field already holds the fresh Calibration created here.
            calibration = new Calibration();
            calibration = calibration.GetData();
            try
            {
                // An empty machine name skips the selection search and leaves cbox_machine as it
                // was; a name with no matching item does the same. A null name passes this test
                // and then throws at the Contains call below, which ends in the catch.
                if (calibration.machine != "")
                {
                    // The foreach casts each item to string, so a non-string item in cbox_machine
                    // throws and is handled by the catch.
                    foreach (string itt in cbox_machine.Items)
                    {
                        if (itt == calibration.machine)
                        {
                            cbox_machine.SelectedItem = itt;
                            break;
                        }
                    }
                }
                // The first test uses Contains while the others use equality, and the branches are
                // checked in order, so any name containing that first looked-up string takes the
                // first branch even if it would equal a later one.
                if (calibration.machine.Contains(StringResources.LookupString(27487)))
                {
                    calibration.multi_channel = ResourceAccess.GetInt(1) != 0;
                    calibration.board_pulser = ResourceAccess.GetInt(4) != 0;
                    calibration.board_drv = ResourceAccess.GetInt(4) != 0;
                }
                else if (calibration.machine == StringResources.LookupString(27478))
                {
                    calibration.multi_channel = ResourceAccess.GetInt(1) != 0;
                    calibration.board_pulser = ResourceAccess.GetInt(4) != 0;
                    calibration.board_drv = ResourceAccess.GetInt(4) != 0;
                }
                else if (calibration.machine == StringResources.LookupString(27470) || calibration.machine == StringResources.LookupString(27462))
                {
                    calibration.multi_channel = ResourceAccess.GetInt(1) != 0;
                    calibration.board_pulser = ResourceAccess.GetInt(1) != 0;
                    calibration.board_drv = ResourceAccess.GetInt(4) != 0;
                }
                else if (calibration.machine == StringResources.LookupString(27453))
                {
                    calibration.multi_channel = ResourceAccess.GetInt(1) != 0;
                    calibration.board_pulser = ResourceAccess.GetInt(1) != 0;
                    calibration.board_drv = ResourceAccess.GetInt(1) != 0;
                }
                else
                {
                    // Machine names matching none of the lookups get all three flags set from
                    // ResourceAccess.GetInt(4).
                    calibration.multi_channel = ResourceAccess.GetInt(4) != 0;
                    calibration.board_pulser = ResourceAccess.GetInt(4) != 0;
                    calibration.board_drv = ResourceAccess.GetInt(4) != 0;
                }
                // The fields are copied one by one in this order, and the first assignment that
                // throws stops the copy at that point.
                tbox_sn.Text = calibration.serial;
                tbox_ip.Text = calibration.ip_board;
                tbox_port.Text = calibration.port_board.ToString();
                tbox_ip_server.Text = calibration.ip_server;
                tbox_ip_inverter.Text = calibration.ip_inverter;
                tbox_port_server.Text = calibration.port_server.ToString();
                tbox_ztemp1.Text = calibration.ztemp1.ToString();
                tbox_ztemp2.Text = calibration.ztemp2.ToString();
                tbox_ztemp3.Text = calibration.ztemp3.ToString();
                num_ktemp1.Value = calibration.ktemp1;
                num_ktemp2.Value = calibration.ktemp2;
                num_ktemp3.Value = calibration.ktemp3;

                tbox_mintemp.Text = calibration.min_temp_test.ToString();
                tbox_setpoint.Text = calibration.setpoint_temp.ToString();
                tbox_kfinj.Text = calibration.kf_inj.ToString();
                tbox_kfinj2.Text = calibration.kf_inj2.ToString();
                tbox_kfpump.Text = calibration.kf_pump.ToString();
                textbox_kcyl.Value = calibration.cyl_diam;
                num_shots_ave.Value = calibration.shots_cyl;
                num_meas_test.Value = calibration.n_meausure;
                num_koboldtoll.Value = calibration.kobold_toll;
                tbox_zrds.Text = calibration.zrds.ToString();
                num_krds.Value = calibration.krds;
                chkb_intpump.IsChecked = calibration.internal_pump;
                tbox_zintpump.Text = calibration.zintpump.ToString();
                num_kintpump.Value = calibration.kintpump;
                chkb_inppump.IsChecked = calibration.input_pump;
                tbox_zinppump.Value = calibration.zinp_pump;
                num_kinppump.Value = calibration.kinp_pump;
                tbox_ziart.Text = calibration.ziart.ToString();
                num_kiart.Value = calibration.kiart;
                num_Irpo.Value = calibration.pump_rpo_current;
                // The control shows offset_prox divided by ResourceAccess.GetFloat(1), not the
                // stored value itself.
                num_DeltaProx.Value = calibration.offset_prox / ResourceAccess.GetFloat(1);
                ckbox_pumpback.IsChecked = calibration.pump_backflow;
                tbox_coolLow.Text = calibration.cooling_low.ToString();
                tbox_coolHigh.Text = calibration.cooling_high.ToString();
                tbox_coolPress.Text = calibration.cooling_pressure.ToString();
                tbox_coolPulse.Text = calibration.cooling_pulsetime.ToString();
                // A null inverter_type, or one equal to no item, leaves the current cbox_inverter
                // selection unchanged; the COM port and driver selections below follow the same
                // rule.
                if (calibration.inverter_type != null ){
                    foreach (string item_t in cbox_inverter.Items)
                    {
                        if (item_t == calibration.inverter_type)
                        {
                            cbox_inverter.SelectedItem=item_t;
                            break;
                        }
                    }
                }
                if (calibration.com_port_modbus != null)
                {
                    foreach (string item_co in cbox_com.Items)
                    {
                        if (item_co == calibration.com_port_modbus)
                        {
                            cbox_com.SelectedItem=item_co;
                            break;
                        }
                    }
                }
                if (calibration.com_cr_port != null)
                {
                    foreach (string item_co in cbox_com_crdev.Items)
                    {
                        if (item_co == calibration.com_cr_port)
                        {
                            cbox_com_crdev.SelectedItem = item_co;
                            break;
                        }
                    }
                }
                if (calibration.drv_type != null)
                {
                    foreach (string item_co in cbox_drv.Items)
                    {
                        if (item_co == calibration.drv_type)
                        {
                            cbox_drv.SelectedItem = item_co;
                            break;
                        }
                    }
                }

                tbox_maxspeed.Text = calibration.max_speed.ToString();
                num_kspeed.Value = calibration.kspeed;
                num_rt_th.Value = (double)calibration.rt_threshold;
                num_rt_off.Value = calibration.rt_offset;
                num_kpiezo.Value = (double)calibration.kv_piezo;
                checkb_puls2.IsChecked = calibration.pulser2;
                checkb_short.IsChecked = calibration.shortc;
                check_acq_board.IsChecked = calibration.acq_board;
                check_coriol.IsChecked = calibration.use_coriolis;
                check_low_press_ctrl.IsChecked = calibration.low_pressure_ctrl;
                // max_I_drv3 is rounded to as many decimal places as ResourceAccess.GetInt(4)
                // returns before it is shown.
                num_max_Idrv3.Value = Math.Round(calibration.max_I_drv3, ResourceAccess.GetInt(4));
                num_k_plot.Value = calibration.k_plot;
                num_z_plot.Value = calibration.z_plot;
                rb_back_kobold.IsChecked = calibration.backf_pump_kob;
                rb_back_titan.IsChecked = calibration.backf_pump_tit;
                num_ch.Value = calibration.num_channels;
                tbox_ztemp_ch1.Text = calibration.ztemp_ch1.ToString();
                tbox_ztemp_ch2.Text = calibration.ztemp_ch2.ToString();
                tbox_ztemp_ch3.Text = calibration.ztemp_ch3.ToString();
                tbox_ztemp_ch4.Text = calibration.ztemp_ch4.ToString();

                num_ktemp_ch1.Value = calibration.ktemp_ch1;
                num_ktemp_ch2.Value = calibration.ktemp_ch2;
                num_ktemp_ch3.Value = calibration.ktemp_ch3;
                num_ktemp_ch4.Value = calibration.ktemp_ch4;

                num_rt_th_ch1.Value =(double) calibration.rt_threshold_ch1;
                num_rt_th_ch2.Value = (double)calibration.rt_threshold_ch2;
                num_rt_th_ch3.Value = (double)calibration.rt_threshold_ch3;
                num_rt_th_ch4.Value = (double)calibration.rt_threshold_ch4;
                num_rt_off_ch1.Value = calibration.rt_offset_ch1;
                num_rt_off_ch2.Value = calibration.rt_offset_ch2;
                num_rt_off_ch3.Value = calibration.rt_offset_ch3;
                num_rt_off_ch4.Value = calibration.rt_offset_ch4;
            }
            catch (Exception exception_2)
            {
                // The exception message is appended to a looked-up prefix and logged; only the
                // return value tells the caller that the load failed.
                out_v = ResourceAccess.GetInt(1) != 0;
                LoggingSetup.LogError(StringResources.LookupString(27444) + exception_2.Message); 
            }
            return out_v;
        }

        /////////////////////////////////////////////////////
       /// ///////////// GRAPH
        private void InitPlotLists()
        {
                // Replaces the flow, pump flow and rpm lists with empty ones, dropping earlier
                // points, and resets the shared counter. A chart series still bound to an old list
                // keeps showing it until its ItemsSource is assigned again.
                flowPlotGraphs = new List<PlotGraph>();
                pumpFlowPlotGraphs = new List<PlotGraph>();
                rpmPlotGraphs = new List<PlotGraph>();
                plotSampleCount = ResourceAccess.GetInt(1);
        }
        /// <summary>
        /// Resets only the injection list, but the counter it resets is also used by the flow, pump
        /// and auto pump series.
        /// </summary>
        private void InitInjectionPlotList()
        {
                injectionPlotGraphs = new List<PlotGraph>();

                plotSampleCount = ResourceAccess.GetInt(1);
        }

        /// <summary>
        /// Like the other Init methods, this also restarts plotSampleCount for every series that
        /// shares it.
        /// </summary>
        private void InitAutoPumpFlowPlotList()
        {
            autoPumpFlowPlotGraphs = new List<PlotGraph>();

            plotSampleCount = ResourceAccess.GetInt(1);
        }
        /// <summary>
        /// Does nothing until InitInjectionPlotList has created the list. Each call adds exactly
        /// one point at the current counter value and then advances the counter by
        /// ResourceAccess.GetInt(4).
        /// </summary>
        private void AppendInjectionPoint(float V_inj)
        {
                if (injectionPlotGraphs == null)
                {
                    return;
                }
                // The X value is today's midnight plus plotSampleCount seconds, so it counts samples
                // rather than wall-clock time. For example, a counter of 125 gives 00:02:05 today.
                DateTime dnow = new DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day);
                // The counter is added as seconds, so once it passes a day's worth of seconds the
                // X value falls on the next calendar day.
                dnow = dnow.AddSeconds(plotSampleCount);
                PlotGraph flow_inj_v = new PlotGraph(dnow, V_inj);
                // Trimming starts only once the list holds more than ResourceAccess.GetInt(1)
                // points and the shared counter exceeds ResourceAccess.GetInt(33); from then on
                // each add is paired with one removal at index ResourceAccess.GetInt(1), so the
                // list length stays constant.
                if (injectionPlotGraphs.Count > ResourceAccess.GetInt(1))
                {
                    if (plotSampleCount > ResourceAccess.GetInt(33))
                    {
                        injectionPlotGraphs.RemoveAt(ResourceAccess.GetInt(1));
                    }
                }
                injectionPlotGraphs.Add(flow_inj_v);

                plotSampleCount += ResourceAccess.GetInt(4);
            
        }

        /// <summary>
        /// Same rolling scheme as AppendInjectionPoint, applied to autoPumpFlowPlotGraphs. It does
        /// nothing until InitAutoPumpFlowPlotList has run.
        /// </summary>
        private void AppendAutoPumpFlowPoint(float pumpFlow)
        {
            if (autoPumpFlowPlotGraphs == null)
            {
                return;
            }
            DateTime dnow = new DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day);
            dnow = dnow.AddSeconds(plotSampleCount);
            PlotGraph pump_flow_v = new PlotGraph(dnow, pumpFlow);
            // The trim test reads the shared counter, so this list can start trimming after few
            // points of its own when other series have already advanced plotSampleCount.
            if (autoPumpFlowPlotGraphs.Count > ResourceAccess.GetInt(1))
            {
                if (plotSampleCount > ResourceAccess.GetInt(33))
                {
                    autoPumpFlowPlotGraphs.RemoveAt(ResourceAccess.GetInt(1));
                }
            }
            autoPumpFlowPlotGraphs.Add(pump_flow_v);

            // Advancing the shared counter here also moves the X position of the next point in
            // every other series.
            plotSampleCount += ResourceAccess.GetInt(4);

        }
        /// <summary>
        /// The point goes to the injector flow or the pump flow series according to Kind, together
        /// with a pump point at the same timestamp. Any other Kind adds nothing and leaves the
        /// counter unchanged.
        /// </summary>
        private void AppendFlowPoints(float flow_m,float pump_flow_m, float pump_rpo,String Kind)
        {
            // The injector branch checks only that flowPlotGraphs exists, yet it also writes to
            // rpmPlotGraphs, which InitPlotLists creates alongside it. This branch plots flow_m
            // and ignores pump_flow_m.
            if (flowPlotGraphs != null && (Kind == StringResources.LookupString(27419) || Kind == StringResources.LookupString(27414)))
            {
                DateTime dnow = new DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day);
                dnow = dnow.AddSeconds(plotSampleCount);
                PlotGraph flow_man_v = new PlotGraph(dnow, flow_m);
                // Flow and rpm are trimmed once the shared counter passes the threshold (flow only
                // when it has entries, as in the other append methods) and appended together.
                if (flowPlotGraphs.Count > ResourceAccess.GetInt(1) && plotSampleCount > ResourceAccess.GetInt(33))
                {
                    flowPlotGraphs.RemoveAt(ResourceAccess.GetInt(1));
                }
                flowPlotGraphs.Add(flow_man_v);
                // The rpm point reuses dnow so that the flow and pump values of one call sit at
                // the same X.
                PlotGraph rpm_v = new PlotGraph(dnow, pump_rpo);
                if (plotSampleCount > ResourceAccess.GetInt(33))
                {
                    rpmPlotGraphs.RemoveAt(ResourceAccess.GetInt(1));
                }
                rpmPlotGraphs.Add(rpm_v);
                plotSampleCount += ResourceAccess.GetInt(4);
                // The early return means a single call never feeds both the injector
                // and the pump flow series.
                return;
            }
            //  pump flow
            if (pumpFlowPlotGraphs != null && Kind == StringResources.LookupString(27395))
            {
                DateTime dnow2 = new DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day);
                dnow2 = dnow2.AddSeconds(plotSampleCount);
                PlotGraph pump_flow_v = new PlotGraph(dnow2, pump_flow_m);

                // rpmPlotGraphs is shared by both kinds, so pump points from injector and pump flow
                // calls interleave in one series.
                if (pumpFlowPlotGraphs.Count > ResourceAccess.GetInt(1) && plotSampleCount > ResourceAccess.GetInt(33))
                {
                    pumpFlowPlotGraphs.RemoveAt(ResourceAccess.GetInt(1));
                }
                pumpFlowPlotGraphs.Add(pump_flow_v);
                PlotGraph rpm_v = new PlotGraph(dnow2, pump_rpo);
                if (plotSampleCount > ResourceAccess.GetInt(33))
                {
                    rpmPlotGraphs.RemoveAt(ResourceAccess.GetInt(1));
                }
                rpmPlotGraphs.Add(rpm_v);
                plotSampleCount += ResourceAccess.GetInt(4);
            }
        }
        /// <summary>
        /// Returns the largest YValue in pumpFlowPlotGraphs, starting from
        /// ResourceAccess.GetDouble(1), so a null or empty list, or one whose values never exceed
        /// it, returns that starting value unchanged. UpdateChartSeries compares against the same
        /// value to tell that there is nothing to scale for.
        /// </summary>
        private double  GetMaxPumpFlowPlotValue()
        {
            double return_v = ResourceAccess.GetDouble(1);
            if (pumpFlowPlotGraphs != null)
            {
                try
                {
                    // Any exception during the scan is swallowed and the largest value found up to
                    // that point is returned.
                    foreach (PlotGraph item in pumpFlowPlotGraphs)
                    {
                        if (item.YValue > return_v)
                        {
                            return_v = item.YValue;
                        }
                    }
                }
                catch
                {

                }
            }
            return return_v;
        }
        /// <summary>
        /// Rebinds the rpm series every time, then, depending on Kind, either the pump flow series
        /// with a pump chart axis scaled to the data, or the injector flow series with a label
        /// interval chosen from the flow indicator.
        /// </summary>
        private void UpdateChartSeries(String Kind)
        {

            // Assigning null first makes the next line a change of value even when rpmPlotGraphs
            // is the same list instance as before, so the series is pointed at its current
            // contents again.
            SeriePressMan.ItemsSource = null;

            SeriePressMan.ItemsSource = rpmPlotGraphs;

            if (Kind == StringResources.LookupString(27647))
            {
                double maxP = GetMaxPumpFlowPlotValue();
                // When no pump point exceeds the starting value, the axis settings are left as
                // they were.
                if (maxP != ResourceAccess.GetDouble(1))
                {
                    // The bounds are tested in the order written and the first one maxP is below
                    // sets LabelInterval and MajorStep; a maxP at or above every bound also leaves
                    // the previous settings in place.
                    if (maxP < ResourceAccess.GetDouble(47)) {
                        chart_man_pump.LabelInterval = ResourceAccess.GetInt(4);
                        chart_man_pump.MajorStep = ResourceAccess.GetDouble(48);
                    }
                    else if (maxP < ResourceAccess.GetDouble(49)) {
                        chart_man_pump.LabelInterval = ResourceAccess.GetInt(4);
                        chart_man_pump.MajorStep = ResourceAccess.GetDouble(19);
                    }
                    else if (maxP < ResourceAccess.GetDouble(50)) {
                        chart_man_pump.LabelInterval = ResourceAccess.GetInt(3);
                        chart_man_pump.MajorStep = ResourceAccess.GetDouble(47);

                    }
                    else if (maxP < ResourceAccess.GetDouble(5)) {
                        chart_man_pump.LabelInterval = ResourceAccess.GetInt(11);
                        chart_man_pump.MajorStep = ResourceAccess.GetDouble(51);

                    }
                    else if (maxP < ResourceAccess.GetDouble(52)) {
                        chart_man_pump.LabelInterval = ResourceAccess.GetInt(11);
                        chart_man_pump.MajorStep = ResourceAccess.GetDouble(53);
                    }
                    else if (maxP < ResourceAccess.GetDouble(11)) {
                        chart_man_pump.LabelInterval = ResourceAccess.GetInt(12);
                        chart_man_pump.MajorStep = ResourceAccess.GetDouble(53);
                    }
                }

                SerieFlowManPump.ItemsSource = null;
                SerieFlowManPump.ItemsSource = pumpFlowPlotGraphs;
            }
            else
            {
                SerieFlowMan.ItemsSource = null;
                SerieFlowMan.ItemsSource = flowPlotGraphs;

                // The injector chart's label interval follows the current reading of
                // flowInjIndicator, not the values in flowPlotGraphs.
                if (flowInjIndicator.Value < ResourceAccess.GetDouble(54))
                {
                    chart_man_inj.LabelInterval = ResourceAccess.GetInt(4);
                }
                else
                    chart_man_inj.LabelInterval = ResourceAccess.GetInt(3);
            }
        }

        /////////////////////////////////////////////////////
        private void ShutdownServices()
        {
            // Touches the license activation before anything else, logs, stops the refresh timer
            // and acquisition, then queues a message on two queues and closes rabottiWindow if it
            // was opened.
            LicenseChecker checker = new LicenseChecker();
            checker.TouchActivation();

            LoggingSetup.LogInfo(StringResources.LookupString(27627));
            refreshTimer.Stop();
            acquisition.Stop();
            // th starts from default(ThMessage) and only id_message is set before the same value
            // is enqueued twice, once for each queue index.
            ThMessage th = default(ThMessage);
            th.id_message = ResourceAccess.GetInt(183);
            MessageQueues queues = new MessageQueues();
            queues.Enqueue(th, ResourceAccess.GetInt(4));
            queues.Enqueue(th, ResourceAccess.GetInt(3));
            if (rabottiWindow != null)
            {
                rabottiWindow.Close();
            }
        }

        /// <summary>
        /// One step of the recharge sequence, keyed by errorCode with retryCount as a countdown.
        /// Each call first lowers retryCount by ResourceAccess.GetInt(4) if it is above
        /// ResourceAccess.GetInt(1), then runs the case for errorCode; transitions store
        /// ResourceAccess values into errorCode, so which case runs on the next call depends on
        /// those values. An errorCode with no case does nothing besides the countdown.
        /// </summary>
        private void ProcessRechargeStep()
        {
            if (retryCount > ResourceAccess.GetInt(1))
            {
                retryCount = retryCount - ResourceAccess.GetInt(4);
            }
            switch (errorCode)
            {
                case 0:
                    // With IsSimulated set, the stored error is cleared, and authentication is
                    // sent only when Credits is above ResourceAccess.GetInt(1) and differs from
                    // ResourceAccess.GetInt(37); otherwise the skipped send is only logged.
                    if (CivDataGrid.IsSimulated)
                    {
                        dataStore.ClearError();
                        if (controllerLink.Credits > ResourceAccess.GetInt(1) && controllerLink.Credits != ResourceAccess.GetInt(37))
                        {
                            controllerLink.SendAuthentication();
                            retryCount = ResourceAccess.GetInt(46);
                            errorCode = (byte)ResourceAccess.GetInt(4);
                        }
                        else
                        {
                            LoggingSetup.LogInfo(StringResources.LookupString(27614));
                        }
                    }
                    // This test is independent of the one above, so when both hold in one call its
                    // retryCount and errorCode overwrite the values just set by the authentication
                    // branch.
                    if (req_recharge && (controllerLink.Status == ResourceAccess.GetInt(4) || controllerLink.Status == ResourceAccess.GetInt(10)))
                    {
                        retryCount = ResourceAccess.GetInt(10);
                        errorCode = (byte)ResourceAccess.GetInt(3);
                    }
                    break;
                case 1:
                    // Case 1 waits for an AuthToken reply. A reply equal to one looked-up string
                    // shows a message box and disconnects; any other non-empty reply records
                    // CivDataGrid.LastError for CivDataGrid.ProcessId in dataStore. Both paths
                    // clear the countdown and move errorCode on.
                    if (controllerLink.AuthToken != "")
                    {
                        retryCount = ResourceAccess.GetInt(1);
                        if (controllerLink.AuthToken == StringResources.LookupString(27586))
                        {
                            MessageBox.Show((string)System.Windows.Application.Current.Resources[StringResources.LookupString(27590)],
                                (string)System.Windows.Application.Current.Resources[StringResources.LookupString(27581)],
                                (MessageBoxButton)ResourceAccess.GetInt(1), (MessageBoxImage)ResourceAccess.GetInt(29));
                            LoggingSetup.LogInfo(StringResources.LookupString(27569));
                            controllerLink.Disconnect();
                        }
                        else
                        {
                            dataStore.UpdateNewCode(CivDataGrid.ProcessId, CivDataGrid.LastError);
                            LoggingSetup.LogInfo(StringResources.LookupString(27552) + CivDataGrid.LastError);
                        }
                        errorCode = (byte)ResourceAccess.GetInt(1);
                        break;
                    }
                    // With no reply yet, the step keeps waiting while the countdown runs; once
                    // retryCount is 0 it gives up with the same message box, a log entry and a
                    // disconnect.
                    if (retryCount != 0)
                    {
                        break;
                    }
                    errorCode = (byte)ResourceAccess.GetInt(1);
                    MessageBox.Show((string)System.Windows.Application.Current.Resources[StringResources.LookupString(27590)],
                        (string)System.Windows.Application.Current.Resources[StringResources.LookupString(27581)],
                        (MessageBoxButton)ResourceAccess.GetInt(1), (MessageBoxImage)ResourceAccess.GetInt(29));
                    LoggingSetup.LogInfo(StringResources.LookupString(27542));
                    controllerLink.Disconnect();
                    break;
                // Case 2 waits for the countdown to reach 0, then prepares and sends a credit
                // record only if controllerLink.Status matches one of the two values also accepted
                // in case 0.
                case 2:
                    if (retryCount != 0)
                    {
                        break;
                    }
                    if (controllerLink.Status == ResourceAccess.GetInt(4) || controllerLink.Status == ResourceAccess.GetInt(10))
                    {
                        // A credits value equal to ResourceAccess.GetInt(232) is replaced by the
                        // amount needed to bring controllerLink.Credits up to
                        // ResourceAccess.GetInt(39); if Credits already reaches that level, the
                        // request becomes ResourceAccess.GetInt(1) and the condition is logged.
                        if (cred_recharge.credits == ResourceAccess.GetInt(232))
                        {
                            if (controllerLink.Credits < ResourceAccess.GetInt(39))
                            {
                                cred_recharge.credits = ResourceAccess.GetInt(39) - controllerLink.Credits;
                            }
                            else
                            {
                                cred_recharge.credits = ResourceAccess.GetInt(1);
                                LoggingSetup.LogInfo(StringResources.LookupString(26745));
                            }
                        }
                        // The signed record carries ID_credit, credits and Serial as strings and
                        // is sent only when the request exceeds ResourceAccess.GetInt(1); a send
                        // re-arms the countdown and moves errorCode on.
                        if (cred_recharge.credits > ResourceAccess.GetInt(1))
                        {
                            controllerLink.SendSignedRecord(cred_recharge.ID_credit.ToString(), cred_recharge.credits.ToString(), cred_recharge.Serial);
                            retryCount = ResourceAccess.GetInt(11);
                            errorCode = (byte)ResourceAccess.GetInt(11);
                        }
                    }
                    // req_recharge is reassigned from ResourceAccess.GetInt(1) on every pass that
                    // gets this far, whether or not a record was sent.
                    req_recharge = ResourceAccess.GetInt(1) != 0;
                    break;
                // Case 3 waits for CreditText; if the countdown runs out first, it only resets
                // errorCode, with no message.
                case 3:
                    if (retryCount == 0)
                    {
                        errorCode = (byte)ResourceAccess.GetInt(1);
                        break;
                    }
                    if (controllerLink.CreditText == "")
                    {
                        break;
                    }
                    // Three looked-up replies each show their own message box and log entry, and
                    // only the first also disconnects; any other non-empty text shows nothing but
                    // still finishes the sequence below.
                    if (controllerLink.CreditText == StringResources.LookupString(27586))
                    {
                        MessageBox.Show((string)System.Windows.Application.Current.Resources[StringResources.LookupString(26691)],
                            (string)System.Windows.Application.Current.Resources[StringResources.LookupString(27581)],
                            (MessageBoxButton)ResourceAccess.GetInt(1), (MessageBoxImage)ResourceAccess.GetInt(29));
                        LoggingSetup.LogInfo(StringResources.LookupString(26687));
                        controllerLink.Disconnect();
                    }
                    else if (controllerLink.CreditText == StringResources.LookupString(26648))
                    {
                        MessageBox.Show((string)System.Windows.Application.Current.Resources[StringResources.LookupString(26653)],
                            (string)System.Windows.Application.Current.Resources[StringResources.LookupString(27581)],
                            (MessageBoxButton)ResourceAccess.GetInt(1), (MessageBoxImage)ResourceAccess.GetInt(29));
                        LoggingSetup.LogInfo(StringResources.LookupString(26634));
                    }
                    else if (controllerLink.CreditText == StringResources.LookupString(26868))
                    {
                        MessageBox.Show((string)System.Windows.Application.Current.Resources[StringResources.LookupString(26857)],
                            (string)System.Windows.Application.Current.Resources[StringResources.LookupString(27581)],
                            (MessageBoxButton)ResourceAccess.GetInt(1), (MessageBoxImage)ResourceAccess.GetInt(29));
                        LoggingSetup.LogInfo(StringResources.LookupString(26854));
                    }
                    // Every non-empty reply clears the countdown and deletes the file named by a
                    // looked-up string in the application base directory; File.Delete does not
                    // throw for a missing file, and any other failure is only logged.
                    retryCount = ResourceAccess.GetInt(1);
                    try
                    {
                        File.Delete(AppDomain.CurrentDomain.BaseDirectory + StringResources.LookupString(26816));
                    }
                    catch (Exception ex)
                    {
                        LoggingSetup.LogError(StringResources.LookupString(26811) + ex.Message);
                    }
                    errorCode = (byte)ResourceAccess.GetInt(1);
                    break;
            }
        }

    }
}
