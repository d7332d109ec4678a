/*
 * Sets up the main window's controls for the current machine model and injector channel count,
 * driven by calibration.machine, shortc, multi_channel, num_channels, use_coriolis and
 * low_pressure_ctrl. ApplyMachineVisibility first writes a baseline for a shared set of controls
 * and for the pumpPanelsHidden and injectorPanelsHidden flags. An else-if chain keyed on
 * substrings of the machine name then overrides parts of that baseline. Later blocks act on the
 * channel count and on those flags, so where several blocks touch the same control, the last one
 * to run decides its final state. Numeric settings come from ResourceAccess and text from
 * StringResources or application resources.
 */
using System;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Ixrora
{
public partial class MainWindow : Window, IComponentConnector
{
	/// <summary>
	/// Works purely by side effects on controls, on the two panel flags and, in three model
	/// branches, on calibration.multi_channel. It may call PumpAcquisition and
	/// UpdateChannelControlState along the way. Any exception from a lookup, cast or call stops the
	/// method partway, which leaves only the earlier assignments applied.
	/// </summary>
	private void ApplyMachineVisibility()
	{
		// Both flags start from the same GetInt(1) test. A model branch below may reassign one of
		// them from GetInt(4), and the pump and injector blocks near the end read whatever value
		// results. A machine name that matches no branch keeps these starting values.
		pumpPanelsHidden = ResourceAccess.GetInt(1) != 0;
		injectorPanelsHidden = ResourceAccess.GetInt(1) != 0;
		// Baseline visibilities for controls that several model branches switch later. A branch
		// that does not mention a control leaves this value in place. For example, btn_thermo gets
		// GetInt(4) here and is reassigned GetInt(1) only in the branches at 40, 72, 79, 112 and
		// 168.
		grouprpm.Visibility = (Visibility)ResourceAccess.GetInt(4);
		btn_Fan.Visibility = (Visibility)ResourceAccess.GetInt(4);
		btn_thermo.Visibility = (Visibility)ResourceAccess.GetInt(4);
		label_outpump.Visibility = (Visibility)ResourceAccess.GetInt(4);
		tblock_PumpTemp.Visibility = (Visibility)ResourceAccess.GetInt(4);
		TabCalibCyl.Visibility = (Visibility)ResourceAccess.GetInt(3);
		gr_air_tec101.Visibility = (Visibility)ResourceAccess.GetInt(4);
		stateI1.Visibility = (Visibility)ResourceAccess.GetInt(4);
		stateI2.Visibility = (Visibility)ResourceAccess.GetInt(4);
		statecyl.Visibility = (Visibility)ResourceAccess.GetInt(4);
		statecor.Visibility = (Visibility)ResourceAccess.GetInt(4);
		statebfd.Visibility = (Visibility)ResourceAccess.GetInt(4);
		statechiller.Visibility = (Visibility)ResourceAccess.GetInt(4);
		chk_skip_samson.Visibility = (Visibility)ResourceAccess.GetInt(4);
		// Default status text, which most model branches replace. The shortc and nested machine
		// checks can replace it again. For example, with key 28505 and key 28417 both present and
		// shortc true, the text passes through 28297, 28468, 28421 and finally 28614.
		statelabel.Text = StringResources.LookupString(28297);
		// The chain is tested top to bottom with string.Contains, which is an ordinal,
		// case-sensitive substring match. A machine name that contains several keys takes only the
		// first matching branch. A null calibration.machine would throw here, before any branch
		// runs.
		if (calibration.machine.Contains(StringResources.LookupString(28505)))
		{
			pumpPanelsHidden = ResourceAccess.GetInt(4) != 0;
			selectedPumpFile = StringResources.LookupString(28496);
			pathParametersPump = string.Concat(AppDomain.CurrentDomain.BaseDirectory, StringResources.LookupString(28483));
			// Called only after selectedPumpFile is assigned on the line above, since it receives
			// that value.
			PumpAcquisition(selectedPumpFile);
			// Unlike the surrounding visibility lines, this changes only whether the pressure
			// button can be pressed.
			ButtonSetPressure.IsEnabled = ResourceAccess.GetInt(4) != 0;
			btn_thermo.Visibility = (Visibility)ResourceAccess.GetInt(1);
			btn_Fan.Visibility = (Visibility)ResourceAccess.GetInt(1);
			// shortc changes only the status text and stateshort's visibility. In this branch it
			// is checked once for the outer key and again inside the nested key check.
			if (calibration.shortc)
			{
				stateshort.Visibility = (Visibility)ResourceAccess.GetInt(1);
				statelabel.Text = StringResources.LookupString(28468);
			}
			// This check is reached only when key 28505 also matched. It overrides the status text
			// once more, along with the TabCalibCyl and statecyl values that the baseline set.
			if (calibration.machine.Contains(StringResources.LookupString(28417)))
			{
				statelabel.Text = StringResources.LookupString(28421);
				if (calibration.shortc)
				{
					stateshort.Visibility = (Visibility)ResourceAccess.GetInt(1);
					statelabel.Text = StringResources.LookupString(28614);
				}
				TabCalibCyl.Visibility = (Visibility)ResourceAccess.GetInt(1);
				gr_box_temp_cyl.Visibility = (Visibility)ResourceAccess.GetInt(4);
				gr_box_rt_cyl.Visibility = (Visibility)ResourceAccess.GetInt(4);
				statecyl.Visibility = (Visibility)ResourceAccess.GetInt(1);
			}
		}
		else if (calibration.machine.Contains(StringResources.LookupString(28550)))
		{
			// Only the pump flag and three tank controls change here. Everything else keeps the
			// baseline values.
			pumpPanelsHidden = ResourceAccess.GetInt(4) != 0;
			label_tank.Visibility = (Visibility)ResourceAccess.GetInt(4);
			tblock_oiltemp.Visibility = (Visibility)ResourceAccess.GetInt(4);
			img_temp_tank.Visibility = (Visibility)ResourceAccess.GetInt(4);
		}
		else if (calibration.machine.Contains(StringResources.LookupString(27774)))
		{
			// This branch reassigns the injector flag rather than the pump flag.
			injectorPanelsHidden = ResourceAccess.GetInt(4) != 0;
			grouprpm.Visibility = (Visibility)ResourceAccess.GetInt(1);
			btn_thermo.Visibility = (Visibility)ResourceAccess.GetInt(1);
		}
		else if (calibration.machine.Contains(StringResources.LookupString(27766)))
		{
			// The injector flag is reassigned here while the pump flag keeps its start value. The
			// btn_Vacuum value set at 105 therefore survives the pump block only through the
			// machine check at 418.
			injectorPanelsHidden = ResourceAccess.GetInt(4) != 0;
			stateI1.Visibility = (Visibility)ResourceAccess.GetInt(1);
			stateI2.Visibility = (Visibility)ResourceAccess.GetInt(1);
			btn_thermo.Visibility = (Visibility)ResourceAccess.GetInt(1);
			grouprpm.Visibility = (Visibility)ResourceAccess.GetInt(1);
			statelabel.Text = StringResources.LookupString(27757);
			ledEV_DIR.Visibility = (Visibility)ResourceAccess.GetInt(4);
			ledEV_BACK.Visibility = (Visibility)ResourceAccess.GetInt(4);
			ledEV_CH1.Visibility = (Visibility)ResourceAccess.GetInt(4);
			ledEV_CH2.Visibility = (Visibility)ResourceAccess.GetInt(4);
			ledEV_CH3.Visibility = (Visibility)ResourceAccess.GetInt(4);
			ledEV_CH4.Visibility = (Visibility)ResourceAccess.GetInt(4);
			ledEV_CH5.Visibility = (Visibility)ResourceAccess.GetInt(4);
			ledEV_CH6.Visibility = (Visibility)ResourceAccess.GetInt(4);
			ledEV_MEAS_PUMP.Visibility = (Visibility)ResourceAccess.GetInt(4);
			ledEV_AIR.Visibility = (Visibility)ResourceAccess.GetInt(4);
			ledEV_KIT.Visibility = (Visibility)ResourceAccess.GetInt(4);
			chkRele1.Visibility = (Visibility)ResourceAccess.GetInt(4);
			chkRele2.Visibility = (Visibility)ResourceAccess.GetInt(4);
			chkRele3.Visibility = (Visibility)ResourceAccess.GetInt(4);
			chkRele4.Visibility = (Visibility)ResourceAccess.GetInt(4);
			chkRele5.Visibility = (Visibility)ResourceAccess.GetInt(4);
			chkRele6.Visibility = (Visibility)ResourceAccess.GetInt(4);
			// Each caption is taken from the application resource dictionary, using a key obtained
			// from StringResources. The string cast throws InvalidCastException if that resource
			// holds a non-string value.
			label_temp2.Content = (string)Application.Current.Resources[StringResources.LookupString(27672)];
			label_raw_temp2.Content = (string)Application.Current.Resources[StringResources.LookupString(27666)];
			BtnSetRPO1.Content = (string)Application.Current.Resources[StringResources.LookupString(27657)];
			BtnSetDRVP.Content = (string)Application.Current.Resources[StringResources.LookupString(27651)];
			BtnSetRPO2.Visibility = (Visibility)ResourceAccess.GetInt(4);
			NumUpDwRPO2.Visibility = (Visibility)ResourceAccess.GetInt(4);
			btn_Vacuum.Visibility = (Visibility)ResourceAccess.GetInt(4);
		}
		else if (calibration.machine.Contains(StringResources.LookupString(27901)))
		{
			// This branch repeats the pattern of the branch above, adds ledEV_VACUUM and
			// ledEV_PRESSURE, and gives ledEV_AIR the GetInt(1) value. It also reconfigures the
			// RPO1 and DRVP numeric inputs.
			injectorPanelsHidden = ResourceAccess.GetInt(4) != 0;
			stateI1.Visibility = (Visibility)ResourceAccess.GetInt(1);
			stateI2.Visibility = (Visibility)ResourceAccess.GetInt(1);
			btn_thermo.Visibility = (Visibility)ResourceAccess.GetInt(1);
			grouprpm.Visibility = (Visibility)ResourceAccess.GetInt(1);
			statelabel.Text = StringResources.LookupString(27892);
			ledEV_DIR.Visibility = (Visibility)ResourceAccess.GetInt(4);
			ledEV_BACK.Visibility = (Visibility)ResourceAccess.GetInt(4);
			ledEV_CH1.Visibility = (Visibility)ResourceAccess.GetInt(4);
			ledEV_CH2.Visibility = (Visibility)ResourceAccess.GetInt(4);
			ledEV_CH3.Visibility = (Visibility)ResourceAccess.GetInt(4);
			ledEV_CH4.Visibility = (Visibility)ResourceAccess.GetInt(4);
			ledEV_CH5.Visibility = (Visibility)ResourceAccess.GetInt(4);
			ledEV_CH6.Visibility = (Visibility)ResourceAccess.GetInt(4);
			ledEV_MEAS_PUMP.Visibility = (Visibility)ResourceAccess.GetInt(4);
			ledEV_AIR.Visibility = (Visibility)ResourceAccess.GetInt(1);
			ledEV_KIT.Visibility = (Visibility)ResourceAccess.GetInt(4);
			ledEV_VACUUM.Visibility = (Visibility)ResourceAccess.GetInt(4);
			ledEV_PRESSURE.Visibility = (Visibility)ResourceAccess.GetInt(4);
			chkRele1.Visibility = (Visibility)ResourceAccess.GetInt(4);
			chkRele2.Visibility = (Visibility)ResourceAccess.GetInt(4);
			chkRele3.Visibility = (Visibility)ResourceAccess.GetInt(4);
			chkRele4.Visibility = (Visibility)ResourceAccess.GetInt(4);
			chkRele5.Visibility = (Visibility)ResourceAccess.GetInt(4);
			chkRele6.Visibility = (Visibility)ResourceAccess.GetInt(4);
			label_temp2.Content = (string)Application.Current.Resources[StringResources.LookupString(27672)];
			label_raw_temp2.Content = (string)Application.Current.Resources[StringResources.LookupString(27666)];
			BtnSetRPO1.Content = (string)Application.Current.Resources[StringResources.LookupString(27822)];
			BtnSetRPO1.Visibility = (Visibility)ResourceAccess.GetInt(4);
			// This tooltip comes straight from StringResources, while the DRVP tooltip at 148 is
			// looked up in the application resource dictionary.
			NumUpDwRPO1.ToolTip = StringResources.LookupString(27803);
			// RPO1 and DRVP share the same step (GetDouble(45)) and the same decimal digits
			// (GetInt(3)). Their maximums are read from different entries, 14 and 46.
			NumUpDwRPO1.SmallChange = ResourceAccess.GetDouble(45);
			NumUpDwRPO1.NumberDecimalDigits = ResourceAccess.GetInt(3);
			NumUpDwRPO1.Maximum = ResourceAccess.GetDouble(14);
			NumUpDwRPO1.Visibility = (Visibility)ResourceAccess.GetInt(4);
			BtnSetDRVP.Content = (string)Application.Current.Resources[StringResources.LookupString(27792)];
			BtnSetDRVP.IsEnabled = ResourceAccess.GetInt(4) != 0;
			NumUpDwDRVP.SmallChange = ResourceAccess.GetDouble(45);
			NumUpDwDRVP.NumberDecimalDigits = ResourceAccess.GetInt(3);
			NumUpDwDRVP.Maximum = ResourceAccess.GetDouble(46);
			NumUpDwDRVP.ToolTip = (string)Application.Current.Resources[StringResources.LookupString(27778)];
			BtnSetRPO2.Visibility = (Visibility)ResourceAccess.GetInt(4);
			NumUpDwRPO2.Visibility = (Visibility)ResourceAccess.GetInt(4);
			btn_Vacuum.Visibility = (Visibility)ResourceAccess.GetInt(4);
			labelEV15.Content = StringResources.LookupString(28025);
			label_press_gauge.Content = StringResources.LookupString(28031);
			pressureIndicator.Format = StringResources.LookupString(28011);
			label_press_int.Visibility = (Visibility)ResourceAccess.GetInt(4);
			tblock_internal_press.Visibility = (Visibility)ResourceAccess.GetInt(4);
			btn_Fan.Visibility = (Visibility)ResourceAccess.GetInt(1);
			// UriSource has to be set between BeginInit and EndInit for the image to load from it.
			// new Uri(string) throws UriFormatException for a relative or malformed string, which
			// would abort the method before the channel and flag blocks run.
			BitmapImage fanImage = new BitmapImage();
			fanImage.BeginInit();
			fanImage.UriSource = new Uri(StringResources.LookupString(28002));
			fanImage.EndInit();
			btn_Fan.LargeImage = fanImage;
		}
		else if (calibration.machine.Contains(StringResources.LookupString(27954)))
		{
			// Neither panel flag is touched here. The multi_channel value assigned at 170 is what
			// the check at 254 reads.
			stateI1.Visibility = (Visibility)ResourceAccess.GetInt(1);
			stateI2.Visibility = (Visibility)ResourceAccess.GetInt(1);
			btn_thermo.Visibility = (Visibility)ResourceAccess.GetInt(1);
			grouprpm.Visibility = (Visibility)ResourceAccess.GetInt(1);
			calibration.multi_channel = ResourceAccess.GetInt(4) != 0;
			statelabel.Text = StringResources.LookupString(27944);
			if (calibration.shortc)
			{
				stateshort.Visibility = (Visibility)ResourceAccess.GetInt(1);
				statelabel.Text = StringResources.LookupString(28148);
			}
			// stateair first receives the GetInt(4) value. The nested key check below can switch
			// it, and the cylinder controls, to GetInt(1).
			stateair.Visibility = (Visibility)ResourceAccess.GetInt(4);
			if (calibration.machine.Contains(StringResources.LookupString(28094)))
			{
				statelabel.Text = StringResources.LookupString(28085);
				if (calibration.shortc)
				{
					stateshort.Visibility = (Visibility)ResourceAccess.GetInt(1);
					statelabel.Text = StringResources.LookupString(27252);
				}
				TabCalibCyl.Visibility = (Visibility)ResourceAccess.GetInt(1);
				gr_box_temp_cyl.Visibility = (Visibility)ResourceAccess.GetInt(1);
				gr_box_rt_cyl.Visibility = (Visibility)ResourceAccess.GetInt(1);
				gr_air_tec101.Visibility = (Visibility)ResourceAccess.GetInt(1);
				statecyl.Visibility = (Visibility)ResourceAccess.GetInt(1);
				stateair.Visibility = (Visibility)ResourceAccess.GetInt(1);
			}
		}
		else if (calibration.machine.Contains(StringResources.LookupString(27185)))
		{
			// This branch applies the cylinder settings that the branch above reserves for its
			// nested key, but here it does so unconditionally. Its status text ids 28085 and 27252
			// are the same ones used in that nested check.
			stateI1.Visibility = (Visibility)ResourceAccess.GetInt(1);
			stateI2.Visibility = (Visibility)ResourceAccess.GetInt(1);
			btn_thermo.Visibility = (Visibility)ResourceAccess.GetInt(1);
			grouprpm.Visibility = (Visibility)ResourceAccess.GetInt(1);
			calibration.multi_channel = ResourceAccess.GetInt(4) != 0;
			statelabel.Text = StringResources.LookupString(28085);
			if (calibration.shortc)
			{
				stateshort.Visibility = (Visibility)ResourceAccess.GetInt(1);
				statelabel.Text = StringResources.LookupString(27252);
			}
			TabCalibCyl.Visibility = (Visibility)ResourceAccess.GetInt(1);
			gr_box_temp_cyl.Visibility = (Visibility)ResourceAccess.GetInt(1);
			gr_box_rt_cyl.Visibility = (Visibility)ResourceAccess.GetInt(1);
			gr_air_tec101.Visibility = (Visibility)ResourceAccess.GetInt(1);
			statecyl.Visibility = (Visibility)ResourceAccess.GetInt(1);
			// This call comes after every assignment in this branch. The multi_channel and
			// channel-count blocks below run after it, so any setting they make on the same
			// controls replaces what this call set.
			UpdateChannelControlState();
		}
		else if (calibration.machine.Contains(StringResources.LookupString(27176)))
		{
			// Key 27176 is checked again at 408, so machines in this branch also get different RPM
			// and vacuum handling in the pump block.
			label_tank.Visibility = (Visibility)ResourceAccess.GetInt(4);
			tblock_oiltemp.Visibility = (Visibility)ResourceAccess.GetInt(4);
			img_temp_tank.Visibility = (Visibility)ResourceAccess.GetInt(4);
			calibration.multi_channel = ResourceAccess.GetInt(4) != 0;
			tbox_setpoint.Visibility = (Visibility)ResourceAccess.GetInt(4);
			label_setpoint.Visibility = (Visibility)ResourceAccess.GetInt(4);
			tbox_mintemp.Visibility = (Visibility)ResourceAccess.GetInt(4);
			label_mintemp.Visibility = (Visibility)ResourceAccess.GetInt(4);
			tbox_ztemp1.Visibility = (Visibility)ResourceAccess.GetInt(4);
			num_ktemp1.Visibility = (Visibility)ResourceAccess.GetInt(4);
			tbox_ztemp3.Visibility = (Visibility)ResourceAccess.GetInt(4);
			num_ktemp3.Visibility = (Visibility)ResourceAccess.GetInt(4);
			stateair.Visibility = (Visibility)ResourceAccess.GetInt(4);
			if (calibration.machine.Contains(StringResources.LookupString(27182)))
			{
				statelabel.Text = StringResources.LookupString(27175);
				if (calibration.shortc)
				{
					stateshort.Visibility = (Visibility)ResourceAccess.GetInt(1);
					statelabel.Text = StringResources.LookupString(27369);
				}
				grouprpm.Visibility = (Visibility)ResourceAccess.GetInt(1);
			}
			else
			{
				// The else path shows statechiller, and it shows grouprpm only when the name also
				// contains key 27495.
				statelabel.Text = StringResources.LookupString(27321);
				statechiller.Visibility = (Visibility)ResourceAccess.GetInt(1);
				if (calibration.shortc)
				{
					stateshort.Visibility = (Visibility)ResourceAccess.GetInt(1);
					statelabel.Text = StringResources.LookupString(27273);
				}
				if (calibration.machine.Contains(StringResources.LookupString(27495)))
				{
					grouprpm.Visibility = (Visibility)ResourceAccess.GetInt(1);
				}
			}
		}
		// Only three branches assign multi_channel, so for every other model this reads whatever
		// value calibration already held. When it is false, the manual, relay, code and channel
		// controls for all six channels get the GetInt(1) enabled state.
		if (!calibration.multi_channel)
		{
			ch1man.IsEnabled = ResourceAccess.GetInt(1) != 0;
			ch2man.IsEnabled = ResourceAccess.GetInt(1) != 0;
			ch3man.IsEnabled = ResourceAccess.GetInt(1) != 0;
			ch4man.IsEnabled = ResourceAccess.GetInt(1) != 0;
			ch5man.IsEnabled = ResourceAccess.GetInt(1) != 0;
			ch6man.IsEnabled = ResourceAccess.GetInt(1) != 0;
			chkRele1.IsEnabled = ResourceAccess.GetInt(1) != 0;
			chkRele2.IsEnabled = ResourceAccess.GetInt(1) != 0;
			chkRele3.IsEnabled = ResourceAccess.GetInt(1) != 0;
			chkRele4.IsEnabled = ResourceAccess.GetInt(1) != 0;
			chkRele5.IsEnabled = ResourceAccess.GetInt(1) != 0;
			chkRele6.IsEnabled = ResourceAccess.GetInt(1) != 0;
			chkb_ch2.IsEnabled = ResourceAccess.GetInt(1) != 0;
			chkb_ch3.IsEnabled = ResourceAccess.GetInt(1) != 0;
			chkb_ch4.IsEnabled = ResourceAccess.GetInt(1) != 0;
			ChkChannel5.IsEnabled = ResourceAccess.GetInt(1) != 0;
			ChkChannel6.IsEnabled = ResourceAccess.GetInt(1) != 0;
			btn_orcode1.IsEnabled = ResourceAccess.GetInt(1) != 0;
			btn_orcode2.IsEnabled = ResourceAccess.GetInt(1) != 0;
			btn_orcode3.IsEnabled = ResourceAccess.GetInt(1) != 0;
			btn_orcode4.IsEnabled = ResourceAccess.GetInt(1) != 0;
			btn_orcode5.IsEnabled = ResourceAccess.GetInt(1) != 0;
			btn_orcode6.IsEnabled = ResourceAccess.GetInt(1) != 0;
		}
		// num_channels is compared in turn with GetInt(4), 3, 11, 12, 10 and 24, and only the
		// first equal value applies. A count matching none of them leaves every channel control
		// unchanged. Each earlier branch disables and grays more channel check boxes: this one
		// covers channels 2 to 6, the next 3 to 6, then 4 to 6, then 5 and 6, then 6 alone.
		if (calibration.num_channels == ResourceAccess.GetInt(4))
		{
			chkb_ch2.IsEnabled = ResourceAccess.GetInt(1) != 0;
			// The gray Foreground is never reset anywhere in this method, so it stays even if a
			// later call takes another branch.
			chkb_ch2.Foreground = Brushes.Gray;
			chkb_ch3.IsEnabled = ResourceAccess.GetInt(1) != 0;
			chkb_ch3.Foreground = Brushes.Gray;
			chkb_ch4.IsEnabled = ResourceAccess.GetInt(1) != 0;
			chkb_ch4.Foreground = Brushes.Gray;
			ChkChannel5.IsEnabled = ResourceAccess.GetInt(1) != 0;
			ChkChannel5.Foreground = Brushes.Gray;
			ChkChannel6.IsEnabled = ResourceAccess.GetInt(1) != 0;
			ChkChannel6.Foreground = Brushes.Gray;
			// Only this branch changes the row controls of channels 2 to 4. It also changes all
			// six alltest boxes, including channel 1's.
			chkb_ch2.Visibility = (Visibility)ResourceAccess.GetInt(4);
			btn_orcode2.Visibility = (Visibility)ResourceAccess.GetInt(4);
			labelsnCH2.Visibility = (Visibility)ResourceAccess.GetInt(4);
			tb_serialinj2.Visibility = (Visibility)ResourceAccess.GetInt(4);
			tb_orcode_inj2.Visibility = (Visibility)ResourceAccess.GetInt(4);
			ChkCalibration2.Visibility = (Visibility)ResourceAccess.GetInt(4);
			ch2man.Visibility = (Visibility)ResourceAccess.GetInt(4);
			chkbox_alltestch2.Visibility = (Visibility)ResourceAccess.GetInt(4);
			chkbox_alltestch1.Visibility = (Visibility)ResourceAccess.GetInt(4);
			chkb_ch3.Visibility = (Visibility)ResourceAccess.GetInt(4);
			btn_orcode3.Visibility = (Visibility)ResourceAccess.GetInt(4);
			labelsnCH3.Visibility = (Visibility)ResourceAccess.GetInt(4);
			tb_serialinj3.Visibility = (Visibility)ResourceAccess.GetInt(4);
			tb_orcode_inj3.Visibility = (Visibility)ResourceAccess.GetInt(4);
			ChkCalibration3.Visibility = (Visibility)ResourceAccess.GetInt(4);
			ch3man.Visibility = (Visibility)ResourceAccess.GetInt(4);
			chkbox_alltestch3.Visibility = (Visibility)ResourceAccess.GetInt(4);
			chkb_ch4.Visibility = (Visibility)ResourceAccess.GetInt(4);
			btn_orcode4.Visibility = (Visibility)ResourceAccess.GetInt(4);
			labelsnCH4.Visibility = (Visibility)ResourceAccess.GetInt(4);
			tb_serialinj4.Visibility = (Visibility)ResourceAccess.GetInt(4);
			tb_orcode_inj4.Visibility = (Visibility)ResourceAccess.GetInt(4);
			ChkCalibration4.Visibility = (Visibility)ResourceAccess.GetInt(4);
			ch4man.Visibility = (Visibility)ResourceAccess.GetInt(4);
			chkbox_alltestch4.Visibility = (Visibility)ResourceAccess.GetInt(4);
			chkbox_alltestch5.Visibility = (Visibility)ResourceAccess.GetInt(4);
			chkbox_alltestch6.Visibility = (Visibility)ResourceAccess.GetInt(4);
		}
		else if (calibration.num_channels == ResourceAccess.GetInt(3))
		{
			chkb_ch3.IsEnabled = ResourceAccess.GetInt(1) != 0;
			chkb_ch3.Foreground = Brushes.Gray;
			chkb_ch4.IsEnabled = ResourceAccess.GetInt(1) != 0;
			chkb_ch4.Foreground = Brushes.Gray;
			ChkChannel5.IsEnabled = ResourceAccess.GetInt(1) != 0;
			ChkChannel5.Foreground = Brushes.Gray;
			ChkChannel6.IsEnabled = ResourceAccess.GetInt(1) != 0;
			ChkChannel6.Foreground = Brushes.Gray;
			chkbox_alltestch3.Visibility = (Visibility)ResourceAccess.GetInt(4);
			chkbox_alltestch4.Visibility = (Visibility)ResourceAccess.GetInt(4);
		}
		else if (calibration.num_channels == ResourceAccess.GetInt(11))
		{
			chkb_ch4.IsEnabled = ResourceAccess.GetInt(1) != 0;
			chkb_ch4.Foreground = Brushes.Gray;
			ChkChannel5.IsEnabled = ResourceAccess.GetInt(1) != 0;
			ChkChannel5.Foreground = Brushes.Gray;
			ChkChannel6.IsEnabled = ResourceAccess.GetInt(1) != 0;
			ChkChannel6.Foreground = Brushes.Gray;
		}
		else if (calibration.num_channels == ResourceAccess.GetInt(12))
		{
			ChkChannel5.IsEnabled = ResourceAccess.GetInt(1) != 0;
			ChkChannel5.Foreground = Brushes.Gray;
			ChkChannel6.IsEnabled = ResourceAccess.GetInt(1) != 0;
			ChkChannel6.Foreground = Brushes.Gray;
		}
		else if (calibration.num_channels == ResourceAccess.GetInt(10))
		{
			ChkChannel6.IsEnabled = ResourceAccess.GetInt(1) != 0;
			ChkChannel6.Foreground = Brushes.Gray;
			ChkChannel5.Visibility = (Visibility)ResourceAccess.GetInt(1);
			btn_orcode5.Visibility = (Visibility)ResourceAccess.GetInt(1);
			labelsnCH5.Visibility = (Visibility)ResourceAccess.GetInt(1);
			tb_serialinj5.Visibility = (Visibility)ResourceAccess.GetInt(1);
			tb_orcode_inj5.Visibility = (Visibility)ResourceAccess.GetInt(1);
			ChkCalibration5.Visibility = (Visibility)ResourceAccess.GetInt(1);
			ch5man.Visibility = (Visibility)ResourceAccess.GetInt(1);
			chkbox_alltestch5.Visibility = (Visibility)ResourceAccess.GetInt(1);
		}
		else if (calibration.num_channels == ResourceAccess.GetInt(24))
		{
			ChkChannel5.Visibility = (Visibility)ResourceAccess.GetInt(1);
			btn_orcode5.Visibility = (Visibility)ResourceAccess.GetInt(1);
			labelsnCH5.Visibility = (Visibility)ResourceAccess.GetInt(1);
			tb_serialinj5.Visibility = (Visibility)ResourceAccess.GetInt(1);
			tb_orcode_inj5.Visibility = (Visibility)ResourceAccess.GetInt(1);
			ChkCalibration5.Visibility = (Visibility)ResourceAccess.GetInt(1);
			ch5man.Visibility = (Visibility)ResourceAccess.GetInt(1);
			chkbox_alltestch5.Visibility = (Visibility)ResourceAccess.GetInt(1);
			ChkChannel6.Visibility = (Visibility)ResourceAccess.GetInt(1);
			btn_orcode6.Visibility = (Visibility)ResourceAccess.GetInt(1);
			labelsnCH6.Visibility = (Visibility)ResourceAccess.GetInt(1);
			tb_serialinj6.Visibility = (Visibility)ResourceAccess.GetInt(1);
			tb_orcode_inj6.Visibility = (Visibility)ResourceAccess.GetInt(1);
			ChkCalibration6.Visibility = (Visibility)ResourceAccess.GetInt(1);
			ch6man.Visibility = (Visibility)ResourceAccess.GetInt(1);
			chkbox_alltestch6.Visibility = (Visibility)ResourceAccess.GetInt(1);
		}
		// Runs after the model branches, which may have changed pumpPanelsHidden from its default at
		// the top.
		if (pumpPanelsHidden)
		{
			// The block runs after the model branches and reassigns btn_Vacuum, label_outpump and
			// tblock_PumpTemp, replacing any value those branches gave them.
			printReportPump.IsEnabled = ResourceAccess.GetInt(1) != 0;
			groupPumpflow.Visibility = (Visibility)ResourceAccess.GetInt(4);
			tab_select_pump.Visibility = (Visibility)ResourceAccess.GetInt(4);
			tab_manual_pump.Visibility = (Visibility)ResourceAccess.GetInt(4);
			tab_auto_pump.Visibility = (Visibility)ResourceAccess.GetInt(4);
			// Both flag blocks set these three SelectedIndex values. The injector block runs
			// later, so when both flags are true, its GetInt(1) values are the ones that remain.
			tabcontrolselect.SelectedIndex = ResourceAccess.GetInt(4);
			tabcontrolmanual.SelectedIndex = ResourceAccess.GetInt(4);
			tabcontrolauto.SelectedIndex = ResourceAccess.GetInt(4);
			tab_reportPump.Visibility = (Visibility)ResourceAccess.GetInt(3);
			btn_Vacuum.Visibility = (Visibility)ResourceAccess.GetInt(4);
			LabelRPM.Visibility = (Visibility)ResourceAccess.GetInt(4);
			textRPM.Visibility = (Visibility)ResourceAccess.GetInt(4);
			ButtonSetRPM.Visibility = (Visibility)ResourceAccess.GetInt(4);
			label_outpump.Visibility = (Visibility)ResourceAccess.GetInt(4);
			tblock_PumpTemp.Visibility = (Visibility)ResourceAccess.GetInt(4);
		}
		else
		{
			// This path makes the pump tabs visible but leaves printReportPump's enabled state as
			// it was.
			groupPumpflow.Visibility = (Visibility)ResourceAccess.GetInt(1);
			tab_select_pump.Visibility = (Visibility)ResourceAccess.GetInt(1);
			tab_manual_pump.Visibility = (Visibility)ResourceAccess.GetInt(1);
			tab_auto_pump.Visibility = (Visibility)ResourceAccess.GetInt(1);
			tab_reportPump.Visibility = (Visibility)ResourceAccess.GetInt(1);
			// This is the same key as the branch at 215, so those machines keep RPM and vacuum
			// controls at GetInt(4) even though their pump panels are shown.
			if (calibration.machine.Contains(StringResources.LookupString(27176)))
			{
				btn_Vacuum.Visibility = (Visibility)ResourceAccess.GetInt(4);
				LabelRPM.Visibility = (Visibility)ResourceAccess.GetInt(4);
				textRPM.Visibility = (Visibility)ResourceAccess.GetInt(4);
				ButtonSetRPM.Visibility = (Visibility)ResourceAccess.GetInt(4);
				grbox_motr.Visibility = (Visibility)ResourceAccess.GetInt(4);
			}
			else
			{
				if (!calibration.machine.Contains(StringResources.LookupString(27766)) && !calibration.machine.Contains(StringResources.LookupString(27901)))
				{
					btn_Vacuum.Visibility = (Visibility)ResourceAccess.GetInt(1);
				}
				LabelRPM.Visibility = (Visibility)ResourceAccess.GetInt(1);
				textRPM.Visibility = (Visibility)ResourceAccess.GetInt(1);
				ButtonSetRPM.Visibility = (Visibility)ResourceAccess.GetInt(1);
			}
		}
		// Runs after the model branches, which may have changed injectorPanelsHidden from its default
		// at the top.
		if (injectorPanelsHidden)
		{
			groupInjflow.Visibility = (Visibility)ResourceAccess.GetInt(4);
			tab_select_inj.Visibility = (Visibility)ResourceAccess.GetInt(4);
			tab_manual_inj.Visibility = (Visibility)ResourceAccess.GetInt(4);
			tab_auto_inj.Visibility = (Visibility)ResourceAccess.GetInt(4);
			tabcontrolselect.SelectedIndex = ResourceAccess.GetInt(1);
			tabcontrolmanual.SelectedIndex = ResourceAccess.GetInt(1);
			tabcontrolauto.SelectedIndex = ResourceAccess.GetInt(1);
			// The report tab and print button use GetInt(3), like tab_reportPump at 393. The else
			// path below does not set printReportInj.
			tab_reportInj.Visibility = (Visibility)ResourceAccess.GetInt(3);
			printReportInj.Visibility = (Visibility)ResourceAccess.GetInt(3);
		}
		else
		{
			groupInjflow.Visibility = (Visibility)ResourceAccess.GetInt(1);
			tab_select_inj.Visibility = (Visibility)ResourceAccess.GetInt(1);
			tab_manual_inj.Visibility = (Visibility)ResourceAccess.GetInt(1);
			tab_auto_inj.Visibility = (Visibility)ResourceAccess.GetInt(1);
			tab_reportInj.Visibility = (Visibility)ResourceAccess.GetInt(1);
		}
		// Comes after the pumpPanelsHidden block, which also sets these two controls, so this flag
		// has the final say when it is set.
		if (showPumpTemperature)
		{
			// label_outpump and tblock_PumpTemp get GetInt(1) here whatever the baseline, model
			// branches or pump block set earlier.
			label_outpump.Visibility = (Visibility)ResourceAccess.GetInt(1);
			tblock_PumpTemp.Visibility = (Visibility)ResourceAccess.GetInt(1);
		}
		// Coriolis on gives the COM selector the GetInt(4) enabled state. Coriolis off gives it
		// the GetInt(1) state and also changes the two Coriolis temperature displays.
		if (calibration.use_coriolis)
		{
			cbox_com.IsEnabled = ResourceAccess.GetInt(4) != 0;
		}
		else
		{
			cbox_com.IsEnabled = ResourceAccess.GetInt(1) != 0;
			label_temp4.Visibility = (Visibility)ResourceAccess.GetInt(4);
			tblock_coriolis_temp.Visibility = (Visibility)ResourceAccess.GetInt(4);
		}
		// The return at 473 skips the four assignments after this block. Any step added after it
		// runs only when low_pressure_ctrl is false.
		if (calibration.low_pressure_ctrl)
		{
			BtnSetDRV3.Visibility = (Visibility)ResourceAccess.GetInt(1);
			Check_LPControl.Visibility = (Visibility)ResourceAccess.GetInt(1);
			numUDman_Idrv3.Visibility = (Visibility)ResourceAccess.GetInt(1);
			// max_I_drv3 is converted to double and rounded to GetInt(4) decimal digits.
			// Math.Round throws ArgumentOutOfRangeException if that digit count is outside 0 to
			// 15.
			numUDman_Idrv3.Maximum = Math.Round((double)calibration.max_I_drv3, ResourceAccess.GetInt(4));
			num_max_Idrv3.IsEnabled = ResourceAccess.GetInt(4) != 0;
			return;
		}
		BtnSetDRV3.Visibility = (Visibility)ResourceAccess.GetInt(4);
		Check_LPControl.Visibility = (Visibility)ResourceAccess.GetInt(4);
		numUDman_Idrv3.Visibility = (Visibility)ResourceAccess.GetInt(4);
		num_max_Idrv3.IsEnabled = ResourceAccess.GetInt(1) != 0;
	}
}
}
