/*
 * Handles the bench window's button and numeric-field events. Each handler checks the active
 * stage, the machine type or the field value, may flip a toggle flag and recolour its button, then
 * sends commands through PumpCommandSender, raw CAN frames through acquisition, or ThMessage
 * entries through MessageQueues. The toggle flags (thermoreg, outputEnabled, fanActive) are shared
 * state, and ApplyStartupSettings resets thermoreg and both valves. The embedded WebBrowser
 * handlers reach the loaded document and the underlying browser object only through late-bound
 * reflection.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Telerik.Windows.Controls;

namespace Ixrora
{
	public partial class MainWindow : Window
	{
		/// <summary>
		/// Does nothing unless the active stage equals one looked-up string. The status flags are
		/// read first but are only checked on the switch-on path, so switching off always proceeds
		/// while a sensor or ground fault blocks switching on.
		/// </summary>
		private void ThermoButton_Click(object sender, RoutedEventArgs e)
		{
			InverterController.InverterStatusFlags status = acquisition.GetStatusFlags();
			if (dataStore.GetActiveStage() != StringResources.LookupString(31670))
				return;

			if (thermoreg)
			{
				thermoreg = false;
				btn_thermo.Background = System.Windows.Media.Brushes.Azure;
				// Switching off sends the valve 9 frame before the valve 1 frame; switching on
				// sends them in the reverse order.
				SendValve9InFrame(false);
				SendValve1InFrame(false);
				return;
			}

			if (status.sensorFault || status.groundFault)
				return;

			thermoreg = true;
			btn_thermo.Background = System.Windows.Media.Brushes.YellowGreen;
			// The temperature setpoint goes out before either valve frame is sent.
			PumpCommandSender.SendSetpointTemperature();
			SendValve1InFrame(true);
			SendValve9InFrame(true);
		}

		/// <summary>
		/// Forces thermoregulation on and resets the button label unless a sensor or ground fault
		/// is set. Unlike ThermoButton_Click it has no stage check and never switches off.
		/// </summary>
		private void RefreshThermoButton()
		{
			InverterController.InverterStatusFlags status = acquisition.GetStatusFlags();
			dataStore.GetActiveStage();

			if (status.sensorFault || status.groundFault)
				return;

			thermoreg = true;
			btn_thermo.Content = StringResources.LookupString(31660);
			btn_thermo.Background = System.Windows.Media.Brushes.YellowGreen;
			PumpCommandSender.SendSetpointTemperature();
			SendValve1InFrame(true);
			SendValve9InFrame(true);
		}

		private void ToggleEnOutput(object sender, RoutedEventArgs e)
		{
			// outputEnabled tracks the output-enable button. DisableOutput is only called on the
			// switch-off path.
			if (outputEnabled)
			{
				outputEnabled = false;
				ButtonEnOut.Background = System.Windows.Media.Brushes.Azure;
				this.ButtonEnOut.Content = (string)System.Windows.Application.Current.Resources["RP_Btn_RPOn"];
				DisableOutput();
				return;
			}

			// When validation fails, the flag and the button stay in their off state.
			if (ValidateOutputState())
			{
				outputEnabled = true;
				ButtonEnOut.Background = System.Windows.Media.Brushes.YellowGreen;
				this.ButtonEnOut.Content = (string)System.Windows.Application.Current.Resources["RP_Btn_RPOff"];
			}
		}

		private void WebBrowser_Navigating(object sender, System.Windows.Navigation.NavigatingCancelEventArgs e)
		{

		}

		private void OnWebLoaded(Object sender, EventArgs e)
		{
		}

		/// <summary>
		/// After each navigation this calls a method on the document to get an element, sets two
		/// properties on it and passes it to a method on a container read from the document. It
		/// stops early when a document property equals a looked-up value. Document is a plain
		/// object here, so every call goes through the reflection helpers below.
		/// </summary>
		private void WebBrowser_Navigated(Object sender, System.Windows.Navigation.NavigationEventArgs e)
		{
			WebBrowser wb = sender as WebBrowser;
			if (wb == null || wb.Document == null)
				return;

			object doc = wb.Document;
			if (string.Equals(GetComProperty(doc, StringResources.LookupString(31645)) as string, StringResources.LookupString(31624)))
				return;

			object element = InvokeComMethod(doc, StringResources.LookupString(31617), StringResources.LookupString(30847));
			SetComProperty(element, StringResources.LookupString(30838), StringResources.LookupString(30827));
			SetComProperty(element, StringResources.LookupString(30811), StringResources.LookupString(30800));

			object container = GetComProperty(doc, StringResources.LookupString(30738));
			InvokeComMethod(container, StringResources.LookupString(30758), element);
		}

		/// <summary>
		/// These helpers dispatch by member name on the runtime type, so a wrong name or argument
		/// list throws at run time rather than failing to compile.
		/// </summary>
		private static object GetComProperty(object target, string name)
		{
			return target.GetType().InvokeMember(name, BindingFlags.GetProperty, null, target, null);
		}

		private static void SetComProperty(object target, string name, object value)
		{
			target.GetType().InvokeMember(name, BindingFlags.SetProperty, null, target, new object[] { value });
		}

		private static object InvokeComMethod(object target, string name, params object[] args)
		{
			return target.GetType().InvokeMember(name, BindingFlags.InvokeMethod, null, target, args);
		}

		/// <summary>
		/// Reads WPF's non-public _axIWebBrowser2 field, which holds the ActiveX browser, and sets
		/// its Silent property so script error dialogs are not shown. It returns quietly if the
		/// field is absent or the browser has not been created yet, which is why it runs from the
		/// Loaded handler.
		/// </summary>
		public void HideScriptErrors(System.Windows.Controls.WebBrowser wb, bool Hide)
		{
			FieldInfo fiComWebBrowser = typeof(System.Windows.Controls.WebBrowser).GetField("_axIWebBrowser2",
				BindingFlags.Instance | BindingFlags.NonPublic);
			if (fiComWebBrowser == null) return;
			object objComWebBrowser = fiComWebBrowser.GetValue(wb);
			if (objComWebBrowser == null) return;
			objComWebBrowser.GetType().InvokeMember("Silent", BindingFlags.SetProperty, null, objComWebBrowser, new object[] { Hide });
		}

		private void OnWebBrowserLoaded(object sender, RoutedEventArgs e)
		{
			HideScriptErrors(localweb, true);
		}

		private void GoBackButton_Click(object sender, RoutedEventArgs e)
		{
			if (localweb.CanGoBack)
			{
				localweb.GoBack();
			}
		}

		private void GoForwardButton_Click(object sender, RoutedEventArgs e)
		{
			if (localweb.CanGoForward)
			{
				localweb.GoForward();
			}
		}

		/// <summary>
		/// For one machine type the flag is sent inverted as an arm state (turning fanActive on
		/// sends false) and the button colour is left alone. Other machines send a fan frame and
		/// recolour the button.
		/// </summary>
		private void FanButton_Click(object sender, RoutedEventArgs e)
		{
			if (Calibration.curr_calibration.machine == StringResources.LookupString(30974))
			{
				if (fanActive)
				{
					fanActive = false;
					PumpCommandSender.SendArmState(true);
				}
				else
				{
					fanActive = true;
					PumpCommandSender.SendArmState(false);
				}
				return;
			}

			if (fanActive)
			{
				fanActive = false;
				btn_Fan.Background = System.Windows.Media.Brushes.Azure;
				SendFanFrame(false);
			}
			else
			{
				SendFanFrame(true);
				fanActive = true;
				btn_Fan.Background = System.Windows.Media.Brushes.YellowGreen;
			}
		}

		/// <summary>
		/// Queues a message whose id comes from resource int 240, clears the progress display and
		/// re-enables the control groups.
		/// </summary>
		private void MainStopClick(object sender, RoutedEventArgs e)
		{
			ThMessage message = default(ThMessage);
			message.id_message = ResourceAccess.GetInt(240);
			new MessageQueues().Enqueue(message, 1);
			SetProgressStatus(false, "", 0);
			SetGroupsEnabled(true, true);
			LoggingSetup.LogInfo(StringResources.LookupString(30965));
		}

		/// <summary>
		/// Starts with the same queue, progress and enable steps as MainStopClick, then puts the
		/// bench in a known state. It sends a reset when the atj feature is set, closes valve 9
		/// then valve 1 in the same order as switching thermoregulation off, clears thermoreg,
		/// sends a timing byte of 0 and clears the enable flag when DelayEnd is 1.
		/// </summary>
		private void ApplyStartupSettings()
		{
			ThMessage message = default(ThMessage);
			message.id_message = ResourceAccess.GetInt(240);
			new MessageQueues().Enqueue(message, 1);
			SetProgressStatus(false, StringResources.LookupString(30937), 0);
			SetGroupsEnabled(true, true);
			LoggingSetup.LogInfo(StringResources.LookupString(30929));

			if (InverterController.featureFlags.atj)
			{
				PumpCommandSender.SendResetCommand();
			}
			SendValve9InFrame(false);
			SendValve1InFrame(false);
			thermoreg = false;
			btn_thermo.Background = System.Windows.Media.Brushes.Azure;
			PumpCommandSender.SendTimingByte(0);

			if (ParamDataInj.current_InjectorData.DelayEnd == 1)
			{
				PumpCommandSender.SendEnableFlag(false);
			}
		}

		private void SendRpmSetpoint(object sender, RoutedEventArgs e)
		{
			if (dataStore.GetActiveStage() != StringResources.LookupString(30913))
				return;
			if (textRPM.Value == null)
				return;

			ThMessage message = default(ThMessage);
			message.id_message = ResourceAccess.GetInt(190);
			// An empty field sends nothing. The casts truncate, so 1500.7 is sent as 1500.
			message.message = (int)textRPM.Value.Value;
			new MessageQueues().Enqueue(message, 1);

			// The same field value is sent again as a 16-bit number after the int message has been
			// queued.
			PumpCommandSender.SendNumericValue((short)textRPM.Value.Value);
		}

		/// <summary>
		/// Sends nothing for an empty field. On the matching machine, values of 20 or less send 0,
		/// for example 15 sends 0f, while 35.5 is sent as 35.5f. A value of exactly 200 is reset to
		/// 20 in the field and nothing is sent.
		/// </summary>
		private void ApplyRpo1Limit(object sender, RoutedEventArgs e)
		{
			if (this.NumUpDwRPO1.Value == null)
				return;

			if (calibration.machine == StringResources.LookupString(30906))
			{
				if (this.NumUpDwRPO1.Value > 20.0)
				{
					if (this.NumUpDwRPO1.Value == 200.0)
					{
						this.NumUpDwRPO1.Value = 20.0;
						return;
					}
					PumpCommandSender.SendFloatValue((float)this.NumUpDwRPO1.Value.Value);
					return;
				}
				PumpCommandSender.SendFloatValue(0f);
				return;
			}

			// With the matching pump equipment, any value above 20 is replaced in the field by
			// SwitchingCurrent times resource float 11, and that value is sent. Values of 20 or
			// less send 0.
			if (ParamDataPump.current_PumpData.PumpEquipment == StringResources.LookupString(30897))
			{
				if (this.NumUpDwRPO1.Value > 20.0)
				{
					this.NumUpDwRPO1.Value = (double)(ParamDataPump.current_PumpData.SwitchingCurrent * ResourceAccess.GetFloat(11));
					PumpCommandSender.SendUShortValue((ushort)this.NumUpDwRPO1.Value.Value);
					return;
				}
				PumpCommandSender.SendUShortValue(0);
				return;
			}

			PumpCommandSender.SendUShortValue((ushort)this.NumUpDwRPO1.Value.Value);
		}

		private void ApplyRpo2Value(object sender, RoutedEventArgs e)
		{
			if (this.NumUpDwRPO2.Value != null)
			{
				PumpCommandSender.SendUShortGain((ushort)this.NumUpDwRPO2.Value);
			}
		}

		/// <summary>
		/// When the machine name contains "lab", the value must be below 37.5: 37.5 raises an alert
		/// and nothing is queued, while 37.4 is queued as a float with the id from resource 244.
		/// Other machines send the value truncated to a ushort limit.
		/// </summary>
		private void ApplyDrvpSetpoint(object sender, RoutedEventArgs e)
		{
			if (calibration.machine.Contains("lab") == true)
			{
				if (this.NumUpDwDRVP.Value == null)
					return;

				ThMessage message = default(ThMessage);
				float p_MaxPressure = (float)this.NumUpDwDRVP.Value;
				if (p_MaxPressure >= 37.5f)
				{
					Telerik.Windows.Controls.RadWindow.Alert((string)System.Windows.Application.Current.Resources["RP_Max400Pressure"]);
					return;
				}
				message.message = p_MaxPressure;
				message.id_message = ResourceAccess.GetInt(244);
				acquisition.ClearPressureSamples();
				new MessageQueues().Enqueue(message, 1);
				return;
			}

			if (this.NumUpDwDRVP.Value != null)
			{
				PumpCommandSender.SendUShortLimit((ushort)this.NumUpDwDRVP.Value.Value);
			}
		}

		/// <summary>
		/// Compares the sender's Name with six looked-up names in order, and the first match sets
		/// the mode. A name that matches none still sends a one-byte frame with mode 0.
		/// </summary>
		private void ApplyRadioSelection(object sender, RoutedEventArgs e)
		{
			byte mode = 0;
			string name = ((RadRadioButton)sender).Name;

			if (name == StringResources.LookupString(30856))
				mode = 1;
			else if (name == StringResources.LookupString(30849))
				mode = 2;
			else if (name == StringResources.LookupString(31098))
				mode = 3;
			else if (name == StringResources.LookupString(31091))
				mode = (byte)ResourceAccess.GetInt(12);
			else if (name == StringResources.LookupString(31084))
				mode = (byte)ResourceAccess.GetInt(10);
			else if (name == StringResources.LookupString(31077))
				mode = (byte)ResourceAccess.GetInt(24);

			byte[] data = new byte[1];
			data[0] = mode;
			Frame frame = new Frame(StringResources.LookupString(31070), data);
			acquisition.transmit_message_to_CAN(frame);
		}
	}
}
