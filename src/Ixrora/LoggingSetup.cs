/*
 * Builds log4net rolling file appenders and exposes static helpers that all write through one
 * shared logger. InitializeLogging creates a logs folder under the application base directory and
 * configures loggers there. It then reads the trace and debug switches from AppConfig, and
 * LogDebug and LogTrace stay silent until those switches are true. CreateAppender gives each
 * appender a level threshold, an hourly date-based file name and a text layout.
 */
using System;
using System.Text;
using System.IO;
using log4net;
using log4net.Appender;
using log4net.Layout;
using log4net.Repository.Hierarchy;
using log4net.Config;
using log4net.Core;
using log4net.Util;
namespace Ixrora
{
    partial class LoggingSetup
    {
        public const string AppName = "Ixrora";
        /// <summary>
        /// Written in log4net's size-string form, which MaximumFileSize parses into a byte count.
        /// </summary>
        public const string DefaultMaxFileSize = "10MB";
        public const int DefaultBackupCount = 10;
        private static bool traceEnabled;
        public static bool DebugEnabled;
        private static IAppender CreateAppender(string name, string directory, AppenderType type, bool includeException, bool includeThrowable, string maxFileSize, int maxBackups)
        {
            // With StaticLogFileName false, File acts as a folder and DatePattern supplies the
            // file name. A name of app under logs\ therefore writes files named like
            // logs\app\yyyyMMdd-HH.log, and because the pattern includes the hour, a new file
            // starts each hour.
            var appender = new RollingFileAppender()
            {
                Name = $"RollingFileAppender_{name}_{type.ToString()}",
                File = $"{directory}{name}" + "\\",
                AppendToFile = true,
                Encoding = Encoding.UTF8,
                RollingStyle = RollingFileAppender.RollingMode.Date,
                MaxSizeRollBackups = maxBackups,//文件个数
                MaximumFileSize = maxFileSize,//大小
                StaticLogFileName = false,
                DatePattern = "yyyyMMdd-HH" + "'.log'"
            };
            // Threshold is the lowest level let through, so Info also writes warnings and errors; an
            // unlisted type leaves it unset and passes every level.
            switch (type)
            {
                case AppenderType.Info:
                    {
                        appender.Threshold = Level.Info;
                        break;
                    }
                case AppenderType.Debug:
                    {
                        appender.Threshold = Level.Debug;
                        break;
                    }
                case AppenderType.Warn:
                    {
                        appender.Threshold = Level.Warn;
                        break;
                    }
                case AppenderType.Fatal:
                    {
                        appender.Threshold = Level.Fatal;
                        break;
                    }
                case AppenderType.Error:
                    {
                        appender.Threshold = Level.Error;
                        break;
                    }
                default:
                    break;
            }
            var layout = new PatternLayout();
            string pattern = "%date [%thread] %-5level %logger - %message%newline";
            // Each flag appends its own exception conversion. The newline added after them leaves
            // a blank line between entries.
            if (includeThrowable)
                pattern += "%throwable";
            if (includeException)
                pattern += "%exception";
            pattern += "%newline";
            layout.ConversionPattern = pattern;
            // log4net applies programmatic settings only after ActivateOptions, so the layout and
            // then the appender are both activated before the appender is returned.
            layout.ActivateOptions();
            //添加布局
            appender.Layout = layout;

            //激活配置
            appender.ActivateOptions();
            return appender;
        }

        public static void SetLoggerAdditivity(bool additivity, string loggerName)
        {
            // The cast needs the default hierarchy repository. With additivity false, events from
            // this logger stop reaching appenders attached to its ancestors.
            Logger logger = (Logger)LogManager.GetRepository().GetLogger(loggerName);
            logger.Additivity = additivity;
        }

        public static void InitializeLogging(string name)
        {
            string logDirectory = AppDomain.CurrentDomain.BaseDirectory+"logs\\";

            // The directory must exist before appenders open files in it; CreateDirectory does
            // nothing when it already exists.
            Directory.CreateDirectory(logDirectory);
            ConfigureLoggers(name, logDirectory, true);

            // These flags are read only after logger setup, so LogDebug and LogTrace drop their
            // messages until InitializeLogging has run.
            traceEnabled = AppConfig.IsOvpOnChannelA();
            DebugEnabled = AppConfig.ReadComPowerFrontPanel();
        }
        public static void LogInfo(string message)
        {
            var logger = log4net.LogManager.GetLogger("");
            logger.Info(message);
        }
        public static void LogError(string message)
        {
            var logger = log4net.LogManager.GetLogger("");
            logger.Error(message);
        }
        public static void LogDebug(string message)
        {
            if (DebugEnabled)
            {
                var logger = log4net.LogManager.GetLogger("");
                logger.Debug(message);
            }
        }
        public static void LogTrace(string message)
        {
            // Trace messages go out at Debug level, so an appender with an Info or higher
            // threshold still discards them even when tracing is on.
            if (traceEnabled)
            {
                var logger = log4net.LogManager.GetLogger("");
                logger.Debug(message);
            }
        }
        /// <summary>
        /// Plain settings holder whose properties read and write private fields. A default instance
        /// has null strings, false flags, a null context and zero backups.
        /// </summary>
        public struct LogSettings
        {
            private string name;
            private bool isEnabled;
            private object context;
            private bool appendToFile;
            private bool useUtc;
            private string pattern;
            private int backupCount;
            public string Name { get => name; set => name = value; }
            public bool IsEnabled { get => isEnabled; set => isEnabled = value; }
            public object Context { get => context; set => context = value; }
            public bool AppendToFile { get => appendToFile; set => appendToFile = value; }
            public bool UseUtc { get => useUtc; set => useUtc = value; }
            public string Pattern { get => pattern; set => pattern = value; }
            public int BackupCount { get => backupCount; set => backupCount = value; }
        }
    }
}
