/*
 * Partial code of the main window that starts an automatic pump test, runs the startup sequence
 * and drives the acquisition board, printing and plots. StartAutoTest checks the active stage,
 * licence, pressure, temperature and test selection. It then resets pumpResults, queues the start
 * messages and locks the selection groups, which ClearSelectionAndNotify unlocks once the stage
 * reads "END". OnWindowContentRendered loads the calibration on the UI thread and hands device
 * setup and the startup mail to a BackgroundWorker. That worker code reaches the LED through
 * SetAcqLedState, which marshals each change back to the dispatcher.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;
using Telerik.Windows.Controls.ChartView;
using Telerik.Windows.Controls;

namespace Ixrora
{
	public partial class MainWindow : Window
	{
		/// <summary>
		/// The path is built by plain concatenation of the prefix and the old code, with no
		/// separator added between them.
		/// </summary>
		private bool OldCodeFileExists()
		{
			if (System.IO.File.Exists(CivDataGrid.CodePrefix + ParamDataInj.current_InjectorData.OLD_CODICE))
				return true;
			else
				return false;
		}


        /// <summary>
        /// Every check below shows a message and returns before anything is queued, so a refused
        /// start leaves pumpResults and the controls untouched; only a stage equal to StatusReady
        /// with a runnable test gets past the first test.
        /// </summary>
        void StartAutoTest(object sender, RoutedEventArgs e)
        {
			string stage = dataStore.GetActiveStage();
			// Read before the stage check because the temperature test further down compares
			// against this snapshot.
			InverterController.InverterReadings readings = acquisition.GetReadings();
			if (stage == CivDataGrid.StatusReady && IsTestRunnable())
			{
				//check for valid license
				bool licensed = true;
				// Licensing is re-checked against the selected pump file only when lic_expired is
				// set; otherwise the start counts as licensed.
				if (lic_expired)
					licensed = IsInjectorLicensed(selectedPumpFile);
				if (!licensed)
				{
					MessageBox.Show((string)Application.Current.Resources["MES_02_0007"], (string)Application.Current.Resources["MES_02_0008"], MessageBoxButton.OK, MessageBoxImage.Stop);
					return;
				}
				if (!IsPressureValid(false, true))
				{
					RadWindow.Alert((string)Application.Current.Resources["MES_02_0018"]);
					return;
				}
				//check temperature
				if (readings.temperature1 < Calibration.curr_calibration.min_temp_test && InverterController.AlarmMask.temperatureCheck)
				{
					RadWindow.Alert((string)Application.Current.Resources["MES_02_0009"]);
					return;
				}
				if (!HasSelectedPumpTest())
					return;

				// check if it is required to set thermoregulation
				if (thermoreg == false && hWCongig.thermoreg == true)
					RefreshThermoButton();

				// verify data for plot in result tab
				int i = 0;
				// The counter walks in step with the foreach, so each entry keeps its selection
				// flag and has its executed, highlight, enabled and result fields cleared before
				// the run.
				foreach (ResultTestPump test in pumpResults)
				{
					pumpResults[i].isSelect = test.isSelect;
					pumpResults[i].isExecuted = false;
					pumpResults[i].IsHighlighted = false;
					pumpResults[i].isEnabled = false;
					pumpResults[i].result = "";
					pumpResults[i].data_result = 0;
					i++;
				}
				// A MAG regulator gets message 245 queued ahead of message 248, so it reaches the
				// queue first.
				if (ParamDataPump.current_PumpData.RegulatorType == "MAG")
				{
					ThMessage magnet = new ThMessage
					{
						id_message = 245
					};
					new MessageQueues().Enqueue(magnet, 1);
				}

				// Message 248 carries the whole pumpResults list just reset above.
				ThMessage msg = new ThMessage
				{
					id_message = 248,
					message = pumpResults
				};
				new MessageQueues().Enqueue(msg, 1);

				InitAutoPumpFlowPlotList();
				DisableSelectionControls(true, true);
				// Reset to -1, which is below every valid index of pumpResults.
				currentTestIndex = -1;
            }

			else
			{
				RadWindow.Alert((string)Application.Current.Resources["MES_02_0015"]);
			}
        }

        /// <summary>
        /// The injector group also disables the six calibration checkboxes, which SetGroupsEnabled
        /// does not touch.
        /// </summary>
        private void DisableSelectionControls(bool pumpGroup, bool injectorGroup)
        {
            if (pumpGroup)
            {
				this.groupPumpSelect.IsEnabled = false;
            }
            if (injectorGroup)
            {
                this.groupInjSelect.IsEnabled = false;
				ChkCalibration1.IsEnabled = false;
				ChkCalibration2.IsEnabled = false;
				ChkCalibration3.IsEnabled = false;
				ChkCalibration4.IsEnabled = false;
				ChkCalibration5.IsEnabled = false;
				ChkCalibration6.IsEnabled = false;
            }
        }

        private void SetGroupsEnabled(bool pumpGroup, bool injectorGroup)
        {
            if (pumpGroup)
                this.groupPumpSelect.IsEnabled = true;
            if (injectorGroup)
                this.groupInjSelect.IsEnabled = true;
        }


		/// <summary>
		/// Acts only when the stage is "END": queues message 240, clears the progress bar and
		/// re-enables both selection groups.
		/// </summary>
		void ClearSelectionAndNotify(object sender, RoutedEventArgs e)
        {
			if (dataStore.GetActiveStage() == "END")
			{
				ThMessage msg = new ThMessage
				{
					id_message = 240
				};
				new MessageQueues().Enqueue(msg, 1);
				SetProgressStatus(false, "", 0);
				LoggingSetup.LogInfo("Test selection cleared");
				SetGroupsEnabled(true, true);
			}
        }
        void OnMachineSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Returns if the handler runs before the combo box exists.
            if (cbox_machine == null)
                return;

            string selected = cbox_machine.SelectedItem.ToString();
            // Only the listed machine names allow a channel count; any other name forces the count
            // to 1, disables the box and returns before the maximum is set.
            switch (selected)
            {
                case "DES-I":
                case "DES-G":
                case "DES-MS":
                case "DES-C":
                case "DI-I":
                case "DI-C":
                case "DI-MS":
                    num_ch.IsEnabled = true;
                    break;
                default:
                    num_ch.Value = 1;
                    num_ch.IsEnabled = false;
                    return;
            }
            // A name containing "100" caps channels at 20 and DI-C at 11; any other listed name
            // gets 60, e.g. DES-G allows up to 60.
            if (selected.Contains("100"))
                num_ch.Maximum = 20;
            else if (selected.Contains("DI-C"))
                num_ch.Maximum = 11;
            else
                num_ch.Maximum = 60;
		}

        private void OnAllInjectionTestToggled(object sender, RoutedEventArgs e)
        {
            if (chkbox_alltestinj.IsChecked == true)
                SelectAllTestChannels();
            else
                ResetTestChannelSelection();
        }


        /// <summary>
        /// Each air toggle flips its flag, paints the button Azure while on and YellowGreen while
        /// off, and sends its output number with the new state; the four handlers differ only in
        /// that number.
        /// </summary>
        private void ToggleAir1(object sender, RoutedEventArgs e)
        {
            if(!air1On)

            {
                air1On = true;
                Btn_air1.Background = System.Windows.Media.Brushes.Azure;
                PumpCommandSender.SendByteWithFlag(1, true);
            }
            else
            {
                PumpCommandSender.SendByteWithFlag(1, false);
                air1On = false;
                Btn_air1.Background = System.Windows.Media.Brushes.YellowGreen;
            }
            
        }

        private void ToggleAir2(object sender, RoutedEventArgs e)
        {
            if (!air2On)
            {
                air2On = true;
                Btn_air2.Background = System.Windows.Media.Brushes.Azure;
                PumpCommandSender.SendByteWithFlag(2, true);
            }
            else
            {
                PumpCommandSender.SendByteWithFlag(2, false);
                air2On = false;
                Btn_air2.Background = System.Windows.Media.Brushes.YellowGreen;
            }
        }

        private void ToggleAir3(object sender, RoutedEventArgs e)
        {
            if (!air3On)
            {
                air3On = true;
                Btn_air3.Background = System.Windows.Media.Brushes.Azure;
                PumpCommandSender.SendByteWithFlag(3, true);
            }
            else
            {
                PumpCommandSender.SendByteWithFlag(3, false);
                air3On = false;
                Btn_air3.Background = System.Windows.Media.Brushes.YellowGreen;
            }
        }
        private void ToggleAir4(object sender, RoutedEventArgs e)
        {
            if (!air4On)
            {
                air4On = true;
                Btn_air4.Background = System.Windows.Media.Brushes.Azure;
                PumpCommandSender.SendByteWithFlag(4, true);
            }
            else
            {
                PumpCommandSender.SendByteWithFlag(4, false);
                air4On = false;
                Btn_air4.Background = System.Windows.Media.Brushes.YellowGreen;
            }
        }

        // Divided by the maximum speed it gives kspeed. This source holds no value for it, so
        // until one is set the update below gives 0.
        private double max_pump_count;

        /// <summary>
        /// On Return the count is divided by the typed speed, e.g. 3000 / 1500 gives 2.0. Text that
        /// is not an integer throws inside Convert and the catch leaves num_kspeed unchanged. A
        /// typed 0 does not throw, because the division is in double.
        /// </summary>
        private void OnMaxSpeedKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                try
                {
                    num_kspeed.Value = max_pump_count / Convert.ToInt32(tbox_maxspeed.Text);
                }
                catch
                {
                    return;
                }
            }
        }

        private void OnEmptyHandler(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Runs CheckLicense, ConfigureForMachine and the calibration load in that order. A failed
        /// load or a calibration with no machine name shows a stop message and disables the four
        /// working tabs. Otherwise the board is connected, the main timer started, and the LDE mode
        /// set when the machine name contains LDE or LDS.
        /// </summary>
        private void OnWindowContentRendered(object sender, EventArgs e)
        {
			CheckLicense();
			ConfigureForMachine();
			bool loaded = LoadCalibrationToUi();
            if (!loaded || calibration.machine == "")
            {
                System.Windows.MessageBox.Show((string)Application.Current.Resources["MES_02_0004"], (string)Application.Current.Resources["MES_02_0017"], MessageBoxButton.OK, MessageBoxImage.Stop);
                tab_diagnostic.IsEnabled = false;
                tab_select.IsEnabled = false;
                tab_autotest.IsEnabled = false;
                tab_manual.IsEnabled = false;
            }
			else
			{
				acquisition.ConnectBoard();
				dataStore.StartMainTimer();
				autoTestRunning = true;
				if (Calibration.curr_calibration.machine.Contains("LDE") || Calibration.curr_calibration.machine.Contains("LDS"))
					enable_LDE = true;
			}

			// The config file, the feature settings and the database writes below run in both
			// branches, even after a failed calibration load.
			ReadConfigFile(AppDomain.CurrentDomain.BaseDirectory + "config.xml");
			ApplyMachineFeatures();
			ApplyMachineVisibility();
			ApplyThermoregSetting();

			DatabaseRepository s = new DatabaseRepository(connstr);
			s.SaveSerial(Calibration.curr_calibration.serial);
			s.SaveLicenseExpiry();

			// DoWork runs on a thread-pool thread, so device setup and the mail do not hold up the
			// window. It is also why the LED updates inside go through the dispatcher.
			backgroundWorker = new System.ComponentModel.BackgroundWorker();
			backgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(InitializeDevicesAndSendMail);
			backgroundWorker.RunWorkerAsync();
		}
		/// <summary>
		/// Device setup always runs first. The mail is skipped when the last report date falls in
		/// year 2000; otherwise it sends the serial, the app version, the start time and licence
		/// expiry, with session.log attached.
		/// </summary>
		private void InitializeDevicesAndSendMail(object sender, DoWorkEventArgs e)
		{
			InitializeDevices();
			DateTime lastDate = Serializer.GetLastReportDate();
			if (lastDate.Year != 2000)
			{
				string attachment = pathDb + "session.log";
				MailNotifier.SendMail(Calibration.curr_calibration.serial + " - " + Serializer.AppInfo.Version?.ToString(),
					"Avvio: " + DateTime.Now.ToString() + " - Scadenza licenza: " + cur_license.ExipedDateLic.ToShortDateString(),
					attachment);
			}
		}

		#region acquisition board

		/// <summary>
		/// Runs on the background thread. The server is set first, then the analog board is
		/// connected and started, then the credit device is checked.
		/// </summary>
		private void InitializeDevices()
		{
			// The server address that the settings record (ip_server, port_server).
			RemoteLink.SetServer(Calibration.curr_calibration.ip_server, Calibration.curr_calibration.port_server);
            if (Calibration.curr_calibration.acq_board) //scheda acquisizione analogica
            {
				usbDevice = new USB231();
                bool is_usb_connected = usbDevice.Connect();
                // Success is judged by the device's ConnectionFlag after Connect; the board is
                // started with pulse 300 and speed 255 only when it is set.
                if (usbDevice.ConnectionFlag == true)
                {
					SetAcqLedState(2);
					StartAcquisition(300, 255);
                }
                else
                {
					MessageBox.Show((string)Application.Current.Resources["MES_02_0012"], (string)Application.Current.Resources["MES_02_0009"], MessageBoxButton.OK, MessageBoxImage.Stop);
					SetAcqLedState(1);
				}
			}
            else
            {
				SetAcqLedState(0);
			}

			// When a credit device is configured, a null COM port stops setup with an error. An
			// expired code only warns, and a Status of 2 is reported as an error.
			if (credit_device)
			{
				LoggingSetup.LogDebug("Scheda di credito inizializzata!");

				controllerLink = new DeviceController();

				if (Calibration.curr_calibration.com_cr_port == null)
				{
					MessageBox.Show((string)Application.Current.Resources["MES_02_0010"], (string)Application.Current.Resources["MES_02_0009"], MessageBoxButton.OK, MessageBoxImage.Stop);
					return;
				}
				LoggingSetup.LogDebug("PORTA COM: " + Calibration.curr_calibration.com_cr_port);
				if (controllerLink.ValidateExpiry(cur_license.Code, cur_license.ExiredDateRFUCoder) == true)
				{
					MessageBox.Show((string)Application.Current.Resources["MES_02_0014"], (string)Application.Current.Resources["MES_02_0011"], MessageBoxButton.OK, MessageBoxImage.Warning);
				}
				else if (controllerLink.Status == 2)
				{
					MessageBox.Show((string)Application.Current.Resources["MES_02_0010"], (string)Application.Current.Resources["MES_02_0009"], MessageBoxButton.OK, MessageBoxImage.Stop);
				}
			}
        }

		/// <summary>
		/// Queues the colour change on the LED's dispatcher, so callers on the worker thread are
		/// allowed; the colour changes later on the UI thread. States other than 0, 1 and 2 do
		/// nothing.
		/// </summary>
		private void SetAcqLedState(byte state)
		{
			switch (state)
			{
				case 0:
					led_acqb.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(ShowLedNoBoard));
					break;
				case 1:
					led_acqb.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(ShowLedError));
					break;
				case 2:
					led_acqb.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(ShowLedConnected));
					break;
			}
		}

		// The same colours as the board lights: slate gray when absent, red on error, green when
		// connected.
		private void ShowLedNoBoard()
		{
			led_acqb.Background = System.Windows.Media.Brushes.LightSlateGray;
		}

		private void ShowLedError()
		{
			led_acqb.Background = System.Windows.Media.Brushes.Red;
		}

		private void ShowLedConnected()
		{
			led_acqb.Background = System.Windows.Media.Brushes.LimeGreen;
		}

		#endregion

        /// <summary>
        /// Nothing happens if the dialog is cancelled. Page breaks are cleared before printing, and
        /// the column width is the maximized screen width over 14.6, e.g. 1920 / 14.6 ≈ 131.5. Any
        /// exception while building or printing alerts the user and is logged.
        /// </summary>
        void PrintInjectorDocument(object sender, RoutedEventArgs e)
        {
			PrintDialog pd = new PrintDialog();


            if (pd.ShowDialog().GetValueOrDefault())
            {
                try
                {

						FlowDocument doc = BuildReportDocument();
					ClearPageBreaks(doc);
					doc.ColumnWidth = SystemParameters.MaximizedPrimaryScreenWidth / 14.6;

					pd.PrintDocument(((IDocumentPaginatorSource)doc).DocumentPaginator, "Risultati della prova INJ " + DateTime.Now.ToString());

				}
                catch (Exception ex)
                {
                    RadWindow.Alert((string)Application.Current.Resources["MES_01_0004"]);
                    LoggingSetup.LogError("Error printing report :" + ex.Message);
                }
            }
        }

		void OnEmptyReset() { }

		/// <summary>
		/// Same flow as the injector print, but the pump report keeps its page breaks.
		/// </summary>
		void PrintPumpDocument(object sender, RoutedEventArgs e)
        {

            PrintDialog pd = new PrintDialog();

            if (pd.ShowDialog().GetValueOrDefault())
            {
                try
                {
                    FlowDocument doc = BuildPumpReportDocument();
					doc.ColumnWidth = SystemParameters.MaximizedPrimaryScreenWidth / 14.6;

					pd.PrintDocument(((IDocumentPaginatorSource)doc).DocumentPaginator, "Risultati della prova compatta " + DateTime.Now.ToString());
                     

                }
                catch (Exception ex)
                {
                    RadWindow.Alert((string)Application.Current.Resources["MES_01_0004"]);
                    LoggingSetup.LogError("Error printing report (summary) :" + ex.Message);
                }
            }
        }

		/// <summary>
		/// Each of the six channel checkboxes selects all tests of its channel when checked and
		/// clears them when unchecked.
		/// </summary>
		private void OnAllTestCh1Toggled(object sender, RoutedEventArgs e)
        {
            if (chkbox_alltestch1.IsChecked == true)
                SetChannelSelection(1);
            else
                ClearChannelSelection(1);
        }
        private void OnAllTestCh2Toggled(object sender, RoutedEventArgs e)
        {
            if (chkbox_alltestch2.IsChecked == true)
                SetChannelSelection(2);
            else
                ClearChannelSelection(2);
        }
        private void OnAllTestCh3Toggled(object sender, RoutedEventArgs e)
        {
            if (chkbox_alltestch3.IsChecked == true)
                SetChannelSelection(3);
            else
                ClearChannelSelection(3);
        }
        private void OnAllTestCh4Toggled(object sender, RoutedEventArgs e)
        {
            if (chkbox_alltestch4.IsChecked == true)
                SetChannelSelection(4);
            else
                ClearChannelSelection(4);
        }
        private void OnAllTestCh5Toggled(object sender, RoutedEventArgs e)
        {
            if (chkbox_alltestch5.IsChecked == true)
                SetChannelSelection(5);
            else
                ClearChannelSelection(5);
        }
        private void OnAllTestCh6Toggled(object sender, RoutedEventArgs e)
        {
            if (chkbox_alltestch6.IsChecked == true)
                SetChannelSelection(6);
            else
                ClearChannelSelection(6);
        }

        void OnMainTabChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged is a routed event that bubbles, so the Source check ignores events
            // raised by selectors nested inside the tabs.
            TabControl src = e.Source as TabControl;
            if (src != null)
            {
                int selectedTabIndex = (sender as TabControl).SelectedIndex;
                // Index 0 and -1 (no selection) return early. The sender's index is then used
                // against MainTabControl.Items, so it must be that control.
                if (selectedTabIndex <= 0)
                    return;
                switch (((TabItem)MainTabControl.Items[selectedTabIndex]).Name)
                {
                    case "tab_reportInj":


						// The report documents are rebuilt every time their tab is selected, so
						// they show the current results.
						fdsv.Document = BuildReportDocument();
						fdsv.IsEnabled = true;
						fdsv.Find();
                        break;
					case "tab_reportPump":

						fdsv_pump.Document = BuildPumpReportDocument();
						fdsv_pump.IsEnabled = true;
						fdsv_pump.Find();
						break;

				}
            }
        }

		/// <summary>
		/// A nonzero return from Start is shown to the user with the returned code appended, and
		/// the LED turns red; zero turns it green.
		/// </summary>
		void StartAcquisition(int pulse, int speed)
		{
			int init_pump = usbDevice.Start(pulse, speed);
			if (init_pump != 0)
			{
				string s = "dato" + init_pump.ToString() + "non ricevuto";
				MessageBox.Show((string)Application.Current.Resources["MES_01_0017"] + s, (string)Application.Current.Resources["MES_01_0016"], MessageBoxButton.OK, MessageBoxImage.Stop);
				SetAcqLedState(1);
			}
			else
				SetAcqLedState(2);
		}

		private void PlotAcquiredData(object sender, RoutedEventArgs e)
		{
			if (Calibration.curr_calibration.acq_board)
			{
				// GetData may return null, or a range box may be empty. In that case the plot is
				// left unchanged but the LED is still refreshed from ConnectionFlag.
				var plot_press = usbDevice.GetData();
				// The vertical scale is centred on the last pressure reading, e.g. reading 500 and
				// range 100 give 400 to 600. The x scale comes from the two boxes, and the box
				// values are cast to ushort.
				if (plot_press != null && num_press_range.Value != null && num_x_min.Value != null && num_x_max.Value != null)
				{
					ushort range = (ushort)num_press_range.Value.Value;
					ushort x = (ushort)num_x_min.Value.Value;
					ushort x2 = (ushort)num_x_max.Value.Value;
					acqData.SetScales(x, x2, PumpCommandSender.LastReading - range, PumpCommandSender.LastReading + range);
					acqData.Plot(1000, plot_press);
				}
				if (usbDevice.ConnectionFlag == false)
					SetAcqLedState(1);
				else
					SetAcqLedState(2);
			}
		}

        private void OnPlotRequested(object sender, RoutedEventArgs e)
        {
			PlotCurveData();

		}

        /// <summary>
        /// Same steps as PlotAcquiredData; OnPlotRequested reaches it through the button.
        /// </summary>
        void PlotCurveData()
        {
			if (Calibration.curr_calibration.acq_board)
			{
				var data = usbDevice.GetData();
				if (data != null && num_press_range.Value != null && num_x_min.Value != null && num_x_max.Value != null)
				{
					ushort pressRange = (ushort)num_press_range.Value.Value;
					ushort xMin = (ushort)num_x_min.Value.Value;
					ushort xMax = (ushort)num_x_max.Value.Value;

					acqData.SetScales(xMin, xMax, PumpCommandSender.LastReading - pressRange, PumpCommandSender.LastReading + pressRange);
					acqData.Plot(1000, data);
				}
				if (usbDevice.ConnectionFlag)
					SetAcqLedState(2);
				else
					SetAcqLedState(1);
			}
		}

        /// <summary>
        /// The box value scales the maximum drive, e.g. 0.5 × 4000 sends 2000. The cast to UInt16
        /// drops the fraction, so the product must fit 0–65535. An empty box sends nothing.
        /// </summary>
        private void ApplyDriveValue(object sender, RoutedEventArgs e)
        {
			double max_drive;
			double val;
			max_drive = TestSetup.drive_max;

			if (numUDman_Idrv3.Value != null)
				val = (double)numUDman_Idrv3.Value * max_drive; 
			else
				return;

			PumpCommandSender.SendRegulatorCode((UInt16)val);
		}

		void OnCurveRefresh(object sender, RoutedEventArgs e)
		{
			RefreshVectorCurve();
		}

		/// <summary>
		/// The radio button picks current or pressure for the chart and its label. The values are
		/// then logged as a comma-separated list, and any exception is logged instead of raised.
		/// </summary>
		void RefreshVectorCurve()
		{
			try
			{
				MyViewModel mv = new MyViewModel();
				List<float> plot_vect = new List<float>();
				if (radio_curr.IsChecked == true)
				{
					plot_vect = acquisition.GetCurrentAcquired();
					chart_vect_curr.Model = mv.CurveVector(plot_vect, "Corrente");
				}
				else
				{
					plot_vect = acquisition.GetPressureAcquired();
					chart_vect_curr.Model = mv.CurveVector(plot_vect, "Pressione");
				}
				string s = string.Join(", ", plot_vect);
				LoggingSetup.LogDebug("Valori Plot Vettoriale: " + s);
			}
			catch (Exception ex)
			{
				LoggingSetup.LogError("Error plotting vector curve: " + ex.Message);

			}
		}
		

        /// <summary>
        /// These four handlers only enable or disable the refresh buttons of the current and
        /// pressure plots.
        /// </summary>
        private void EnableCurrentRefresh(object sender, RoutedEventArgs e)
        {
            btn_refresh_current.IsEnabled = true;
        }

        private void DisableCurrentRefresh(object sender, RoutedEventArgs e)
        {
            btn_refresh_current.IsEnabled = false;
        }

        private void EnablePressRefresh(object sender, RoutedEventArgs e)
        {
            btn_refresh_press.IsEnabled = true;
        }

        private void DisablePressRefresh(object sender, RoutedEventArgs e)
        {
            btn_refresh_press.IsEnabled = false;
        }



    }

}
