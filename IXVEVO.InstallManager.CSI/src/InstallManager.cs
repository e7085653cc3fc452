using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using IXVEVO.CommonTools.CSI;
using IXVEVO.ConnectManager.CSI;
using IXVEVO.InstallConfig.CSI;
using IXVEVO.InstallTools.CSI;
using IXVEVO.PDUObjects.CSI;
using Unity;

namespace IXVEVO.InstallManager.CSI
{
    /// <summary>
    /// Runs the install for a user interface: the configuration, the options and the data of an
    /// earlier install decide the mode; the system checks, the PDU engines and the connection
    /// manager do the work.
    /// </summary>
    public partial class InstallManager : IInstallManager
    {
        private readonly ILogger m_logger;
        private readonly IDIContainer m_container;
        private readonly IInstallerConfig m_installerConfig;
        private readonly IInstallOptions m_installOptions;
        private readonly IInstallData m_installData;
        private readonly ISystemChecksManager m_systemChecksManager;
        private readonly IUserErrors m_userErrors;
        private readonly IConnectionManager m_connectionManager;
        private readonly IProcessStart m_processStart;
        private readonly IDeviceSwitchMarshaller m_deviceSwitch;

        private readonly List<InstallPDUEngine> m_engines = new List<InstallPDUEngine>();
        private bool m_isInitialized;
        private bool m_optionsRead;
        private bool m_hasEarlierInstall;
        private string m_earlierProductName;
        private bool m_cancelRequested;
        private bool m_stageRunning;

        public InstallManager(ILogger logger, IDIContainer container, IInstallerConfig installerConfig,
            IInstallOptions installOptions, IInstallData installData, ISystemChecksManager systemChecksManager,
            IUserErrors userErrors, IConnectionManager connectionManager, IConnectionState connectionState,
            IProcessStart processStart, [OptionalDependency] IDeviceSwitchMarshaller deviceSwitch)
        {
            m_logger = logger;
            m_container = container;
            m_installerConfig = installerConfig;
            m_installOptions = installOptions;
            m_installData = installData;
            m_systemChecksManager = systemChecksManager;
            m_userErrors = userErrors;
            m_connectionManager = connectionManager;
            m_processStart = processStart;
            m_deviceSwitch = deviceSwitch;
            ConnectionState = connectionState;
            m_connectionManager.StatusEvent += OnConnectionStatusEvent;
            m_connectionManager.NetworkDeviceDiscoveryComplete += OnDiscoveryComplete;
            m_connectionManager.PnPConnectStart += OnPnPConnectStart;
            m_connectionManager.PnPConnectComplete += OnPnPConnectComplete;
            m_connectionManager.PnPDisconnect += OnPnPDisconnect;

            // These lists are never null, even before Initialize. The Available lists stay null
            // until Initialize loads the features.
            InstallFeaturesSelected = new List<CustomerVisibleFeature>();
            PostInstallFeaturesSelected = new List<CustomerVisibleFeature>();
            DiscoveredDevices = new List<Installer_NetworkPrinter>();
            ConnectionsSupported = new List<DeviceConnectionType>();
            // Starts as true because there is nothing to clean up yet; Cleanup resets it to false
            // while it runs.
            IsCleanupComplete = true;
        }

        #region Events
        public event EventHandler StatusEvent;
        public event EventHandler SystemChecksComplete;
        public event EventHandler PrepareToInstallComplete;
        public event EventHandler NetworkDeviceDiscoveryComplete;
        public event EventHandler InstallComplete;
        public event EventHandler PnPConnectStart;
        public event EventHandler PnPConnectComplete;
        public event EventHandler PnPDisconnect;
        public event EventHandler UninstallComplete;
        public event EventHandler PostInstallComplete;
        #endregion

        #region Mode
        /// <summary>
        /// Read by the wizard before Initialize, so these read the options and the install data
        /// themselves.
        /// </summary>
        public bool IsReLaunch { get { return HasEarlierInstall && !IsUninstall && !IsForcedUninstall; } }
        public bool IsHWFirst { get { return CheckOption("HWFirst"); } }
        public bool IsUninstall { get { return CheckOption("Uninstall"); } }
        public bool IsForcedUninstall { get { return CheckOption("ForcedUninstall"); } }
        public bool IsWirelessReConfig { get; set; }
        public bool IsReConnect { get; set; }
        /// <summary>
        /// With no product information, this is false.
        /// </summary>
        public bool IsDocumentationOnlyInstall { get { return ProductInfo != null && ProductInfo.DocumentationOnlyInstall; } }

        /// <summary>
        /// An earlier install of another product of this instance.
        /// </summary>
        public bool IsUpgrade
        {
            get
            {
                // Needs an earlier product name that differs from this product's name, ignoring
                // case; a name that differs only in case is not an upgrade.
                return HasEarlierInstall && !string.IsNullOrEmpty(m_earlierProductName)
                    && !string.Equals(m_earlierProductName, ProductInfo.ProductName, StringComparison.OrdinalIgnoreCase);
            }
        }

        public ProductInformationData ProductInfo { get { return m_installerConfig.ProductInfo; } }
        public InstallationInfoData InstallationInfo { get { return m_installerConfig.InstallationInfo; } }
        /// <summary>
        /// Never null; a missing configuration gives an empty list.
        /// </summary>
        public List<NavigationPageItem> NavigationPages { get { return m_installerConfig.NavPageItems ?? new List<NavigationPageItem>(); } }

        private string m_currentLocale;
        public string CurrentLocale
        {
            get { return m_currentLocale; }
            set
            {
                m_currentLocale = value;
                m_installerConfig.UpdateLocStrings();
            }
        }

        public bool CanCancel { get { return !m_stageRunning; } }
        public bool IsCleanupComplete { get; private set; }
        #endregion

        #region Features
        public List<CustomerVisibleFeature> InstallFeaturesAvailable { get; private set; }
        public List<CustomerVisibleFeature> InstallFeaturesSelected { get; set; }
        public bool IsForcedMinimumInstall { get; private set; }
        public bool IsMinimumInstall { get; set; }
        public List<CustomerVisibleFeature> PostInstallFeaturesAvailable { get; private set; }
        public List<CustomerVisibleFeature> PostInstallFeaturesSelected { get; set; }
        #endregion

        #region Progress and results
        public int SystemChecksPercentComplete { get; private set; }
        public int PrepareToInstallPercentComplete { get; private set; }
        public int InstallPercentComplete { get; private set; }
        public int UninstallPercentComplete { get; private set; }
        public bool IsInstallComplete { get; private set; }
        public bool IsPostInstallComplete { get; private set; }
        public bool IsUninstallComplete { get; private set; }
        public bool IsRebootNeeded { get { return m_engines.Any(e => e.IsRebootNeeded); } }
        #endregion

        /// <summary>
        /// Reads the configuration, the options and the data of an earlier install, brings up the
        /// connection manager and loads the PDUs of every configured engine.
        /// </summary>
        public ReturnStatusType Initialize()
        {
            // Only a successful run sets m_isInitialized, so after a failure the next call repeats
            // every step.
            if (m_isInitialized)
            {
                return ReturnStatusType.COMPLETE;
            }
            m_logger.LogInfo("Initialize", LogCat.InstallManager);
            try
            {
                ReadEarlierInstall();

                // A connection manager that fails to initialize is only logged; Initialize goes
                // on.
                if (!m_connectionManager.Initialize().Equals(ReturnStatusType.Success))
                {
                    m_logger.LogWarning("No connections configured.", LogCat.InstallManager);
                }
                m_connectionManager.Models = ProductInfo.Models;
                m_connectionManager.CoInstallerFinishEventName = ProductInfo.CoInstallerFinishEventName;
                // The connection manager is not started for an uninstall or a forced uninstall.
                if (!IsUninstall && !IsForcedUninstall)
                {
                    m_connectionManager.Startup(SdiSdkLoggingLevel.ReleaseLogging);
                }
                // Never null; a missing list becomes empty.
                ConnectionsSupported = m_connectionManager.ConnectionsSupported ?? new List<DeviceConnectionType>();

                // One engine that cannot activate its PDUs fails the whole Initialize.
                if (!LoadEngines())
                {
                    return ReturnStatusType.FAILED;
                }
                // Must follow LoadEngines, because the features are built from the loaded engines'
                // PDUs.
                LoadFeatures();
                // Set last, so a throw or a failed engine load above leaves the manager
                // uninitialized.
                m_isInitialized = true;
                return ReturnStatusType.COMPLETE;
            }
            catch (Exception e)
            {
                m_logger.LogError(e, LogCat.InstallManager);
                return ReturnStatusType.FAILED;
            }
        }

        #region User errors
        public bool IsUserErrorPresent { get { return m_userErrors.IsUserErrorPresent; } }
        public List<string> GetUserErrors() { return m_userErrors.GetErrorStrings(); }
        public string GetUserErrorTitle() { return m_userErrors.GetErrorTitle(); }
        public void SetUserError(UserError userError) { m_userErrors.SetError(userError); }
        public void ClearUserErrors() { m_userErrors.ClearErrors(); }
        #endregion

        /// <summary>
        /// The help item named by the page, else the first one configured.
        /// </summary>
        public LaunchActionItem GetHelpItem(string helpContent)
        {
            List<LaunchActionItem> items = InstallationInfo.HelpLaunchItems;
            if (items == null || items.Count == 0)
            {
                return null;
            }
            // The name is matched ignoring case. A missing or unknown name falls back to the first
            // configured item.
            return items.FirstOrDefault(i => string.Equals(i.Name, helpContent, StringComparison.OrdinalIgnoreCase)) ?? items[0];
        }

        public ReturnStatusType RebootNow(uint seconds)
        {
            m_logger.LogInfo("Reboot in " + seconds + " seconds", LogCat.InstallManager);
            try
            {
                // Restarts the machine after the given delay in seconds. COMPLETE means the
                // command was started, not that the restart happened.
                m_processStart.Setup("shutdown.exe", "/r /t " + seconds);
                m_processStart.Start();
                return ReturnStatusType.COMPLETE;
            }
            catch (Exception e)
            {
                m_logger.LogError(e, LogCat.InstallManager);
                return ReturnStatusType.FAILED;
            }
        }

        #region Helpers
        private bool CheckOption(string option)
        {
            // The options are initialized once, on the first check; this lets the mode properties
            // work before Initialize.
            if (!m_optionsRead)
            {
                m_installOptions.Initialize();
                m_optionsRead = true;
            }
            return m_installOptions.CheckOption(option);
        }

        private bool HasEarlierInstall
        {
            get
            {
                // Before Initialize, each read reloads the install data. After Initialize, the
                // value read there is kept, and DoUninstall clears it.
                if (!m_isInitialized)
                {
                    ReadEarlierInstall();
                }
                return m_hasEarlierInstall;
            }
        }

        private void ReadEarlierInstall()
        {
            // SetupReadData is called only when the data exists, and both must succeed.
            m_hasEarlierInstall = m_installData.Exists() && m_installData.SetupReadData(m_installData.InstallDataFileName);
            m_earlierProductName = m_hasEarlierInstall ? m_installData.GetLastInstallProductName() : null;
        }

        private void SetConnectionState(ConnectionStatusType state, bool isSet)
        {
            if (isSet)
            {
                ConnectionState.AddState(state);
            }
            else
            {
                ConnectionState.RemoveState(state);
            }
        }

        /// <summary>
        /// Creates the engines the configuration names, in its order, and loads their PDUs.
        /// </summary>
        private bool LoadEngines()
        {
            // Cleared so that a repeated Initialize does not add the engines a second time.
            m_engines.Clear();
            foreach (PDUEngineItem item in m_installerConfig.PDUEngineItems ?? new List<PDUEngineItem>())
            {
                // Resolved by the registration name given as ClassName. An unknown name throws,
                // and Initialize catches it and fails.
                InstallPDUEngine engine = m_container.Resolve<InstallPDUEngine>(item.ClassName);
                engine.PDUEngineName = item.Name;
                engine.PDUTypeID = item.PDUTypeID;
                engine.DateCode = item.DateCode;
                if (!engine.ActivatePDUsForThisEngine().Equals(ReturnStatusType.Success))
                {
                    m_logger.LogError("PDU engine failed to load its PDUs: " + item.Name, LogCat.InstallManager);
                    return false;
                }
                // Only engines whose PDUs activated are subscribed and added.
                engine.StatusEvent += OnEngineStatusEvent;
                m_engines.Add(engine);
            }
            return true;
        }

        private IEnumerable<PDU> AllPDUs
        {
            // Engines with no PDU list are skipped.
            get { return m_engines.Where(e => e.PDUList != null).SelectMany(e => e.PDUList); }
        }

        private void LoadFeatures()
        {
            InstallFeaturesAvailable = AllPDUs.Where(p => p.IsCustomerVisibleAtInstall).Select(ToFeature).ToList();
            // The selected lists hold the results of Clone, not the Available entries themselves.
            InstallFeaturesSelected = InstallFeaturesAvailable.Where(f => f.IsSelected).Select(f => f.Clone()).ToList();
            PostInstallFeaturesAvailable = AllPDUs.Where(p => p.IsCustomerVisiblePostInstall).Select(ToFeature).ToList();
            PostInstallFeaturesSelected = PostInstallFeaturesAvailable.Where(f => f.IsSelected).Select(f => f.Clone()).ToList();
        }

        private static CustomerVisibleFeature ToFeature(PDU pdu)
        {
            return new CustomerVisibleFeature
            {
                Name = pdu.PDUName,
                LocalizedName = pdu.LocalizedName,
                IsIndividuallySelectable = pdu.IsIndividuallySelectable,
                IsCustomerVisibleAtInstall = pdu.IsCustomerVisibleAtInstall,
                IsCustomerVisiblePostInstall = pdu.IsCustomerVisiblePostInstall,
                IsCritical = pdu.IsCritical,
                IsSelected = pdu.IsSelected,
                IsInternetComponent = pdu.IsInternetComponent,
                IsToolbar = pdu.IsToolbar,
            };
        }

        /// <summary>
        /// A visible PDU is installed when its feature is selected; a minimum install keeps only
        /// the critical ones.
        /// </summary>
        private void ApplyFeatureSelection(List<CustomerVisibleFeature> selected, Func<PDU, bool> visible)
        {
            foreach (PDU pdu in AllPDUs.Where(visible))
            {
                // Critical PDUs are always selected. Others are matched to the selection by exact,
                // case-sensitive name. PDUs not visible in this stage keep their current
                // IsSelected.
                pdu.IsSelected = pdu.IsCritical || selected.Any(f => f.Name == pdu.PDUName);
            }
            if (IsMinimumInstall || IsForcedMinimumInstall)
            {
                // A minimum install deselects every non-critical PDU, including those not visible
                // in this stage.
                foreach (PDU pdu in AllPDUs.Where(p => !p.IsCritical))
                {
                    pdu.IsSelected = false;
                }
            }
        }

        /// <summary>
        /// Runs a stage on its own thread when async (returning INCOMPLETE at once), else on the
        /// caller's; either way its completion event carries the final status.
        /// </summary>
        private ReturnStatusType RunStage(bool async, StatusEventType eventType, Func<ReturnStatusType> work, Func<EventHandler> completion)
        {
            if (async)
            {
                // As a background thread it does not keep the process alive. The completion and
                // status events are raised on this thread, not the caller's.
                var thread = new Thread(() => FinishStage(eventType, work, completion)) { IsBackground = true };
                thread.Start();
                return ReturnStatusType.INCOMPLETE;
            }
            return FinishStage(eventType, work, completion);
        }

        private ReturnStatusType FinishStage(StatusEventType eventType, Func<ReturnStatusType> work, Func<EventHandler> completion)
        {
            ReturnStatusType status;
            // While this is true, CanCancel reports false.
            m_stageRunning = true;
            try
            {
                status = work();
            }
            catch (Exception e)
            {
                m_logger.LogError(e, LogCat.InstallManager);
                status = ReturnStatusType.FAILED;
            }
            finally
            {
                m_stageRunning = false;
            }
            // The wizard shows its error page for a failed stage only when a user error is recorded.
            if (status.Equals(ReturnStatusType.FAILED) && !m_userErrors.IsUserErrorPresent)
            {
                m_userErrors.SetError(UserError.Unknown);
            }
            m_logger.LogInfo(eventType + " finished: " + status, LogCat.InstallManager);
            // The handler is read only after the work has finished, so a handler attached during
            // the stage still gets the event. A null handler means no event is raised.
            RaiseCompletion(completion(), eventType, status);
            return status;
        }

        private void RaiseCompletion(EventHandler handler, StatusEventType eventType, ReturnStatusType status)
        {
            if (handler != null)
            {
                handler(this, new CompletionEventData(eventType, status));
            }
        }

        private void RaiseStatus(StatusEventType eventType, string text, int step, int steps)
        {
            // Copied to a local so an unsubscribe between the null check and the call cannot leave
            // a null handler.
            EventHandler handler = StatusEvent;
            if (handler != null)
            {
                handler(this, new StatusEventData(eventType, text, ReturnStatusType.INCOMPLETE, false, string.Empty, string.Empty, 0, step, steps));
            }
        }

        private static int Percent(int step, int steps)
        {
            // Integer division truncates, e.g. 1 of 3 gives 33. Zero steps gives 100.
            return steps > 0 ? (100 * step) / steps : 100;
        }

        private void OnEngineStatusEvent(object sender, EventArgs e)
        {
            EventHandler handler = StatusEvent;
            if (handler != null)
            {
                // The engine's event data is passed on unchanged, with the manager as sender.
                handler(this, e);
            }
        }
        #endregion
    }
}
