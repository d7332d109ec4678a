/*
 * Builds a pump test report as a WPF FlowDocument and saves pump or injector reports as files.
 * SaveReportType picks SaveReportPump or SaveReportInj. The pump path calls
 * BuildPumpReportDocument, which stacks centred header paragraphs, calls AddResultsTable for the
 * results grid, adds an optional NTC temperature line and ends with a protocol number. The
 * finished document is paginated through Serializer.WritePaginator. It is then written as raw
 * bytes or converted to PDF with Spire.Pdf, depending on AppConfig.ReadAltFlag. The window state
 * it reads includes pumpResults, calibration data, the current pump parameters, reportCopyEnabled
 * and exportCopyPath.
 */
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.IO;
using TableRow = System.Windows.Documents.TableRow;
using Spire.Pdf;

namespace Ixrora
{
	/// <summary>
	/// Interaction logic for MainWindow.xaml
	/// </summary>
	public partial class MainWindow : System.Windows.Window
    {
        /// <summary>
        /// Assembles the pump report top to bottom: logo, vendor name, address, stand name, an
        /// optional licence stamp, machine and serial, pump code and serial, a pump details line,
        /// comment, injector release, results table, NTC temperature and protocol number. Blocks
        /// appear in the order they are added, so changing the order here changes the printed
        /// layout.
        /// </summary>
        private FlowDocument BuildPumpReportDocument()
        {
            // Every size below is multiplied by scale, so changing it resizes the page and all
            // fonts together. The table's own font sizes are fixed and do not follow it.
            double scale = 1;
            FlowDocument doc = new FlowDocument();
            // 297 × 210 are A4 millimetres, and 3.7795 converts millimetres to 1/96-inch units (96
            // / 25.4). With the extra factor of 10 the page is about 11225 × 7937 units.
            doc.PageHeight = scale * 297 * 3.77952755905512 * 10;
            doc.PageWidth = scale * 210 * 3.77952755905512 * 10;
            doc.FontFamily = new FontFamily("Calibri");
            doc.FontSize = scale * 20;
            // CustomReport.currdata, read as a static member, supplies the logo file name, vendor
            // name and address used below.
            CustomReport custom_report = new CustomReport();
            custom_report = custom_report.GetCustomReport();
            //logo
            string logoPath = AppDomain.CurrentDomain.BaseDirectory + CustomReport.currdata.file_logo;
            // A logo file next to the program takes precedence. Without it, the logo embedded in
            // the Ixrora.Resources assembly is used.
            if (File.Exists(logoPath))
            {
                Image logo = new Image();
                logo.Stretch = Stretch.Uniform;
                // The path is absolute because it starts from BaseDirectory, so it can be turned
                // straight into a file Uri.
                logo.Source = new BitmapImage(new Uri(logoPath));
                doc.Blocks.Add(new BlockUIContainer(logo));
            }
            else
            {
                var defaultLogo = "logo_gpt.PNG";
                Image logo = new Image();
                logo.Stretch = Stretch.Uniform;
                // This pack URI loads the image from the Resources folder compiled into the
                // Ixrora.Resources assembly, not from disk.
                logo.Source = new BitmapImage(new Uri("pack://application:,,,/Ixrora.Resources;component/Resources/" + defaultLogo));
                doc.Blocks.Add(new BlockUIContainer(logo));

            }
            // Each header line uses the same pattern: a new centred Paragraph, a localized label
            // from the application resources, then a value from the window or the static data.
            Paragraph paragraph = new Paragraph();
            paragraph.FontSize = scale * 40;
            paragraph.TextAlignment = TextAlignment.Center;
            // The resource value is an object, so string concatenation turns it into text, and a
            // null turns into an empty string.
            paragraph.Inlines.Add(new Bold(new Run(System.Windows.Application.Current.Resources["vendor"] + " " + CustomReport.currdata.name)));
            doc.Blocks.Add(paragraph);
            paragraph = new Paragraph();
            paragraph.FontSize = scale * 48;
            paragraph.TextAlignment = TextAlignment.Center;
            paragraph.Inlines.Add(new Run("" + System.Windows.Application.Current.Resources["address"] + " " + CustomReport.currdata.address));
            doc.Blocks.Add(paragraph);
            paragraph = new Paragraph();
            paragraph.FontSize = scale * 48;
            paragraph.TextAlignment = TextAlignment.Center;
            // The test-stand line shows the text currently typed in textboxINFOpump, not a stored
            // value.
            paragraph.Inlines.Add(new Run(System.Windows.Application.Current.Resources["name_test_stand"] + " " + textboxINFOpump.Text));
            doc.Blocks.Add(paragraph);

            //Добавлен штемпель
            if (ticket_expired)
            {
                // Added only when ticket_expired is set, with a yellow background so the stamp
                // stands out between the header lines.
                paragraph = new Paragraph();
                paragraph.FontSize = scale * 48;
                paragraph.Background = Brushes.Yellow;
                paragraph.TextAlignment = TextAlignment.Center;
                paragraph.Inlines.Add(new Run("" + System.Windows.Application.Current.Resources["LicExpirad"]));
                doc.Blocks.Add(paragraph);
            }
            paragraph = new Paragraph();
            paragraph.FontSize = scale * 48;
            paragraph.TextAlignment = TextAlignment.Center;
            // The instance field calibration supplies these two values. The table code reads
            // Calibration.curr_calibration instead.
            paragraph.Inlines.Add(new Run("" + calibration.machine + " № " + calibration.serial));
            doc.Blocks.Add(paragraph);
            paragraph = new Paragraph();
            paragraph.FontSize = scale * 48;
            paragraph.TextAlignment = TextAlignment.Center;
            // No space is inserted between PumpCode and the "№" sign here, unlike the machine line
            // above.
            paragraph.Inlines.Add(new Run("" + System.Windows.Application.Current.Resources["test_pump"] + " " + ParamDataPump.current_PumpData.PumpCode + "№ " + tb_serialPump.Text));
            doc.Blocks.Add(paragraph);
            paragraph = new Paragraph();
            // Four label and value pairs are joined with no separators of their own, so any
            // spacing must come from the resource strings.
            var info_pump = "" + System.Windows.Application.Current.Resources["max_pres"] + ParamDataPump.current_PumpData.MaxRequiredPressure
                            + System.Windows.Application.Current.Resources["pump_equipment"] + ParamDataPump.current_PumpData.PumpEquipment
                            + System.Windows.Application.Current.Resources["pump_split"] + ParamDataPump.current_PumpData.PumpDirection 
                            + System.Windows.Application.Current.Resources["type_regulator"] + ParamDataPump.current_PumpData.RegulatorType;
            paragraph.FontSize = scale * 48;
            paragraph.TextAlignment = TextAlignment.Center;
            paragraph.Inlines.Add(new Run(info_pump));
            doc.Blocks.Add(paragraph);
            //add comment
            paragraph = new Paragraph();
            paragraph.FontSize = scale * 48;
            paragraph.TextAlignment = TextAlignment.Center;
            // selectedPumpFile is printed after the comment label as it stands.
            paragraph.Inlines.Add(new Run("" + System.Windows.Application.Current.Resources["name_comment"] + " " + selectedPumpFile));
            doc.Blocks.Add(paragraph);
            paragraph = new Paragraph();
            paragraph.FontSize = scale * 48;
            paragraph.TextAlignment = TextAlignment.Center;
            paragraph.Inlines.Add(new Run("" + System.Windows.Application.Current.Resources["name_injector"] + " " + ParamDataInj.current_InjectorData.Release));
            doc.Blocks.Add(paragraph);
            // The table goes after the header paragraphs. AddResultsTable only adds it when
            // pumpResults is not null.
            AddResultsTable(doc);
            //nf-ntc
            if (ParamDataPump.current_PumpData.Manufacturer == "ntc") 
            {
                // For NTC pumps, the loop keeps the ntc_temp of the last phase-2 result whose test
                // name contains the looked-up string 30024. If several match, the last one wins.
                double temperature = 0;
                foreach (ResultTestPump result_nums in pumpResults)
                {
                    if (result_nums.testName.Contains(StringResources.LookupString(30024)) && result_nums.testPhase == 2)
                        temperature = result_nums.ntc_temp;
                }
                // A temperature of exactly 0 counts as "not found", so no temperature line is
                // printed.
                if (temperature != 0)
                {
                    paragraph = new Paragraph();
                    paragraph.FontSize = scale * 48;
                    paragraph.TextAlignment = TextAlignment.Center;
                    string ntctemp = "";
                    // Both bounds are exclusive, and the value is rounded to two decimals. For
                    // example, 70.456 gives the temp_prohg text with 70.46°C, while 71 or any
                    // negative value uses the temp_otherprogs text.
                    if (temperature > 0 && temperature < 71)
                        ntctemp = "" + System.Windows.Application.Current.Resources["temp_prohg"] + Math.Round(temperature, 2) + string.Format("°C");
                    else
                        ntctemp = "" + System.Windows.Application.Current.Resources["temp_otherprogs"] + Math.Round(temperature, 2) + string.Format("°C");
                    paragraph.Inlines.Add(new Run(ntctemp));
                    doc.Blocks.Add(paragraph);
                }
            }
            var protocol = new Paragraph();
            protocol.FontSize = scale * 48;
            protocol.TextAlignment = TextAlignment.Center;
            // When idcomponent_pump is null, the ?. yields null and the line reads just "Protocol
            // № ".
            protocol.Inlines.Add(new Run("Protocol № " + Serializer.AppInfo.idcomponent_pump?.ToString()));
            doc.Blocks.Add(protocol);
            return doc;
        }

        /// <summary>
        /// Builds the results grid and appends it to doc. Any exception is logged and swallowed, so
        /// the report is still produced without a table if building it fails before the append.
        /// </summary>
        private void AddResultsTable( FlowDocument doc)
        {
            // colcount starts at 5 and gains one column for Coriolis and one for the RH-3U
            // machine, so it ranges from 5 to 7.
            int colcount = 5;
            if (Calibration.curr_calibration.use_coriolis) colcount = colcount + 1;
            if (Calibration.curr_calibration.machine == "RH-3U") colcount = colcount + 1;
            try {
                
                Table table = new Table();
                int idCol = 1;
                // The loop runs from 0 to colcount + 1 inclusive, so it creates colcount + 2
                // columns. That is 7 in the base case, matching the header cells, where "Parameter
                // value" spans two.
                for (int i = 0; i <= colcount + 1; i = i + 1)
                {
                    TableColumn column = new TableColumn();
                    // Columns 3–5 share the space equally (13* each) and column 6 gets 3*. All
                    // others size to their content. With colcount 7, columns 7 and 8 are Auto.
                    if (i == 3 || i == 4 || i == 5)
                        column.Width = new GridLength(13, GridUnitType.Star);
                    else if (i == 6)
                        column.Width = new GridLength(3, GridUnitType.Star);
                    else
                        column.Width = GridLength.Auto;
                    table.Columns.Add(column);
                    // idCol is i + 1. Column 0 is Beige and columns 1–2 are LightSteelBlue, so the
                    // two-column parameter value shares one colour. After that, even idCol is
                    // Beige and odd is LightSteelBlue, so the colours alternate.
                    if (idCol < 4)
                    {
                        if (idCol == 1)
                            table.Columns[i].Background = Brushes.Beige;
                        else
                            table.Columns[i].Background = Brushes.LightSteelBlue;
                    }
                    else
                    {
                        if (idCol % 2 == 0) table.Columns[i].Background = Brushes.Beige;
                        else
                            table.Columns[i].Background = Brushes.LightSteelBlue;
                    }
                    idCol = idCol + 1;
                }
                // All rows live in one row group and are addressed by index: row 0 is the title,
                // row 1 holds the column headings and results start at row 2.
                table.RowGroups.Add(new TableRowGroup());
                table.RowGroups[0].Rows.Add(new TableRow());
                TableRow titleRow = table.RowGroups[0].Rows[0];
                titleRow.Background = Brushes.Silver;
                titleRow.FontSize = 20;
                titleRow.FontWeight = FontWeights.Bold;
                titleRow.Cells.Add(new TableCell(new System.Windows.Documents.Paragraph(new Run("Test pump " + ParamDataPump.current_PumpData.PumpCode))));
                // The title cell spans colcount columns, which is two fewer than the table's
                // column count.
                titleRow.Cells[0].ColumnSpan = colcount;
                table.RowGroups[0].Rows.Add(new TableRow());
                TableRow row = table.RowGroups[0].Rows[1];
                row.FontSize = 20;
                row.FontWeight = FontWeights.Bold;
                row.Background = new SolidColorBrush(Colors.LightSkyBlue);
                // The heading order must match the cell order in each result row below, because
                // cells are placed by position, not by name.
                var tableCell1 = new TableCell(new System.Windows.Documents.Paragraph(new Run("Test name")));
                tableCell1.ColumnSpan = 1;
                row.Cells.Add(tableCell1);
                var tableCell2 = new TableCell(new System.Windows.Documents.Paragraph(new Run("Parameter value")));
                tableCell2.ColumnSpan = 2;
                row.Cells.Add(tableCell2);
                row.Cells.Add(new TableCell(new System.Windows.Documents.Paragraph(new Run("Phase"))));
                row.Cells.Add(new TableCell(new System.Windows.Documents.Paragraph(new Run("Units"))));
                row.Cells.Add(new TableCell(new System.Windows.Documents.Paragraph(new Run("Performance"))));
                // The Coriolis heading reads "Flow rate" on RH-3U and "Leakage" on other machines.
                // In both cases the data cell below shows backflow.
                if (Calibration.curr_calibration.use_coriolis)
                {
                    if (Calibration.curr_calibration.machine == "RH-3U")
                    { row.Cells.Add(new TableCell(new System.Windows.Documents.Paragraph(new Run("Coriolis Flow rate"))));  }
                    else
                    { row.Cells.Add(new TableCell(new System.Windows.Documents.Paragraph(new Run("Coriolis Leakage")))); }
                }
                if (Calibration.curr_calibration.machine == "RH-3U")  {
                    row.Cells.Add(new TableCell(new System.Windows.Documents.Paragraph(new Run("Block pressure, atm"))));
                }
                row.Cells.Add(new TableCell(new System.Windows.Documents.Paragraph(new Run("Qualification"))));
                // resultRows counts the result rows added so far and sets the row index for the
                // next row and for the date row.
                int resultRows = 0;

                // With a null pumpResults, no rows are added and the table is never appended to
                // doc. The settings after this block then apply to a table that is not shown.
                if (pumpResults != null)
                {
                    foreach (ResultTestPump one_result in pumpResults)
                    {
                        if (!one_result.isSelect) continue;
                        table.RowGroups[0].Rows.Add(new TableRow());
                        // Rows 0 and 1 are the two header rows, so the n-th selected result goes
                        // to row 2 + n. resultRows counts only selected results, because
                        // skipped ones add no row.
                        row = table.RowGroups[0].Rows[(2 + resultRows)];
                        row.FontSize = 14;
                        row.FontWeight = FontWeights.Normal;
                        TableCell tableCell = new TableCell(new System.Windows.Documents.Paragraph(new Run(one_result.testName)));
                        tableCell.ColumnSpan = 1;
                        row.Cells.Add(tableCell);
                        TableCell tableCell2_1 = new TableCell(new System.Windows.Documents.Paragraph(new Run(one_result.data)));
                        tableCell2_1.ColumnSpan = 2;
                        row.Cells.Add(tableCell2_1);
                        row.Cells.Add(new TableCell(new System.Windows.Documents.Paragraph(new Run(one_result.testPhase.ToString()))));
                        row.Cells.Add(new TableCell(new System.Windows.Documents.Paragraph(new Run(one_result.units))));
                        row.Cells.Add(new TableCell(new System.Windows.Documents.Paragraph(new Run(one_result.data_result.ToString()))));
                        if (Calibration.curr_calibration.use_coriolis)
                        {
                            row.Cells.Add(new TableCell(new System.Windows.Documents.Paragraph(new Run(one_result.backflow.ToString()))));
                        }
                        if (Calibration.curr_calibration.machine == "RH-3U")
                        {
                            row.Cells.Add(new TableCell(new System.Windows.Documents.Paragraph(new Run(one_result.pressure.ToString()))));
                        }
                        row.Cells.Add(new TableCell(new System.Windows.Documents.Paragraph(new Run(one_result.result))));
                        row.Cells[0].FontWeight = FontWeights.Bold;
                        resultRows = resultRows + 1;
                    }
                    table.RowGroups[0].Rows.Add(new TableRow());
                    // The date/time row follows the last result at index resultRows + 2. For
                    // example, three selected results fill rows 2–4, and the date goes to row 5.
                    row = table.RowGroups[0].Rows[resultRows + 2];
                    row.Background = Brushes.LightGray;
                    row.FontSize = 20;
                    row.FontWeight = FontWeights.Normal;
                    row.Cells.Add(new TableCell(new System.Windows.Documents.Paragraph(new Run("Date/time report    " + DateTime.Now.ToString()))));
                    // The date cell spans 6 columns whatever colcount is.
                    row.Cells[0].ColumnSpan = 6;
                    doc.Blocks.Add(table);
                }
                // The table has already been added to doc by reference, so these settings still
                // take effect on the appended table.
                table.CellSpacing = 15;
                table.Background = Brushes.White;
            }
            catch (Exception ex)
            {
                LoggingSetup.LogInfo("TableHeaderForReport error: " + ex.Message);
            }
        }

        /// <summary>
        /// Сохранение отчета
        /// </summary>
        public void SaveReportType(string type)
        {
            // The match is exact and case-sensitive. Any other value, including null, saves an
            // injector report.
            if (type == "Pump")
            {
                SaveReportPump();
                return;
            }
            SaveReportInj();
        }

        /// <summary>
        /// Creates the file at path, or truncates an existing one, and copies into it the bytes of
        /// the stream returned by WritePaginator. No PDF conversion takes place on this path.
        /// </summary>
        private void WriteReportFile(string path, FlowDocument flowDocument)
        {
            FileStream fileStream = new FileStream(path, FileMode.Create, FileAccess.Write);
            MemoryStream memoryStream = Serializer.WritePaginator(flowDocument, 1554, 2210);
            byte[] bytes = new byte[memoryStream.Length];
            // Read starts from the stream's current Position, and the length is cast to int, so
            // the buffer holds at most int.MaxValue bytes.
            memoryStream.Read(bytes, 0, (int)memoryStream.Length);
            fileStream.Write(bytes, 0, bytes.Length);
            fileStream.Close();
            memoryStream.Close();
        }

        /// <summary>
        /// Сохранение отчета насосов
        /// </summary>
        public void SaveReportPump()
        {
            try
            {
                FlowDocument flowDocument = BuildPumpReportDocument();
                // The column width is 3 × 37.795 ≈ 113.4 units, which is 3 cm.
                flowDocument.ColumnWidth = 3.0 * 37.795275590551185;
                // ReadAltFlag picks the output path. When set, the paginator bytes go straight to
                // a file. Otherwise Spire.Pdf converts them from XPS to PDF.
                if (AppConfig.ReadAltFlag())
                {
                    // The name has minute resolution, so two saves within the same minute target
                    // the same file name. FileMode.Create overwrites it, while File.Copy without
                    // overwrite throws, and that error is caught below.
                    string datanew = "Test_pump_" + DateTime.Now.ToString("d.M.yyyy_HH-mm") + ".pdf";
                    string pathpdf_old = AppDomain.CurrentDomain.BaseDirectory + @"Tests\" + datanew;
                    this.WriteReportFile(pathpdf_old, flowDocument);
                    // The copy is made only when reportCopyEnabled is set. exportCopyPath is joined
                    // by plain concatenation, so it must end with a path separator.
                    if (reportCopyEnabled) File.Copy(pathpdf_old, exportCopyPath + datanew);
                }
                else
                {
                    // Position is reset to 0 before LoadFromXPS, so the whole paginated stream is
                    // read.
                    PdfDocument pdfDocument = new PdfDocument();
                    MemoryStream memoryStream = Serializer.WritePaginator(flowDocument, 1554, 2210);
                    memoryStream.Position = 0L;
                    pdfDocument.LoadFromXPS(memoryStream);
                    var data = "Test_pump_" + DateTime.Now.ToString("d.M.yyyy_HH-mm") + ".pdf";
                    string pathpdf = AppDomain.CurrentDomain.BaseDirectory + @"Tests\" + data;
                    // The Tests folder under BaseDirectory must exist. A missing folder or a
                    // failed conversion throws, and the error is logged by the catch below.
                    pdfDocument.SaveToFile(pathpdf, FileFormat.PDF);
                    if (reportCopyEnabled) File.Copy(pathpdf, exportCopyPath + data);
                }
            }
            catch (Exception ex)
            {
                // Every failure during building, conversion or copying ends here. Only a log entry
                // is written, and the caller is not told.
                LoggingSetup.LogError("Errors save in PDF. " + ex.Message);
            }
        }

        /// <summary>
        /// Сохранение отчета форсунок
        /// </summary>
        public void SaveReportInj()
        {
            try
            {
                // Follows the same steps as SaveReportPump, but builds the document with
                // BuildReportDocument and writes to the TestsInjector folder with a Test_injector_
                // prefix.
                FlowDocument flowDocument = BuildReportDocument();
                flowDocument.ColumnWidth = 3.0 * 37.795275590551185;
                // The same ReadAltFlag switch applies. When it is set, the raw paginator bytes are
                // written without conversion.
                if (AppConfig.ReadAltFlag())
                {
                    string datanew = "Test_injector_" + DateTime.Now.ToString("d.M.yyyy_HH-mm") + ".pdf";
                    string pathpdf_old = AppDomain.CurrentDomain.BaseDirectory + @"TestsInjector\" + datanew;
                    this.WriteReportFile(pathpdf_old, flowDocument);
                    if (reportCopyEnabled) File.Copy(pathpdf_old, exportCopyPath + datanew);
                }
                else
                {
                    // XPS to PDF conversion, as in the pump branch. The stream is rewound first so
                    // LoadFromXPS reads it from the start.
                    PdfDocument pdfDocument = new PdfDocument();
                    MemoryStream memoryStream = Serializer.WritePaginator(flowDocument, 1554, 2210);
                    memoryStream.Position = 0L;
                    pdfDocument.LoadFromXPS(memoryStream);
                    var data = "Test_injector_" + DateTime.Now.ToString("d.M.yyyy_HH-mm") + ".pdf";
                    string pathpdf = AppDomain.CurrentDomain.BaseDirectory + @"TestsInjector\" + data;
                    pdfDocument.SaveToFile(pathpdf, FileFormat.PDF);
                    if (reportCopyEnabled) File.Copy(pathpdf, exportCopyPath + data);
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, as in SaveReportPump.
                LoggingSetup.LogError("Ошибка PDF. " + ex.Message);
            }
            
        }

        /// <summary>
        /// ShutdownServices runs on window close only when exitRequested is false.
        /// </summary>
        private void OnWindowClosed(object sender, EventArgs e)
        {
            if (!exitRequested) ShutdownServices();
        }
    }
}
