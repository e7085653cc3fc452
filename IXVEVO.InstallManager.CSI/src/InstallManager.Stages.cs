using System;
using System.Collections.Generic;
using System.Linq;

using IXVEVO.CommonTools.CSI;
using IXVEVO.PDUObjects.CSI;

namespace IXVEVO.InstallManager.CSI
{
    /// <summary>
    /// The install stages: system checks, preparation, install, post-install, uninstall and
    /// cleanup, each through the PDU engines in the configured order.
    /// </summary>
    public partial class InstallManager
    {
        public ReturnStatusType RunSystemChecks(bool async)
        {
            return RunStage(async, StatusEventType.SYSTEM_CHECKS, () => Initialized(DoSystemChecks), () => SystemChecksComplete);
        }

        public ReturnStatusType PrepareToInstall(bool async)
        {
            return RunStage(async, StatusEventType.PREPARE_TO_INSTALL, () => Initialized(DoPrepareToInstall), () => PrepareToInstallComplete);
        }

        public ReturnStatusType Install(bool async, Installer_NetworkPrinter networkPrinter)
        {
            return RunStage(async, StatusEventType.INSTALL, () => Initialized(() => DoInstall(networkPrinter)), () => InstallComplete);
        }

        public ReturnStatusType PostInstall(bool async)
        {
            // Not wrapped in Initialized. On a manager that was never initialized m_engines is
            // empty, so this stage completes without doing anything.
            return RunStage(async, StatusEventType.PostInstall, DoPostInstall, () => PostInstallComplete);
        }

        public ReturnStatusType Uninstall(bool async)
        {
            return RunStage(async, StatusEventType.Uninstall, () => Initialized(DoUninstall), () => UninstallComplete);
        }

        public ReturnStatusType Cleanup(bool async)
        {
            // Cleared before the stage starts, because an async run returns at once; DoCleanup
            // sets it back to true in its finally, so a caller polling it sees false until cleanup
            // has ended.
            IsCleanupComplete = false;
            // Cleanup raises no completion event, since the handler is always null;
            // IsCleanupComplete is the only completion signal.
            return RunStage(async, StatusEventType.Cleanup, DoCleanup, () => null);
        }

        /// <summary>
        /// Stops a running discovery and the connection engines; a running stage stops before its
        /// next engine.
        /// </summary>
        public ReturnStatusType Cancel()
        {
            m_logger.LogInfo("Cancel", LogCat.InstallManager);
            m_cancelRequested = true;
            if (m_discoveryRunning)
            {
                StopNetworkDeviceDiscovery();
            }
            m_connectionManager.Cancel();
            return ReturnStatusType.COMPLETE;
        }

        private ReturnStatusType Initialized(Func<ReturnStatusType> stage)
        {
            // Initialize returns COMPLETE at once after its first success, so every stage may call
            // it. If Initialize fails, the stage is never run.
            return Initialize().Equals(ReturnStatusType.COMPLETE) ? stage() : ReturnStatusType.FAILED;
        }

        private ReturnStatusType DoSystemChecks()
        {
            // The three fixed checks plus one step per engine. With 2 engines, steps is 5 and the
            // reports are 0, 20, 40, then 60 and 80 after each engine, then 100.
            int steps = 3 + m_engines.Count;
            RaiseSystemChecksStatus("Checking the system", 0, steps);
            if (m_systemChecksManager.IsCurrentSystemBlocked())
            {
                return ReturnStatusType.FAILED;
            }
            RaiseSystemChecksStatus("Checking the supported conditions", 1, steps);
            if (!m_systemChecksManager.IsCurrentSystemSupported())
            {
                return ReturnStatusType.FAILED;
            }
            RaiseSystemChecksStatus("Checking the minimum-only conditions", 2, steps);
            // Minimum-only does not fail the checks. It forces the minimum install that
            // ApplyFeatureSelection applies later.
            IsForcedMinimumInstall = m_systemChecksManager.IsCurrentSystemMinimumOnly();
            for (int i = 0; i < m_engines.Count; i++)
            {
                // Only FAILED stops the checks; other results go on. Unlike ForEachEngine, this
                // loop never checks for Cancel.
                if (m_engines[i].EvaluateSystemChecks().Equals(ReturnStatusType.FAILED))
                {
                    return ReturnStatusType.FAILED;
                }
                RaiseSystemChecksStatus("Checked " + m_engines[i].PDUEngineName, 3 + i, steps);
            }
            RaiseSystemChecksStatus("System checks complete", steps, steps);
            return ReturnStatusType.COMPLETE;
        }

        private void RaiseSystemChecksStatus(string text, int step, int steps)
        {
            SystemChecksPercentComplete = Percent(step, steps);
            RaiseStatus(StatusEventType.SYSTEM_CHECKS, text, step, steps);
        }

        private ReturnStatusType DoPrepareToInstall()
        {
            // Selection is applied to the PDUs before any engine prepares, so engines see the
            // final IsSelected values.
            ApplyFeatureSelection(InstallFeaturesSelected, p => p.IsCustomerVisibleAtInstall);
            return ForEachEngine(StatusEventType.PREPARE_TO_INSTALL, e => e.PrepareToInstall(), p => PrepareToInstallPercentComplete = p);
        }

        /// <summary>
        /// Builds the printer's port for a network connection, installs the critical and then the
        /// other PDUs of every engine on it, and records the install.
        /// </summary>
        private ReturnStatusType DoInstall(Installer_NetworkPrinter networkPrinter)
        {
            DeviceConnectionType connection = ConnectionSelection;
            m_connectionManager.CurrentConnection = connection;
            Installer_NetworkPrinterPort port = null;
            string usbPortName = null;
            if (connection.Equals(DeviceConnectionType.USB))
            {
                usbPortName = m_connectionManager.CurrentPrinterUSBPortName;
            }
            else
            {
                if (networkPrinter == null)
                {
                    m_logger.LogError("No network printer to install.", LogCat.InstallManager);
                    return ReturnStatusType.FAILED;
                }
                if (!m_connectionManager.BuildIPPrintPath(networkPrinter).Equals(ReturnStatusType.Success))
                {
                    // Recording a specific error here keeps FinishStage from replacing it with
                    // UserError.Unknown.
                    m_userErrors.SetError(UserError.CimErrConnectionsBuildIPPrintPath);
                    return ReturnStatusType.FAILED;
                }
                port = m_connectionManager.CurrentNetworkPrinterPort;
            }

            // Every engine gets the connection details before either install pass begins.
            foreach (InstallPDUEngine engine in m_engines)
            {
                engine.ConnectionType = connection;
                engine.CurrentConnection = connection;
                engine.NetworkPrinter = networkPrinter;
                engine.PrinterPort = port;
                engine.USBPortName = usbPortName;
                engine.IsReConnect = IsReConnect;
                engine.IsWirelessReConfig = IsWirelessReConfig;
                engine.IsHWFirst = IsHWFirst;
            }
            // Two passes over all engines: Install(port, true) on every engine, then Install(port,
            // false) on every engine. Each pass fills half of the percentage, e.g. with 4 engines
            // the first pass reports 12, 25, 37, 50 and the second 62, 75, 87, 100.
            ReturnStatusType status = ForEachEngine(StatusEventType.INSTALL, e => e.Install(port, true), p => InstallPercentComplete = p / 2);
            if (!status.Equals(ReturnStatusType.FAILED))
            {
                status = ForEachEngine(StatusEventType.INSTALL, e => e.Install(port, false), p => InstallPercentComplete = 50 + p / 2);
            }
            if (status.Equals(ReturnStatusType.FAILED))
            {
                return status;
            }

            // The friendly name comes from the first engine that names a print driver model; it is
            // null when none does.
            InstallPDUEngine driverEngine = m_engines.FirstOrDefault(e => !string.IsNullOrEmpty(e.PrintDriverModelName));
            m_installData.PrinterPortName = port != null ? port.PortName : usbPortName;
            m_installData.ProductName = ProductInfo.ProductName;
            m_installData.CreateData(connection, networkPrinter, usbPortName, driverEngine != null ? driverEngine.PrinterFriendlyName : null);
            m_connectionManager.Shutdown();
            IsInstallComplete = true;
            return ReturnStatusType.COMPLETE;
        }

        private ReturnStatusType DoPostInstall()
        {
            ApplyFeatureSelection(PostInstallFeaturesSelected, p => p.IsCustomerVisiblePostInstall);
            // IsPostInstallComplete is set whatever the engines return; the status carries any
            // failure.
            ReturnStatusType status = ForEachEngine(StatusEventType.PostInstall, e => e.PostInstall(), p => { });
            IsPostInstallComplete = true;
            return status;
        }

        /// <summary>
        /// Removes what the engines installed (the driver engine reads the ports from the install
        /// data), then the connection endpoints and the install data.
        /// </summary>
        private ReturnStatusType DoUninstall()
        {
            // Engines are undone in the reverse of the install order. The copy leaves m_engines in
            // configured order.
            var engines = new List<InstallPDUEngine>(m_engines);
            engines.Reverse();
            ReturnStatusType status = ForEachEngine(StatusEventType.Uninstall, e => e.Uninstall(), p => UninstallPercentComplete = p, engines);
            // The connection endpoints are removed even when an engine failed. The install data is
            // kept after a failure, so a later run still finds the earlier install.
            m_connectionManager.Uninstall();
            if (!status.Equals(ReturnStatusType.FAILED))
            {
                m_installData.Delete();
                m_hasEarlierInstall = false;
                IsUninstallComplete = true;
            }
            return status;
        }

        private ReturnStatusType DoCleanup()
        {
            try
            {
                var engines = new List<InstallPDUEngine>(m_engines);
                engines.Reverse();
                // Cleared before the engines run, so Cleanup still runs after Cancel. This is the
                // only place the flag is reset, so every stage after Cancel returns Canceled at
                // its first engine until Cleanup has run.
                m_cancelRequested = false;
                return ForEachEngine(StatusEventType.Cleanup, e => e.Cleanup(), p => { }, engines);
            }
            finally
            {
                // Runs even when an engine throws, so IsCleanupComplete always ends up true.
                m_connectionManager.Shutdown();
                IsCleanupComplete = true;
            }
        }

        /// <summary>
        /// Runs one step on each engine and reports the progress. A failing engine ends the stage
        /// as FAILED; other non-success results are logged and the stage goes on.
        /// </summary>
        private ReturnStatusType ForEachEngine(StatusEventType eventType, Func<InstallPDUEngine, ReturnStatusType> step,
            Action<int> percent, List<InstallPDUEngine> engines = null)
        {
            engines = engines ?? m_engines;
            percent(0);
            RaiseStatus(eventType, eventType + " started", 0, engines.Count);
            for (int i = 0; i < engines.Count; i++)
            {
                // Checked only between engines, so Cancel never interrupts an engine's step.
                // Engines that already ran are not undone here.
                if (m_cancelRequested)
                {
                    return ReturnStatusType.Canceled;
                }
                ReturnStatusType result = step(engines[i]);
                m_logger.LogInfo(eventType + " " + engines[i].PDUEngineName + ": " + result, LogCat.InstallManager);
                if (result.Equals(ReturnStatusType.FAILED))
                {
                    return ReturnStatusType.FAILED;
                }
                // Percent after engine i, e.g. with 4 engines: 25, 50, 75, 100.
                percent(Percent(i + 1, engines.Count));
                RaiseStatus(eventType, engines[i].PDUEngineName, i + 1, engines.Count);
            }
            // Also reports 100 when there are no engines.
            percent(100);
            return ReturnStatusType.COMPLETE;
        }
    }
}
