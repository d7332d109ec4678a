/*
 * Loads a pump parameter file into the pump pane, starts and stops the automatic injector test,
 * prints reports and handles the menu commands. A brand change rescans that brand's folder into
 * ListBoxPump or ListBoxInj and sets pathParametersPump or pathParametersInj. PumpAcquisition
 * later joins pathParametersPump with the chosen file name and reads the file. On success it calls
 * BuildPumpReport, UpdatePumpControls and PopulatePumpTestResults, which all read the static
 * ParamDataPump.current_PumpData. Starting the injector test resets every injResults row and
 * queues the list itself in a MessageQueues message, and stopping queues a message with another
 * id. IsTestRunnable and ReportTestErrors both judge the inverter status flags taken from
 * acquisition.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using Telerik.Windows;
using Telerik.Windows.Controls;

namespace Ixrora
{
	public partial class MainWindow : Window
	{
		/// <summary>
		/// Rebuilds the pump info pane from scratch, and the new FlowDocument replaces
		/// RichTextBoxInfoPump.Document, so nothing from an earlier pump is kept. Blocks go in a
		/// fixed order: the centred bold pump code, a header of label and value pairs, an optional
		/// AuxInfoFive line, a joined aux-info line and the release line. PumpAcquisition calls it
		/// only after the read has succeeded.
		/// </summary>
		private void BuildPumpReport()
		{
			FlowDocument flowDocument = new FlowDocument();
			Paragraph paragraph = new Paragraph();
			paragraph.FontSize = ResourceAccess.GetDouble(15);
			paragraph.TextAlignment = TextAlignment.Center;
			paragraph.Inlines.Add(new Bold(new Run(ParamDataPump.current_PumpData.PumpCode)));
			flowDocument.Blocks.Add(paragraph);
			Paragraph paragraph2 = new Paragraph();
			// The label is taken from Application resources under the looked-up key, while the
			// separators between values are the looked-up strings themselves. MaxRequiredPressure
			// is formatted with ToString under the current culture.
			string headerText = string.Concat(new string[]
			{
				(string)Application.Current.Resources[StringResources.LookupString(31975)],
				ParamDataPump.current_PumpData.MaxRequiredPressure.ToString(),
				StringResources.LookupString(31953),
				ParamDataPump.current_PumpData.PumpEquipment,
				StringResources.LookupString(31950),
				ParamDataPump.current_PumpData.PumpDirection,
				StringResources.LookupString(31931),
				ParamDataPump.current_PumpData.RegulatorType
			});
			paragraph2.FontSize = ResourceAccess.GetDouble(58);
			paragraph2.TextAlignment = TextAlignment.Left;
			paragraph2.Inlines.Add(new Run(headerText));
			flowDocument.Blocks.Add(paragraph2);
			// This line appears only when AuxInfoFive is neither null nor empty. The same value is
			// also appended to the joined aux-info line below, so it can be shown twice.
			if (ParamDataPump.current_PumpData.AuxInfoFive != "" && ParamDataPump.current_PumpData.AuxInfoFive != null)
			{
				paragraph2 = new Paragraph();
				paragraph2.FontSize = ResourceAccess.GetDouble(58);
				paragraph2.TextAlignment = TextAlignment.Left;
				paragraph2.Inlines.Add(new Run(StringResources.LookupString(31917) + ParamDataPump.current_PumpData.AuxInfoFive));
				flowDocument.Blocks.Add(paragraph2);
			}
			// AuxInfoTwo always opens the joined line, and a null value adds nothing because
			// string concatenation treats null as empty. Three to Ten are each appended after the
			// same separator only when non-empty. Example: Two "A", Three empty and Four "B" give
			// label, "A", separator, "B", with no doubled separator for the skipped Three.
			string str = StringResources.LookupString(31889) + ParamDataPump.current_PumpData.AuxInfoTwo;
			if (ParamDataPump.current_PumpData.AuxInfoThree != null && ParamDataPump.current_PumpData.AuxInfoThree != "")
			{
				str = str + StringResources.LookupString(31892) + ParamDataPump.current_PumpData.AuxInfoThree;
			}
			if (ParamDataPump.current_PumpData.AuxInfoFour != null && ParamDataPump.current_PumpData.AuxInfoFour != "")
			{
				str = str + StringResources.LookupString(31892) + ParamDataPump.current_PumpData.AuxInfoFour;
			}
			if (ParamDataPump.current_PumpData.AuxInfoFive != null && ParamDataPump.current_PumpData.AuxInfoFive != "")
			{
				str = str + StringResources.LookupString(31892) + ParamDataPump.current_PumpData.AuxInfoFive;
			}
			if (ParamDataPump.current_PumpData.AuxInfoSix != null && ParamDataPump.current_PumpData.AuxInfoSix != "")
			{
				str = str + StringResources.LookupString(31892) + ParamDataPump.current_PumpData.AuxInfoSix;
			}
			if (ParamDataPump.current_PumpData.AuxInfoSeven != null && ParamDataPump.current_PumpData.AuxInfoSeven != "")
			{
				str = str + StringResources.LookupString(31892) + ParamDataPump.current_PumpData.AuxInfoSeven;
			}
			if (ParamDataPump.current_PumpData.AuxInfoEight != null && ParamDataPump.current_PumpData.AuxInfoEight != "")
			{
				str = str + StringResources.LookupString(31892) + ParamDataPump.current_PumpData.AuxInfoEight;
			}
			if (ParamDataPump.current_PumpData.AuxInfoNine != null && ParamDataPump.current_PumpData.AuxInfoNine != "")
			{
				str = str + StringResources.LookupString(31892) + ParamDataPump.current_PumpData.AuxInfoNine;
			}
			if (ParamDataPump.current_PumpData.AuxInfoTen != null && ParamDataPump.current_PumpData.AuxInfoTen != "")
			{
				str = str + StringResources.LookupString(31892) + ParamDataPump.current_PumpData.AuxInfoTen;
			}
			// The joined line is added even when every aux field is empty, and then it shows only
			// the label.
			paragraph2 = new Paragraph();
			paragraph2.FontSize = ResourceAccess.GetDouble(58);
			paragraph2.TextAlignment = TextAlignment.Left;
			paragraph2.Inlines.Add(new Run(str));
			flowDocument.Blocks.Add(paragraph2);
			paragraph2 = new Paragraph();
			paragraph2.FontSize = ResourceAccess.GetDouble(58);
			paragraph2.TextAlignment = TextAlignment.Left;
			paragraph2.Inlines.Add(new Run(StringResources.LookupString(31880) + ParamDataPump.current_PumpData.Release));
			flowDocument.Blocks.Add(paragraph2);
			this.RichTextBoxInfoPump.Document = flowDocument;
		}

		/// <summary>
		/// Picks the reader by which looked-up marker the file name contains, checking the markers
		/// in a fixed order, so a name that matches several uses the first branch. A name that
		/// matches none leaves flag false and gets the same alert as a failed read.
		/// </summary>
		private void PumpAcquisition(string pumpFile)
		{
			// pumpFile is a bare name taken from ListBoxPump, so the full path depends on
			// pathParametersPump still holding the folder set by OnPumpBrandChanged.
			string fileName = pathParametersPump + StringResources.LookupString(32121) + pumpFile;
			// The methods called below read the static ParamDataPump.current_PumpData and
			// current_PumpTestDataList, not this instance.
			ParamDataPump paramDataPump = new ParamDataPump();
			bool flag = false;
			if (pumpFile.Contains(StringResources.LookupString(32123)))
			{
				// Two of the three readers also take configNumber, and the plain XML reader does
				// not.
				flag = paramDataPump.ReadFile(fileName, configNumber);
			}
			else if (pumpFile.Contains(StringResources.LookupString(32112)))
			{
				flag = paramDataPump.ReadFileXML(fileName);
			}
			else if (pumpFile.Contains(StringResources.LookupString(32117)))
			{
				flag = paramDataPump.ReadFileCrXML(fileName, configNumber);
			}
			if (!flag)
			{
				RadWindow.Alert((string)Application.Current.Resources[StringResources.LookupString(32089)]);
				return;
			}
			// After a good read, the pump is refused when an injector serial is already set and
			// the pump serial matches neither the looked-up fixed serial nor the licence code.
			// With no injector serial this check is skipped.
			if (ParamDataInj.current_InjectorData.Serial != null && !(ParamDataPump.current_PumpData.Serial == StringResources.LookupString(32106)) && !(ParamDataPump.current_PumpData.Serial == cur_license.Code))
			{
				RadWindow.Alert((string)Application.Current.Resources[StringResources.LookupString(32096)]);
				return;
			}
			// The report and the controls read current_PumpData. A new pumpResults list is bound
			// to listViewAutoPump before PopulatePumpTestResults adds rows into that same list
			// object.
			this.BuildPumpReport();
			this.UpdatePumpControls();
			this.pumpResults = new List<ResultTestPump>();
			this.listViewAutoPump.ItemsSource = this.pumpResults;
			this.PopulatePumpTestResults();
		}

		/// <summary>
		/// Turns each test entry into a selected, enabled row. num is the entry's position and is
		/// passed to FormatPumpTestFlows and DescribePumpTestFlow, so those helpers get the row
		/// index in list order.
		/// </summary>
		private void PopulatePumpTestResults()
		{
			int num = 0;
			foreach (ParamDataPump.PumpData.TestData current in ParamDataPump.current_PumpTestDataList)
			{
				ResultTestPump resultTestPump = new ResultTestPump();
				resultTestPump.isSelect = true;
				resultTestPump.isEnabled = true;
				resultTestPump.testName = current.TestName;
				// Info is appended after a separator whenever it is non-null, so an empty Info
				// still adds the separator.
				if (current.Info != null)
				{
					resultTestPump.testName = resultTestPump.testName + StringResources.LookupString(32084) + current.Info;
				}
				// Convert.ToByte throws when Test is outside 0 to 255 or cannot be converted,
				// which ends the loop with pumpResults partly filled.
				resultTestPump.testPhase = Convert.ToByte(current.Test);
				// This reads the static Calibration.curr_calibration, whereas UpdatePumpControls
				// reads the instance field calibration. One looked-up machine name shows
				// LPP_Pressure, and any other shows SettedPressure. Motor speed and the formatted
				// flows follow in both cases.
				if (Calibration.curr_calibration.machine == StringResources.LookupString(32086))
				{
					resultTestPump.data = string.Concat(new string[]
					{
						current.LPP_Pressure.ToString(),
						StringResources.LookupString(32077),
						current.MotorSpeed.ToString(),
						StringResources.LookupString(32068),
						this.FormatPumpTestFlows(num)
					});
				}
				else
				{
					resultTestPump.data = string.Concat(new string[]
					{
						current.SettedPressure.ToString(),
						StringResources.LookupString(32077),
						current.MotorSpeed.ToString(),
						StringResources.LookupString(32068),
						this.FormatPumpTestFlows(num)
					});
				}
				resultTestPump.units = this.DescribePumpTestFlow(num);
				this.pumpResults.Add(resultTestPump);
				num++;
			}
		}

		/// <summary>
		/// For one looked-up machine type it only enables BtnSetRPO1 and returns at once. None of
		/// the equipment, pressure-control or regulator rules below then run, and those controls
		/// keep their earlier state.
		/// </summary>
		private void UpdatePumpControls()
		{
			if (this.calibration.machine == StringResources.LookupString(32057))
			{
				this.BtnSetRPO1.IsEnabled = true;
				return;
			}
			// PumpEquipment selects one of four cases. A value that matches none leaves both RPO
			// buttons and NumUpDwRPO1 as they were.
			string pumpEquipment = ParamDataPump.current_PumpData.PumpEquipment;
			if (pumpEquipment == StringResources.LookupString(32048))
			{
				this.BtnSetRPO1.IsEnabled = false;
				this.BtnSetRPO2.IsEnabled = false;
			}
			else if (pumpEquipment == StringResources.LookupString(32045))
			{
				this.BtnSetRPO1.IsEnabled = true;
				this.BtnSetRPO2.IsEnabled = false;
				// The limits are the pump's minimum and maximum regulator currents times the same
				// resource factor, computed in float and then widened to double. Example: currents
				// 0.1 and 1.8 with a factor of 10 give a range of 1 to 18.
				this.NumUpDwRPO1.Minimum = (double)(ParamDataPump.current_PumpData.MinimumRegulatorCurrent * ResourceAccess.GetFloat(11));
				this.NumUpDwRPO1.Maximum = (double)(ParamDataPump.current_PumpData.MaximumRegulatorCurrent * ResourceAccess.GetFloat(11));
			}
			else if (pumpEquipment == StringResources.LookupString(32027))
			{
				this.BtnSetRPO1.IsEnabled = true;
				this.BtnSetRPO2.IsEnabled = true;
				this.NumUpDwRPO1.Minimum = ResourceAccess.GetDouble(1);
				this.NumUpDwRPO1.Maximum = ResourceAccess.GetDouble(62);
			}
			else if (pumpEquipment == StringResources.LookupString(32010))
			{
				// Both buttons are disabled and NumUpDwRPO1 is pinned by setting Value to the new
				// Minimum. Maximum keeps its previous value.
				this.BtnSetRPO1.IsEnabled = false;
				this.BtnSetRPO2.IsEnabled = false;
				this.NumUpDwRPO1.Minimum = ResourceAccess.GetDouble(1);
				this.NumUpDwRPO1.Value = ResourceAccess.GetDouble(1);
			}
			// The DRVP controls open only for one looked-up pressure-control type. The upper limit
			// is DRVP_NominalCurrent times the same factor used for RPO1. Otherwise only the
			// button is disabled and NumUpDwDRVP keeps its old range.
			if (ParamDataPump.current_PumpData.PressureControl == StringResources.LookupString(32255))
			{
				this.BtnSetDRVP.IsEnabled = true;
				this.NumUpDwDRVP.Minimum = ResourceAccess.GetDouble(1);
				this.NumUpDwDRVP.Maximum = (double)(ParamDataPump.current_PumpData.DRVP_NominalCurrent * ResourceAccess.GetFloat(11));
			}
			else
			{
				this.BtnSetDRVP.IsEnabled = false;
			}
			// For the matching regulator type the pumping combo is rebuilt: it is cleared, one
			// entry is added, a second is added only when Pumping is 2, and the first is selected.
			// For any other type cbox_pumping is left untouched, so it keeps its earlier items and
			// enabled state.
			if (ParamDataPump.current_PumpData.RegulatorType == StringResources.LookupString(32226))
			{
				this.NumUpDwAngle.IsEnabled = true;
				this.BtnSetAngle.IsEnabled = true;
				this.cbox_pumping.IsEnabled = true;
				this.cbox_pumping.Items.Clear();
				this.cbox_pumping.Items.Add(StringResources.LookupString(32223));
				if (ParamDataPump.current_PumpData.Pumping == 2)
				{
					this.cbox_pumping.Items.Add(StringResources.LookupString(32209));
				}
				this.cbox_pumping.SelectedIndex = 0;
			}
			else
			{
				this.NumUpDwAngle.IsEnabled = false;
				this.BtnSetAngle.IsEnabled = false;
			}
		}

		/// <summary>
		/// Returns true at the first selected injector row. A null or empty injResults gives false.
		/// </summary>
		private bool HasSelectedInjTest()
		{
			bool result = false;
			if (this.injResults != null)
			{
				for (int i = 0; i < this.injResults.Count; i++)
				{
					if (this.injResults[i].isSelect)
					{
						result = true;
						break;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Same test over pumpResults. A null or empty list gives false.
		/// </summary>
		private bool HasSelectedPumpTest()
		{
			bool result = false;
			if (this.pumpResults != null)
			{
				for (int i = 0; i < this.pumpResults.Count; i++)
				{
					if (this.pumpResults[i].isSelect)
					{
						result = true;
						break;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Sets isEnabled on every row of both lists, then calls Items.Refresh so the views redraw
		/// those values. chkbox_alltestinj is enabled again only when injResults exists, which
		/// undoes the disable in OnStartAutoInjClick.
		/// </summary>
		private void RefreshTestEnabledState()
		{
			if (this.injResults != null)
			{
				int num = 0;
				foreach (ResultTestInj current in this.injResults)
				{
					this.injResults[num].isEnabled = true;
					num++;
				}
				this.listViewAuto.Items.Refresh();
				this.chkbox_alltestinj.IsEnabled = true;
			}
			if (this.pumpResults != null)
			{
				int num2 = 0;
				foreach (ResultTestPump current2 in this.pumpResults)
				{
					this.pumpResults[num2].isEnabled = true;
					num2++;
				}
				this.listViewAutoPump.Items.Refresh();
			}
		}

		/// <summary>
		/// Checks run in order and the first failure ends the handler: the active stage together
		/// with a runnable inverter, the pump file selection, then the temperature floor. A missing
		/// injector selection returns with no message at all.
		/// </summary>
		private void OnStartAutoInjClick(object sender, RoutedEventArgs e)
		{
			string mode = this.dataStore.GetActiveStage();
			InverterController.InverterReadings readings = this.acquisition.GetReadings();
			if (mode != StringResources.LookupString(32211) || !this.IsTestRunnable())
			{
				RadWindow.Alert((string)Application.Current.Resources[StringResources.LookupString(31323)]);
				return;
			}
			if (this.selectedPumpFile == StringResources.LookupString(32201))
			{
				RadWindow.Alert((string)Application.Current.Resources[StringResources.LookupString(32204)]);
				return;
			}
			// The temperature floor applies only when AlarmMask.temperatureCheck is set. A
			// temperature1 equal to min_temp_test passes.
			if (readings.temperature1 < Calibration.curr_calibration.min_temp_test && InverterController.AlarmMask.temperatureCheck)
			{
				RadWindow.Alert((string)Application.Current.Resources[StringResources.LookupString(32185)]);
				return;
			}
			// A null injResults also returns here, so the foreach below never runs on null.
			if (!this.HasSelectedInjTest())
			{
				return;
			}
			// With credit_device set, RCC_coding_disabled is set when the decoder is enabled and
			// either Status is 1 with zero Credits or Status is not 1. The test still starts in
			// both cases. This code only sets the flag and never clears it.
			if (credit_device)
			{
				if (this.controllerLink.Status == 1)
				{
					if (this.controllerLink.Credits == 0 && this.IsDecoderEnabled())
					{
						MessageBox.Show((string)Application.Current.Resources[StringResources.LookupString(32181)], (string)Application.Current.Resources[StringResources.LookupString(32163)], MessageBoxButton.OK, (MessageBoxImage)ResourceAccess.GetInt(97));
						LoggingSetup.LogInfo(StringResources.LookupString(32152));
						RCC_coding_disabled = true;
					}
				}
				else if (this.IsDecoderEnabled())
				{
					RCC_coding_disabled = true;
					MessageBox.Show((string)Application.Current.Resources[StringResources.LookupString(32133)], (string)Application.Current.Resources[StringResources.LookupString(32163)], MessageBoxButton.OK, (MessageBoxImage)ResourceAccess.GetInt(97));
					LoggingSetup.LogInfo(StringResources.LookupString(31346));
				}
			}
			// The thermo button is refreshed only when thermoreg is off in the window state but on
			// in hWCongig.
			if (!thermoreg && hWCongig.thermoreg)
			{
				this.RefreshThermoButton();
			}
			// num advances in step with the foreach, so injResults[num] is the row that current
			// refers to. isSelect and testName are written back with their own values.
			int num = 0;
			bool[] channelSelection = this.GetChannelSelection();
			foreach (ResultTestInj current in this.injResults)
			{
				this.injResults[num].data = this.FormatFlowRangeByName(current.testName);
				this.injResults[num].isSelect = current.isSelect;
				// A row is marked for coding only for a coding test when
				// CheckInjectorCoding(false) passes. The flag is then read from channelSelection
				// at the row's channel, so channel must be a valid index into that array.
				if (this.IsCodingTest(current.testName) && this.CheckInjectorCoding(false))
				{
					this.injResults[num].isCoding = channelSelection[(int)this.injResults[num].channel];
				}
				else
				{
					this.injResults[num].isCoding = false;
				}
				// Every row is reset to not executed, not highlighted, disabled and without a
				// result or new code, and the four numeric fields get the same resource default,
				// so values from an earlier run do not remain.
				this.injResults[num].isExecuted = false;
				this.injResults[num].IsHighlighted = false;
				this.injResults[num].isEnabled = false;
				this.injResults[num].valid_rt = false;
				this.injResults[num].testName = current.testName;
				this.injResults[num].result = "";
				this.injResults[num].correction = ResourceAccess.GetFloat(9);
				this.injResults[num].data_result = ResourceAccess.GetFloat(9);
				this.injResults[num].inj_temp = ResourceAccess.GetFloat(9);
				this.injResults[num].tank_temp = ResourceAccess.GetFloat(9);
				this.injResults[num].newcode = "";
				num++;
			}
			// In the code shown, RefreshTestEnabledState is where chkbox_alltestinj is enabled
			// again.
			this.SelectManualChannel();
			this.chkbox_alltestinj.IsEnabled = false;
			// The message holds a reference to injResults, so the receiver works on the same row
			// objects the list view shows. Enqueue gets 1 as its second argument, as the stop
			// message does.
			ThMessage tosend = default(ThMessage);
			tosend.id_message = ResourceAccess.GetInt(243);
			MessageQueues messageQueues = new MessageQueues();
			tosend.message = this.injResults;
			messageQueues.Enqueue(tosend, 1);
			this.InitInjectionPlotList();
			this.DisableSelectionControls(true, true);
			this.currentTestIndex = ResourceAccess.GetInt(37);
			this.acquisition.ResetReadings();
		}

		/// <summary>
		/// Stop does nothing unless the active stage matches a looked-up value. Otherwise it queues
		/// a message with another id, clears the progress display, logs and re-enables the groups.
		/// </summary>
		private void OnStopAutoInjClick(object sender, RoutedEventArgs e)
		{
			bool flag = this.dataStore.GetActiveStage() == StringResources.LookupString(31317);
			if (!flag)
			{
				return;
			}
			ThMessage tosend = default(ThMessage);
			tosend.id_message = ResourceAccess.GetInt(240);
			new MessageQueues().Enqueue(tosend, 1);
			this.SetProgressStatus(false, "", 0);
			LoggingSetup.LogInfo(StringResources.LookupString(31310));
			this.SetGroupsEnabled(true, true);
		}

		/// <summary>
		/// Returns false when any of these is set: the four base alarms, the five timeouts,
		/// highPressureAlarm, or overTempAlarm and standbyFlag when extendedAlarms is on. It
		/// ignores currentLimitAlarm, inputLowAlarm, lowPressureAlarm, thermalFault and
		/// shortCircuitAlarm, which ReportTestErrors does count.
		/// </summary>
		private bool IsTestRunnable()
		{
			bool result = true;
			InverterController.InverterStatusFlags status = this.acquisition.GetStatusFlags();
			if (status.phaseLossAlarm || status.motorStall || status.sensorFault || status.groundFault)
			{
				result = false;
			}
			if (InverterController.AlarmMask.extendedAlarms)
			{
				if (status.overTempAlarm || status.standbyFlag)
				{
					result = false;
				}
			}
			if (status.timeoutA || status.timeoutB || status.timeoutD || status.timeoutE || status.timeoutC || status.highPressureAlarm)
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// The document is built only after the user confirms. ShowDialog returns a nullable bool,
		/// and GetValueOrDefault treats null as false.
		/// </summary>
		private void OnPrintReportInjClick(object sender, RadRoutedEventArgs e)
		{
			PrintDialog printDialog = new PrintDialog();
			if (printDialog.ShowDialog().GetValueOrDefault())
			{
				FlowDocument flowDocument = this.BuildReportDocument();
				IDocumentPaginatorSource paginatorSource = flowDocument;
				// ColumnWidth is set before the paginator is used. The job name is a looked-up
				// prefix plus the current local time.
				flowDocument.ColumnWidth = ResourceAccess.GetDouble(13);
				printDialog.PrintDocument(paginatorSource.DocumentPaginator, StringResources.LookupString(31286) + DateTime.Now.ToString());
			}
		}

		/// <summary>
		/// Clears BreakPageBefore on top-level blocks and on blocks directly inside a Section, and
		/// deeper levels keep theirs. A null document is ignored.
		/// </summary>
		private void ClearPageBreaks(FlowDocument document)
		{
			if (document == null)
			{
				return;
			}
			foreach (Block block in document.Blocks)
			{
				block.BreakPageBefore = false;
				Section section = block as Section;
				if (section != null)
				{
					foreach (Block innerBlock in section.Blocks)
					{
						innerBlock.BreakPageBefore = false;
					}
				}
			}
		}

		/// <summary>
		/// Same flow as the injector print, but with BuildPumpReportDocument and its own job name
		/// prefix.
		/// </summary>
		private void OnPrintReportPumpClick(object sender, RadRoutedEventArgs e)
		{
			PrintDialog printDialog = new PrintDialog();
			if (printDialog.ShowDialog().GetValueOrDefault())
			{
				FlowDocument flowDocument = this.BuildPumpReportDocument();
				IDocumentPaginatorSource paginatorSource = flowDocument;
				flowDocument.ColumnWidth = ResourceAccess.GetDouble(13);
				printDialog.PrintDocument(paginatorSource.DocumentPaginator, StringResources.LookupString(31276) + DateTime.Now.ToString());
			}
		}

		/// <summary>
		/// Only Yes exits. Services are shut down, then the UI thread sleeps for a resource-set
		/// number of milliseconds before the application shuts down.
		/// </summary>
		private void OnExitMenuClick(object sender, RoutedEventArgs e)
		{
			MessageBoxResult messageBoxResult = MessageBox.Show((string)Application.Current.Resources[StringResources.LookupString(31266)], (string)Application.Current.Resources[StringResources.LookupString(31260)], MessageBoxButton.YesNo, (MessageBoxImage)ResourceAccess.GetInt(97));
			if (messageBoxResult == MessageBoxResult.Yes)
			{
				this.ShutdownServices();
				Thread.Sleep(ResourceAccess.GetInt(179));
				Application.Current.Shutdown();
			}
		}

		private void OnSettingMenuClick(object sender, RoutedEventArgs e)
		{
		}

		/// <summary>
		/// Each click creates and shows a new WinLogo and overwrites logoWindow, so an earlier
		/// window stays open but the field no longer refers to it.
		/// </summary>
		private void OnCustomMenuClick(object sender, RoutedEventArgs e)
		{
			this.logoWindow = new WinLogo();
			this.logoWindow.Show();
		}

		/// <summary>
		/// A new InfoWin is created on each click and refreshed with activeLanguage before it is
		/// shown.
		/// </summary>
		private void OnInfoMenuClick(object sender, RoutedEventArgs e)
		{
			this.infoWindow = new InfoWin();
			this.infoWindow.RefreshData(activeLanguage);
			this.infoWindow.Show();
		}

		private void OnGuideMenuClick(object sender, RoutedEventArgs e)
		{
		}

		/// <summary>
		/// Returns true when any error flag is set. The ten-flag group logs its text at once. The
		/// extended group can add more text, and the combined text is logged again when it differs
		/// from the prefix, so base alarms can show in two log lines. Text added for timeouts is
		/// not passed to any log call in this method.
		/// </summary>
		private bool ReportTestErrors()
		{
			bool result = false;
			InverterController.InverterStatusFlags status = this.acquisition.GetStatusFlags();
			string text = StringResources.LookupString(31249);
			// highPressureAlarm counts here but adds no text of its own, so on its own it logs the
			// bare prefix.
			if (status.phaseLossAlarm || status.motorStall || status.sensorFault || status.groundFault || status.currentLimitAlarm || status.inputLowAlarm || status.lowPressureAlarm || status.thermalFault || status.shortCircuitAlarm || status.highPressureAlarm)
			{
				result = true;
				if (status.phaseLossAlarm)
				{
					text += StringResources.LookupString(31240);
				}
				if (status.motorStall)
				{
					text += StringResources.LookupString(31246);
				}
				if (status.sensorFault)
				{
					text += StringResources.LookupString(31237);
				}
				if (status.groundFault)
				{
					text += StringResources.LookupString(31473);
				}
				if (status.currentLimitAlarm)
				{
					text += StringResources.LookupString(31470);
				}
				if (status.inputLowAlarm)
				{
					text += StringResources.LookupString(31452);
				}
				if (status.lowPressureAlarm)
				{
					text += StringResources.LookupString(31446);
				}
				if (status.thermalFault)
				{
					text += StringResources.LookupString(31427);
				}
				if (status.shortCircuitAlarm)
				{
					text += StringResources.LookupString(31413);
				}
				LoggingSetup.LogInfo(text);
			}
			if (InverterController.AlarmMask.extendedAlarms)
			{
				if (status.overTempAlarm)
				{
					text += StringResources.LookupString(31394);
					result = true;
				}
				// standbyFlag adds text but leaves the result unchanged, whereas IsTestRunnable
				// treats it as blocking.
				if (status.standbyFlag)
				{
					text += StringResources.LookupString(31389);
				}
			}
			if (text != StringResources.LookupString(31249))
			{
				LoggingSetup.LogInfo(text);
			}
			// Each timeout sets the result to true, matching the timeouts that IsTestRunnable
			// blocks on.
			if (status.timeoutA)
			{
				text += StringResources.LookupString(31374);
				result = true;
			}
			if (status.timeoutB)
			{
				text += StringResources.LookupString(31611);
				result = true;
			}
			if (status.timeoutD)
			{
				text += StringResources.LookupString(31607);
				result = true;
			}
			if (status.timeoutE)
			{
				text += StringResources.LookupString(31590);
				result = true;
			}
			if (status.timeoutC)
			{
				text += StringResources.LookupString(31574);
				result = true;
			}
			return result;
		}

		private void OnMainWindowKeyDown(object sender, KeyEventArgs e)
		{
		}

		private void CheckboxTestSelectAll_Clicked(object sender, RoutedEventArgs e)
		{
		}

		/// <summary>
		/// Rescans the chosen injector brand folder and its subfolders and lists bare file names.
		/// ItemsSource is cleared first, so an error in the scan is logged and leaves ListBoxInj
		/// empty. A file matched by more than one pattern appears once per match.
		/// </summary>
		private void OnInjectorBrandChanged(object sender, SelectionChangedEventArgs e)
		{
			this.ListBoxInj.ItemsSource = null;
			List<string> list = new List<string>();
			pathParametersInj = AppDomain.CurrentDomain.BaseDirectory + StringResources.LookupString(31556) + this.cbox_brandinj.SelectedItem.ToString();
			try
			{
				string[] files = Directory.GetFiles(pathParametersInj, StringResources.LookupString(31536), SearchOption.AllDirectories);
				string[] files2 = Directory.GetFiles(pathParametersInj, StringResources.LookupString(31543), SearchOption.AllDirectories);
				string[] array;
				if (xml_enabled)
				{
					array = Directory.GetFiles(pathParametersInj, StringResources.LookupString(31534), SearchOption.AllDirectories);
					for (int i = 0; i < array.Length; i++)
					{
						string text = array[i];
						list.Add(Path.GetFileName(text));
					}
				}
				// files3 is scanned after the XML block but appended last, so the list order
				// follows the appends: the XML files when xml_enabled, then files, files2 and
				// files3.
				string[] files3 = Directory.GetFiles(pathParametersInj, StringResources.LookupString(31525), SearchOption.AllDirectories);
				array = files;
				for (int i = 0; i < array.Length; i++)
				{
					string text = array[i];
					list.Add(Path.GetFileName(text));
				}
				array = files2;
				for (int i = 0; i < array.Length; i++)
				{
					string text = array[i];
					list.Add(Path.GetFileName(text));
				}
				array = files3;
				for (int i = 0; i < array.Length; i++)
				{
					string text = array[i];
					list.Add(Path.GetFileName(text));
				}
				this.ListBoxInj.ItemsSource = list;
				// The filter goes on the default view of the new list, so FilterInjector applies
				// to every name after each rebuild.
				CollectionViewSource.GetDefaultView(this.ListBoxInj.ItemsSource).Filter = new Predicate<object>(this.FilterInjector);
			}
			catch (Exception ex)
			{
				LoggingSetup.LogError(StringResources.LookupString(31516) + ex.Message);
			}
		}

		/// <summary>
		/// Works like the injector scan. Here the XML pattern comes last and FilterPump filters the
		/// view. PumpAcquisition later reads the pathParametersPump set here.
		/// </summary>
		private void OnPumpBrandChanged(object sender, SelectionChangedEventArgs e)
		{
			this.ListBoxPump.ItemsSource = null;
			List<string> list = new List<string>();
			// The path is set before the try, so it keeps the new brand folder even when the scan
			// fails.
			pathParametersPump = AppDomain.CurrentDomain.BaseDirectory + StringResources.LookupString(31728) + this.cbox_brandpump.SelectedItem.ToString();
			try
			{
				string[] files = Directory.GetFiles(pathParametersPump, StringResources.LookupString(31724), SearchOption.AllDirectories);
				string[] array = files;
				for (int i = 0; i < array.Length; i++)
				{
					string text = array[i];
					// Only the file name is kept. PumpAcquisition rebuilds the path from
					// pathParametersPump, so a file found in a subfolder is not at the rebuilt
					// path.
					list.Add(Path.GetFileName(text));
				}
				// files and array are reused, and each GetFiles result replaces the previous array
				// after its names have been copied.
				files = Directory.GetFiles(pathParametersPump, StringResources.LookupString(31715), SearchOption.AllDirectories);
				array = files;
				for (int i = 0; i < array.Length; i++)
				{
					string text = array[i];
					list.Add(Path.GetFileName(text));
				}
				if (xml_enabled)
				{
					files = Directory.GetFiles(pathParametersPump, StringResources.LookupString(31706), SearchOption.AllDirectories);
					array = files;
					for (int i = 0; i < array.Length; i++)
					{
						string text = array[i];
						list.Add(Path.GetFileName(text));
					}
				}
				this.ListBoxPump.ItemsSource = list;
				CollectionViewSource.GetDefaultView(this.ListBoxPump.ItemsSource).Filter = new Predicate<object>(this.FilterPump);
			}
			catch (Exception ex)
			{
				LoggingSetup.LogError(StringResources.LookupString(31697) + ex.Message);
			}
		}
	}
}
