/*
 * Builds the command line for an external scan-driver executable and runs it through
 * IProcessStart. Setup validates the inputs, stores the executable path, name and command in
 * properties, and hands them to IProcessStart.Setup. Execute then starts the process, waits for
 * it, and maps its exit code to a ReturnStatusType. Execute needs a prior successful Setup and
 * uses the values that Setup last stored.
 */
using IXVEVO.CommonTools.CSI;
using System;
using System.Text;

namespace IXVEVO.PDUObjects.CSI
{
    public class NetScanWrapper : INetScanWrapper
    {
        /// <summary>
        /// Exit code 0 means success, and 3010 is the Windows code for success that needs a reboot;
        /// any other code is a failure.
        /// </summary>
        private const int RET_SUCCESS = 0;
        private const int RET_SUCCESS_REBOOT_REQUIRED = 3010;

        private readonly ILogger m_logger;
        private readonly IProcessStart m_processStart;

        private string m_executableName;
        private string m_executablePath;
        private string m_command;

        public NetScanWrapper(ILogger logger, IProcessStart processStart)
        {
            m_logger = logger;
            m_processStart = processStart;
        }

        public string ExecutableName { get => m_executableName; private set => m_executableName = value; }
        public string ExecutablePath { get => m_executablePath; private set => m_executablePath = value; }
        public string Command { get => m_command; private set => m_command = value; }

        public ReturnStatusType Setup(string executablePath, string executableName, string scanDriverInf, string usbID, string hostName, string ipV4Address, string hardwareAddress, string ipScanParamValue)
        {
            // executablePath may be empty but not null, and either hostName or ipV4Address may be
            // missing, but not both. Every other argument must be non-empty.
            if (executablePath.IsNull() || string.IsNullOrEmpty(executableName) || string.IsNullOrEmpty(scanDriverInf) || string.IsNullOrEmpty(usbID) ||
                (string.IsNullOrEmpty(hostName) && string.IsNullOrEmpty(ipV4Address)) || string.IsNullOrEmpty(hardwareAddress) || string.IsNullOrEmpty(ipScanParamValue))
            {
                m_logger.LogError("Invalid Parameters sent in.  Returning Error.", LogCat.PDUTools);
                return ReturnStatusType.FinishedFailError;
            }

            ExecutableName = executableName;
            ExecutablePath = executablePath;

            // Example: scanDriverInf "s.inf", usbID "AB", ipScanParamValue "CD", hostName "scan1",
            // no IPv4 address and hardwareAddress "00 11 22" give -f "s.inf" -m "ABCD" -h "scan1"
            // -e 001122 -n 1.
            StringBuilder sb = new StringBuilder();
            // Embedded double quotes are stripped so a value cannot end its surrounding quotes
            // early.
            sb.Append("-f ").Append("\"").Append(RemoveQuotes(scanDriverInf)).Append("\"").Append(" ");
            // usbID and ipScanParamValue are joined with no separator into a single -m value.
            sb.Append("-m ").Append("\"").Append(RemoveQuotes(usbID)).Append(RemoveQuotes(ipScanParamValue)).Append("\"").Append(" ");
            if (!string.IsNullOrEmpty(hostName))
            { 
                sb.Append("-h ").Append("\"").Append(RemoveQuotes(hostName)).Append("\"").Append(" ");
            }
            if (!string.IsNullOrEmpty(ipV4Address))
            { 
                sb.Append("-a ").Append("\"").Append(RemoveQuotes(ipV4Address)).Append("\"").Append(" ");
            }
            // The -e value is not quoted, so spaces are removed as well as quotes; -n 1 is always
            // appended last.
            sb.Append("-e ").Append(RemoveQuotesAndSpaces(hardwareAddress)).Append(" ").Append("-n 1");
            Command = sb.ToString();

            m_logger.LogInfo("ExecutablePath = " + ExecutablePath, LogCat.PDUTools);
            m_logger.LogInfo("ExecutableName = " + ExecutableName, LogCat.PDUTools);
            m_logger.LogInfo("Command = " + Command, LogCat.PDUTools);

            m_processStart.Setup(ExecutablePath, ExecutableName, Command);
            return ReturnStatusType.FinishedSuccess;
        }

        public ReturnStatusType Execute()
        {
            m_logger.LogInfo("Calling processStart.Start()...", LogCat.PDUTools);
            ReturnStatusType returnValue;
            try
            {
                // The properties stay null until Setup succeeds once, so this catches Execute
                // being called first.
                if (ExecutablePath.IsNull() || ExecutableName.IsNull() || Command.IsNull())
                {
                    m_logger.LogInfo("Setup() was not called.", LogCat.PDUTools);
                    return ReturnStatusType.FinishedFailError;
                }

                m_processStart.Start();
                m_processStart.WaitForCompletion();
                int returnCode = m_processStart.GetReturnValue();
                if (returnCode.Equals(RET_SUCCESS))
                {
                    returnValue = ReturnStatusType.FinishedSuccess;
                }
                else if (returnCode.Equals(RET_SUCCESS_REBOOT_REQUIRED))
                {
                    // Logged at error level, yet reported as FinishedInstalledReboot rather than
                    // as a failure.
                    m_logger.LogError(m_executableName + " returned Success, Reboot Required: " + returnCode, LogCat.PDUTools);
                    returnValue = ReturnStatusType.FinishedInstalledReboot;
                }
                else
                {
                    m_logger.LogError(m_executableName + " returned Error: " + returnCode, LogCat.PDUTools);
                    // Only unrecognised exit codes are added to the install report.
                    m_logger.InstallReportError(m_executableName + " returned error: " + returnCode);
                    returnValue = ReturnStatusType.FinishedFailError;
                }
            }
            catch (Exception ex)
            {
                // Any exception from starting, waiting or reading the exit code becomes
                // FinishedFailError.
                m_logger.LogError(ex, LogCat.PDUTools);
                returnValue = ReturnStatusType.FinishedFailError;
            }

            m_logger.LogInfo("Returning: " + returnValue, LogCat.PDUTools);
            return returnValue;
        }

        /// <summary>
        /// Expects a non-null value; Setup checks every argument it passes here before building the
        /// command.
        /// </summary>
        private static string RemoveQuotes(string value)
        {
            return value.Replace("\"", string.Empty);
        }

        private static string RemoveQuotesAndSpaces(string value)
        {
            return RemoveQuotes(value).Replace(" ", string.Empty);
        }
    }
}
