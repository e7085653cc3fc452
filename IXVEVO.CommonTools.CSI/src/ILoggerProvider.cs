/*
 * Builds the ILogger to use from the parsed command-line arguments.
 */
namespace IXVEVO.CommonTools.CSI
{
    public interface ILoggerProvider
    {
        ILogger GetLogger(CmdLineArgs cmdLineArgs);
    }
}
