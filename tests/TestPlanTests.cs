using System;
using System.Collections.Generic;
using System.IO;
using Ixrora;
using Xunit;

public class TestPlanTests : IDisposable
{
    readonly string dir = Directory.CreateTempSubdirectory("testplan").FullName;

    public void Dispose() => Directory.Delete(dir, true);

    [Fact]
    public void SavedPlanLoadsBack()
    {
        var plan = new TestPlan
        {
            Injname = "0445110", DataTestPlan = "2024-01-01", Profilename = "std",
            listTestData = new List<TestData2>
            {
                new TestData2("spray", "VL", "10;20;30", 800, 1000, 5, 30, 12.5f, 1.5f, 0, 0, 150, 5, 0, 0, 3) { cam1 = true },
                new TestData2("leak", "LL", "", 1600, 500, 2, 10, 2, 0.5f, 0, 0, 0, 0, 0, 0, 0),
            },
        };
        string file = Path.Combine(dir, "plan.json");

        Assert.True(new TestPlan().Save(plan, file));
        TestPlan loaded = new TestPlan().Load(file);

        Assert.Equal("0445110", loaded.Injname);
        Assert.Equal("std", loaded.Profilename);
        Assert.Equal(2, loaded.listTestData.Count);
        Assert.Equal("VL", loaded.listTestData[0].testName);
        Assert.Equal(12.5f, loaded.listTestData[0].target);
        Assert.True(loaded.listTestData[0].cam1);
        Assert.Equal(1600, loaded.listTestData[1].pressure);
    }

    [Fact]
    public void MissingFileGivesTheEmptyPlan()
    {
        TestPlan loaded = new TestPlan().Load(Path.Combine(dir, "none.json"));
        Assert.Null(loaded.Injname);
        Assert.Null(loaded.listTestData);
    }

    [Fact]
    public void SaveToAMissingFolderReportsFalse()
    {
        Assert.False(new TestPlan().Save(new TestPlan(), Path.Combine(dir, "no", "plan.json")));
    }
}
