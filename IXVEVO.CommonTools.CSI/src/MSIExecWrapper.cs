/*
 * Runs msiexec.exe through the injected IProcessStart and turns its exit code into an
 * MSIReturnStatusType, writing the outcome to the logger and, for failures, to IUserErrors.
 * MSIExecAction is the entry point. It either runs msiexec once through ExecuteMSIExec or takes a
 * configured test code instead. On ERROR_1618_INSTALL_IN_PROGRESS it hands off to
 * WaitAndRetryExecuteMSIExec, which sleeps and reruns. On a 1638 result it can rerun once with
 * reinstall arguments appended. The retry loop sets RetryAttemptedAndFailed, and later calls on
 * the same instance read it, so the order of calls on one instance affects how 1618 is handled.
 */
using System;
using System.Text;
using System.Threading;

namespace IXVEVO.CommonTools.CSI
{
   
    /// <summary>
    /// Keep one instance per install session in mind: retry state set by one call carries over to
    /// later calls on the same object.
    /// </summary>
    public class MSIExecWrapper : IMSIExecWrapper
    {

        private const int ERROR_SUCCESS = 0;
        private const int ERROR_SUCCESS_REBOOT_REQUIRED = 3010;
        private const int ERROR_SCHEDULING_REBOOT_RENAME = 1902;
        private const int ERROR_SCHEDULING_REBOOT_DELETE = 1903;
        private const int ERROR_INSTALL_PACKAGE_OPEN_FAILED = 1619;
        private const int ERROR_PRODUCT_VERSION = 1638;
        private const int ERROR_1605_VALID_IF_INSTALLED = 1605;
        private const int ERROR_1618_INSTALL_IN_PROGRESS = 1618;
        private const int ERROR_1638_ERROR_PRODUCT_VERSION = 1638;
        /// <summary>
        /// Worked number: 6 retries × 10,000 ms wait = 60,000 ms of sleeping, plus however long
        /// each msiexec run takes.
        /// </summary>
        private const int maxRetriesOn_1618Value = 6; // 1 minute.  This test machine always returns 1618 for over 55 seconds!  
        private const int retryWaitTimeValueMSec = 10000; //wait 10 seconds in between re-try attempts.   
        /// <summary>
        /// Appended verbatim to the caller's command, and the leading space keeps it separate from
        /// the existing arguments. It is used only when MSIExecAction is called with
        /// retryOn1638Error true.
        /// </summary>
        private const string m_msiReinstallProductStringFor1638Error = " REINSTALLMODE=vomus REINSTALL=ALL"; //Needed to repair JALREVIO products installed by installers < 4.0.
        private const string crlf = "\r\n";
        private const string m_msiLogFileName = "jalrevioMSI.log";  // Using Temp path means log will not be saved for normal operations.
        private const string m_quietCommand = "/qn";
        private const string m_rebootCommand = "REBOOT=ReallySuppress";
        private const string m_loggingCommand = "/Le";
        private readonly ILogger m_logger;
        private readonly IProcessStart m_processStart;
        private readonly IUserErrors m_userErrors;

        /// <summary>
        /// Set true only by WaitAndRetryExecuteMSIExec when every retry still returned 1618.
        /// Nothing in this class clears it, so once set, any later 1618 on this instance is
        /// reported as an error without retrying.
        /// </summary>
        private bool RetryAttemptedAndFailed { get; set; }
        /// <summary>
        /// Reset to 0 at the start of each retry run and incremented before every attempt, so it
        /// equals the number of msiexec reruns made.
        /// </summary>
        private int RetryCount { get; set; }
        private int MaxRetries { get; set; }
        private int RetryWaitTimeMSec { get; set; }

        public MSIExecWrapper(ILogger logger, IProcessStart processStart, IUserErrors userErrors)
        {
            m_logger = logger;
            m_processStart = processStart;
            m_userErrors = userErrors;
            // Both retry settings come from the constants here and are not changed elsewhere in
            // this class.
            MaxRetries = maxRetriesOn_1618Value;
            RetryWaitTimeMSec = retryWaitTimeValueMSec;
        }

        /// <summary>
        /// Returns Success, RebootRequired or Error. A testReturnErrorCodeValue of 0 runs msiexec
        /// for real; any other value skips the first run and is treated as if msiexec had returned
        /// it.
        /// </summary>
        public MSIReturnStatusType MSIExecAction(string path, string command, int testReturnErrorCodeValue, bool retryOn1638Error)
        {
            int errorLevel;
            if (testReturnErrorCodeValue.Equals(ERROR_SUCCESS))
            {
                errorLevel = ExecuteMSIExec(path, command);
            }
            else
            {
                m_logger.LogWarning("Test Return Code specified in InstallerConfig.xml: " + testReturnErrorCodeValue, LogCat.PDUEngine);
                // Example: a test value of 3010 yields RebootRequired without running msiexec. A
                // test value of 1618, however, enters the retry loop, which does run msiexec for
                // real.
                errorLevel = testReturnErrorCodeValue;
            }

            if (errorLevel.Equals(ERROR_1618_INSTALL_IN_PROGRESS))
            {
                if (RetryAttemptedAndFailed)
                {
                    m_logger.LogError("Retries of msiexec have already been attempted, and have failed.", LogCat.PDUEngine);
                    m_logger.LogError("msiexec.exe returned error: " + errorLevel, LogCat.PDUEngine);
                }
                else
                {
                    m_logger.LogError("msiexec returned: " + ERROR_1618_INSTALL_IN_PROGRESS + ".  Begin msiexec retry logic.", LogCat.PDUEngine);
                    errorLevel = WaitAndRetryExecuteMSIExec(path, command, ERROR_1618_INSTALL_IN_PROGRESS, MaxRetries, RetryWaitTimeMSec);
                }
            }

            // This check comes after the 1618 block, so a retry that ends in 1638 also gets the
            // reinstall attempt. The reinstall runs once, and its code goes straight to the
            // mapping below.
            if (retryOn1638Error && errorLevel.Equals(ERROR_1638_ERROR_PRODUCT_VERSION))
            {
                m_logger.LogError("msiexec returned: " + ERROR_1638_ERROR_PRODUCT_VERSION + ",  indicating that another version of this product is already installed.", LogCat.PDUEngine);
                m_logger.LogInfo("Installer will now append ' REINSTALLMODE=vomus REINSTALL=ALL' to force reinstall because of 1638 error", LogCat.PDUEngine);
                errorLevel = ExecuteMSIExec(path, command + m_msiReinstallProductStringFor1638Error);
            }

            MSIReturnStatusType MSIReturn;
            switch (errorLevel)
            {
                case ERROR_SUCCESS:
                    m_logger.LogInfo("msiexec.exe returned Success", LogCat.PDUEngine);
                    MSIReturn = MSIReturnStatusType.Success;
                    break;

                // The uninstall check needs "/X " or "/x " with a trailing space. Either way the
                // status is Error; only the log level and the install-report entry differ.
                case ERROR_1605_VALID_IF_INSTALLED:
                    if ((command.Contains("/X ")) || (command.Contains("/x ")))
                    {
                        m_logger.LogInfo("msiexec.exe returned code: " + errorLevel + " (This is OK, since it is an uninstall operation.)", LogCat.PDUEngine);
                    }
                    else
                    {
                        m_logger.LogError("msiexec.exe returned error: " + errorLevel, LogCat.PDUEngine);
                        m_logger.InstallReportError("MSI error: " + errorLevel);

                    }
                    MSIReturn = MSIReturnStatusType.Error;
                    break;

                // All three of these codes map to RebootRequired and write the MSIRebootNeeded
                // marker to the install report.
                case ERROR_SCHEDULING_REBOOT_RENAME:
                case ERROR_SCHEDULING_REBOOT_DELETE:
                case ERROR_SUCCESS_REBOOT_REQUIRED:
                    m_logger.LogError("msiexec.exe returned: " + errorLevel + " indicating that a reboot is required.", LogCat.PDUEngine);
                    m_logger.InstallReportInfo("MSIRebootNeeded=true");	//will be used anytime any call to MSI reports reboot is required
                    MSIReturn = MSIReturnStatusType.RebootRequired;
                    break;

                // Any other code, including a 1618 left over after retries and a 1638 when no
                // reinstall was tried or the reinstall also failed, ends here as Error.
                default:
                    m_logger.LogError("msiexec.exe returned error: " + errorLevel, LogCat.PDUEngine);
                    m_logger.InstallReportError("MSI error: " + errorLevel);
                    MSIReturn = MSIReturnStatusType.Error;
                    // This inner switch only adds a detail line to the log; MSIReturn is already
                    // Error.
                    switch (errorLevel)
                    {
                        case ERROR_1618_INSTALL_IN_PROGRESS:
                            m_logger.LogInfo("msiexec.exe returned code: " + ERROR_1618_INSTALL_IN_PROGRESS + " Indicating Install in progress.", LogCat.PDUEngine);
                            break;

                        case ERROR_INSTALL_PACKAGE_OPEN_FAILED:
                            m_logger.LogError("Error opening MSI.  Check to make sure MSI exists at the proper location.  This is acceptable on uninstall.", LogCat.PDUEngine);
                            break;

                        case ERROR_1638_ERROR_PRODUCT_VERSION:
                            m_logger.LogError("Another version of this MSI is already installed. Installation of this MSI cannot continue.  Report this to MSI Developer.", LogCat.PDUEngine);
                            break;
                    }
                    // A null or empty path is shown as "<empty>" in the error record, so that
                    // field is never blank.
                    string pathString = path;
                    if (string.IsNullOrEmpty(path))
                    {
                        pathString = "<empty>";
                    }
                    StringBuilder msiErrorData = new StringBuilder();
                    // Builds a record such as "MSIExec command: /x foo\r\nPath: <empty>\r\nReturn
                    // code: 1603", one field per line.
                    msiErrorData.Append("MSIExec command: ").Append(command).Append(crlf).Append("Path: ").Append(pathString).Append(crlf).Append("Return code: ").Append(errorLevel);
                    m_userErrors.AddErrorData(msiErrorData.ToString());
                    break;
            }
            m_logger.LogInfo("Returning: " + MSIReturn, LogCat.PDUEngine);
            return MSIReturn;
        }

        /// <summary>
        /// Blocks with no timeout until msiexec exits. Because it waits first, GetReturnValue does
        /// not hit its not-exited exception.
        /// </summary>
        private int ExecuteMSIExec(string path, string command)
        {
            m_logger.LogInfo("Calling processStart.Start()...", LogCat.PDUEngine);
            // A null working directory sends this to ProcessStart's two-argument Setup, so
            // "msiexec.exe" is not combined with any folder and is found by the normal search.
            m_processStart.Setup(null, "msiexec.exe", command);
            // WorkingDirectory is overridden only when path names an existing directory. Otherwise
            // the child starts in this process's current directory.
            if (path.IsNotNull() && System.IO.Directory.Exists(path))
            {
                m_processStart.PSI.WorkingDirectory = path;
            }
            m_processStart.Start();
            m_processStart.WaitForCompletion();

            int packageReturnValue = m_processStart.GetReturnValue();
            return packageReturnValue;
        }

        private string AddDefaultParamsIfNecessary(string command)
        {
            StringBuilder commandString = new StringBuilder(command);
            commandString = AppendIfMissing(commandString, m_quietCommand);
            commandString = AppendIfMissing(commandString, m_rebootCommand);
            commandString = AppendIfMissing(commandString, m_loggingCommand);
            m_logger.LogInfo("Returning: " + commandString.ToString(), LogCat.PDUEngine);
            return commandString.ToString();
        }

        private StringBuilder AppendIfMissing(StringBuilder commandString, string command)
        {
            if (commandString.IsNotNull() && !string.IsNullOrEmpty(command))
            {
                if (!commandString.ToString().ContainsCaseInsensitive(command))
                {
                    commandString.Append(" ").Append(command);
                    if (command.Equals(m_loggingCommand))
                    {
                        string logPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), m_msiLogFileName);
                        commandString.Append(" ").Append(logPath);
                    }
                }
            }
            return commandString;
        }

        /// <summary>
        /// Returns -1 without running anything if maxRetries or waitTimeMSec is not positive.
        /// Otherwise it returns the code from the last attempt.
        /// </summary>
        private int WaitAndRetryExecuteMSIExec(string path, string command, int errorReturnCode, int maxRetries, int waitTimeMSec)
        {
            int retryReturnCode = -1;

            if ((maxRetries > 0) && (waitTimeMSec > 0))
            {
                m_logger.LogInfo("Will attempt to re-execute msiexe a maximum of " + maxRetries + " retries, waiting " + waitTimeMSec + " mSec in between each attempt, or until " + errorReturnCode + " is not returned.", LogCat.PDUEngine);
                RetryCount = 0;
                while (RetryCount < maxRetries)
                {
                    // Counting and sleeping happen before each attempt, including the first, so
                    // msiexec is never rerun immediately after a 1618.
                    RetryCount++;
                    m_logger.LogInfo("Waiting " + waitTimeMSec + " mSec.", LogCat.PDUEngine);
                    Thread.Sleep(waitTimeMSec);
                    m_logger.LogInfo("Retrying msiexec...  retryCount = " + RetryCount, LogCat.PDUEngine);
                    retryReturnCode = ExecuteMSIExec(path, command);
                    // Any code other than errorReturnCode, success or failure, ends the loop and
                    // is passed back for MSIExecAction to map.
                    if (retryReturnCode.Equals(errorReturnCode))
                    {
                        m_logger.LogInfo("Retrying msiexec again returned " + retryReturnCode + ".  Retry not successful.", LogCat.PDUEngine);
                    }
                    else
                    {
                        m_logger.LogInfo("Retrying msiexec returned " + retryReturnCode + ".  No further re-tries will be attempted for this MSI.", LogCat.PDUEngine);
                        break;
                    }
                }

                // The loop exits either by break on a different code or by reaching maxRetries.
                // Only in the second case is the last code still errorReturnCode.
                if (retryReturnCode.Equals(errorReturnCode)) // retryCount exceeded
                {
                    m_logger.LogInfo("Giving up on retrying msiexec.  All retries returned " + errorReturnCode + ".", LogCat.PDUEngine);
                    RetryAttemptedAndFailed = true;
                }
            }
            m_logger.LogInfo("Returning: " + retryReturnCode + ".", LogCat.PDUEngine);
            return retryReturnCode;
        }
    }
}
