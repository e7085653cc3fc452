/*
 * Drives printui.dll to install, delete, configure and test printers. Each public operation fills
 * a command-line template with string.Format and sends it through IPrintUIAPI, mostly via
 * RunCommand, which turns a result equal to PrintUIDLLErrorCodes.ERROR_SUCCESS into
 * FinishedSuccess. When the call fails with a code in the retry list, the print spooler is
 * restarted through IServiceManipulator and the same command is sent again, up to two times. The
 * delete operations first list matching printers through ISystemPrinterProperties, cancel their
 * jobs, and afterwards clear offline-cache registry entries through IRegistryManipulator.
 */
using System;
using System.Collections.Generic;
using IXVEVO.CommonTools.CSI;

namespace IXVEVO.PDUObjects.CSI
{
    public class PrintUIDLLCommand : IPrintUIDLLCommand
    {
        /// <summary>
        /// Templates for printui.dll command lines. Each placeholder sits inside double quotes, and
        /// the values are inserted as given without escaping.
        /// </summary>
        private const string m_installToPortString = "/if /b \"{0}\" /m \"{1}\" /r \"{2}\" /f \"{3}\" /q";
        private const string m_deletePrintDriverInstance = "/dl /n \"{0}\" /q";
        private const string m_removePrintDriver = "/dd /m \"{0}\" /q";
        private const string m_printTestPageString = "/k /q /n \"{0}\"";
        private const string m_defaultPrinterString = "/y /q /n \"{0}\"";
        private const string m_commentString = "/Xs /q /n \"{0}\" comment \"{1}\"";

        /// <summary>
        /// Default wait in milliseconds between a spooler restart and the repeated call; the
        /// constructor copies it into m_retrySleepDelay.
        /// </summary>
        private const int m_sleepDelayBeforeRetry = 100;
        /// <summary>
        /// At most two repeat attempts follow the first failed call, so a command runs at most
        /// three times.
        /// </summary>
        private const int m_maxRetries = 2;

        /// <summary>
        /// Only these two result codes lead to a spooler restart and retry; any other failing code
        /// fails at once.
        /// </summary>
        private List<Int32> m_errorsToRetry = new List<int>() { 1726, 1722 };
        private ILogger m_logger;
        private IPrintUIAPI m_printUIAPI;
        private IDriverManagement m_driverManagement;
        private ISystemPrinterProperties m_systemPrinterProperties;
        private IRegistryManipulator m_registryManipulator;
        private readonly IServiceManipulator m_serviceManipulator;
        private int m_retrySleepDelay;

        public PrintUIDLLCommand(ILogger logger, 
                                 IPrintUIAPI printUIAPI, 
                                 IDriverManagement driverManagement, 
                                ISystemPrinterProperties systemPrinterProperties, 
                                IRegistryManipulator registryManipulator,
                                IServiceManipulator serviceManipulator)
        {
            m_logger = logger;
            m_printUIAPI = printUIAPI;
            m_driverManagement = driverManagement;
            m_systemPrinterProperties = systemPrinterProperties;
            m_registryManipulator = registryManipulator;
            m_serviceManipulator = serviceManipulator;
            // Starts at 100 ms and can be changed afterwards through SleepDelayBeforeRetry.
            SleepDelayBeforeRetry = m_sleepDelayBeforeRetry;

            m_logger.LogInfo("Constructor called.", LogCat.PDUObjects);
        }

        public int SleepDelayBeforeRetry
        {
            get { return m_retrySleepDelay; }
            set { m_retrySleepDelay = value; }
        }

        /// <summary>
        /// Null or empty parameters are skipped with a log entry and still return FinishedSuccess.
        /// A failing result goes to CheckErrorAndRetry, and an exception from the call or the retry
        /// handling returns FinishedFailError.
        /// </summary>
        public ReturnStatusType RunCommand(string commandParams)
        {
            ReturnStatusType returnValue = ReturnStatusType.FinishedSuccess;
            int printUIDLLReturnValue;
            if (commandParams != null)
            {
                if (!commandParams.Equals(string.Empty))
                {
                    try
                    {
                        m_logger.LogInfo("Executing: " + commandParams, LogCat.PDUTools);
                        printUIDLLReturnValue = m_printUIAPI.PrintUIEntry(commandParams);
                        if (printUIDLLReturnValue.Equals(PrintUIDLLErrorCodes.ERROR_SUCCESS))
                        {
                            returnValue = ReturnStatusType.FinishedSuccess;
                        }
                        else
                        {
                            m_logger.LogError("printui.dll returned: " + printUIDLLReturnValue, LogCat.PDUTools);
                            returnValue = CheckErrorAndRetry(commandParams, printUIDLLReturnValue);
                        }
                    }
                    catch (Exception ex)
                    {
                        m_logger.LogError("Exception caught executing: " + commandParams, LogCat.PDUTools);
                        m_logger.LogError(ex, LogCat.PDUTools);
                        returnValue = ReturnStatusType.FinishedFailError;
                    }
                }
                else
                {
                    m_logger.LogInfo("Not Executing PrintUIDLL Command.  commandParams are empty.", LogCat.PDUTools);
                }
            }
            else
            {
                m_logger.LogInfo("Not Executing PrintUIDLL Command.  commandParams are null.", LogCat.PDUTools);
            }

            return returnValue;
        }

        public ReturnStatusType InstallPrinterToPort(string printerFriendlyName, string printDriverName, string portName, string localInfName)
        {
            m_logger.LogInfo("Installing Printer to Port:", LogCat.PDUTools);
            m_logger.LogInfo("  printerFriendlyName = " + printerFriendlyName, LogCat.PDUTools);
            m_logger.LogInfo("  portName        = " + portName, LogCat.PDUTools);
            m_logger.LogInfo("  printDriverName        = " + printDriverName, LogCat.PDUTools);
            m_logger.LogInfo("  localInfName        = " + localInfName, LogCat.PDUTools);

            // GetInfPath gives the registered path or localInfName itself. An empty result, as
            // from a mapping stored with an empty path, also falls back to localInfName.
            string infPathToUse = m_driverManagement.GetInfPath(localInfName);
            if (infPathToUse == string.Empty)
            {
                infPathToUse = localInfName;
            }

            string commandParams = m_installToPortString;
            // For example, ("Office", "DrvX", "Port1", "C:\d\x.inf") gives /if /b "Office" /m
            // "DrvX" /r "Port1" /f "C:\d\x.inf" /q.
            commandParams = string.Format(commandParams, printerFriendlyName, printDriverName, portName, infPathToUse);
            ReturnStatusType returnValue = RunCommand(commandParams);
            return returnValue;
        }

        /// <summary>
        /// Deletes every printer using this driver, cancelling its jobs first and deleting it only
        /// if cancelling succeeded. The result is the status of the last printer handled, so
        /// earlier outcomes do not show; with no printers it is FinishedSuccess.
        /// </summary>
        public ReturnStatusType DeletePrintDriverInstances(string printDriverName)
        {
            m_logger.LogInfo("Removing Printer Driver:", LogCat.PDUTools);
            m_logger.LogInfo("  printDriverName        = " + printDriverName, LogCat.PDUTools);

            List<string> printerInstances = m_systemPrinterProperties.GetPrinterInstances(printDriverName);

            ReturnStatusType printerCancelStatus = ReturnStatusType.FinishedSuccess;
            foreach (string printerFriendlyName in printerInstances)
            {
                m_logger.LogInfo("  printerFriendlyName        = " + printerFriendlyName, LogCat.PDUTools);
                printerCancelStatus = m_systemPrinterProperties.CancelAllPrintJobs(printerFriendlyName);

                if (printerCancelStatus == ReturnStatusType.FinishedSuccess)
                {
                    string commandParams = string.Format(m_deletePrintDriverInstance, printerFriendlyName);
                    printerCancelStatus = RunCommand(commandParams);

                    if (printerCancelStatus != ReturnStatusType.FinishedSuccess)
                    {
                        m_logger.LogInfo("Deleting of printer instance failed. Return code: " + printerCancelStatus, LogCat.PDUTools);
                    }
                }
            }

            // Runs whatever the deletions returned, keyed by driver name; its outcome is only
            // logged.
            bool removeCacheSuccess = m_registryManipulator.RemoveAllPrinterOfflineRegistryCache(printDriverName);
            m_logger.LogInfo("RemovePrinterOfflineRegistryCache: " + removeCacheSuccess, LogCat.PDUTools);

            m_logger.LogInfo("Returning: " + printerCancelStatus, LogCat.PDUTools);
            return printerCancelStatus;
        }

        /// <summary>
        /// Unlike DeletePrintDriverInstances, this deletes a printer even when cancelling its jobs
        /// failed, and the delete status then replaces the cancel status. The registry cleanup
        /// covers exactly the printers found here and does not change the result.
        /// </summary>
        public ReturnStatusType DeletePrintInstance(string printDriverModelName, string portName)
        {
            m_logger.LogInfo("Removing Printer Driver By Port:", LogCat.PDUTools);
            m_logger.LogInfo("  printDriverName        = " + printDriverModelName, LogCat.PDUTools);
            m_logger.LogInfo("  PortName               = " + portName, LogCat.PDUTools);

            List<string> printerInstances = m_systemPrinterProperties.GetPrinterInstancesByPort(printDriverModelName, portName);

            ReturnStatusType printerCancelStatus = ReturnStatusType.FinishedSuccess;
            foreach (string printerFriendlyName in printerInstances)
            {
                m_logger.LogInfo("  printerFriendlyName        = " + printerFriendlyName, LogCat.PDUTools);
                printerCancelStatus = m_systemPrinterProperties.CancelAllPrintJobs(printerFriendlyName);
                if (printerCancelStatus == ReturnStatusType.FinishedFailError)
                {
                    m_logger.LogInfo("Deleting of print jobs failed.", LogCat.PDUTools);
                }

                string commandParams = string.Format(m_deletePrintDriverInstance, printerFriendlyName);
                printerCancelStatus = RunCommand(commandParams);
                if (printerCancelStatus == ReturnStatusType.FinishedFailError)
                {
                    m_logger.LogInfo("Deleting of printer instance failed.", LogCat.PDUTools);
                }
            }

            bool removeCacheSuccess = m_registryManipulator.RemovePrinterOfflineRegistryCache(printerInstances);
            m_logger.LogInfo("RemovePrinterOfflineRegistryCache: " + removeCacheSuccess, LogCat.PDUTools);

            m_logger.LogInfo("Returning: " + printerCancelStatus, LogCat.PDUTools);
            return printerCancelStatus;
        }

        /// <summary>
        /// Calls printui.dll directly instead of through RunCommand, so there is no retry and no
        /// exception handling; the raw integer result is returned.
        /// </summary>
        public int RemovePrinterDriver(string printDriverName)
        {
            m_logger.LogInfo("Removing Printer Driver:", LogCat.PDUTools);
            m_logger.LogInfo("  printDriverName        = " + printDriverName, LogCat.PDUTools);

            string commandParams = string.Format(m_removePrintDriver, printDriverName);
            m_logger.LogInfo("Executing: " + commandParams, LogCat.PDUTools);
            int returnValue = m_printUIAPI.PrintUIEntry(commandParams);
            m_logger.LogInfo("PrintUI.dll returned: " + returnValue, LogCat.PDUTools);
            m_logger.LogInfo("PrintUI.dll returned: " + ErrorString.GetErrorString(returnValue), LogCat.PDUTools);
            m_logger.LogInfo("Returning: " + returnValue, LogCat.PDUTools);

            return returnValue;
        }

        /// <summary>
        /// This and the next two methods each send one templated command through RunCommand, so the
        /// retry handling applies to them too.
        /// </summary>
        public ReturnStatusType PrintWindowsTestPage(string printerFriendlyName)
        {
            string commandParams = string.Format(m_printTestPageString, printerFriendlyName);
            ReturnStatusType returnValue = RunCommand(commandParams);
            return returnValue;
        }

        public ReturnStatusType SetDefaultPrinter(string printerFriendlyName)
        {
            string commandParams = string.Format(m_defaultPrinterString, printerFriendlyName);
            ReturnStatusType returnValue = RunCommand(commandParams);
            return returnValue;
        }

        public ReturnStatusType SetPrinterComment(string printerFriendlyName, string commentText)
        {
            // Example: ("Office", "Floor 2") gives /Xs /q /n "Office" comment "Floor 2".
            string commandParams = string.Format(m_commentString, printerFriendlyName, commentText);
            ReturnStatusType returnValue = RunCommand(commandParams);
            return returnValue;
        }

        /// <summary>
        /// Starts from FinishedFailError, so an unlisted code fails without retrying; a listed one
        /// hands over to LoopingRetry with m_maxRetries.
        /// </summary>
        private ReturnStatusType CheckErrorAndRetry(string commandParams, int previousErrorCode)
        {
            ReturnStatusType returnValue = ReturnStatusType.FinishedFailError;
            
            if (m_errorsToRetry.Contains(previousErrorCode))
            {
                m_logger.LogError("Error code (" + previousErrorCode + ") is listed in the Retry list.", LogCat.PDUTools);
                returnValue = LoopingRetry(commandParams, m_maxRetries);
            }
            else
            {
                m_logger.LogError("Error code (" + previousErrorCode + ") is not in the list of errors to perform retry.", LogCat.PDUTools);
            }

            m_logger.LogError("Returning: " + returnValue, LogCat.PDUTools);
            return returnValue;
        }

        private ReturnStatusType LoopingRetry(string commandParams, int maxRetries)
        {
            ReturnStatusType returnValue = ReturnStatusType.FinishedFailError;

            // The body only counts and logs; the attempt itself is the loop's iteration step. With
            // maxRetries 2, the count becomes 1 and attempt one runs. If it fails, the count
            // becomes 2 and attempt two runs, then 2 < 2 ends the loop with that attempt's status.
            // A success stops the loop at once.
            for (int retryCount = 0; returnValue.Equals(ReturnStatusType.FinishedFailError) && (retryCount < maxRetries); returnValue = RestartSpoolerAndRetry(commandParams))
            {
                retryCount++;
                m_logger.LogError("Retrying (Count = " + retryCount + " )", LogCat.PDUTools);
            }

            return returnValue;
        }

        /// <summary>
        /// Restarts the service named Spooler, passing 30 and 20 to RestartService, sleeps
        /// SleepDelayBeforeRetry ms, then sends the command once more. A failed restart, a failing
        /// result or an exception all yield FinishedFailError.
        /// </summary>
        private ReturnStatusType RestartSpoolerAndRetry(string commandParams)
        {
            ReturnStatusType returnValue = ReturnStatusType.FinishedFailError;

            try
            {
                m_logger.LogInfo("Restarting Print Spooler.", LogCat.PrintUIDLLCommand);

                if (m_serviceManipulator.RestartService("Spooler", 30, 20))
                {
                    m_logger.LogError("Sleeping " + SleepDelayBeforeRetry + " mSec", LogCat.PDUTools);
                    System.Threading.Thread.Sleep(SleepDelayBeforeRetry);

                    int printUIDLLreturnValue = m_printUIAPI.PrintUIEntry(commandParams);
                    if (printUIDLLreturnValue.Equals(PrintUIDLLErrorCodes.ERROR_SUCCESS))
                    {
                        returnValue = ReturnStatusType.FinishedSuccess;
                    }
                    else
                    {
                        m_logger.LogError("Retrying printui.dll returned: " + printUIDLLreturnValue, LogCat.PDUTools);
                        returnValue = ReturnStatusType.FinishedFailError;
                    }
                }
                else
                {
                    m_logger.LogError("Spooler failed to restart", LogCat.PDUTools);
                    returnValue = ReturnStatusType.FinishedFailError;
                }
            }
            catch (Exception ex)
            {
                m_logger.LogError(ex, LogCat.PDUTools);
            }

            return returnValue;
        }
    }
}
