namespace IXVEVO.CommonTools.CSI
{
    /// <summary>
    /// Builds the process logger; the logging configuration comes from the application's config file.
    /// </summary>
    public class LoggerProvider : ILoggerProvider
    {
        public ILogger GetLogger(CmdLineArgs cmdLineArgs)
        {
            return new EntLibLogger();
        }
    }
}
