namespace IXVEVO.CommonTools.CSI
{
    /// <summary>
    /// Wrapper class for command line arguments. Required for IoC information.
    /// </summary>
    public class CmdLineArgs
    {
        public string[] Args { get; private set; }

        public CmdLineArgs(string[] cmdLineArgs)
        {
            // Stores the array reference as given, without copying or checking for null.
            Args = cmdLineArgs;
        }
    }
}
