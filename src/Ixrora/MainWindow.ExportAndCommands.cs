/*
 * Handles menu commands that export acquired data to files chosen by the user, opens the work
 * window, and turns toolbar and checkbox actions into numbered ThMessage objects sent through
 * MessageQueues. Export handlers pull data from usbDevice, acqData or acquisition, hand it to
 * Serializer.SerialJson and report the result or the exception text in a MessageBox. A few helpers
 * read shared state: the open window list, the pump parameters (ParamDataPump.current_PumpData),
 * the injector parameters (ParamDataInj.current_InjectorData) and the dec_credit flags.
 * ApplyAngleClick scales a typed angle into a ushort before it is sent to the pump.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OxyPlot;
using Microsoft.Win32;
using System.Windows;
using Telerik.Windows.Controls;
using log4net;
using System.Xml.Serialization;

namespace Ixrora
{
    /// <summary>
    /// Логика взаимодействия для MainWindow.xaml
    /// </summary>
    public partial class MainWindow
    {
        //----------------------------------------------Функции----------------------------------------------//
        #region ---Menu---
        private void ExportGraphClick(object sender, RoutedEventArgs e)
        {
            // When the device returns null the handler exits without showing any message.
            double[] data = usbDevice.GetData();
            if (data != null)
            {
                try
                {
                    SaveFileDialog sfd = new SaveFileDialog();
                    sfd.DefaultExt = "*.txt";
                    sfd.Filter = "Data Files (*.txt)|*.txt";
                    // A file is only written while radio_curr is checked; in any other mode the
                    // click does nothing.
                    if (radio_curr.IsChecked == true)
                    {
                        if (sfd.ShowDialog() == true)
                        {
                            string filePath = sfd.FileName;
                            // The data is turned into graph vectors with the argument 1000 before
                            // it is written.
                            List<GraphAcqData.graph_vector> vector = acqData.GetVector(1000, data);
                            Serializer.SerialJson(filePath, vector, "a");
                            MessageBox.Show(filePath, (string)Application.Current.Resources["GraphSave_ok"], MessageBoxButton.OK, MessageBoxImage.Information);
                        }
                    }
                }
                catch (Exception error)
                {
                    MessageBox.Show((string)Application.Current.Resources["GraphSave_error"], error.Message, MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
        }
        private void ExportValuesClick(object sender, RoutedEventArgs e)
        {
            // The list starts out empty and is replaced by whichever table the radio_curr
            // selection picks.
            List<float> table = new List<float>();
            try
            {
                SaveFileDialog sfd = new SaveFileDialog();
                sfd.DefaultExt = "*.csv";
                sfd.Filter = "Data Files (*.csv)|*.csv";
                // The table is read before the dialog opens, so it is fetched even when the user
                // cancels. A failing read falls into the same catch as a failing write.
                if (radio_curr.IsChecked == true) { table = acquisition.GetTableAmpl(); if (sfd.ShowDialog() == true) { string FilePath = sfd.FileName; Serializer.SerialJson(FilePath, table, "a"); MessageBox.Show(FilePath, (string)Application.Current.Resources["TableAmplSave_ok"], MessageBoxButton.OK, MessageBoxImage.Information); } }
                else { table = acquisition.GetTableAmplPlan(); if (sfd.ShowDialog() == true) { string FilePath = sfd.FileName; Serializer.SerialJson(FilePath, table, "a"); MessageBox.Show(FilePath, (string)Application.Current.Resources["TableAmplSave_ok"], MessageBoxButton.OK, MessageBoxImage.Information); } }

            }
            catch (Exception error) { System.Windows.MessageBox.Show((string)Application.Current.Resources["GraphSave_error"], error.Message, MessageBoxButton.OK, MessageBoxImage.Warning); }
        }
        private void OpenWorkWindowClick(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            // The acquisition init is aborted before the window check, so it happens even when the
            // work window is already open.
            this.acquisition.AbortInit();
            // Only a WinRabotti named "MainVisual" counts; if one exists, no second window is
            // created.
            if (IsWindowOpen<WinRabotti>("MainVisual"))
            {
                return;
            }
            // The new window is stored in the rabottiWindow field and shown modeless.
            rabottiWindow = new WinRabotti();
            rabottiWindow.Show();
        }
        #endregion
        //-------------------------------------Кастомизированные функции--------------------------------------//
        #region ---UsrFunc---
        /// <summary>
        /// Проверка открытого окна
        /// </summary>
        bool IsWindowOpen<T>(string name = "") where T : Window
        {
            // Matching uses the exact, case-sensitive Name. The default empty name matches only
            // windows whose Name is empty.
            return Application.Current.Windows.OfType<T>().Any(w => w.Name.Equals(name));
        }
        /// <summary>
        /// Включить/выключить сигнал
        /// </summary>
        /// <param name="state"></param>
        void SendStateMessage(bool state)
        {
            // True sends message id 202 and false sends id 203. Both cases build a fresh
            // MessageQueues and enqueue with the value 2.
            switch (state)
            {
                case true:
                    {
                        ThMessage msg = new ThMessage();
                        msg.id_message = 202;
                        MessageQueues mq = new MessageQueues();
                        mq.Enqueue(msg, 2);
                        return;
                    }

                case false:
                    {
                        ThMessage msg = new ThMessage();
                        msg.id_message = 203;
                        MessageQueues mq = new MessageQueues();
                        mq.Enqueue(msg, 2);
                        break;
                    }
            }
        }
        void StartClick(object sender, RoutedEventArgs e)
        {
            SendStateMessage(true);
        }
        void StopClick(object sender, RoutedEventArgs e)
        {
            SendStateMessage(false);
        }
        void OnLowPressureControlChecked(object sender, RoutedEventArgs e)
        {
            // Checking the box enqueues message id 10 and unchecking it enqueues id 14, each with
            // the value 2.
            ThMessage msg = new ThMessage();
            msg.id_message = 10;
            MessageQueues mq = new MessageQueues();
            mq.Enqueue(msg, 2);
        }
        void OnLowPressureControlUnchecked(object sender, RoutedEventArgs e)
        {
            ThMessage msg = new ThMessage();
            msg.id_message = 14;
            MessageQueues mq = new MessageQueues();
            mq.Enqueue(msg, 2);
        }
        void AbortOnFailChanged(object sender, RoutedEventArgs e)
        {
            // An unchecked or indeterminate (null) IsChecked both set abort_bf_ko to false.
            if (chkbox_failbf.IsChecked == true)
            {
                abort_bf_ko = true;
                return;
            }
            abort_bf_ko = false;
        }
        /// <summary>
        /// Смещение обмотки двигателя
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ApplyAngleClick(object sender, RoutedEventArgs e)
        {
            double? angle = NumUpDwAngle.Value;
            // An empty spinner sends nothing.
            if (angle == null)
                return;
            // The angle becomes hundredths of a degree cut toward zero, so 45.5 is sent as 4550.
            // The ushort cast limits the range the value can represent.
            ushort index = (ushort)(angle * 100).Value;
            // In this pumping mode the offset is moved by one lobe pitch, 360 / Lobes. With 12.34
            // and 3 lobes, 132.34 is scaled as it is, so 13234 is sent.
            if ((ParamDataPump.current_PumpData.Pumping == 2 && cbox_pumping.SelectedIndex == 1))
            {
                double shifted = (angle + (360.0 / ParamDataPump.current_PumpData.Lobes)).Value;
                index = (ushort)(shifted * 100);
            }
            // The lobe count from the current pump data is sent along with the offset.
            PumpCommandSender.SendProximityOffset(index, ParamDataPump.current_PumpData.Lobes);
        }
        private void LoadLastPumpClick(object sender, RoutedEventArgs e)
        {
            LoadPumpParameterFiles();
        }
        bool IsDecoderEnabled()
        {
            // Stays false unless a branch below sets it. The early returns give the same true
            // result directly.
            bool enabled = false;
            // An injector whose CodeType is "ОЕМ" is never decoder-enabled, whatever its
            // manufacturer or credits.
            if (ParamDataInj.current_InjectorData.CodeType != "ОЕМ")
            {
                switch (ParamDataInj.current_InjectorData.Manufacturer)
                {
                    case "Common Rail":
                        // For "Common Rail" either credit route enables decoding: the "ВКВ"
                        // subscription with dec_120, or a piezoelectric injector with dec_piezo.
                        if (ParamDataInj.current_InjectorData.QR_SubscriptionNeeded == "ВКВ" && dec_credit.dec_120)
                        {
                            enabled = true;
                        }
                        else if (ParamDataInj.current_InjectorData.InjectorType == "Пьезоэлектрический" && dec_credit.dec_piezo)
                        {
                            enabled = true;
                        }
                        break;
                    case "4001":
                        if (dec_credit.dec_siem)
                        {
                            return true;
                        }
                        break;
                    case "QR":
                        if (ParamDataInj.current_InjectorData.CodeType != "MEP3")
                        {
                            // For "QR" the CodeType selects the credit: "QR" needs dec_c3 and
                            // "MEP4" needs dec_c4. Any other code type gives false.
                            if (ParamDataInj.current_InjectorData.CodeType == "QR" && dec_credit.dec_c3)
                            {
                                return true;
                            }
                            if (ParamDataInj.current_InjectorData.CodeType == "MEP4" && dec_credit.dec_c4)
                            {
                                return true;
                            }
                        }
                        break;
                    case "Дензо":
                        if (dec_credit.dec_denso)
                        {
                            return true;
                        }
                        break;
                }
            }
            // Manufacturers not listed above fall through to false.
            return enabled;
        }
        #endregion
    }
}
