using log4net.Config;

namespace Ixrora
{
    partial class LoggingSetup
    {
        /// <summary>
        /// One rolling file appender, folder directory + name, on the root logger, so every logger
        /// the program asks for writes there; Debug lets through all the levels the program uses.
        /// </summary>
        public static void ConfigureLoggers(string name, string directory, bool includeException)
        {
            BasicConfigurator.Configure(CreateAppender(name, directory, AppenderType.Debug, includeException, false, DefaultMaxFileSize, DefaultBackupCount));
        }
    }
}
