/*
 * Adds install-specific decision and action helpers on top of PDUEngine for engines that set up a
 * printer over a given connection. Derived engines supply the connection, port and device state.
 * ShouldActionBeProcessed compares each configured action against that state and the reconnect and
 * hardware-first flags. DependenciesAreMet checks a PDU against InstalledPDUs before it is
 * installed. Test and service actions are dispatched by their command string either to a timed
 * sleep or to the injected service manipulator, and results come back as ReturnStatusType values.
 */
using IXVEVO.CommonTools.CSI;
using IXVEVO.InstallConfig.CSI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;

namespace IXVEVO.PDUObjects.CSI
{
    public abstract class InstallPDUEngine : PDUEngine
    {   
        /// <summary>
        /// Set once by the constructor and used only by the two private service helpers to restart
        /// a service or make sure it is running.
        /// </summary>
        protected readonly IServiceManipulator m_serviceManipulator;

        #region these methods are meant to be overridden by derived classes

        /// <summary>
        /// Connection the engine is installing over; ShouldActionBeProcessed matches each action's
        /// Connection against this value.
        /// </summary>
        public abstract DeviceConnectionType ConnectionType { get; set; }

        public abstract Installer_NetworkPrinterPort PrinterPort { get; set; }

        public abstract Installer_NetworkPrinter NetworkPrinter { get; set; }

        public abstract string USBPortName { get; set; }

        public abstract DeviceConnectionType CurrentConnection { get; set; }

        public abstract DeviceQueryData DeviceData { get; }

        /// <summary>
        /// Abstract, so each derived engine decides when status updates are raised.
        /// </summary>
        public abstract event EventHandler StatusEvent;

        #endregion

        public InstallPDUEngine(ILogger logger, IInstallerConfig installerConfig, IPDUProvider pduProvider, IServiceManipulator serviceManipulator)
            : base(logger, installerConfig, pduProvider)
        {
            m_serviceManipulator = serviceManipulator;
        }

        #region Protected Helper Methods

        /// <summary>
        /// Returns true when an action should run now. Example: an action with Connection = Unknown
        /// and SkipOnHWFirst = true reaches the HWFirst branch during a hardware-first install with
        /// no reconnect, and returns false. The same action in a plain install returns true.
        /// </summary>
        protected bool ShouldActionBeProcessed(PDUEngineActionItem action)
        {
            m_logger.LogInfo("IsReconnect = " + IsReConnect + ", SkipOnReconnect = " + action.SkipOnReconnect, LogCat.PDUENGINE);
            m_logger.LogInfo("IsWirelessReconfig = " + IsWirelessReConfig + ", SkipOnReconnect = " + action.SkipOnReconnect, LogCat.PDUENGINE);
            m_logger.LogInfo("IsHWFirst = " + IsHWFirst + ", SkipOnHWFirst = " + action.SkipOnHWFirst, LogCat.PDUENGINE);

            bool ret = true;

            // Unknown on the action works as a wildcard, so such an action passes the connection
            // check for any ConnectionType.
            if (action.Connection.Equals(ConnectionType) || action.Connection.Equals(DeviceConnectionType.Unknown))
            {
                // Reconnect and wireless reconfig take precedence: when either is set,
                // SkipOnHWFirst is not looked at, even if IsHWFirst is also true.
                if (IsReConnect || IsWirelessReConfig)
                {
                    if (action.SkipOnReconnect)
                    {
                        m_logger.LogInfo("Action: " + action.ActionType + " will be skipped for ReConnect. SkipOnReconnect is set to true.", LogCat.PDUENGINE);
                        ret = false;
                    }
                }
                else if (IsHWFirst)
                {
                    if (action.SkipOnHWFirst)
                    {
                        m_logger.LogInfo("Action: " + action.ActionType + " will be skipped for HWFirst. SkipOnHWFirst is set to true.", LogCat.PDUENGINE);
                        ret = false;
                    }
                }
            }
            else
            {
                // The action targets a different connection, so it is rejected regardless of its
                // skip flags.
                ret = false;
                m_logger.LogInfo("The current action (type = " + action.ActionType + ") is configured to not run on current connection.",LogCat.PDUENGINE);
                m_logger.LogInfo("  Current ConnectionType = " + ConnectionType, LogCat.PDUENGINE);
                m_logger.LogInfo("  Configured ConnectionType = " + action.Connection, LogCat.PDUENGINE);                    
            }

            m_logger.LogInfo("Returning: " + ret, LogCat.PDUENGINE);
            return ret;
        }

        /// <summary>
        /// Gives a PDU a cleanup list when it has none by copying a non-empty UninstallActions list
        /// into a new list that becomes CleanupActions. A null or empty UninstallActions list, or a
        /// CleanupActions list that already has items, leaves the PDU unchanged.
        /// </summary>
        protected void AddUninstallActionsForCleanup(InstallablePDU pdu)
        {
            //add the uninstall actions to the Cleanup action list

            if (null != pdu.UninstallActions)
            {
                if (pdu.UninstallActions.Count > 0)
                {
                    if ((pdu.CleanupActions.IsNull() || pdu.CleanupActions.Count.Equals(0)))
                    {
                        List<PDUEngineActionItem> ac = new List<PDUEngineActionItem>();

                        foreach (PDUEngineActionItem a in pdu.UninstallActions)
                        {
                            PDUEngineActionItem newA = (PDUEngineActionItem)a;
                            ac.Add(newA);
                            m_logger.LogInfo("Uninstall action: " + a.ActionType + " added to Cleanup actions list.", LogCat.PDUENGINE);
                        }
                        // A separate list is assigned, so adding or removing entries in
                        // CleanupActions later does not change the UninstallActions list.
                        pdu.CleanupActions = ac;
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when every name in DependentUponPDU appears in InstalledPDUs; a null or
        /// empty dependency list counts as met. Example: dependencies ["A", "B"] with InstalledPDUs
        /// ["A"] finds A, misses B, logs a warning and returns false.
        /// </summary>
        protected bool DependenciesAreMet(InstallablePDU pdu)
        {
            bool isDependeciesMet = true;

            //Check to see if we have a dependency, and if we do, make sure it installed
            if (pdu.DependentUponPDU.IsNotNull() && pdu.DependentUponPDU.Count > 0)
            {
                foreach (string dependency in pdu.DependentUponPDU)
                {
                    bool wasFound = false;

                    foreach (string installdPDU in this.InstalledPDUs)
                    {
                        // string.Equals here is ordinal and case-sensitive, so names must match
                        // exactly.
                        if (dependency.Equals(installdPDU))
                        {
                            wasFound = true;
                            break;
                        }
                    }

                    if (!wasFound)
                    {
                        isDependeciesMet = false;
                        m_logger.LogWarning("A dependency " + dependency + " was *not* successfully installed for PDU " + pdu.PDUName + ", so it will *not* be installed.", LogCat.PDUENGINE);
                        // Stops at the first missing dependency; later ones are neither checked
                        // nor logged.
                        break;
                    }
                }

                if (isDependeciesMet)
                {
                    m_logger.LogInfo("All dependencies were successfully installed for PDU " + pdu.PDUName + ", so it will be installed.", LogCat.PDUENGINE);
                }
            }

            return isDependeciesMet;
        }

        /// <summary>
        /// Runs a test command by name, matched case-insensitively after ToUpperInvariant. Each
        /// PAUSE command sleeps for its duration in milliseconds, e.g. PAUSE30SECS gives 30 * 1000
        /// = 30000 ms. Delay returns Successful and unknown commands also return Successful, so
        /// every command that reaches the switch yields Successful.
        /// </summary>
        protected ReturnStatusType HandleTestAction(string command)
        {
            ReturnStatusType ret = ReturnStatusType.UnknownReturn;

            m_logger.LogInfo("Test Command: " + command, LogCat.PDUENGINE);

            switch (command.ToUpperInvariant())
            {
                case "PAUSE500":
                    ret = Delay(500);                   
                    break;

                case "PAUSE1000":
                    ret = Delay(1000);
                    break;

                case "PAUSE30SECS":
                    ret = Delay(30 * 1000);
                    break;

                case "PAUSE1MINUTE":
                    ret = Delay(60 * 1000);
                    break;

                case "PAUSE2MINUTES":
                    ret = Delay(120 * 1000);
                    break;

                case "PAUSE3MINUTES":
                    ret = Delay(180 * 1000);
                    break;

                case "PAUSE4MINUTES":
                    ret = Delay(240 * 1000);
                    break;

                case "PAUSE5MINUTES":
                    ret = Delay(300 * 1000);
                    break;

                default:
                    ret = ReturnStatusType.Successful; //if it is an unknown command, we ignore it and return successful to continue
                    m_logger.LogInfo("Unrecognized Test Command received: " + command, LogCat.PDUENGINE);
                    break;
            }
            m_logger.LogInfo("Returning: " + ret.ToString(), LogCat.PDUENGINE);
            return ret;
        }

        /// <summary>
        /// Checks both strings, then dispatches the command case-insensitively. NOP succeeds
        /// without acting, RESTARTSERVICE and MAKESURESERVICEISRUNNING go to the service
        /// manipulator, and any other command returns Error. Exceptions raised inside the switch
        /// are logged and turned into Error instead of propagating.
        /// </summary>
        protected ReturnStatusType HandleServiceAction(string serviceName, string serviceCommand)
        {
            // A null or empty name or command returns Error before anything is logged.
            if (string.IsNullOrEmpty(serviceName))
            {
                return ReturnStatusType.Error;
            }
            if (string.IsNullOrEmpty(serviceCommand))
            {
                return ReturnStatusType.Error;
            }

            m_logger.LogInfo("Service name: " + serviceName + ".  Service command: " + serviceCommand, LogCat.PDUENGINE);

            ReturnStatusType ret;
            try
            {
                switch (serviceCommand.ToUpperInvariant())
                {
                    case "NOP":
                        m_logger.LogInfo("NOP service command received.  No action taken.", LogCat.PDUENGINE);
                        ret = ReturnStatusType.Successful;
                        break;

                    case "RESTARTSERVICE":
                        ret = ServiceRestart(serviceName);
                        break;

                    case "MAKESURESERVICEISRUNNING":
                        ret = MakeSureServiceIsRunning(serviceName);
                        break;

                    default:
                        m_logger.LogInfo("Unsupported service command received.  No action taken.  Command: " + serviceCommand, LogCat.PDUENGINE);
                        ret = ReturnStatusType.Error;
                        break;
                }
            }
            catch (Exception ex)
            {
                m_logger.LogError("Exception caught (No action taken): " + ex.Message, LogCat.PDUENGINE);
                m_logger.LogError(ex, LogCat.PDUENGINE);
                ret = ReturnStatusType.Error;
            }

            m_logger.LogInfo("Returning: " + ret, LogCat.PDUENGINE);
            return ret;
        }

        /// <summary>
        /// Maps the manipulator's bool result to Successful or Error; the numeric arguments are
        /// passed unchanged and match those used by MakeSureServiceIsRunning.
        /// </summary>
        private ReturnStatusType ServiceRestart(string serviceName)
        {
            ReturnStatusType ret = ReturnStatusType.Error;

            if (m_serviceManipulator.RestartService(serviceName, 30, 20))
            {
                ret = ReturnStatusType.Successful;
            }

            return ret;
        }

        /// <summary>
        /// Same shape as ServiceRestart, calling MakeSureServiceIsRunning on the manipulator with
        /// the same numeric arguments.
        /// </summary>
        private ReturnStatusType MakeSureServiceIsRunning(string serviceName)
        {
            ReturnStatusType ret = ReturnStatusType.Error;

            if (m_serviceManipulator.MakeSureServiceIsRunning(serviceName, 30, 20))
            {
                ret = ReturnStatusType.Successful;
            }

            return ret;
        }

        /// <summary>
        /// Blocks the calling thread for delayTime milliseconds and always returns Successful.
        /// Thread.Sleep throws ArgumentOutOfRangeException for negative values other than -1, and
        /// -1 sleeps indefinitely.
        /// </summary>
        protected ReturnStatusType Delay(int delayTime)
        {
            ReturnStatusType ret = ReturnStatusType.Successful;
            m_logger.LogInfo("Delaying: " + delayTime + " milliseconds...", LogCat.PDUENGINE);
            Thread.Sleep(delayTime);
            return ret;
        }

        /// <summary>
        /// Writes one install-report entry built as phase + "Step=" + pduName + "~" + actionType +
        /// ",". For example, phase "Install", PDU "Driver" and action type X give
        /// "InstallStep=Driver~X,". The phase is appended directly, so no separator comes before
        /// "Step".
        /// </summary>
        protected void LogInstallReportStep(string phase, string pduName, PDUEngineActionType actionType)
        {
            StringBuilder sb = new StringBuilder()
                .Append(phase)
                .Append("Step=")
                .Append(pduName)
                .Append("~")
                .Append(actionType)
                .Append(",");

            m_logger.InstallReportInfo(sb.ToString());
        }
        #endregion
    }
}
