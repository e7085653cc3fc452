/*
 * Builds a command-line argument string from port, driver INF, driver model, address, USB ID,
 * hardware address and host name, and runs an external executable with it through IProcessStart.
 * Setup validates the inputs, stores the path, name and command in the properties, and hands all
 * three to IProcessStart.Setup. Execute then starts the process and waits for it. It maps exit
 * code 0 to FinishedSuccess, and any other code or an exception to FinishedFailError. Setup must
 * succeed before Execute, which checks the three properties.
 */
namespace IXVEVO.PDUObjects.CSI
{
    using System;
    using System.Text;
    using IXVEVO.CommonTools.CSI;
    
    public class NetPrintWrapper : INetPrintWrapper
    {
        #region Private Fields

        private readonly ILogger m_logger;
        private readonly IProcessStart m_processStart;

        #endregion Private Fields

        #region Public Constructors

        public NetPrintWrapper(ILogger logger, IProcessStart processStart)
        {
            m_logger = logger;
            m_processStart = processStart;
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// These stay null until a successful Setup, and Execute relies on that to detect a missing
        /// Setup.
        /// </summary>
        public string ExecutableName { get; private set; }
        public string ExecutablePath { get; private set; }
        public string Command { get; private set; }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Every string must be non-empty, with two exceptions: only one of hostName and
        /// ipV4Address is needed, and executablePath gets only the IsNull() check. On failure it
        /// returns before any property or IProcessStart is touched.
        /// </summary>
        public ReturnStatusType Setup(string executablePath, 
                                      string executableName, 
                                      string printerPortName, 
                                      string printDriverInf,
                                      string printDriverName, 
                                      string ipV4Address, 
                                      string usbID, 
                                      string hardwareAddress,
                                      string hostName)
        {
            // Check inputs
            var varIsGood = !executablePath.IsNull() &&
                !string.IsNullOrEmpty(executableName) &&
                !string.IsNullOrEmpty(printerPortName) &&
                !string.IsNullOrEmpty(printDriverInf) &&
                !string.IsNullOrEmpty(printDriverName) &&
                !string.IsNullOrEmpty(usbID) &&
                (!string.IsNullOrEmpty(hostName) || !string.IsNullOrEmpty(ipV4Address)) &&
                !string.IsNullOrEmpty(hardwareAddress);

            if (!varIsGood)
            {
                m_logger.LogError("Invalid Parameters sent in.  Returning Error.", IXVEVO.CommonTools.CSI.LogCat.INSTALLER);
                return ReturnStatusType.FinishedFailError;
            }

            // This was verified previously by the install handler.
            ExecutableName = executableName;
            ExecutablePath = executablePath;

            StringBuilder sbCommand = new StringBuilder();

            // Quoted values go through EscapeQuotes, while the port name and hardware address are
            // appended bare. For example, port P1, INF a.inf and model M start the command as -p
            // P1 -f "a.inf" -m "M" -c "Network".
            sbCommand.Append("-p ").Append(printerPortName).Append(" ")
                .Append("-f ").Append("\"").Append(EscapeQuotes(printDriverInf)).Append("\"").Append(" ")
                .Append("-m ").Append("\"").Append(EscapeQuotes(printDriverName)).Append("\"").Append(" ")
                .Append("-c \"Network\"").Append(" ");

            // The -a switch is omitted without an IPv4 address; validation then guarantees a host
            // name.
            if (!string.IsNullOrEmpty(ipV4Address))
            {
                sbCommand.Append("-a ").Append("\"").Append(EscapeQuotes(ipV4Address)).Append("\"").Append(" ");
            }

            sbCommand.Append("-d ").Append("\"").Append(EscapeQuotes(usbID)).Append("\"").Append(" ")
                .Append("-e ").Append(hardwareAddress).Append(" ");

            // The -h switch comes last with no trailing space, so without a host name the command
            // ends in the space after the hardware address.
            if (!string.IsNullOrEmpty(hostName))
            {
                sbCommand.Append("-h ").Append("\"").Append(EscapeQuotes(hostName)).Append("\"");
            }

            Command = sbCommand.ToString();

            m_logger.LogInfo("ExecutablePath = " + ExecutablePath, LogCat.INSTALLER);
            m_logger.LogInfo("ExecutableName = " + ExecutableName, LogCat.INSTALLER);
            m_logger.LogInfo("Command = " + Command, LogCat.INSTALLER);

            // Give the commands to jalrevioCommonTools Process_Start instance.  We will tell it
            // to start later when we're ready.
            m_processStart.Setup(ExecutablePath, ExecutableName, Command);

            return ReturnStatusType.FinishedSuccess;
        }

        /// <summary>
        /// Runs the process synchronously: Start, then WaitForCompletion, then GetReturnValue.
        /// </summary>
        public ReturnStatusType Execute()
        {
            m_logger.LogInfo("Calling processStart.Start()...", LogCat.INSTALLER);

            try
            {
                bool varIsGood = !ExecutablePath.IsNull() &&
                        !ExecutableName.IsNull() &&
                        !Command.IsNull();

                if (!varIsGood)
                {
                    // A missing Setup is logged as info, not as an error, but still fails.
                    m_logger.LogInfo("Setup() was not called.", IXVEVO.CommonTools.CSI.LogCat.INSTALLER);
                    return ReturnStatusType.FinishedFailError;
                }

                // start the process
                m_processStart.Start();

                // wait for process complete
                m_processStart.WaitForCompletion();

                // get the exit code
                int ret = m_processStart.GetReturnValue();

                // check the return value
                if (ret.Equals(0))
                {
                    return ReturnStatusType.FinishedSuccess;
                }

                // A non-zero exit code goes both to the log and to the install report.
                m_logger.LogError(ExecutableName + " returned error: " + ret, IXVEVO.CommonTools.CSI.LogCat.INSTALLER);
                m_logger.InstallReportError(ExecutableName + " returned error: " + ret);
                return ReturnStatusType.FinishedFailError;
            }
            catch (Exception ex)
            {
                // Exceptions from the process calls are converted to FinishedFailError instead of
                // propagating.
                m_logger.LogError(ex, IXVEVO.CommonTools.CSI.LogCat.INSTALLER);
                return ReturnStatusType.FinishedFailError;
            }
        }
        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Backslash-escapes each double quote and returns null unchanged; existing backslashes are
        /// not doubled. For example, a"b becomes a\"b.
        /// </summary>
        private static string EscapeQuotes(string value)
        {
            return value == null ? value : value.Replace("\"", "\\\"");
        }

        #endregion Private Methods
    }
}
