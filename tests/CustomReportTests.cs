using System;
using System.IO;
using Ixrora;
using Xunit;

public class CustomReportTests
{
    [Fact]
    public void SavedCustomerDataIsWhatTheReportReads()
    {
        string file = AppDomain.CurrentDomain.BaseDirectory + "custom_report.json";
        try
        {
            CustomReport.currdata = new CustomReport.CustomData { name = "Officina Rossi", address = "Via Roma 1, Torino", file_logo = "logo.png" };
            new CustomReport().SaveCustomReport();
            CustomReport.currdata = default(CustomReport.CustomData);

            new CustomReport().GetCustomReport();

            Assert.Equal("Officina Rossi", CustomReport.currdata.name);
            Assert.Equal("Via Roma 1, Torino", CustomReport.currdata.address);
            Assert.Equal("logo.png", CustomReport.currdata.file_logo);
        }
        finally
        {
            File.Delete(file);
        }
    }
}
