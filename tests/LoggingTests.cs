using System;
using System.IO;
using System.Linq;
using Ixrora;
using Xunit;

public class LoggingTests
{
    [Fact]
    public void LogLineGoesToTheRollingFileUnderLogs()
    {
        // As MainWindow does at start; the App.config flags read after the appender is set up are
        // not in the tests' configuration, so that read fails here.
        Assert.Throws<InvalidOperationException>(() => LoggingSetup.InitializeLogging("LoggingTests"));
        string marker = "line " + Guid.NewGuid();
        LoggingSetup.LogError(marker);

        // The program builds the path with backslashes: a folder on Windows, part of the file
        // name here.
        string prefix = AppDomain.CurrentDomain.BaseDirectory + "logs\\LoggingTests\\";
        string line = Directory.GetFiles(Path.GetDirectoryName(prefix + "x"))
            .Where(f => f.StartsWith(prefix) && f.EndsWith(".log"))
            .SelectMany(f => new StreamReader(new FileStream(f, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)).ReadToEnd().Split('\n'))
            .Single(l => l.Contains(marker));
        Assert.Contains("ERROR", line);
    }
}
