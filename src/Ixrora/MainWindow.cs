/*
 * Runs the injector test setup in the main window. The channel 5 and 6 check-box handlers check
 * the injector code, enable that channel's serial and code controls, and add or remove the
 * channel's tests in injResults, which is the list shown by listViewAuto. LoadInjectorData reads a
 * parameter file into ParamDataInj.current_InjectorData, checks its serial against the licence
 * code, draws a summary with BuildInjectorInfoDocument and starts an empty result list, so it has
 * to run before tests are added for any channel. Each test row shows a flow window from
 * FormatFlowRange, and the pump helpers build text from ParamDataPump.current_PumpTestDataList.
 * The state they share is static (current injector data, coding status, licence) plus the instance
 * list injResults.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Markup;
using Telerik.Windows.Controls;

namespace Ixrora
{
	public partial class MainWindow : Window, IComponentConnector
	{
		/// <summary>
		/// Channel 5 handler. The injector code check runs first: on any other code value the box is
		/// unticked, an alert is shown and the test list is left as it is, but the manual-channel state is still
		/// refreshed at the end.
		/// </summary>
		private void UpdateChannel5Controls(object sender, RoutedEventArgs e)
		{
			// coding starts as the GetInt(1) flag and is replaced only when CheckInjectorCoding
			// accepts, so in every other case PopulateChannelTests gets this starting value.
			bool coding = ResourceAccess.GetInt(1) != 0;
			// The channel number comes from GetInt(10) and is mapped through MapInjectorCodeValue.
			// Only a result equal to GetInt(4) reaches the add or remove branches; any other value
			// ends in an alert.
			byte codeValue = this.MapInjectorCodeValue((byte)ResourceAccess.GetInt(10));
			if (codeValue != ResourceAccess.GetInt(4))
			{
				this.ChkChannel5.IsChecked = new bool?(ResourceAccess.GetInt(1) != 0);
				// There are two alert texts: one when the mapped value equals GetInt(3), and
				// another for every other mismatch.
				bool flag4 = codeValue == ResourceAccess.GetInt(3);
				if (flag4)
				{
					RadWindow.Alert(System.Windows.Application.Current.Resources[StringResources.LookupString(32569)] as string);
				}
				else
				{
					RadWindow.Alert(System.Windows.Application.Current.Resources[StringResources.LookupString(32562)] as string);
				}
			}
			else if (this.ChkChannel5.IsChecked.GetValueOrDefault())
			{
				this.tb_serialinj5.IsEnabled = (ResourceAccess.GetInt(4) != 0);
				this.btn_orcode5.IsEnabled = (ResourceAccess.GetInt(4) != 0);
				// When CheckInjectorCoding accepts, every test channel is selected before this
				// channel's tests are built, and the coding flag passed on becomes the GetInt(4)
				// flag.
				if (this.CheckInjectorCoding(ResourceAccess.GetInt(4) != 0))
				{
					this.SelectAllTestChannels();
					coding = (ResourceAccess.GetInt(4) != 0);
				}
				// The calibration box gets the GetInt(4) flag only when three checks pass in
				// order: code type, manufacturer, and cod_c4 in curr_status_coding. If any check
				// fails it gets the GetInt(1) flag instead.
				bool flag = ParamDataInj.current_InjectorData.CodeType == StringResources.LookupString(32576);
				if (flag)
				{
					flag = (ParamDataInj.current_InjectorData.Manufacturer == StringResources.LookupString(32578));
				}
				bool flag2 = flag;
				if (flag2)
				{
					flag2 = MainWindow.curr_status_coding.cod_c4;
				}
				if (flag2)
				{
					this.ChkCalibration5.IsEnabled = (ResourceAccess.GetInt(4) != 0);
				}
				else
				{
					this.ChkCalibration5.IsEnabled = (ResourceAccess.GetInt(1) != 0);
				}
				// The tests are built after the serial, code and calibration controls are set.
				// They use the GetInt(4) flag as the add argument.
				this.PopulateChannelTests((byte)ResourceAccess.GetInt(10), ResourceAccess.GetInt(4) != 0, coding);
			}
			else
			{
				// For an unticked box the serial box, the code button and the add argument all get
				// the same GetInt(1) flag.
				this.tb_serialinj5.IsEnabled = (ResourceAccess.GetInt(1) != 0);
				this.btn_orcode5.IsEnabled = (ResourceAccess.GetInt(1) != 0);
				this.PopulateChannelTests((byte)ResourceAccess.GetInt(10), ResourceAccess.GetInt(1) != 0, coding);
			}
			// Runs after all three branches, including the alert branch, so the manual-channel
			// state is refreshed for this channel number every time.
			this.UpdateManualChannelState((byte)ResourceAccess.GetInt(10));
		}

		/// <summary>
		/// Does the same as UpdateChannel5Controls, but for channel number GetInt(24) and the
		/// channel 6 controls. Only the string ids differ, so the two handlers need to be changed
		/// together.
		/// </summary>
		private void UpdateChannel6Controls(object sender, RoutedEventArgs e)
		{
			bool coding = ResourceAccess.GetInt(1) != 0;
			byte codeValue = this.MapInjectorCodeValue((byte)ResourceAccess.GetInt(24));
			if (codeValue != ResourceAccess.GetInt(4))
			{
				this.ChkChannel6.IsChecked = new bool?(ResourceAccess.GetInt(1) != 0);
				bool flag4 = codeValue == ResourceAccess.GetInt(3);
				if (flag4)
				{
					RadWindow.Alert(System.Windows.Application.Current.Resources[StringResources.LookupString(32543)] as string);
				}
				else
				{
					RadWindow.Alert(System.Windows.Application.Current.Resources[StringResources.LookupString(32520)] as string);
				}
			}
			else if (this.ChkChannel6.IsChecked.GetValueOrDefault())
			{
				this.tb_serialinj6.IsEnabled = (ResourceAccess.GetInt(4) != 0);
				this.btn_orcode6.IsEnabled = (ResourceAccess.GetInt(4) != 0);
				if (this.CheckInjectorCoding(ResourceAccess.GetInt(4) != 0))
				{
					this.SelectAllTestChannels();
					coding = (ResourceAccess.GetInt(4) != 0);
				}
				bool flag = ParamDataInj.current_InjectorData.CodeType == StringResources.LookupString(32550);
				if (flag)
				{
					flag = (ParamDataInj.current_InjectorData.Manufacturer == StringResources.LookupString(32536));
				}
				bool flag2 = flag;
				if (flag2)
				{
					flag2 = MainWindow.curr_status_coding.cod_c4;
				}
				if (flag2)
				{
					this.ChkCalibration6.IsEnabled = (ResourceAccess.GetInt(4) != 0);
				}
				else
				{
					this.ChkCalibration6.IsEnabled = (ResourceAccess.GetInt(1) != 0);
				}
				this.PopulateChannelTests((byte)ResourceAccess.GetInt(24), ResourceAccess.GetInt(4) != 0, coding);
			}
			else
			{
				this.tb_serialinj6.IsEnabled = (ResourceAccess.GetInt(1) != 0);
				this.btn_orcode6.IsEnabled = (ResourceAccess.GetInt(1) != 0);
				this.PopulateChannelTests((byte)ResourceAccess.GetInt(24), ResourceAccess.GetInt(1) != 0, coding);
			}
			this.UpdateManualChannelState((byte)ResourceAccess.GetInt(24));
		}

		/// <summary>
		/// Returns an array of length GetInt(42), indexed by channel number. Each of the six listed
		/// channels gets a flag saying whether all of its rows in injResults are selected. A
		/// channel with no rows keeps the GetInt(4) starting flag, and any index not listed stays
		/// false, which is the default for a new bool array.
		/// </summary>
		private bool[] GetChannelSelection()
		{
			bool[] selection = new bool[ResourceAccess.GetInt(42)];
			int[] channels = new int[]
			{
				ResourceAccess.GetInt(4),
				ResourceAccess.GetInt(3),
				ResourceAccess.GetInt(11),
				ResourceAccess.GetInt(12),
				ResourceAccess.GetInt(10),
				ResourceAccess.GetInt(24)
			};
			foreach (int channel in channels)
			{
				bool allSelected = ResourceAccess.GetInt(4) != 0;
				// The scan starts at index GetInt(1) and steps by GetInt(4). The first row of this
				// channel with isSelect false sets the GetInt(1) flag and ends the scan.
				for (int i = ResourceAccess.GetInt(1); i < this.injResults.Count; i += ResourceAccess.GetInt(4))
				{
					bool flag = this.injResults[i].channel == channel && !this.injResults[i].isSelect;
					if (flag)
					{
						allSelected = (ResourceAccess.GetInt(1) != 0);
						break;
					}
				}
				selection[channel] = allSelected;
			}
			return selection;
		}

		/// <summary>
		/// Builds a new FlowDocument with five paragraphs in a fixed order: the injector code in
		/// bold, the maximum pressure text, the code-type text, the joined value list and the
		/// release. It then replaces the document in RichTextBoxInfoInj, so repeated calls do not
		/// add to old content.
		/// </summary>
		private void BuildInjectorInfoDocument()
		{
			FlowDocument flowDocument = new FlowDocument();
			Paragraph paragraph = new Paragraph();
			paragraph.FontSize = ResourceAccess.GetDouble(15);
			// The title paragraph uses its own font size and alignment lookups (GetDouble(15),
			// GetInt(3)). The other four paragraphs all use GetDouble(58) and GetInt(1).
			paragraph.TextAlignment = (TextAlignment)ResourceAccess.GetInt(3);
			paragraph.Inlines.Add(new Bold(new Run(ParamDataInj.current_InjectorData.InjectorCode)));
			flowDocument.Blocks.Add(paragraph);
			paragraph = new Paragraph();
			paragraph.FontSize = ResourceAccess.GetDouble(58);
			paragraph.TextAlignment = (TextAlignment)ResourceAccess.GetInt(1);
			paragraph.Inlines.Add(new Run(System.Windows.Application.Current.Resources[StringResources.LookupString(32764)] as string + ParamDataInj.current_InjectorData.MaxRequiredPressure.ToString()));
			flowDocument.Blocks.Add(paragraph);
			// The code-type text starts as resource 32758 and is swapped for resource 32743
			// whenever CodeType differs from string 32749.
			string text = System.Windows.Application.Current.Resources[StringResources.LookupString(32758)] as string;
			bool flag = ParamDataInj.current_InjectorData.CodeType != StringResources.LookupString(32749);
			if (flag)
			{
				text = (System.Windows.Application.Current.Resources[StringResources.LookupString(32743)] as string);
			}
			paragraph = new Paragraph();
			paragraph.FontSize = ResourceAccess.GetDouble(58);
			paragraph.TextAlignment = (TextAlignment)ResourceAccess.GetInt(1);
			paragraph.Inlines.Add(new Run(text));
			flowDocument.Blocks.Add(paragraph);
			// Value2 is always included. Value3 through Value10 are each added after separator
			// 32723, but only when they are neither null nor empty. For example, Value2 "A",
			// Value3 "" and Value4 "B" give the prefix, then "A", the separator and "B", with no
			// doubled separator for the empty value.
			string text2 = StringResources.LookupString(32720) + ParamDataInj.current_InjectorData.Value2;
			flag = (ParamDataInj.current_InjectorData.Value3 != null && ParamDataInj.current_InjectorData.Value3 != "");
			if (flag)
			{
				text2 = text2 + StringResources.LookupString(32723) + ParamDataInj.current_InjectorData.Value3;
			}
			flag = (ParamDataInj.current_InjectorData.Value4 != null && ParamDataInj.current_InjectorData.Value4 != "");
			if (flag)
			{
				text2 = text2 + StringResources.LookupString(32723) + ParamDataInj.current_InjectorData.Value4;
			}
			flag = (ParamDataInj.current_InjectorData.Value5 != null && ParamDataInj.current_InjectorData.Value5 != "");
			if (flag)
			{
				text2 = text2 + StringResources.LookupString(32723) + ParamDataInj.current_InjectorData.Value5;
			}
			flag = (ParamDataInj.current_InjectorData.Value6 != null && ParamDataInj.current_InjectorData.Value6 != "");
			if (flag)
			{
				text2 = text2 + StringResources.LookupString(32723) + ParamDataInj.current_InjectorData.Value6;
			}
			flag = (ParamDataInj.current_InjectorData.Value7 != null && ParamDataInj.current_InjectorData.Value7 != "");
			if (flag)
			{
				text2 = text2 + StringResources.LookupString(32723) + ParamDataInj.current_InjectorData.Value7;
			}
			flag = (ParamDataInj.current_InjectorData.Value8 != null && ParamDataInj.current_InjectorData.Value8 != "");
			if (flag)
			{
				text2 = text2 + StringResources.LookupString(32723) + ParamDataInj.current_InjectorData.Value8;
			}
			flag = (ParamDataInj.current_InjectorData.Value9 != null && ParamDataInj.current_InjectorData.Value9 != "");
			if (flag)
			{
				text2 = text2 + StringResources.LookupString(32723) + ParamDataInj.current_InjectorData.Value9;
			}
			flag = (ParamDataInj.current_InjectorData.Value10 != null && ParamDataInj.current_InjectorData.Value10 != "");
			if (flag)
			{
				text2 = text2 + StringResources.LookupString(32723) + ParamDataInj.current_InjectorData.Value10;
			}
			paragraph = new Paragraph();
			paragraph.FontSize = ResourceAccess.GetDouble(58);
			paragraph.TextAlignment = (TextAlignment)ResourceAccess.GetInt(1);
			paragraph.Inlines.Add(new Run(text2));
			flowDocument.Blocks.Add(paragraph);
			paragraph = new Paragraph();
			paragraph.FontSize = ResourceAccess.GetDouble(58);
			paragraph.TextAlignment = (TextAlignment)ResourceAccess.GetInt(1);
			paragraph.Inlines.Add(new Run(StringResources.LookupString(32727) + ParamDataInj.current_InjectorData.Release));
			flowDocument.Blocks.Add(paragraph);
			this.RichTextBoxInfoInj.Document = flowDocument;
		}

		/// <summary>
		/// The full path is pathParametersInj, then string 32696, then FileName. The reader is
		/// chosen by the first of five substrings found in the name, so the order of the checks
		/// matters when a name contains more than one. A name that contains none leaves loaded at
		/// the GetInt(1) flag.
		/// </summary>
		private void LoadInjectorData(string FileName)
		{
			string fileName = MainWindow.pathParametersInj + StringResources.LookupString(32696) + FileName;
			ParamDataInj paramDataInj = new ParamDataInj();
			bool loaded = ResourceAccess.GetInt(1) != 0;
			if (FileName.Contains(StringResources.LookupString(32698)))
			{
				// The first three readers also receive MainWindow.configNumber. The last two XML
				// cases call the overload that takes only the path.
				loaded = paramDataInj.ReadFile(fileName, MainWindow.configNumber);
			}
			else if (FileName.Contains(StringResources.LookupString(32703)))
			{
				loaded = paramDataInj.ReadFileXML(fileName, MainWindow.configNumber);
			}
			else if (FileName.Contains(StringResources.LookupString(32692)))
			{
				loaded = paramDataInj.ReadFileXML2(fileName, MainWindow.configNumber);
			}
			else if (FileName.Contains(StringResources.LookupString(32681)))
			{
				loaded = paramDataInj.ReadFileXML(fileName);
			}
			else if (FileName.Contains(StringResources.LookupString(32685)))
			{
				loaded = paramDataInj.ReadFileXML(fileName);
			}
			// A failed read shows an alert and returns before the info document and injResults are
			// touched, so the window keeps showing the earlier injector.
			if (!loaded)
			{
				RadWindow.Alert(System.Windows.Application.Current.Resources[StringResources.LookupString(32657)] as string);
				return;
			}
			// A null serial, or one equal to string 32674, passes this check. Any other serial
			// must equal cur_license.Code, otherwise an alert is shown and the method returns
			// before the summary and list are rebuilt.
			bool flag11 = ParamDataInj.current_InjectorData.Serial != null;
			if (flag11)
			{
				bool flag12 = ParamDataInj.current_InjectorData.Serial == StringResources.LookupString(32674);
				if (!flag12)
				{
					bool flag13 = ParamDataInj.current_InjectorData.Serial != MainWindow.cur_license.Code;
					if (flag13)
					{
						RadWindow.Alert(System.Windows.Application.Current.Resources[StringResources.LookupString(32664)] as string);
						return;
					}
				}
			}
			this.BuildInjectorInfoDocument();
			// A fresh list replaces injResults and ItemsSource is pointed at it again, so rows
			// built for the earlier injector on any channel are dropped from the view.
			this.injResults = new List<ResultTestInj>();
			this.listViewAuto.ItemsSource = this.injResults;
		}

		/// <summary>
		/// Gives the GetInt(4) flag when the name contains either string 32652 or string 32640, and
		/// the GetInt(1) flag otherwise. PopulateChannelTests uses this to decide which rows
		/// receive its coding argument.
		/// </summary>
		private bool IsCodingTest(string testName)
		{
			bool result = ResourceAccess.GetInt(1) != 0;
			bool flag = testName.Contains(StringResources.LookupString(32652));
			if (flag)
			{
				result = (ResourceAccess.GetInt(4) != 0);
			}
			else if (testName.Contains(StringResources.LookupString(32640)))
			{
				result = (ResourceAccess.GetInt(4) != 0);
			}
			return result;
		}

		/// <summary>
		/// With add set this channel's tests are added to the list, otherwise they are removed.
		/// coding is the coding state given only to coding tests.
		/// </summary>
		private void PopulateChannelTests(byte ch, bool add, bool coding)
		{
			// The filter holds the channel so that its Matches method can be passed as the
			// Predicate to RemoveAll in the removal branch.
			MainWindow.ChannelFilter filter = new MainWindow.ChannelFilter();
			filter.Channel = ch;
			bool flag3 = add;
			if (flag3)
			{
				foreach (ParamDataInj.InjectorData.TestData current in ParamDataInj.current_InjectorTestDataList)
				{
					// Tests whose SettedPressure is at or below GetInt(1) get no row.
					bool flag4 = current.SettedPressure <= ResourceAccess.GetInt(1);
					if (!flag4)
					{
						// Each row takes its flags from the lookups, its flow window from
						// FormatFlowRange and the filter's channel. isCoding is set only for
						// coding tests and otherwise keeps its default.
						ResultTestInj item = new ResultTestInj
						{
							isSelect = (ResourceAccess.GetInt(4) != 0),
							testName = current.Name,
							isEnabled = (ResourceAccess.GetInt(4) != 0),
							IsHighlighted = (ResourceAccess.GetInt(1) != 0),
							canCoding = (ResourceAccess.GetInt(1) != 0),
							data = this.FormatFlowRange(current),
							channel = filter.Channel
						};
						bool flag5 = this.IsCodingTest(current.Name);
						if (flag5)
						{
							item.isCoding = coding;
						}
						// Rows are appended without checking for rows the channel already has, so
						// a second add for the same channel lists its tests twice.
						this.injResults.Add(item);
					}
				}
				this.chkbox_alltestinj.IsChecked = new bool?(ResourceAccess.GetInt(4) != 0);
				// Items.Refresh is needed because a List<T> sends no change notifications, so the
				// bound ListView would not show the new rows without it.
				this.listViewAuto.Items.Refresh();
				// The channel minus GetInt(4) selects which per-channel "all tests" box to update:
				// cases 0 to 5 map to ch1 through ch6, and any other value changes no box.
				switch (filter.Channel - ResourceAccess.GetInt(4))
				{
				case 0:
					this.chkbox_alltestch1.IsEnabled = (ResourceAccess.GetInt(4) != 0);
					this.chkbox_alltestch1.IsChecked = new bool?(ResourceAccess.GetInt(4) != 0);
					break;
				case 1:
					this.chkbox_alltestch2.IsEnabled = (ResourceAccess.GetInt(4) != 0);
					this.chkbox_alltestch2.IsChecked = new bool?(ResourceAccess.GetInt(4) != 0);
					break;
				case 2:
					this.chkbox_alltestch3.IsEnabled = (ResourceAccess.GetInt(4) != 0);
					this.chkbox_alltestch3.IsChecked = new bool?(ResourceAccess.GetInt(4) != 0);
					break;
				case 3:
					this.chkbox_alltestch4.IsEnabled = (ResourceAccess.GetInt(4) != 0);
					this.chkbox_alltestch4.IsChecked = new bool?(ResourceAccess.GetInt(4) != 0);
					break;
				case 4:
					this.chkbox_alltestch5.IsEnabled = (ResourceAccess.GetInt(4) != 0);
					this.chkbox_alltestch5.IsChecked = new bool?(ResourceAccess.GetInt(4) != 0);
					break;
				case 5:
					this.chkbox_alltestch6.IsEnabled = (ResourceAccess.GetInt(4) != 0);
					this.chkbox_alltestch6.IsChecked = new bool?(ResourceAccess.GetInt(4) != 0);
					break;
				}
			}
			else
			{
				// Removes every row whose channel equals ch, whichever test it came from.
				this.injResults.RemoveAll(new Predicate<ResultTestInj>(filter.Matches));
				this.listViewAuto.Items.Refresh();
				switch (filter.Channel - ResourceAccess.GetInt(4))
				{
				case 0:
					this.chkbox_alltestch1.IsEnabled = (ResourceAccess.GetInt(1) != 0);
					this.chkbox_alltestch1.IsChecked = new bool?(ResourceAccess.GetInt(1) != 0);
					break;
				case 1:
					this.chkbox_alltestch2.IsEnabled = (ResourceAccess.GetInt(1) != 0);
					this.chkbox_alltestch2.IsChecked = new bool?(ResourceAccess.GetInt(1) != 0);
					break;
				case 2:
					this.chkbox_alltestch3.IsEnabled = (ResourceAccess.GetInt(1) != 0);
					this.chkbox_alltestch3.IsChecked = new bool?(ResourceAccess.GetInt(1) != 0);
					break;
				case 3:
					this.chkbox_alltestch4.IsEnabled = (ResourceAccess.GetInt(1) != 0);
					this.chkbox_alltestch4.IsChecked = new bool?(ResourceAccess.GetInt(1) != 0);
					break;
				case 4:
					this.chkbox_alltestch5.IsEnabled = (ResourceAccess.GetInt(1) != 0);
					this.chkbox_alltestch5.IsChecked = new bool?(ResourceAccess.GetInt(1) != 0);
					break;
				case 5:
					this.chkbox_alltestch6.IsEnabled = (ResourceAccess.GetInt(1) != 0);
					this.chkbox_alltestch6.IsChecked = new bool?(ResourceAccess.GetInt(1) != 0);
					break;
				}
			}
		}

		/// <summary>
		/// The half-width is the nominal flow times the range divided by GetFloat(0). Both bounds
		/// are rounded to GetInt(4) digits and joined with string 31855. For example, nominal 20
		/// and range 5 give 20 − 100/GetFloat(0) to 20 + 100/GetFloat(0).
		/// </summary>
		private string FormatFlowRange(ParamDataInj.InjectorData.TestData pr)
		{
			string text = StringResources.LookupString(32645);
			bool isDirect = ResourceAccess.GetInt(1) != 0;
			// Only the two names 31865 and 31858 use the direct flow fields. Any other name uses
			// the normal fields, unless it contains string 31842, in which case the starting text
			// 32645 is returned unchanged.
			bool flag = pr.Name == StringResources.LookupString(31865) || pr.Name == StringResources.LookupString(31858);
			if (flag)
			{
				isDirect = (ResourceAccess.GetInt(4) != 0);
			}
			float num;
			float num2;
			float num3;
			if (isDirect)
			{
				num = pr.DirectNominalFlow * (pr.DirectFlowRange / ResourceAccess.GetFloat(0));
				num2 = (float)Math.Round((double)(pr.DirectNominalFlow - num), ResourceAccess.GetInt(4));
				num3 = (float)Math.Round((double)(pr.DirectNominalFlow + num), ResourceAccess.GetInt(4));
				text = num2.ToString() + StringResources.LookupString(31855) + num3.ToString();
			}
			else if (!pr.Name.Contains(StringResources.LookupString(31842)))
			{
				num = pr.NominalFlow * (pr.FlowRange / ResourceAccess.GetFloat(0));
				num2 = (float)Math.Round((double)(pr.NominalFlow - num), ResourceAccess.GetInt(4));
				num3 = (float)Math.Round((double)(pr.NominalFlow + num), ResourceAccess.GetInt(4));
				text = num2.ToString() + StringResources.LookupString(31855) + num3.ToString();
			}
			return text;
		}

		/// <summary>
		/// Does the same calculation as FormatFlowRange, but first finds the test by name in
		/// current_InjectorTestDataList, where the first match wins. If no test has that name,
		/// current stays the default struct with a null Name, so the normal branch runs on its
		/// default field values.
		/// </summary>
		private string FormatFlowRangeByName(string testName)
		{
			string text = StringResources.LookupString(31838);
			bool isDirect = ResourceAccess.GetInt(1) != 0;
			ParamDataInj.InjectorData.TestData current = default(ParamDataInj.InjectorData.TestData);
			foreach (ParamDataInj.InjectorData.TestData item in ParamDataInj.current_InjectorTestDataList)
			{
				bool flag2 = item.Name == testName;
				if (flag2)
				{
					current = item;
					break;
				}
			}
			bool flag4 = current.Name == StringResources.LookupString(31826) || current.Name == StringResources.LookupString(31819);
			if (flag4)
			{
				isDirect = (ResourceAccess.GetInt(4) != 0);
			}
			float num;
			float num3;
			float num4;
			if (isDirect)
			{
				num = current.DirectNominalFlow * (current.DirectFlowRange / ResourceAccess.GetFloat(0));
				num3 = (float)Math.Round((double)(current.DirectNominalFlow - num), ResourceAccess.GetInt(4));
				num4 = (float)Math.Round((double)(current.DirectNominalFlow + num), ResourceAccess.GetInt(4));
				text = num3.ToString() + StringResources.LookupString(31800) + num4.ToString();
			}
			else if (current.Name == null || !current.Name.Contains(StringResources.LookupString(31803)))
			{
				num = current.NominalFlow * (current.FlowRange / ResourceAccess.GetFloat(0));
				num3 = (float)Math.Round((double)(current.NominalFlow - num), ResourceAccess.GetInt(4));
				num4 = (float)Math.Round((double)(current.NominalFlow + num), ResourceAccess.GetInt(4));
				text = num3.ToString() + StringResources.LookupString(31800) + num4.ToString();
			}
			return text;
		}

		/// <summary>
		/// Builds the limit text for the pump test at index, which must be a valid index into
		/// current_PumpTestDataList. Four cases are tried in order: both flows set, only the
		/// maximum set (minimum equal to GetFloat(93)), only the minimum set, and neither flow set
		/// with a minimum pressure above GetInt(1). If none applies, only the starting string is
		/// returned.
		/// </summary>
		private string FormatPumpTestFlows(int index)
		{
			string result = StringResources.LookupString(31799);
			if (ParamDataPump.current_PumpTestDataList[index].MinFlow >= ResourceAccess.GetFloat(9) && ParamDataPump.current_PumpTestDataList[index].MaxFlow > ResourceAccess.GetFloat(9))
			{
				result += StringResources.LookupString(31785);
				// When TestName contains 31787 and Test equals 31783, the window uses Min_Is and
				// Max_Is and unit string 31774 in place of MinFlow, MaxFlow and 31762.
				bool flag = ParamDataPump.current_PumpTestDataList[index].TestName.Contains(StringResources.LookupString(31787)) && ParamDataPump.current_PumpTestDataList[index].Test == StringResources.LookupString(31783);
				// The array has GetInt(10) slots but only five indices are filled. string.Concat
				// treats null entries as empty, so the unfilled slots add nothing.
				string[] parts = new string[ResourceAccess.GetInt(10)];
				parts[ResourceAccess.GetInt(1)] = result;
				if (flag)
				{
					parts[ResourceAccess.GetInt(4)] = ParamDataPump.current_PumpTestDataList[index].Min_Is.ToString();
					parts[ResourceAccess.GetInt(3)] = StringResources.LookupString(31769);
					parts[ResourceAccess.GetInt(11)] = ParamDataPump.current_PumpTestDataList[index].Max_Is.ToString();
					parts[ResourceAccess.GetInt(12)] = StringResources.LookupString(31774);
				}
				else
				{
					parts[ResourceAccess.GetInt(4)] = ParamDataPump.current_PumpTestDataList[index].MinFlow.ToString();
					parts[ResourceAccess.GetInt(3)] = StringResources.LookupString(31769);
					parts[ResourceAccess.GetInt(11)] = ParamDataPump.current_PumpTestDataList[index].MaxFlow.ToString();
					parts[ResourceAccess.GetInt(12)] = StringResources.LookupString(31762);
				}
				result = string.Concat(parts);
			}
			else if (ParamDataPump.current_PumpTestDataList[index].MinFlow == ResourceAccess.GetFloat(93) && ParamDataPump.current_PumpTestDataList[index].MaxFlow > ResourceAccess.GetFloat(9))
			{
				result += StringResources.LookupString(31785);
				result = result + StringResources.LookupString(31754) + ParamDataPump.current_PumpTestDataList[index].MaxFlow.ToString() + StringResources.LookupString(31762);
			}
			else if (ParamDataPump.current_PumpTestDataList[index].MaxFlow == ResourceAccess.GetFloat(93) && ParamDataPump.current_PumpTestDataList[index].MinFlow > ResourceAccess.GetFloat(9))
			{
				result += StringResources.LookupString(31785);
				result = result + StringResources.LookupString(31757) + ParamDataPump.current_PumpTestDataList[index].MinFlow.ToString() + StringResources.LookupString(31762);
			}
			else if (ParamDataPump.current_PumpTestDataList[index].MinFlow == ResourceAccess.GetFloat(93) && ParamDataPump.current_PumpTestDataList[index].MaxFlow == ResourceAccess.GetFloat(93) && ParamDataPump.current_PumpTestDataList[index].MinPressure > ResourceAccess.GetInt(1))
			{
				result += StringResources.LookupString(31785);
				result = result + StringResources.LookupString(31757) + ParamDataPump.current_PumpTestDataList[index].MinPressure.ToString() + StringResources.LookupString(31744);
			}
			return result;
		}

		/// <summary>
		/// Uses the same four cases, in the same order, as FormatPumpTestFlows and returns one
		/// label for each case, so the label always matches the text built there. The two one-sided
		/// cases share label 31979, and the starting string 31750 is returned when no case applies.
		/// </summary>
		private string DescribePumpTestFlow(int index)
		{
			string result = StringResources.LookupString(31750);
			if (ParamDataPump.current_PumpTestDataList[index].MinFlow >= ResourceAccess.GetFloat(9) && ParamDataPump.current_PumpTestDataList[index].MaxFlow > ResourceAccess.GetFloat(9))
			{
				if (ParamDataPump.current_PumpTestDataList[index].TestName.Contains(StringResources.LookupString(31994)) && ParamDataPump.current_PumpTestDataList[index].Test == StringResources.LookupString(31990))
				{
					result = StringResources.LookupString(31976);
				}
				else
				{
					result = StringResources.LookupString(31979);
				}
			}
			else if (ParamDataPump.current_PumpTestDataList[index].MinFlow == ResourceAccess.GetFloat(93) && ParamDataPump.current_PumpTestDataList[index].MaxFlow > ResourceAccess.GetFloat(9))
			{
				result = StringResources.LookupString(31979);
			}
			else if (ParamDataPump.current_PumpTestDataList[index].MaxFlow == ResourceAccess.GetFloat(93) && ParamDataPump.current_PumpTestDataList[index].MinFlow > ResourceAccess.GetFloat(9))
			{
				result = StringResources.LookupString(31979);
			}
			else if (ParamDataPump.current_PumpTestDataList[index].MinFlow == ResourceAccess.GetFloat(93) && ParamDataPump.current_PumpTestDataList[index].MaxFlow == ResourceAccess.GetFloat(93) && ParamDataPump.current_PumpTestDataList[index].MinPressure > ResourceAccess.GetInt(1))
			{
				result = StringResources.LookupString(31970);
			}
			return result;
		}

		/// <summary>
		/// Matches ch against the six channel numbers and reads the matching ChkCalibration box.
		/// GetValueOrDefault treats a null IsChecked as unticked, and an unknown channel gives the
		/// GetInt(1) flag.
		/// </summary>
		private bool IsCalibrationChecked(byte ch)
		{
			bool result = ResourceAccess.GetInt(1) != 0;
			if (ch == ResourceAccess.GetInt(4) && this.ChkCalibration1.IsChecked.GetValueOrDefault())
			{
				result = (ResourceAccess.GetInt(4) != 0);
			}
			else if (ch == ResourceAccess.GetInt(3) && this.ChkCalibration2.IsChecked.GetValueOrDefault())
			{
				result = (ResourceAccess.GetInt(4) != 0);
			}
			else if (ch == ResourceAccess.GetInt(11) && this.ChkCalibration3.IsChecked.GetValueOrDefault())
			{
				result = (ResourceAccess.GetInt(4) != 0);
			}
			else if (ch == ResourceAccess.GetInt(12) && this.ChkCalibration4.IsChecked.GetValueOrDefault())
			{
				result = (ResourceAccess.GetInt(4) != 0);
			}
			else if (ch == ResourceAccess.GetInt(10) && this.ChkCalibration5.IsChecked.GetValueOrDefault())
			{
				result = (ResourceAccess.GetInt(4) != 0);
			}
			else if (ch == ResourceAccess.GetInt(24) && this.ChkCalibration6.IsChecked.GetValueOrDefault())
			{
				result = (ResourceAccess.GetInt(4) != 0);
			}
			return result;
		}

		/// <summary>
		/// The coding families the licence or the credits allow, set in MainWindow.Startup.cs.
		/// </summary>
		public struct CodingEnabled
		{
			public bool cod_bosch;
			public bool cod_bosch120;
			public bool cod_bosch_piezo;
			public bool cod_c2;
			public bool cod_c3;
			/// <summary>
			/// The channel handlers read this flag to decide the calibration box's enabled state
			/// for the matching code type and manufacturer.
			/// </summary>
			public bool cod_c4;
			public bool cod_denso;
			public bool cod_siemens;
			public bool license_exp;
			public bool tickext_exp;
		}

		public struct HWCongig
		{
			public bool thermoreg;
		}

		/// <summary>
		/// The coding families a credit device allows; set_disabled has every family off.
		/// </summary>
		public struct dec_cred
		{
			public bool dec_120;
			public bool dec_c3;
			public bool dec_c4;
			public bool dec_denso;
			public bool dec_piezo;
			public bool dec_siem;
			/// <summary>
			/// Because this is a static readonly field of a struct type, it cannot be reassigned
			/// after type initialisation, and each read returns a copy that can be changed without
			/// affecting it.
			/// </summary>
			public static readonly dec_cred set_disabled;
		}

		/// <summary>
		/// Holds one channel number so that Matches can act as a Predicate&lt;ResultTestInj&gt;. It
		/// compares only the channel field, so it ignores every other field of the row.
		/// </summary>
		private sealed class ChannelFilter
		{
			public byte Channel;

			public bool Matches(ResultTestInj item)
			{
				return item.channel == Channel;
			}
		}
	}
}
