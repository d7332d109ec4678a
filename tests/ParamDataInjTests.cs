using System;
using System.IO;
using Ixrora;
using Xunit;

// One class: the loader publishes to ParamDataInj's static injector data.
public class ParamDataInjTests : IDisposable
{
    readonly string file = Path.Combine(Directory.CreateTempSubdirectory("inj").FullName, "inj.xml");

    public void Dispose() => Directory.Delete(Path.GetDirectoryName(file), true);

    [Fact]
    public void XmlInjectorFileIsPublished()
    {
        File.WriteAllText(file, "<ParamData><Model>CRI2</Model><Injname>0445110</Injname><InjType>COIL</InjType>"
            + "<MaxRequiredPressure>1800</MaxRequiredPressure><ListTestData /></ParamData>");

        Assert.True(new ParamDataInj().ReadFileXML(file));

        ParamDataInj.InjectorData data = ParamDataInj.current_InjectorData;
        Assert.Equal("0445110", data.InjectorCode);
        Assert.Equal("CRI2", data.Model);
        Assert.Equal(1800, data.MaxRequiredPressure);
        Assert.Equal("PRIMARY", data.InjectorType);
        Assert.Empty(ParamDataInj.current_InjectorTestDataList);
    }
}
