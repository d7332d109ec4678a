using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Ixrora;
using Xunit;

// One class: the loaders publish to ParamDataPump's static settings.
public class ParamPumpTests : IDisposable
{
    readonly string dir = Directory.CreateTempSubdirectory("pump").FullName;

    public void Dispose() => Directory.Delete(dir, true);

    [Fact]
    public void XmlParameterFileIsPublished()
    {
        var pump = new ParamPump
        {
            pumpData = new ParamDataPump.PumpData { PumpCode = "CP1H", MaxRequiredPressure = 1600, DRVP_NominalCurrent = 1.25f },
            PumpTestDataList = new List<ParamDataPump.PumpData.TestData> { new ParamDataPump.PumpData.TestData { TestName = "RPM1", TestType = 2 } },
        };
        string file = Path.Combine(dir, "pump.xml");
        using (var w = new StreamWriter(file))
            new XmlSerializer(typeof(ParamPump)).Serialize(w, pump);

        Assert.True(new ParamDataPump().ReadFileXML(file));

        Assert.Equal("CP1H", ParamDataPump.current_PumpData.PumpCode);
        Assert.Equal(1600, ParamDataPump.current_PumpData.MaxRequiredPressure);
        Assert.Equal(1.25f, ParamDataPump.current_PumpData.DRVP_NominalCurrent);
        Assert.Equal("RPM1", Assert.Single(ParamDataPump.current_PumpTestDataList).TestName);
    }

    [Fact]
    public void BrokenXmlParameterFileIsRefused()
    {
        string file = Path.Combine(dir, "pump.xml");
        File.WriteAllText(file, "<ParamPump><pumpData>");
        Assert.False(new ParamDataPump().ReadFileXML(file));
    }

    [Fact]
    public void EncryptedParameterFilesStopAtTheMissingKey()
    {
        string file = Path.Combine(dir, "pump.cry");
        File.WriteAllBytes(file, new byte[64]);

        // StreamCipher holds no key, so the decryption itself fails at it ...
        using (var fs = new FileStream(file, FileMode.Open, FileAccess.Read))
            Assert.Throws<ArgumentNullException>(() => new StreamCipher(3).DecryptWithKey5(fs, new MemoryStream()));

        // ... and the loaders report the file as unreadable and leave it closed.
        Assert.False(new ParamDataPump().ReadFile(file, 3));
        Assert.Equal("OORANGED", ParamDataPump.current_PumpData.PumpType);
        File.Open(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
        Assert.False(new ParamDataPump().ReadFileCrXML(file, 3));
        File.Open(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
    }
}
