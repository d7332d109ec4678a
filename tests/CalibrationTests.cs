using System;
using System.IO;
using System.Reflection;
using Ixrora;
using Xunit;

// One class, so the tests that share settings.json in the base directory run one at a time.
public class CalibrationTests : IDisposable
{
    static readonly string SettingsFile = AppDomain.CurrentDomain.BaseDirectory + "settings.json";

    public void Dispose() => File.Delete(SettingsFile);

    [Fact]
    public void SavedSettingsReadBackFieldForField()
    {
        var saved = new Calibration
        {
            machine = "LDE-2", serial = "S123", lang = "it", ip_board = "127.0.0.1", port_board = 5000,
            kf_inj = 7, kspeed = 1.5f, offset_prox = -3, internal_pump = true, drv_type = "MT6k",
            rt_threshold_ch4 = 12, max_I_drv3 = 2.25f, multi_channel = true, num_channels = 4,
        };

        Assert.True(new Calibration().Save(saved));
        Calibration loaded = new Calibration().GetData();

        foreach (PropertyInfo p in typeof(Calibration).GetProperties())
            Assert.Equal(p.GetValue(saved), p.GetValue(loaded));
        foreach (FieldInfo f in typeof(Calibration).GetFields(BindingFlags.Public | BindingFlags.Instance))
            Assert.Equal(f.GetValue(saved), f.GetValue(loaded));
        Assert.Same(loaded, Calibration.curr_calibration);
    }

    [Fact]
    public void BrokenSettingsFileGivesPlainDefaults()
    {
        File.WriteAllText(SettingsFile, "{ \"machine\": ");

        Calibration loaded = new Calibration().GetData();

        Assert.Null(loaded.machine);
        Assert.Equal(0, loaded.ztemp1);
    }

    [Fact]
    public void OnePointTableGivesItsValueForAnyReading()
    {
        var table = new CalibrationTable();
        table.AddPoint(new CalibrationPoint(10, 100));

        Assert.Equal(100, table.Execute(15));
        Assert.Equal(100, table.Execute(5));
    }
}
