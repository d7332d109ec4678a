using System;
using System.IO;
using Ixrora;
using Xunit;

public class LogFileCleanerTests
{
    [Fact]
    public void OldLogFilesGoInEveryFolderAndRecentOnesStay()
    {
        string dir = Path.Combine(Path.GetTempPath(), "logs-" + Guid.NewGuid());
        string sub = Path.Combine(dir, "Ixrora");
        Directory.CreateDirectory(sub);
        try
        {
            string oldTop = Path.Combine(dir, "20200101-10.log");
            string oldSub = Path.Combine(sub, "20200101-11.log");
            string recent = Path.Combine(sub, "today.log");
            foreach (string f in new[] { oldTop, oldSub, recent })
                File.WriteAllText(f, "x");
            File.SetLastWriteTime(oldTop, DateTime.Now.AddDays(-10));
            File.SetLastWriteTime(oldSub, DateTime.Now.AddDays(-10));
            File.SetLastWriteTime(recent, DateTime.Now.AddDays(-6));

            LogFileCleaner.DeleteFilesOlderThanDays(dir, 7, true);

            Assert.False(File.Exists(oldTop));
            Assert.False(File.Exists(oldSub));
            Assert.True(File.Exists(recent));
        }
        finally
        {
            Directory.Delete(dir, true);
        }
    }
}
