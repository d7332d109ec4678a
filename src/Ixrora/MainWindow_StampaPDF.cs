/*
 * Fills the injection and pump test views of MainWindow from dataStore and builds the printable
 * FlowDocument report. RefreshInjectionView and RefreshPumpView each fetch the current results,
 * rebind their ListView when the test index changes, adjust chart label spacing, queue an
 * after-refresh callback on the dispatcher and pass status and progress to SetProgressStatus.
 * BuildReportDocument appends the header paragraphs (logo, customer data, warnings, machine, pump
 * and injector lines) in print order. It then calls AddChannelSection for each checked channel
 * box, which reads injResults as the last RefreshInjectionView left it and builds a per-channel
 * results table. Both refresh methods use the same currentTestIndex field to detect a change of
 * test.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace Ixrora
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Refreshes the injection tab from dataStore. injResults is kept on the window because
        /// AddChannelSection reads it later, when the report is built.
        /// </summary>
        private void RefreshInjectionView()
        {
            // injResults is replaced on every call, but the ListView below is rebound only when
            // the test index differs from currentTestIndex.
            injResults = dataStore.GetInjectionResults();
            int testIndex = dataStore.GetTestIndex();

            // RefreshPumpView also compares and updates currentTestIndex, so whichever refresh
            // sees a new index first is the one that records it.
            if (testIndex != currentTestIndex)
            {
                currentTestIndex = testIndex;
                // Clearing ItemsSource before assigning it forces the ListView to rebuild its
                // items even when the same list instance comes back; Items.Refresh then
                // regenerates the displayed rows.
                listViewAuto.ItemsSource = null;
                listViewAuto.ItemsSource = injResults;
                listViewAuto.Items.Refresh();
            }

            // Flow values below ResourceAccess.GetDouble(54) label every axis step; values at or
            // above it label every second step.
            if (flowInjIndicator.Value < ResourceAccess.GetDouble(54))
            {
                chart_auto_inj.LabelInterval = 1;
            }
            else
            {
                chart_auto_inj.LabelInterval = 2;
            }

            // Queued on the dispatcher at a configured priority, so AfterInjectionListRefresh runs
            // after this refresh returns, not inline.
            listViewAuto.Dispatcher.BeginInvoke((DispatcherPriority)ResourceAccess.GetInt(43), new Action(AfterInjectionListRefresh));

            // The test name is set before the condition below, which checks
            // TestBlocknametest.Text, so the check sees the current test and not the previous one.
            TestBlocknametest.Text = dataStore.GetTestName();
            TestBlocktesttime.Text = StringResources.LookupString(30320) + dataStore.GetRemainingTime().ToString();

            // The remaining-time text is replaced by an acquisition-progress text only when every
            // condition holds. Otherwise the remaining-time text set above remains.
            if (InverterController.featureFlags.atj
                && dataStore.GetRemainingTime() == 0
                && !TestBlocknametest.Text.Contains(StringResources.LookupString(30327))
                && !TestBlocknametest.Text.Contains(StringResources.LookupString(30304))
                && acquisition.GetSampleCount() <= Calibration.curr_calibration.n_meausure)
            {
                // For example, with 40 samples taken and n_meausure at 50, the text is string
                // 30308, then "40", string 30302, then "50". Once the count passes n_meausure the
                // condition fails and the remaining-time text stays.
                TestBlocktesttime.Text = StringResources.LookupString(30308) + acquisition.GetSampleCount().ToString()
                    + StringResources.LookupString(30302) + Calibration.curr_calibration.n_meausure.ToString();
            }

            // Finished flag, result text and remaining progress are passed on every refresh,
            // whether or not the list was rebound.
            SetProgressStatus(dataStore.IsTestFinished(), dataStore.GetResultText(), dataStore.GetRemainingProgress());

            // Steps 1, 2 and 3 each load a relative image URI looked up in StringResources, with a
            // new BitmapImage on each refresh; any other step, including 0, clears the image.
            byte step = dataStore.GetCurrentStep();
            if (step == 1)
            {
                img_correction.Source = new BitmapImage(new Uri(StringResources.LookupString(30288), UriKind.Relative));
            }
            else if (step == 2)
            {
                img_correction.Source = new BitmapImage(new Uri(StringResources.LookupString(30266), UriKind.Relative));
            }
            else if (step == 3)
            {
                img_correction.Source = new BitmapImage(new Uri(StringResources.LookupString(30242), UriKind.Relative));
            }
            else
            {
                img_correction.Source = null;
            }
        }

        /// <summary>
        /// Returns the largest YValue in autoPumpFlowPlotGraphs, never less than
        /// ResourceAccess.GetDouble(1). A null or empty collection, or one with no point above that
        /// value, returns exactly GetDouble(1), which RefreshPumpView treats as having nothing to
        /// scale.
        /// </summary>
        private double GetMaxAutoPumpFlowPlotValue()
        {
            double maxValue = ResourceAccess.GetDouble(1);

            if (autoPumpFlowPlotGraphs != null)
            {
                // If autoPumpFlowPlotGraphs changes during enumeration, the exception is swallowed
                // and the largest value seen so far is returned.
                try
                {
                    foreach (PlotGraph point in autoPumpFlowPlotGraphs)
                    {
                        if (point.YValue > maxValue)
                        {
                            maxValue = point.YValue;
                        }
                    }
                }
                catch
                {
                }
            }

            return maxValue;
        }

        /// <summary>
        /// Pump counterpart of RefreshInjectionView: stores pumpResults, rebinds the list on an
        /// index change, scales the chart from the largest plotted flow, queues a callback and
        /// updates the remaining time and progress.
        /// </summary>
        private void RefreshPumpView()
        {
            pumpResults = dataStore.GetPumpResults();
            int testIndex = dataStore.GetTestIndex();

            // Same shared currentTestIndex as the injection refresh; see the note there.
            if (testIndex != currentTestIndex)
            {
                currentTestIndex = testIndex;
                // Setting null first makes the ListView rebuild even when the same pumpResults
                // instance is assigned again.
                listViewAutoPump.ItemsSource = null;
                listViewAutoPump.ItemsSource = pumpResults;
                listViewAutoPump.Items.Refresh();
            }

            // The maximum is computed once here and compared with several thresholds below.
            double maxValue = GetMaxAutoPumpFlowPlotValue();
            // Equality with the floor value means no point rose above it, so the chart keeps its
            // current LabelInterval and MajorStep. The comparison is exact.
            if (maxValue != ResourceAccess.GetDouble(1))
            {
                // Bands are tested top to bottom and the first threshold the maximum is below
                // wins. A maximum not below GetDouble(11) matches no branch and leaves both chart
                // settings unchanged. For example, a maximum under GetDouble(47) gives a label on
                // every step with MajorStep GetDouble(48).
                if (maxValue < ResourceAccess.GetDouble(47))
                {
                    chart_auto_pump.LabelInterval = 1;
                    chart_auto_pump.MajorStep = ResourceAccess.GetDouble(48);
                }
                else if (maxValue < ResourceAccess.GetDouble(49))
                {
                    chart_auto_pump.LabelInterval = 1;
                    chart_auto_pump.MajorStep = ResourceAccess.GetDouble(19);
                }
                else if (maxValue < ResourceAccess.GetDouble(50))
                {
                    chart_auto_pump.LabelInterval = 2;
                    chart_auto_pump.MajorStep = ResourceAccess.GetDouble(47);
                }
                else if (maxValue < ResourceAccess.GetDouble(5))
                {
                    chart_auto_pump.LabelInterval = 3;
                    chart_auto_pump.MajorStep = ResourceAccess.GetDouble(51);
                }
                else if (maxValue < ResourceAccess.GetDouble(52))
                {
                    chart_auto_pump.LabelInterval = 3;
                    chart_auto_pump.MajorStep = ResourceAccess.GetDouble(53);
                }
                else if (maxValue < ResourceAccess.GetDouble(11))
                {
                    chart_auto_pump.LabelInterval = 4;
                    chart_auto_pump.MajorStep = ResourceAccess.GetDouble(53);
                }
            }

            // Queued rather than called, so AfterPumpListRefresh runs after this refresh returns.
            listViewAutoPump.Dispatcher.BeginInvoke((DispatcherPriority)ResourceAccess.GetInt(43), new Action(AfterPumpListRefresh));

            // The pump tab uses its own prefix, string 30229. Unlike the injection tab, it has no
            // sample-count replacement of this text.
            TestBlocktesttimePump.Text = StringResources.LookupString(30229) + dataStore.GetRemainingTime().ToString();

            SetProgressStatus(dataStore.IsTestFinished(), dataStore.GetResultText(), dataStore.GetRemainingProgress());
        }

        // Queued by RefreshInjectionView and RefreshPumpView after their list is refreshed. They
        // have no body, so they do nothing.
        private void AfterInjectionListRefresh()
        {
        }

        private void AfterPumpListRefresh()
        {
        }

        /// <summary>
        /// Splits str on "\n" only and adds each piece as its own Paragraph with BreakPageBefore
        /// set, so every piece starts a new page.
        /// </summary>
        private void AddWrappedLines(System.Windows.Documents.FlowDocument doc, string str)
        {
            // StringSplitOptions.None keeps empty pieces: "a\n\nb" yields three paragraphs, the
            // middle one empty. A "\r" before a "\n" stays at the end of its piece.
            string[] tokens = str.Split(new string[] { "\n" }, StringSplitOptions.None);
            for (int i = 0; i < tokens.Length; i = i + 1)
            {
                string didascalia = tokens[i];

                doc.Blocks.Add(
                        new System.Windows.Documents.Paragraph(
                        new System.Windows.Documents.Run(didascalia))
                { BreakPageBefore = true });
            }
        }

        /// <summary>
        /// Builds a new FlowDocument on each call. Blocks are appended in print order, so moving an
        /// Add moves that part of the report. Channel data comes from injResults and the channel
        /// text boxes through AddChannelSection.
        /// </summary>
        private FlowDocument BuildReportDocument()
        {
            System.Windows.Documents.FlowDocument doc =
                    new System.Windows.Documents.FlowDocument();

            // NaN is the automatic setting for FlowDocument page size, so the page follows the
            // size of whatever shows or prints the document.
            doc.PageWidth = double.NaN;
            doc.PageHeight = double.NaN;

            // Font for the whole document; the paragraphs below override only FontSize and, where
            // set, FontWeight.
            doc.FontFamily = new System.Windows.Media.FontFamily("Consolas");
            doc.FontSize = 10;

            // GetCustomReport is called before CustomReport.currdata is read for the logo path and
            // the name and address lines.
            CustomReport theCustomReport = new CustomReport();
            theCustomReport.GetCustomReport();

            // The custom logo path is relative to the application base directory. If that file is
            // absent the logo embedded in the Ixrora assembly is used.
            string file_logo = System.AppDomain.CurrentDomain.BaseDirectory + CustomReport.currdata.file_logo;

            // BaseDirectory makes file_logo an absolute path, which new Uri(file_logo) below
            // needs.
            if (File.Exists(file_logo))
            {
                System.Windows.Controls.Image custom_logo = new System.Windows.Controls.Image();
                custom_logo.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(file_logo));
                custom_logo.Stretch = System.Windows.Media.Stretch.Uniform;
                doc.Blocks.Add(new BlockUIContainer(custom_logo));
            }
            else
            {
                file_logo = "Logocaree.jpg";
                System.Windows.Controls.Image logo = new System.Windows.Controls.Image();
                logo.Stretch = System.Windows.Media.Stretch.Uniform;
                // Pack URI into the Image folder of the Ixrora assembly; the scheme name is
                // case-insensitive.
                logo.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("Pack://application:,,,/Ixrora;component/Image/" + file_logo));
                doc.Blocks.Add(new BlockUIContainer(logo));
            }


            // Customer name line: resource label, tab, colon, then the value. It is the only bold
            // header line and uses 13 pt.
            System.Windows.Documents.Paragraph customname =
                new System.Windows.Documents.Paragraph();
            customname.FontSize = 13;
            customname.TextAlignment = System.Windows.TextAlignment.Center;
            customname.Inlines.Add(
                new Bold(
                    new System.Windows.Documents.Run(Application.Current.Resources["customname"] + "\t: " + CustomReport.currdata.name)));
            doc.Blocks.Add(customname);

            System.Windows.Documents.Paragraph customaddress =
                new System.Windows.Documents.Paragraph();
            customaddress.FontSize = 12;
            customaddress.TextAlignment = System.Windows.TextAlignment.Center;
            customaddress.Inlines.Add(
                new System.Windows.Documents.Run(Application.Current.Resources["customaddress"] + "\t: " + CustomReport.currdata.address));
            doc.Blocks.Add(customaddress);

            System.Windows.Documents.Paragraph tiptest =
                new System.Windows.Documents.Paragraph();
            tiptest.FontSize = 12;
            tiptest.TextAlignment = System.Windows.TextAlignment.Center;
            // The operation type is the text in textboxINFOinj at the moment the report is built.
            tiptest.Inlines.Add(new System.Windows.Documents.Run(Application.Current.Resources["operationtype"] + "\t: " + textboxINFOinj.Text)); // stampa il tipo di correzione
            doc.Blocks.Add(tiptest);

            // Each warning line has a yellow background and is appended only when its own
            // condition holds, so a report can carry none, one or both.
            if (ticket_expired)
            {
                tiptest = new System.Windows.Documents.Paragraph();
                tiptest.FontSize = 12;
                tiptest.Background = System.Windows.Media.Brushes.Yellow;
                tiptest.TextAlignment = System.Windows.TextAlignment.Center;
                tiptest.Inlines.Add(new System.Windows.Documents.Run((string)Application.Current.Resources["msgticketexpired"]));
                doc.Blocks.Add(tiptest);
            }

            // && stops at the first false operand, so IsDecoderEnabled() is called only when
            // credit_device and RCC_coding_disabled are both true.
            if ((credit_device) && (RCC_coding_disabled) && (IsDecoderEnabled()))
            {
                tiptest = new System.Windows.Documents.Paragraph();
                tiptest.FontSize = 12;
                tiptest.Background = System.Windows.Media.Brushes.Yellow;
                tiptest.TextAlignment = System.Windows.TextAlignment.Center;
                tiptest.Inlines.Add(new System.Windows.Documents.Run((string)Application.Current.Resources["msgcredit"]));
                doc.Blocks.Add(tiptest);
            }

            System.Windows.Documents.Paragraph makemodel =
                new System.Windows.Documents.Paragraph();
            makemodel.FontSize = 12;
            makemodel.TextAlignment = System.Windows.TextAlignment.Center;
            makemodel.Inlines.Add(
                new System.Windows.Documents.Run(this.calibration.machine + "\t : " + this.calibration.serial));
            doc.Blocks.Add(makemodel);

            Paragraph pumptest_nameidpump = new System.Windows.Documents.Paragraph();
            // The pump line is printed only while pumpPanelsHidden is false.
            if (pumpPanelsHidden == false)
            {
                System.Windows.Documents.Paragraph pumpnum =
                new System.Windows.Documents.Paragraph();
                pumpnum.FontSize = 12;
                pumpnum.TextAlignment = System.Windows.TextAlignment.Center;
                // The label key is itself taken from StringResources before
                // Application.Current.Resources is indexed with it.
                pumpnum.Inlines.Add(
                    new System.Windows.Documents.Run(
                        Application.Current.Resources[StringResources.LookupString(30365)] + "\t: " + ParamDataPump.current_PumpData.PumpCode
                                    + "\t : " + Application.Current.Resources["pumpser"] + "\t: "
                                    + ParamDataPump.current_PumpData.MaxRequiredPressure));
                doc.Blocks.Add(pumpnum);
            }

            Paragraph injtest_nameidinj =
            new System.Windows.Documents.Paragraph();
            injtest_nameidinj.FontSize = 12;
            injtest_nameidinj.TextAlignment = System.Windows.TextAlignment.Center;
            // The injector line is StringResources text 30354 followed by selectedInjectorFile.
            injtest_nameidinj.Inlines.Add(
                new System.Windows.Documents.Run(StringResources.LookupString(30354) + this.selectedInjectorFile));
            doc.Blocks.Add(injtest_nameidinj);
            // A new paragraph is assigned here; it carries text 30350 followed by
            // ParamDataInj.current_InjectorData.Release.
            pumptest_nameidpump = new System.Windows.Documents.Paragraph();
            pumptest_nameidpump.FontSize = 12;
            pumptest_nameidpump.TextAlignment = System.Windows.TextAlignment.Center;
            pumptest_nameidpump.Inlines.Add(
                new System.Windows.Documents.Run(StringResources.LookupString(30350)
                + ParamDataInj.current_InjectorData.Release));
            doc.Blocks.Add(pumptest_nameidpump);

            // IsChecked is a nullable bool, so == true treats an indeterminate (null) box as
            // unchecked. Channels are added in order 1 to 6, each starting on a new page.
            if (chkb_ch1.IsChecked == true)
                AddChannelSection(doc, Application.Current.Resources["cha"].ToString(), 1);
            if (chkb_ch2.IsChecked == true)
                AddChannelSection(doc, Application.Current.Resources["chb"].ToString(), 2);
            if (chkb_ch3.IsChecked == true)
                AddChannelSection(doc, Application.Current.Resources["chc"].ToString(), 3);
            if (chkb_ch4.IsChecked == true)
                AddChannelSection(doc, Application.Current.Resources["chd"].ToString(), 4);
            if (ChkChannel5.IsChecked == true)
                AddChannelSection(doc, Application.Current.Resources["che"].ToString(), 5);
            if (ChkChannel6.IsChecked == true)
                AddChannelSection(doc, Application.Current.Resources["chf"].ToString(), 6);


            System.Windows.Documents.Paragraph systemtelldate =
            new System.Windows.Documents.Paragraph();
            systemtelldate.FontSize = 12;
            systemtelldate.TextAlignment = System.Windows.TextAlignment.Center;
            // If FileVersion is null, ?. yields null and the concatenation adds nothing after the
            // label.
            systemtelldate.Inlines.Add(
                new System.Windows.Documents.Run(Application.Current.Resources["datetime"] + "\t: " + Serializer.AppInfo.FileVersion?.ToString()));
            doc.Blocks.Add(systemtelldate);

            return doc;
        }

        /// <summary>
        /// Appends one channel's section: a page break, a gray band, machine, serial, code and
        /// new-code lines, optional response-time and pressure lines, then a table of the selected
        /// injResults rows whose channel equals chan. chan runs from 1 to 6. Any exception inside
        /// is logged and ends the section early, and blocks already added stay in the document.
        /// </summary>
        private void AddChannelSection(System.Windows.Documents.FlowDocument doc, string channelLabel, byte chan)
        {
            // column counts the columns after the two-column test-name cell: 7 includes the tank
            // temperature column, and a machine name containing string 30507 uses 6 and leaves it
            // out.
            int column = 7;
            if (Calibration.curr_calibration.machine.Contains(StringResources.LookupString(30507)))
            {
                column = 6;
            }

            try
            {
                // Empty paragraph with BreakPageBefore, so every channel section starts on a new
                // page.
                doc.Blocks.Add(new System.Windows.Documents.Paragraph(new System.Windows.Documents.Run("")) { BreakPageBefore = true });
                // Gray band with no text, placed between the page break and the channel lines.
                System.Windows.Documents.Paragraph testname_makemodel1 = new System.Windows.Documents.Paragraph();
                testname_makemodel1.FontSize = 12;
                testname_makemodel1.TextAlignment = System.Windows.TextAlignment.Center;
                testname_makemodel1.LineHeight = 14;
                testname_makemodel1.Background = new SolidColorBrush(Colors.LightGray);
                doc.Blocks.Add(testname_makemodel1);

                string injserial = "", injcode = "", newcode = "", response_time = "";

                // chan - 1 maps channels 1 to 6 onto cases 0 to 5. Any other value matches no case
                // and leaves injserial and injcode empty.
                switch (chan - 1)
                {
                    case 0:
                        injserial = tb_serialinj1.Text;
                        // A null Content would throw here and end the section through the catch
                        // below.
                        injcode = tb_orcode_inj1.Content.ToString();
                        break;
                    case 1:
                        injserial = tb_serialinj2.Text;
                        injcode = tb_orcode_inj2.Content.ToString();
                        break;
                    case 2:
                        injserial = tb_serialinj3.Text;
                        injcode = tb_orcode_inj3.Content.ToString();
                        break;
                    case 3:
                        injserial = tb_serialinj4.Text;
                        injcode = tb_orcode_inj4.Content.ToString();
                        break;
                    case 4:
                        injserial = tb_serialinj5.Text;
                        injcode = tb_orcode_inj5.Content.ToString();
                        break;
                    case 5:
                        injserial = tb_serialinj6.Text;
                        injcode = tb_orcode_inj6.Content.ToString();
                        break;
                }

                if (injResults != null)
                {
                    // The first row for this channel with a non-empty newcode is used; later rows
                    // are ignored.
                    for (int i = 0; i < injResults.Count; i += 1)
                    {
                        if ((injResults[i].channel == chan) && (injResults[i].newcode != ""))
                        {
                            newcode = injResults[i].newcode;
                            break;
                        }
                    }

                    // Likewise, the first row for this channel with valid_rt set supplies
                    // response_time. When no row has it, the string stays empty and the
                    // response-time line is skipped.
                    for (int i = 0; i < injResults.Count; i += 1)
                    {
                        if ((injResults[i].channel == chan) &&
                           (injResults[i].valid_rt == true))
                        {
                            response_time = injResults[i].response_time.ToString();
                            break;
                        }
                    }
                }

                System.Windows.Documents.Paragraph maketestserialpdf1 = new System.Windows.Documents.Paragraph();
                maketestserialpdf1.FontSize = 12;
                maketestserialpdf1.TextAlignment = System.Windows.TextAlignment.Center;
                maketestserialpdf1.Inlines.Add(
                    new System.Windows.Documents.Run(this.calibration.machine + "\t: " + this.calibration.serial));
                doc.Blocks.Add(maketestserialpdf1);

                System.Windows.Documents.Paragraph makeserialpdf_1 = new System.Windows.Documents.Paragraph();
                makeserialpdf_1.FontSize = 12;
                makeserialpdf_1.TextAlignment = System.Windows.TextAlignment.Center;
                makeserialpdf_1.Inlines.Add(
                    new System.Windows.Documents.Run(Application.Current.Resources["snmachine"] + "\t: " + injserial));
                doc.Blocks.Add(makeserialpdf_1);

                System.Windows.Documents.Paragraph codemakepdf_1 = new System.Windows.Documents.Paragraph();
                codemakepdf_1.FontSize = 12;
                codemakepdf_1.TextAlignment = System.Windows.TextAlignment.Center;
                codemakepdf_1.Inlines.Add(
                    new System.Windows.Documents.Run(Application.Current.Resources["codemachine"] + "\t: " + injcode));
                doc.Blocks.Add(codemakepdf_1);

                System.Windows.Documents.Paragraph codechascii = new System.Windows.Documents.Paragraph();
                codechascii.FontSize = 12;
                codechascii.TextAlignment = System.Windows.TextAlignment.Center;
                codechascii.Inlines.Add(
                    new System.Windows.Documents.Run(Application.Current.Resources["codeascii"] + "\t: " + newcode));
                doc.Blocks.Add(codechascii);

                if (response_time != "")
                {
                    System.Windows.Documents.Paragraph responseasciipdf = new System.Windows.Documents.Paragraph();
                    responseasciipdf.FontSize = 12;
                    responseasciipdf.TextAlignment = System.Windows.TextAlignment.Center;
                    responseasciipdf.Inlines.Add(
                        new System.Windows.Documents.Run(Application.Current.Resources["Response_Time"] + " : " + response_time));
                    doc.Blocks.Add(responseasciipdf);
                }

                // Pressure line only for InjectorType "1". The scan covers every row, not only
                // this channel: a "5" stops the loop and wins, and a "1" holds unless a later "5"
                // appears. Rows "1","0","5" give "5", rows "1","0" give "1", and none of either
                // prints nothing.
                if (ParamDataInj.current_InjectorData.InjectorType == "1" && injResults != null)
                {
                    string press_art = "";
                    for (int i = 0; i < injResults.Count; i += 1)
                    {
                        if (injResults[i].i_art_press == "1")
                        {
                            press_art = "1";
                        }
                        else if (injResults[i].i_art_press == "5")
                        {
                            press_art = "5";
                            break;
                        }
                    }

                    if (press_art != "")
                    {
                        System.Windows.Documents.Paragraph pressurecorr = new System.Windows.Documents.Paragraph();
                        pressurecorr.FontSize = 12;
                        pressurecorr.TextAlignment = System.Windows.TextAlignment.Center;
                        pressurecorr.Inlines.Add(
                            new System.Windows.Documents.Run(Application.Current.Resources["pressurecorr"] + "\t: " + press_art));
                        doc.Blocks.Add(pressurecorr);
                    }
                }

                // The table gets column + 2 columns, so 9 when column is 7 and 8 when it is 6.
                // spalla runs from 1: 1, 2 and every even value get beige, other odd values light
                // steel blue. With 9 columns that is beige, beige, blue, beige, blue, beige, blue,
                // beige, blue.
                Table receipt_table = new Table();
                int spalla = 1;
                for (int i = 0; i <= column + 1; i = i + 1)
                {
                    System.Windows.Documents.TableColumn tc = new System.Windows.Documents.TableColumn();
                    tc.Width = GridLength.Auto;
                    receipt_table.Columns.Add(tc);
                    if ((spalla == 1) || (spalla == 2))
                    {
                        receipt_table.Columns[i].Background = Brushes.Beige;
                    }
                    else if ((spalla % 2) == 0)
                    {
                        receipt_table.Columns[i].Background = Brushes.Beige;
                    }
                    else
                    {
                        receipt_table.Columns[i].Background = Brushes.LightSteelBlue;
                    }
                    spalla = spalla + 1;
                }

                receipt_table.RowGroups.Add(new TableRowGroup());
                receipt_table.RowGroups[0].Rows.Add(new TableRow());
                // Row 0 is the title row. Its single cell spans column columns, not all column +
                // 2.
                TableRow row_up1 = receipt_table.RowGroups[0].Rows[0];
                row_up1.Background = Brushes.Silver;
                row_up1.FontSize = 15;
                row_up1.FontWeight = FontWeights.Bold;
                row_up1.Cells.Add(new TableCell(new Paragraph(new Run("Iniettore: " +
                      ParamDataInj.current_InjectorData.InjectorCode))));
                row_up1.Cells[0].ColumnSpan = column;

                receipt_table.RowGroups[0].Rows.Add(new TableRow());
                // Row 1 is the header: a two-column first cell plus six more cells cover 8
                // columns, and Ttank adds the ninth when column is 7. The data rows below follow
                // the same layout.
                TableRow row = receipt_table.RowGroups[0].Rows[1];
                row.FontSize = 13;
                row.FontWeight = FontWeights.Bold;
                row.Background = new SolidColorBrush(Colors.LightSkyBlue);

                TableCell cel0 = new TableCell(new Paragraph(new Run(StringResources.LookupString(30648))));
                cel0.ColumnSpan = 2;

                row.Cells.Add(cel0);
                row.Cells.Add(new TableCell(new Paragraph(new Run(StringResources.LookupString(30641)))));
                row.Cells.Add(new TableCell(new Paragraph(new Run(StringResources.LookupString(30635)))));
                row.Cells.Add(new TableCell(new Paragraph(new Run(StringResources.LookupString(30624)))));
                row.Cells.Add(new TableCell(new Paragraph(new Run(StringResources.LookupString(30631)))));
                row.Cells.Add(new TableCell(new Paragraph(new Run(StringResources.LookupString(30614)))));
                row.Cells.Add(new TableCell(new Paragraph(new Run(StringResources.LookupString(30605)))));

                if (column == 7)
                {
                    row.Cells.Add(new TableCell(new Paragraph(new Run(Application.Current.Resources["Ttank"].ToString()))));
                }

                // count is the number of data rows added so far, so each new row sits at index 2 +
                // count, after the title and header rows.
                byte count = 0;
                if (injResults != null)
                {
                    foreach (ResultTestInj row_ris in injResults)
                    {
                        // Only rows marked isSelect and belonging to this channel are printed, in
                        // injResults order.
                        if (row_ris.isSelect)
                        {
                            if (row_ris.channel == chan)
                            {
                                receipt_table.RowGroups[0].Rows.Add(new TableRow());
                                row = receipt_table.RowGroups[0].Rows[2 + count];
                                row.FontSize = 10;
                                row.FontWeight = FontWeights.Normal;

                                TableCell cel1 = new TableCell(new Paragraph(new Run(row_ris.testName)));
                                cel1.ColumnSpan = 2;

                                row.Cells.Add(cel1);
                                row.Cells.Add(new TableCell(new Paragraph(new Run(row_ris.data.ToString()))));

                                // The unit is "mg" unless the test name contains the
                                // "rateovermassair" resource text, in which case the
                                // "rateovermassunitdisp" text is used.
                                string massunitdisp_disp = "mg";
                                if (row_ris.testName.Contains(Application.Current.Resources["rateovermassair"].ToString())) //                          ROM
                                {
                                    massunitdisp_disp = Application.Current.Resources["rateovermassunitdisp"].ToString();
                                }

                                row.Cells.Add(new TableCell(new Paragraph(new Run(massunitdisp_disp))));

                                row.Cells.Add(new TableCell(new Paragraph(new Run(row_ris.data_result.ToString()))));
                                row.Cells.Add(new TableCell(new Paragraph(new Run(row_ris.correction.ToString()))));

                                // When result is null an empty cell is added, so the temperature values
                                // stay under their own headers in that row.
                                if (row_ris.result != null)
                                {
                                    System.Windows.Documents.Paragraph resp = new System.Windows.Documents.Paragraph(new Run(row_ris.result.ToString()));
                                    // An error marker anywhere in the result text gives red bold.
                                    // The correct marker must equal the whole text to give green
                                    // bold. Anything else is black.
                                    if (row_ris.result.ToString().Contains(Application.Current.Resources["COLORERROR"].ToString()))
                                    {
                                        resp.Foreground = Brushes.Red;
                                        resp.FontWeight = FontWeights.Bold;
                                    }
                                    else if (row_ris.result.ToString() == Application.Current.Resources["COLORCORRECT"].ToString())
                                    {
                                        resp.Foreground = Brushes.Green;
                                        resp.FontWeight = FontWeights.Bold;
                                    }
                                    else
                                    {
                                        resp.Foreground = Brushes.Black;
                                    }

                                    row.Cells.Add(new TableCell(resp));
                                }
                                else
                                {
                                    row.Cells.Add(new TableCell());
                                }

                                row.Cells.Add(new TableCell(new Paragraph(new Run(row_ris.inj_temp.ToString()))));

                                if (column == 7)
                                {
                                    row.Cells.Add(new TableCell(new Paragraph(new Run(row_ris.tank_temp.ToString()))));
                                }
                                // Bolds the first cell, the test name.
                                row.Cells[0].FontWeight = FontWeights.Bold;

                                count = (byte)(count + 1);
                            }
                        }

                    }
                    // Signature row at index count + 2, after the data rows: the label, a tab and
                    // the current local time from DateTime.Now. It spans 6 columns.
                    receipt_table.RowGroups[0].Rows.Add(new TableRow());
                    row = receipt_table.RowGroups[0].Rows[count + 2];
                    row.Background = System.Windows.Media.Brushes.LightGray;
                    row.FontSize = 15;
                    row.FontWeight = FontWeights.Normal;
                    row.Cells.Add(new TableCell(new Paragraph(new Run(Application.Current.Resources["signtest"] + "\t" + System.DateTime.Now.ToString()))));
                    row.Cells[0].ColumnSpan = 6;

                    // The table enters the document only when injResults is not null; otherwise it
                    // is built but never added.
                    doc.Blocks.Add(receipt_table);
                }

                // These lines run after the Add, but the document holds this same Table object, so
                // they still change the printed table.
                receipt_table.CellSpacing = 12;
                receipt_table.Background = System.Windows.Media.Brushes.White;
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so BuildReportDocument continues with
                // the next checked channel.
                LoggingSetup.LogInfo(Application.Current.Resources[" errorwritetest "] + ex.Message);
            }

        }
    }
}
