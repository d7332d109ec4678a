using System;
using System.IO;
using Ixrora;
using Xunit;

public class LogFileCleanerTests
{
    [Fact]
    public void EveryExpiredFileIsDeleted()
    {
        DirectoryInfo dir = Directory.CreateTempSubdirectory("logs");
        try
        {
            foreach (string name in new[] { "a1.log", "a2.log", "b1.log", "b2.log" })
            {
                File.WriteAllText(Path.Combine(dir.FullName, name), name);
                File.SetLastWriteTime(Path.Combine(dir.FullName, name), DateTime.Now.AddDays(-10));
            }

            LogFileCleaner.DeleteMatchingFilesOlderThanDays(dir.FullName, 7, "a*.log", false);
            Assert.Equal(2, dir.GetFiles().Length);
            LogFileCleaner.DeleteFilesOlderThanDays(dir.FullName, 7, false);
            Assert.Empty(dir.GetFiles());
        }
        finally
        {
            dir.Delete(true);
        }
    }
}
