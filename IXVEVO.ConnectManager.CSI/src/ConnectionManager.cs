namespace IXVEVO.ConnectManager.CSI
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using IXVEVO.CommonTools.CSI;
    using IXVEVO.DeviceCommunication.CSI;
    using IXVEVO.InstallConfig.CSI;
    using Com.HP.App.Device;
    using Com.HP.App.Device.DeviceSearch;

    /// <summary>
    /// Manage connections to USB, Network, Wireless devices.
    /// </summary>
    public class ConnectionManager : IConnectionManager
    {
        #region Member Variables
        /// <summary>
        /// The percentage of progress to share with the endpoints,
        /// when PnP is being used.
        /// </summary>
        private const int m_percentOfProgressBarToUseForEndPoints = 25;

        /// <summary>
        /// The time (in percent of Thread Time Out Seconds) that we cut the PnP
        /// progress over to the time remaining until the thread time out.
        /// </summary>
        private const int m_percentOfThreadTimeoutToShowWaitingForFinish = 63;

        /// <summary>
        /// The maximum percent complete to display until PnP is complete.
        /// </summary>
        private const int m_maximumPercentCompleteDisplayed = 99;

        /// <summary>
        /// The IP address a device has while it is in Direct Print mode.
        /// </summary>
        private readonly string m_magicDirectPrintIpAddress = Environment.GetEnvironmentVariable("IXVEVO_DEVICE_SETUP_ADDRESS") ?? "192.168.223.1";

        /// <summary>
        /// Logger
        /// </summary>
        private readonly ILogger m_logger;

        /// <summary>
        /// InstallerConfig
        /// </summary>
        private readonly IInstallerConfig m_installerConfig;

        /// <summary>
        /// Holds a copy of the Singleton User Errors object
        /// </summary>
        private readonly IUserErrors m_userErrors;

        /// <summary>
        /// Local Devices from SDK, used to talk to a Direct Print device
        /// </summary>
        private ILocalDevices m_localDevs;

        /// <summary>
        /// Number of steps required to complete the PnP actions.
        /// This is set to non-zero until an event reports
        /// the number of steps.
        /// </summary>
        private int m_numStepsPnP = 100;

        /// <summary>
        /// Keeps track of which step we are on for PnP
        /// </summary>
        private int m_stepCountPnP;

        /// <summary>
        /// The last reported PnP 0-100% complete.
        /// </summary>
        private int m_pnpPercentComplete;

        /// <summary>
        /// The interface to USB Connections.
        /// </summary>
        private IUSBConnectEngine m_usbConnection;

        /// <summary>
        /// The interface to Network Connections.
        /// </summary>
        private INetworkConnectEngine m_networkConnection;

        /// <summary>
        /// The interface to Wireless Connections.
        /// </summary>
        private IWirelessConnectEngine m_wirelessConnection;

        /// <summary>
        /// This starts at the enum default until Initialize sets it to Unknown or to the configured
        /// default.
        /// </summary>
        private DeviceConnectionType m_currentConnection;

        /// <summary>
        /// Has PnP been started during this session.
        /// </summary>
        private bool m_pnpStarted;

        /// <summary>
        /// Updates the PnP timeout.
        /// </summary>
        private Timer m_statusUpdateTimer;

        /// <summary>
        /// Is this run doing WSOW on the device.
        /// </summary>
        private bool m_doingWsow = false;

        #endregion // Member Variables

        #region Constructors
        /// <summary>
        /// Creates an instance of the ConnectionManager class.
        /// </summary>
        /// <param name="logger">A logger instance.</param>
        /// <param name="installerConfig">An instance of an IInstallerConfig.</param>
        /// <param name="connectionEngineProvider">Provides USB, Network and Wireless SDK engines.</param>
        /// <param name="userErrors">A list of user errors encountered.</param>
        /// <param name="localDevs">The handle to the logical local devices of the SDK</param>
        public ConnectionManager(
            ILogger logger,
            IInstallerConfig installerConfig,
            IConnectionEngineProvider connectionEngineProvider,
            IUserErrors userErrors,
            ILocalDevices localDevs)
        {
            // The logger is used right away, so it must not be null.
            m_logger = logger;
            m_logger.LogInfo("Entry.", LogCat.Connect);
            m_installerConfig = installerConfig;
            // The provider may return null for an engine. Every member below checks for that and
            // falls back to a default result.
            m_networkConnection = connectionEngineProvider.ResolveNetworkConnectEngine();
            m_usbConnection = connectionEngineProvider.ResolveUSBConnectEngine();
            m_wirelessConnection = connectionEngineProvider.ResolveWirelessConnectEngine();
            m_userErrors = userErrors;
            m_localDevs = localDevs;
        }
        #endregion Constructors

        //-------------------------------------------------------------------------
        // Events
        //-------------------------------------------------------------------------
        #region Events
        /// <summary>
        /// Raised when PnP connect starts.
        /// </summary>
        public event EventHandler PnPConnectStart;

        /// <summary>
        /// Raised when PnP connect completes.
        /// </summary>
        public event EventHandler PnPConnectComplete;

        /// <summary>
        /// Raised when status is updated.
        /// </summary>
        public event EventHandler StatusEvent;

        /// <summary>
        /// Raised when a PnP device disconnects.
        /// </summary>
        public event EventHandler PnPDisconnect;

        /// <summary>
        /// Raised when network device discovery completes.
        /// </summary>
        public event EventHandler NetworkDeviceDiscoveryComplete;

        /// <summary>
        /// Raised when WSOW completes.
        /// </summary>
        public event EventHandler WsowComplete;
        #endregion // Events

        //-------------------------------------------------------------------------
        // Properties
        //-------------------------------------------------------------------------
        #region Properties
        /// <summary>
        /// Gets or sets the connections supported by the driver, pulled
        /// from the Installer Config and the Connection Engine for each
        /// connection type, per model.
        /// </summary>
        /// <value>The connection types supported.</value>
        public List<DeviceConnectionType> ConnectionsSupported { get; set; }

        /// <summary>
        /// Gets or sets the current connection type.
        /// </summary>
        /// <value>The current connection type.</value>
        public DeviceConnectionType CurrentConnection
        {
            get
            {
                m_logger.LogInfo("Get on CurrentConnection: " + m_currentConnection, LogCat.Connect);
                return m_currentConnection;
            }

            set
            {
                m_logger.LogInfo(
                    "Set on CurrentConnection (was: " + m_currentConnection + ") new value: " + value,
                    LogCat.Connect);
                // The setter does not check the value against ConnectionsSupported.
                m_currentConnection = value;
            }
        }

        /// <summary>
        /// Gets the percent complete for the connect step.
        /// </summary>
        /// <value>Integer value.</value>
        public int PnPPercentComplete
        {
            // The first few pieces of PnP do not have event messages, but
            // the Endpoint installations send event messages.  This piece
            // is a total hack to work around the whole percentage problem.
            get
            {
                int pnpPercentCompute;
                if (m_pnpStarted)
                {
                    // We only want 25% of maximum of the progress bar used, then it will show
                    // 25% of complete for the Endpoint part of the PnP action, then timeout.
                    // The endpoints are pretty quick, so we have to simulate a delay by
                    // stretching out the time so it will read 99% complete, then at the very
                    // end of PnP for real, it will complete.  Since it reads 99%, the
                    // progress bar will not be confused about a completion event happening
                    // outside of the thread, and it will display "cleanly" when done.
                    //
                    pnpPercentCompute = this.ComputePercentComplete(this.m_stepCountPnP, this.m_numStepsPnP);

                    // The stored percentage only ever rises. This getter and the timer ticks both
                    // write it, and taking the larger value keeps the bar from moving backwards.
                    if (pnpPercentCompute > this.m_pnpPercentComplete)
                    {
                        this.m_pnpPercentComplete = pnpPercentCompute;
                    }

                    // Reading this property can change state, because it saves the newly computed
                    // percentage.
                    return this.m_pnpPercentComplete;
                }
                else
                {
                    // Until ListenForPnPEvents has run, progress always reads 0, even if step
                    // counts were updated by other event sources.
                    return 0;
                }
            }
        }

        /// <summary>
        /// Gets the current network printer IP connection.
        /// </summary>
        /// <value>Installer_NetworkPrinterPort object</value>
        public Installer_NetworkPrinterPort CurrentNetworkPrinterPort
        {
            get
            {
                if (m_networkConnection != null)
                {
                    return m_networkConnection.CurrentPrinterPort;
                }

                return null;
            }

            set
            {
                if (m_networkConnection != null)
                {
                   // With no network engine, the value is discarded without notice.
                   m_networkConnection.CurrentPrinterPort = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the current USB printer port name.
        /// </summary>
        /// <value>String value.</value>
        public string CurrentPrinterUSBPortName
        {
            get
            {
                if (m_usbConnection != null)
                {
                    return m_usbConnection.CurrentPrinterPortName;
                }

                return null;
            }

            set
            {
                if (m_usbConnection != null)
                {
                    // With no USB engine, the value is discarded without notice.
                    m_usbConnection.CurrentPrinterPortName = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the models supported.  These include USB PID values
        /// for each supported connection supported on each model, and
        /// Driver INF file names per model.
        /// </summary>
        /// <value>The model info.</value>
        public List<ModelInfoData> Models { get; set; }

        /// <summary>
        /// Gets or sets the name of the event to wait for to signal
        /// completion of the install of the CoInstaller files.
        /// </summary>
        public string CoInstallerFinishEventName { get; set; }

        /// <summary>
        /// Gets a value indicating whether firewall is enabled.
        /// </summary>
        public bool IsFireWallEnabled
        {
            get
            {
                if (m_networkConnection != null)
                {
                    return m_networkConnection.IsFireWallEnabled;
                }

                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whiether the IPv4 network connects.
        /// If the value reads false, PnP or network discovery should
        /// be stopped.  If it reads true, it is ok to proceed.
        /// </summary>
        public bool IsIPv4Available
        {
            get
            {
                if (m_networkConnection != null)
                {
                    return m_networkConnection.IsIPv4Available;
                }

                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whiether the IPv6 network connects.
        /// If the value reads false, PnP or network discovery should
        /// be stopped.  If it reads true, it is ok to proceed.
        /// </summary>
        public bool IsIPv6Available
        {
            get
            {
                if (m_networkConnection != null)
                {
                    return m_networkConnection.IsIPv6Available;
                }

                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether network device discovery is done.
        /// </summary>
        public bool IsDeviceDiscoveryDone
        {
            get
            {
                if (m_networkConnection != null)
                {
                    return m_networkConnection.IsDeviceDiscoveryDone;
                }

                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating the current progress of network device discovery.
        /// </summary>
        public int DeviceDiscoveryPercentComplete
        {
            get
            {
                if (m_networkConnection != null)
                {
                    return m_networkConnection.DeviceDiscoveryPercentComplete;
                }

                return 0;
            }
        }

        /// <summary>
        /// Gets or sets the port for device config, this is a copy of the
        /// port that the found wsow device will be associated with.
        /// </summary>
        public string PortForDeviceConfig
        {
            get
            {
                if (m_wirelessConnection != null)
                {
                    return m_wirelessConnection.PortForDeviceConfig;
                }
                else
                {
                    // An empty string, not null, is returned when there is no wireless engine.
                    return string.Empty;
                }
            }

            set
            {
                if (m_wirelessConnection != null)
                {
                    m_wirelessConnection.PortForDeviceConfig = value;
                }
                else
                {
                    // With no wireless engine, the value is dropped, and only an error is logged.
                    m_logger.LogError("m_wirelessConnection is set to null", LogCat.Connect);
                }
            }
        }

        /// <summary>
        /// This is set only by RetryBuildIPPrintPath, and keeps 0 until a retry loop has run.
        /// </summary>
        public int RetriesAttemptedForBuildIPPrintPath { get; private set; }

        public bool DoesDeviceHaveWireless
        {
            get
            {
                if (m_wirelessConnection != null)
                {
                    return m_wirelessConnection.DoesDeviceHaveWireless;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether ethernet cable is connected.
        /// </summary>
        public bool IsEthernetCableConnected
        {
            get
            {
                if (m_wirelessConnection != null)
                {
                    return m_wirelessConnection.IsEthernetCableConnected;
                }

                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the device is associated with a network.
        /// </summary>
        public bool IsDeviceAssociatedWithWifiNetwork
        {
            get
            {
                if (m_wirelessConnection != null)
                {
                    return m_wirelessConnection.IsDeviceAssociatedWithANetwork;
                }

                return false;
            }
        }
        #endregion // Properties

        //-------------------------------------------------------------------------
        // IConnectionManager Public Methods
        //-------------------------------------------------------------------------
        #region Public Methods
        /// <summary>
        /// Initialize the connection manager state.
        /// </summary>
        /// <returns>ReturnStatusType</returns>
        public ReturnStatusType Initialize()
        {
            m_logger.LogInfo("Entry.", LogCat.Connect);
            ReturnStatusType status = ReturnStatusType.Warning;

            // Initialize all connections.
            ConnectionsSupported = new List<DeviceConnectionType>();
            // A reset to Unknown happens before reading the config, so a session with no default
            // connection item stays Unknown.
            m_currentConnection = DeviceConnectionType.Unknown;

            // A null or empty connection list leaves status as Warning and sets the user error,
            // but initialization goes on. WSOW settings are still applied below.
            if (null != m_installerConfig.ConnectionItems && m_installerConfig.ConnectionItems.Count > 0)
            {
                status = ReturnStatusType.Success;
                foreach (var connection in m_installerConfig.ConnectionItems)
                {
                    // Items are added in config order without checking for duplicates. When
                    // several items are marked default, the last one wins.
                    UpdateConnectionMembers(connection);
                }
            }
            else
            {
                if (status.Equals(ReturnStatusType.Warning))
                {
                    m_userErrors.SetError(UserError.CimErrConnectionsNotSpecified);
                    m_logger.InstallReportError(UserError.CimErrConnectionsNotSpecified + " : ConnectionManager.Initialize()");
                }
            }

            // The WSOW settings are copied only when a wireless engine exists and the product has
            // a WSOW match string.
            if (this.IsWsowSupported())
            {
                // ProductInfo is known to be non-null here, because IsWsowSupported checked it.
                m_wirelessConnection.WsowRegExMatchString = m_installerConfig.ProductInfo.WsowRegExMatchString;
                m_wirelessConnection.SupportsAWCInformationElement = m_installerConfig.ProductInfo.SupportsAWCInformationElement;
            }

            m_logger.LogInfo("returning " + status, LogCat.PnP);

            return status;
        }

        /// <summary>
        /// Starts the connection manager state.
        /// </summary>
        /// <param name="sdiSdkLoggingLevel">The default level of logging for the SDK.</param>
        /// <returns>ReturnStatusType</returns>
        public ReturnStatusType Startup(SdiSdkLoggingLevel sdiSdkLoggingLevel)
        {
            ReturnStatusType status = ReturnStatusType.Failure;

            if (null != m_networkConnection)
            {
                // If SDK startup fails, the network connection type is removed from the supported
                // list and the engine is dropped. Every network member then takes its null
                // fallback for the rest of the session.
                status = m_networkConnection.SdiSdkStartup(true);

                if (status.Equals(ReturnStatusType.Failure))
                {
                    foreach (var connection in m_installerConfig.ConnectionItems)
                    {
                        if (connection.ConnectionType.Equals(DeviceConnectionType.Network))
                        {
                            // Only the first Network item is removed. The list can hold
                            // duplicates, because Initialize adds every configured item.
                            RemoveConnectionMembers(connection);
                            break;
                        }
                    }

                    m_networkConnection = null;
                }
            }

            // Default logging for the SDK based on parent logger.
            if (null != m_networkConnection)
            {
                // The logging level result is not used, so a failure here does not change the
                // startup status.
                m_networkConnection.SdiSdkSetLoggingLevel(sdiSdkLoggingLevel);
            }

            // Status stays Failure when there is no network engine, so a session without one is
            // always reported as failed to start.
            if (status.Equals(ReturnStatusType.Failure))
            {
                m_userErrors.SetError(UserError.CimErrConnectionsFailedToStart);
                m_logger.InstallReportError(UserError.CimErrConnectionsFailedToStart + " : ConnectionManager.Startup()");
            }

            return status;
        }

        /// <summary>
        /// Shuts the connection manager state.
        /// </summary>
        /// <returns>ReturnStatusType</returns>
        public ReturnStatusType Shutdown()
        {
            ReturnStatusType status = ReturnStatusType.Failure;

            if (null != m_networkConnection)
            {
                // Status stays Failure when the network engine was never present or was dropped
                // during Startup.
                status = m_networkConnection.SdiSdkShutdown(true);
            }

            return status;
        }

        /// <summary>
        /// Checks for a supported PID plugged in and the spooler is alive.
        /// </summary>
        /// <returns>True if a supported PID with the spooler alive is found else false.</returns>
        public bool IsSupportedDeviceConnectedOnUSB()
        {
            if (null != m_usbConnection)
            {
                return m_usbConnection.IsSupportedDeviceConnectedOnUSB();
            }

            return false;
        }

        /// <summary>
        /// Suppress PnP
        /// </summary>
        /// <returns>ReturnStatusType</returns>
        public ReturnStatusType SuppressPnP()
        {
            ReturnStatusType status = ReturnStatusType.Failure;

            if (null != m_usbConnection)
            {
                status = m_usbConnection.SuppressPnP();
            }

            return status;
        }

        /// <summary>
        /// Unsuppress PnP
        /// </summary>
        /// <returns>ReturnStatusType</returns>
        public ReturnStatusType UnsuppressPnP()
        {
            ReturnStatusType status = ReturnStatusType.Failure;

            if (null != m_usbConnection)
            {
                status = m_usbConnection.UnsuppressPnP();
            }

            return status;
        }

        /// <summary>
        /// Listens for Plug and Play events.
        /// </summary>
        /// <returns>ReturnStatus</returns>
        public ReturnStatusType ListenForPnPEvents()
        {
            ReturnStatusType status = ReturnStatusType.Failure;
            if (m_usbConnection != null)
            {
                // The PnP-specific timeout takes priority. Then comes the general thread timeout,
                // and then a fixed 1200 seconds. Zero or negative values count as unset.
                if (m_installerConfig.InstallationInfo.PnPThreadTimeOutSeconds > 0)
                {
                    m_usbConnection.ThreadTimeoutSeconds = m_installerConfig.InstallationInfo.PnPThreadTimeOutSeconds;
                }
                else if (m_installerConfig.InstallationInfo.ThreadTimeoutSeconds > 0)
                {
                    m_usbConnection.ThreadTimeoutSeconds = m_installerConfig.InstallationInfo.ThreadTimeoutSeconds;
                }
                else
                {
                    m_usbConnection.ThreadTimeoutSeconds = 1200;
                }

                // Handlers are attached before the flag is set and before listening begins, so
                // early engine events are not lost.
                this.SubscribeToPnPEvents();

                // Make sure PnPPercentComplete does not
                // compute progress unless PnP was really started.
                m_pnpStarted = true;

                // m_pnpStarted stays true even when listening fails, so PnPPercentComplete will
                // then compute from the default step values.
                status = m_usbConnection.ListenForPnPEvents();
            }

            return status;
        }

        /// <summary>
        /// Stops listening for Plug and Play events.
        /// </summary>
        /// <returns>ReturnStatus</returns>
        public ReturnStatusType StopListeningForPnPEvents()
        {
            ReturnStatusType status = ReturnStatusType.Failure;

            if (null != m_usbConnection)
            {
                // Handlers are removed before the engine stops, so events raised during the stop
                // are not forwarded.
                this.UnSubscribeToPnPEvents();
                status = m_usbConnection.StopListeningForPnPEvents();
            }

            return status;
        }

        /// <summary>
        /// Start the search for network devices.
        /// </summary>
        /// <param name="searchString">IP address or Host Name or wsowApName for WSOW</param>
        /// <param name="inputString">Options searchType value.</param>
        /// <param name="discoveryType">The type of network device discovery.</param>
        /// <returns>ReturnStatusType</returns>
        public ReturnStatusType StartDeviceDiscovery(string searchString, string inputString, DeviceDiscoveryType discoveryType)
        {
            ReturnStatusType status = ReturnStatusType.Failure;
            if (null != m_networkConnection)
            {
                // A subscription is added on every call. A second start before completion attaches
                // the handlers twice, and each event is then forwarded twice.
                this.SubscribeToDeviceDiscoveryEvents();
                status = m_networkConnection.StartDeviceDiscovery(searchString, inputString, discoveryType);

                // An engine failure is sent to the installer as Warning after a user error is
                // recorded, so discovery problems do not abort the install.
                if (status.Equals(ReturnStatusType.Failure))
                {
                    m_userErrors.SetError(UserError.CimErrDiscoveryErrorOccurred);
                    m_logger.LogInfo("Error received from the connection engine.  " +
                                "Returning warning to InstallManager.",
                                LogCat.Connect);

                    status = ReturnStatusType.Warning;
                }
            }

            return status;
        }

        /// <summary>
        /// Stop device discovery.
        /// </summary>
        /// <returns>ReturnStatusType</returns>
        public ReturnStatusType StopDeviceDiscovery()
        {
            ReturnStatusType status = ReturnStatusType.Failure;

            if (null != m_networkConnection)
            {
                status = m_networkConnection.StopDeviceDiscovery();

                // This uses the same rule as StartDeviceDiscovery: engine Failure is downgraded to
                // Warning after a user error is recorded.
                if (status.Equals(ReturnStatusType.Failure))
                {
                    m_userErrors.SetError(UserError.CimErrDiscoveryStopErrorOccured);
                    m_logger.LogInfo("Error received from the connection engine.  " +
                                     "Returning warning to InstallManager.",
                                     LogCat.Connect);

                    status = ReturnStatusType.Warning;
                }
            }

            return status;
        }

        /// <summary>
        /// Gets the discovered network devices.
        /// </summary>
        /// <returns>The list of discovered network devices.</returns>
        public List<Installer_NetworkPrinter> GetDiscoveredDevices()
        {
            if (null != m_networkConnection)
            {
                return m_networkConnection.GetDiscoveredDevices();
            }

            // A new empty list is returned, so callers never receive null from here when the
            // engine is missing.
            return new List<Installer_NetworkPrinter>();
        }

        /// <summary>
        /// Gets the IPv6 Addresses of the network device
        /// </summary>
        /// <param name="networkDevice">The network device of interest.</param>
        /// <returns>The status of the operation.</returns>
        public ReturnStatusType GetIPv6Addresses(Installer_NetworkPrinter networkDevice)
        {
            if (null != m_networkConnection)
            {
                return m_networkConnection.GetIPv6Addresses(networkDevice);
            }

            return ReturnStatusType.Failure;
        }

        /// <summary>
        /// Relocks a port while its state is TRANSIENT to LOCKED
        /// </summary>
        /// <returns>ReturnStatusType</returns>
        public ReturnStatusType ReLockPort()
        {
            if (null != m_wirelessConnection)
            {
                return m_wirelessConnection.ReLockPort();
            }

            return ReturnStatusType.Failure;
        }

        /// <summary>
        /// Release the exclusive lock if the device is PV3.
        /// </summary>
        public void ReleaseExclusiveLock()
        {
            if (null != m_wirelessConnection)
            {
                m_wirelessConnection.ReleaseExclusiveLock();
            }
        }

        /// <summary>
        /// Turns On the device's radio.
        /// </summary>
        /// <returns></returns>
        public ReturnStatusType TurnOnRadio()
        {
            if (null != m_wirelessConnection)
            {
                return m_wirelessConnection.TurnOnRadio();
            }

            return ReturnStatusType.Failure;
        }

        /// <summary>
        /// Gets the wifi networks discovered from Wsow discovery
        /// </summary>
        /// <returns></returns>
        public List<WiFiNetworkArchitecture> GetDiscoveredWifiNetworks()
        {
            if (null != m_wirelessConnection)
            {
                return m_wirelessConnection.GetDiscoveredWifiNetworks();
            }

            return new List<WiFiNetworkArchitecture>();
        }

        /// <summary>
        /// Gets the list of all discovered wifi networks that match the given SSID.
        /// </summary>
        /// <param name="ssid">The name to match.</param>
        /// <returns></returns>
        public List<WiFiNetworkArchitecture> GetWifiNetworksWithSSID(string ssid)
        {
           if (null != m_wirelessConnection)
            {
                return m_wirelessConnection.GetWifiNetworksWithSSID(ssid);
            }

            return new List<WiFiNetworkArchitecture>();
        }

        /// <summary>
        /// Gets the the network attributes such as Host Name & Domain.
        /// </summary>
        /// <returns>Currently connected device.</returns>
        public Installer_NetworkPrinter GetDeviceNetworkAttributes()
        {
            if (m_wirelessConnection != null)
            {
                return m_wirelessConnection.GetDeviceNetworkAttributes();
            }

            // An empty printer object is returned instead of null when there is no wireless
            // engine.
            return new Installer_NetworkPrinter();
        }

        /// <summary>
        /// Associates the device with a network.
        /// </summary>
        /// <param name="accessPointCredentials">The WifiNetwork access point and credentials to associate with</param>
        /// <returns>ReturnStatusType</returns>
        public ReturnStatusType AssociateWithANetwork(WiFiNetworkArchitecture accessPointCredentials)
        {
            if (m_wirelessConnection != null)
            {
                return m_wirelessConnection.AssociateWithANetwork(accessPointCredentials);
            }

            return ReturnStatusType.Failure;
        }

        /// <summary>
        /// Gets the VSA Codes
        /// </summary>
        /// <returns>A list of WirelessVSACodes.</returns>
        public List<WirelessVSACode> GetVSACodes()
        {
            if (m_wirelessConnection != null)
            {
                return m_wirelessConnection.GetVSACodes();
            }

            return new List<WirelessVSACode>();
        }

        /// <summary>
        /// Gets current wifi network PC is connected to.
        /// </summary>
        /// <returns>The connected network.</returns>
        public WiFiNetworkArchitecture GetCurrentWiFiNetwork()
        {
            if (m_wirelessConnection != null)
            {
                return m_wirelessConnection.GetCurrentWiFiNetwork();
            }

            // A new empty network object is returned instead of null when there is no wireless
            // engine. GetActiveWifiProfile returns null in the same case.
            return new WiFiNetworkArchitecture(m_logger);
        }

        /// <summary>
        /// Gets the active WifiProfile.
        /// </summary>
        /// <returns></returns>
        public WiFiNetworkArchitecture GetActiveWifiProfile()
        {
            if (m_wirelessConnection != null)
            {
                return m_wirelessConnection.GetActiveWifiProfile();
            }

            // Callers must handle null here, unlike the other wireless list and network getters.
            return null;
        }

        /// <summary>
        /// Gets the list of all Wifi profiles.
        /// </summary>
        /// <returns></returns>
        public List<WiFiNetworkArchitecture> GetAllWifiProfiles()
        {
            if (m_wirelessConnection != null)
            {
                return m_wirelessConnection.GetAllWifiProfiles();
            }

            return new List<WiFiNetworkArchitecture>();
        }

        /// <summary>
        /// Listens for WSOW events.
        /// </summary>
        /// <returns>ReturnStatus</returns>
        public ReturnStatusType ListenForWsowEvents()
        {
            ReturnStatusType status = ReturnStatusType.Failure;
            // Both engines are needed, because the WSOW handlers attach to events on each.
            if (null != m_wirelessConnection && null != m_networkConnection)
            {
                this.SubscribeToWsowEvents();
                status = ReturnStatusType.Success;
            }

            return status;
        }

        /// <summary>
        /// Stops listening for WSOW events.
        /// </summary>
        /// <returns>ReturnStatus</returns>
        public ReturnStatusType StopListeningForWsowEvents()
        {
            ReturnStatusType status = ReturnStatusType.Failure;
            if (null != m_wirelessConnection && null != m_networkConnection)
            {
                this.UnSubscribeToWsowEvents();
                status = ReturnStatusType.Success;
            }

            return status;
        }

        /// <summary>
        /// Determines if the PC and printer support WSOW.
        /// </summary>
        /// <returns>true if supported else false.</returns>
        public bool IsWsowSupported()
        {
            bool isSupported = false;

            // The checks follow the inline notes: no wireless engine, no ProductInfo, or an empty
            // match string each mean WSOW is not supported.
            if (null != m_wirelessConnection)       // XP/Vista, or no wireless device.
            {
                if (null != m_installerConfig.ProductInfo) // Not XP/Vista.
                {
                    if (!string.IsNullOrEmpty(m_installerConfig.ProductInfo.WsowRegExMatchString)) // Product supports WSOW.
                    {
                        isSupported = true;
                    }
                }
            }

            return isSupported;
        }

        /// <summary>
        /// Performs WSOW.
        /// </summary>
        /// <returns>true if WSOW is successful, false otherwise.</returns>
        public bool DoWirelessSetupOfWireless()
        {
            if (m_wirelessConnection != null)
            {
                    return m_wirelessConnection.DoWirelessSetupOfWireless();
            }

            return false;
        }

        /// <summary>
        /// returns true if PC is reconnected to orignal access point after WSOW.
        /// </summary>
        public bool IsPcReconnectedToNetwork()
        {
            if (null != m_wirelessConnection)
            {
                return m_wirelessConnection.IsPcReconnectedToNetwork();
            }

            return false;
        }

        /// <summary>
        /// Checks if all WSOW prerequisites are met.
        /// </summary>
        /// <returns> true if all prerequisites are met, false otherwise. </returns>
        public bool WsowPrerequisitesMet()
        {
            if (null != m_wirelessConnection)
            {
                // The Models list set by the caller is passed as is, and may be null if it was
                // never assigned.
                return m_wirelessConnection.WsowPrerequisitesMet(this.Models);
            }

            return false;
        }

        /// <summary>
        /// Gets the Access Point SSID matched by WSOW.
        /// </summary>
        public string WsowApFoundSsid
        {
            get
            {
                if (null != m_wirelessConnection)
                {
                    return m_wirelessConnection.WsowApFoundSsid;
                }

                // An empty string, not null, is returned when there is no wireless engine.
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the Access Point that was a match after WSOW
        /// </summary>
        public WsowApInfo WsowApFound
        {
            get
            {
                if (null != m_wirelessConnection)
                {
                    return m_wirelessConnection.WsowApFound;
                }

                // Null is returned when there is no wireless engine. SearchForMatchingDevice
                // passes this value through unchanged.
                return null;
            }
        }

        /// <summary>
        /// Gets the device post WSOW.
        /// </summary>
        public Installer_NetworkPrinter WsowDeviceNetworkAttributes
        {
            get
            {
                if (null != m_wirelessConnection)
                {
                    return m_wirelessConnection.WsowDeviceNetworkAttributes;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the original wifi network that the host is associated after WSOW.
        /// </summary>
        public WiFiNetworkArchitecture WsowPreqPcWifiNetwork
        {
            get
            {
                if (null != m_wirelessConnection)
                {
                    return m_wirelessConnection.WsowPrereqPcWifiNetwork;
                }

                return null;
            }
        }

        /// <summary>
        /// SearchForMatchingDevice
        /// </summary>
        /// <param name="numberOfRetries">How many times to retry.</param>
        /// <param name="networkDevice">Device object to match against.</param>
        /// <param name="searchString">The search string to match.</param>
        /// <returns>A new device that matches or returns null if not found.</returns>
        public Installer_NetworkPrinter SearchForMatchingDevice(int numberOfRetries, Installer_NetworkPrinter networkDevice, string searchString)
        {
           if (null != m_networkConnection)
            {
                // The matched WSOW access point, which may be null, is passed so the engine can
                // search in that context.
                return m_networkConnection.SearchForMatchingDevice(numberOfRetries, networkDevice, searchString, this.WsowApFound);
            }

            return null;
        }

        /// <summary>
        /// Returns True if the IPAddress is Valid.
        /// </summary>
        /// <param name="ipAddress">The Network IPv4 address.</param>
        /// <returns>If the IP Address is valid.</returns>
        public bool IsValidIPAddress(string ipAddress)
        {
            m_logger.LogInfo("Entry...", LogCat.Network);
            if (null != m_networkConnection)
            {
                return m_networkConnection.IsValidIPAddress(ipAddress);
            }

            return false;
        }

        /// <summary>
        /// Returns True if the IPAddress is Valid.
        /// </summary>
        /// <param name="ipv6Address">The Network IPv6 address.</param>
        /// <returns>If the IPv6 Address is valid.</returns>
        public bool IsValidIPv6Address(string ipv6Address)
        {
            m_logger.LogInfo("Entry...", LogCat.Network);
            if (null != m_networkConnection)
            {
                return m_networkConnection.IsValidIPv6Address(ipv6Address);
            }

            return false;
        }

        /// <summary>
        /// Determines whether a host name is valid.
        /// </summary>
        /// <param name="hostname">The name of the host.</param>
        /// <returns>Whether the host name is valid.</returns>
        public bool IsValidIPHostname(string hostname)
        {
            m_logger.LogInfo("Entry...", LogCat.Network);
            if (null != m_networkConnection)
            {
                return m_networkConnection.IsValidIPHostname(hostname);
            }

            return false;
        }

        /// <summary>
        /// Returns True if the MacAddress is Valid.
        /// </summary>
        /// <param name="macAddress">The Network Mac address.</param>
        /// <returns>If the Mac Address is valid.</returns>
        public bool IsValidMACAddress(string macAddress)
        {
            m_logger.LogInfo("Entry...", LogCat.Network);
            if (null != m_networkConnection)
            {
                return m_networkConnection.IsValidMACAddress(macAddress);
            }

            return false;
        }

        /// <summary>
        /// Gets IPv4 address from IPv6 Address.
        /// </summary>
        /// <param name="ipv6Address">The IPv6 address.</param>
        /// <returns>The IPv4 address.</returns>
        public string GetIPV4FromIPv6(string ipv6Address)
        {
            // An empty string is returned when there is no network engine.
            var returnStatus = string.Empty;
            m_logger.LogInfo("Entry...GetIPV4FromIPv6 ", LogCat.Network);
            if (null != m_networkConnection)
            {
                returnStatus = m_networkConnection.GetIPV4FromIPv6(ipv6Address);
            }

            return returnStatus;
        }

        /// <summary>
        /// Builds the IP print path for the network device tha supports IPv4 and/or IPv6
        /// </summary>
        /// <param name="networkDevice">The network device.</param>
        /// <returns>Status of the operation.</returns>
        public ReturnStatusType BuildIPPrintPath(Installer_NetworkPrinter networkDevice)
        {
            ReturnStatusType returnStatus = ReturnStatusType.Failure;
            if (null != m_networkConnection)
            {
                returnStatus = m_networkConnection.BuildIPPrintPath(networkDevice);

                // Any result other than Success, including Warning, triggers one SDK restart and a
                // single retry.
                if (!returnStatus.Equals(ReturnStatusType.Success))
                {
                    // try SdiSdkShutdown, then SdiSdkStartup, then BuildIPPrintPath
                    // again to get around a bug in SDK 1.1.6 that was fixed in SDK 1.1.9.

                    m_logger.LogInfo("Initial call to BuildIPPrintPath() was not successful.", LogCat.Connect);
                    m_logger.LogInfo("Attempting SdiSdkShutdown.", LogCat.Connect);
                    // Shutdown must succeed before startup is tried. If it fails, the error is
                    // recorded here and returned at once, skipping the shared error report below.
                    returnStatus = m_networkConnection.SdiSdkShutdown(true);

                    if (!returnStatus.Equals(ReturnStatusType.Success))
                    {
                        m_logger.LogInfo("SdiSdkShutdown failed.", LogCat.Connect);
                        m_userErrors.SetError(UserError.CimErrConnectionsBuildIPPrintPath);
                        m_logger.InstallReportError(UserError.CimErrConnectionsBuildIPPrintPath + " : ConnectionManager.BuildIPPrintPath()1");
                        return returnStatus;
                    }

                    // Five seconds pass between SDK shutdown and startup.
                    Thread.Sleep(5000);
                    m_logger.LogInfo("Attempting SdiSdkStartup.", LogCat.Connect);
                    returnStatus = m_networkConnection.SdiSdkStartup(true);

                    // If the restart fails, the network engine is left shut down and callers get
                    // that failure.
                    if (!returnStatus.Equals(ReturnStatusType.Success))
                    {
                        m_logger.LogInfo("SdiSdkStartup failed.", LogCat.Connect);
                        m_userErrors.SetError(UserError.CimErrConnectionsBuildIPPrintPath);
                        m_logger.InstallReportError(UserError.CimErrConnectionsBuildIPPrintPath + " : ConnectionManager.BuildIPPrintPath()2");
                        return returnStatus;
                    }

                    m_logger.LogInfo("Retrying BuildIPPrintPath.", LogCat.Connect);
                    returnStatus = m_networkConnection.BuildIPPrintPath(networkDevice);

                    // A second failure is only logged here. The user error is set below only when
                    // the status is exactly Failure.
                    if (!returnStatus.Equals(ReturnStatusType.Success))
                    {
                        m_logger.LogInfo("Second call to BuildIPPrintPath() was not successful.", LogCat.Connect);
                        m_logger.LogError("BuildIPPrintPath() failed.", LogCat.Connect);
                    }
                }
            }

            // A final Warning or other non-success status is returned without setting a user
            // error.
            if (returnStatus.Equals(ReturnStatusType.Failure))
            {
                m_userErrors.SetError(UserError.CimErrConnectionsBuildIPPrintPath);
                m_logger.InstallReportError(UserError.CimErrConnectionsBuildIPPrintPath + " : ConnectionManager.BuildIPPrintPath()3");
            }

            return returnStatus;
        }

        /// <summary>
        /// This routine will look up Domain Naming Service (DNS) for a device and
        /// attempt to return the full host name.
        /// </summary>
        /// <param name="discoveredDevice">Current device to be retrieving domain name for.</param>
        /// <returns>Device with domain name attribute set.</returns>
        public Installer_NetworkPrinter RetrieveDomainNameFromDiscoveredDevice(Installer_NetworkPrinter discoveredDevice)
        {
            this.m_logger.LogInfo("Entry...", LogCat.Network);
            if (null != m_networkConnection)
            {
                return m_networkConnection.RetrieveDomainNameFromDiscoveredDevice(discoveredDevice);
            }

            // Unlike the other network members, this one throws instead of returning a fallback
            // when there is no network engine.
            throw new ApplicationException("Network connection not valid.");
        }


        /// <summary>
        /// Uninstall the USB hardware and connections.
        /// </summary>
        /// <returns>ReturnsStatus</returns>
        public ReturnStatusType Uninstall()
        {
            m_logger.LogInfo("Entry.", LogCat.Connect);
            // With no USB engine, uninstall reports Success, because there is nothing to remove.
            ReturnStatusType status = ReturnStatusType.Success;

            if (null != m_usbConnection)
            {
                status = m_usbConnection.RemoveAllUSBEndPoints();
            }

            m_logger.LogInfo("Uninstall returning " + status, LogCat.Connect);
            return status;
        }

        /// <summary>
        /// Remove SOW IO endpoints from the USB device.
        /// </summary>
        /// <returns>ReturnsStatus</returns>
        public ReturnStatusType RemoveUSBSOWIOStack()
        {
            m_logger.LogInfo("Entry.", LogCat.Connect);
            ReturnStatusType status = ReturnStatusType.Success;

            if (null != m_usbConnection)
            {
                // With no USB engine, this reports Success.
                status = m_usbConnection.RemoveUsbSowIo();
            }

            m_logger.LogInfo("RemoveUSBSOWIOStack returning " + status, LogCat.Connect);
            return status;
        }

        /// <summary>
        /// Remove all Print EndPoints from the USB Device.
        /// </summary>
        /// <returns>ReturnsStatus</returns>
        public ReturnStatusType RemoveAllUSBEndPoints()
        {
            m_logger.LogInfo("Entry.", LogCat.Connect);
            var status = ReturnStatusType.Success;

            if (null != m_usbConnection)
            {
                // With no USB engine, this reports Success.
                status = m_usbConnection.RemoveAllUSBEndPoints();
            }

            m_logger.LogInfo("Returning " + status, LogCat.Connect);
            return status;
        }

       /// <summary>
        /// Remove the All Endpoints leaving PnP.
        /// </summary>
        /// <returns>ReturnsStatus</returns>
        public ReturnStatusType RemovePrintEndPointsForSmartInstall()
        {
            m_logger.LogInfo("Entry.", LogCat.Connect);
            var status = ReturnStatusType.Success;

            if (null != m_usbConnection)
            {
                // With no USB engine, this reports Success.
                status = m_usbConnection.RemovePrintEndPointsForSmartInstall();
            }

            m_logger.LogInfo("Returning " + status, LogCat.Connect);
            return status;
        }

        /// <summary>
        /// Has the install cancelled.
        /// </summary>
        public void Cancel()
        {
            m_logger.LogInfo("Entry.", LogCat.Connect);

            // Stop any timer used for PnP complete estimates (instigated in listen for PnP events.)
            if (null != m_usbConnection)
            {
                // The timer is stopped only when a USB engine exists. Without one, simulated ticks
                // would keep firing after cancel.
                this.StopStatusEventUpdateTimer();
                m_logger.LogInfo("Issuing Cancel to USB Engine.", LogCat.Connect);
                m_usbConnection.Cancel();
            }

            // Stop running device discovery, shutdown SDK
            if (null != m_networkConnection)
            {
                m_logger.LogInfo("Stopping Network Discovery.", LogCat.Connect);
                // Discovery stops before SDK shutdown. Results of both calls are ignored, so
                // cancel always completes.
                m_networkConnection.StopDeviceDiscovery();
                m_logger.LogInfo("Shutting down SdiSdk.", LogCat.Connect);
                m_networkConnection.SdiSdkShutdown(true);
            }

            m_logger.LogInfo("Exit.", LogCat.Connect);
        }

        /// <summary>
        /// Check if the network device is in Direct Print mode, by looking
        /// for the Direct Print IP address and trying to reach the device.
        /// If not, it is in normal wired mode and we can continue.
        /// </summary>
        /// <param name="networkDevice">Our target device</param>
        /// <returns>true if in Direct Print mode, false if wired or wireless okay.</returns>
        public bool IsDeviceInDirectPrintMode(Installer_NetworkPrinter networkDevice)
        {
            m_logger.LogInfo("About to test if device is in Direct Print mode...", LogCat.Connect);
            var status = false;
            // A device at the Direct Print address that still answers through
            // GetDeviceByAddressNoDns is treated as not in Direct Print mode. IPv4Address must not
            // be null.
            if (networkDevice.IPv4Address.Equals(m_magicDirectPrintIpAddress))
            {
                // Device may be in Direct Print mode, so check
                m_logger.LogInfo("Device may be in Direct Print mode, it has the magic IP address = " + networkDevice.IPv4Address, LogCat.Connect);
                m_logger.LogInfo("About to try communicating with the device...", LogCat.Connect);
                // The lookup avoids DNS, so only the literal address is tried.
                IHPDevice hpDev = m_localDevs.GetDeviceByAddressNoDns(networkDevice.IPv4Address);
                if (hpDev == null)
                {
                    m_logger.LogInfo("Device is null, so device must be in Direct Print mode", LogCat.Connect);
                    status = true;
                }
            }

            // Finding Direct Print mode records a user error as well as returning true.
            if (status)
            {
                m_userErrors.SetError(UserError.CimErrConnectionsInDirectPrintMode);
                m_logger.InstallReportError(UserError.CimErrConnectionsInDirectPrintMode + " : ConnectionManager.IsDeviceInDirectPrintMode()");
                m_logger.LogError("Device *is* in Direct Print mode.", LogCat.Connect);
            }
            else
            {
                m_logger.LogInfo("Device is *not* in Direct Print mode", LogCat.Connect);
            }

            return status;
        }
        #endregion // Public Methods

        //-------------------------------------------------------------------------
        // Private Methods
        //-------------------------------------------------------------------------
        #region Private Methods

        /// <summary>
        /// Suscribes to Plug and Play events.
        /// </summary>
        private void SubscribeToPnPEvents()
        {
            m_logger.LogInfo("Entry.", LogCat.Connect);
            m_usbConnection.PnPConnectStart += new EventHandler(this.OnPnPConnectStartEvent);
            m_usbConnection.StatusEvent += new EventHandler(this.OnStatusEvent);
            m_usbConnection.PnPConnectComplete += new EventHandler(this.OnPnPConnectCompleteEvent);
            m_usbConnection.PnPDisconnect += new EventHandler(this.OnPnPDisconnectEvent);
        }

        /// <summary>
        /// Un-suscribes from Plug and Play events.
        /// </summary>
        private void UnSubscribeToPnPEvents()
        {
            m_logger.LogInfo("Entry.", LogCat.Connect);
            // Removal with a new delegate works because delegates to the same method on the same
            // instance compare equal.
            m_usbConnection.PnPConnectStart -= new EventHandler(this.OnPnPConnectStartEvent);
            m_usbConnection.StatusEvent -= new EventHandler(this.OnStatusEvent);
            m_usbConnection.PnPConnectComplete -= new EventHandler(this.OnPnPConnectCompleteEvent);
            m_usbConnection.PnPDisconnect -= new EventHandler(this.OnPnPDisconnectEvent);
        }

        /// <summary>
        /// Subscribe to device discovery events.
        /// </summary>
        private void SubscribeToDeviceDiscoveryEvents()
        {
            m_logger.LogInfo("Entry.", LogCat.Connect);
            m_networkConnection.StatusEvent += new EventHandler(this.OnStatusEvent);
            m_networkConnection.NetworkDeviceDiscoveryComplete += new EventHandler(this.OnDeviceDiscoveryCompleteEvent);
        }

        /// <summary>
        /// Un-subscribe to device discovery events.
        /// </summary>
        private void UnSubscribeToDeviceDiscoveryEvents()
        {
            m_logger.LogInfo("Entry.", LogCat.Connect);
            m_networkConnection.StatusEvent -= new EventHandler(this.OnStatusEvent);
            m_networkConnection.NetworkDeviceDiscoveryComplete -= new EventHandler(this.OnDeviceDiscoveryCompleteEvent);
        }

        /// <summary>
        /// Subscribe to Wsow Events.
        /// </summary>
        private void SubscribeToWsowEvents()
        {
            m_logger.LogInfo("Entry.", LogCat.Connect);
            // The flag is set before the handlers are attached, so the first WSOW status event is
            // already filtered.
            m_doingWsow = true;
            // The network engine's StatusEvent may also carry discovery handlers from
            // SubscribeToDeviceDiscoveryEvents. Each attachment forwards the event once more.
            m_networkConnection.StatusEvent += new EventHandler(this.OnStatusEvent);
            m_wirelessConnection.StatusEvent += new EventHandler(this.OnStatusEvent);
            m_wirelessConnection.WsowComplete += new EventHandler(this.OnWsowCompleteEvent);
        }

        /// <summary>
        /// Un Subcribe to Wsow event.
        /// </summary>
        private void UnSubscribeToWsowEvents()
        {
            m_logger.LogInfo("Entry.", LogCat.Connect);
            // Clearing the flag lets all status types through again.
            m_doingWsow = false;
            m_networkConnection.StatusEvent -= new EventHandler(this.OnStatusEvent);
            m_wirelessConnection.StatusEvent -= new EventHandler(this.OnStatusEvent);
            m_wirelessConnection.WsowComplete -= new EventHandler(this.OnWsowCompleteEvent);
        }

        /// <summary>
        /// StatusData event handler.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="eArgs">EventArgs containing the data being sent.</param>
        private void OnStatusEvent(object sender, EventArgs eArgs)
        {
            // The cast assumes every engine raises StatusEvent with StatusEventData. Any other
            // EventArgs type throws an InvalidCastException here.
            var data = (StatusEventData)eArgs;
            if (data.CurrentStatus.Equals(ReturnStatusType.Success))
            {
                // Only successful events update the step counters. UpdateStepCount also accepts
                // Working, but that status never reaches it from this handler.
                this.UpdateStepCount(data);
            }

            // While WSOW listeners are attached, the network and wireless engines share this
            // handler, so other status types are dropped here.
            if (m_doingWsow)
            {
                // While doing WSOW, only pass on WSOW search progress
                // and network discovery events.
                var type = ((StatusEventData)eArgs).EventType;
                if (type == StatusEventType.WsowSearchProgress ||
                    type == StatusEventType.NetworkDiscoveryStatus)
                {
                    // sender.ToString() needs a non-null sender from the engine.
                    this.FireStatusEvent(sender.ToString(), (StatusEventData)eArgs);
                }
                else
                {
                    m_logger.LogInfo("Swallowing non WsowSearchProgress event while doing Wsow", LogCat.Connect);
                }
            }
            else
            {
                this.FireStatusEvent(sender.ToString(), (StatusEventData)eArgs);
            }
        }

        /// <summary>
        /// The PnP start event handler.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="eArgs">EventArgs containing the data being sent.</param>
        private void OnPnPConnectStartEvent(object sender, EventArgs eArgs)
        {
            var data = (CompletionEventData)eArgs;
            this.FirePnPConnectStartEvent(sender.ToString(), data);
        }

        /// <summary>
        /// The PnP complete event handler.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="eArgs">EventArgs containing the data being sent.</param>
        private void OnPnPConnectCompleteEvent(object sender, EventArgs eArgs)
        {
            var data = (CompletionEventData)eArgs;
            // Setting the step count to the total lets the next PnPPercentComplete read reach the
            // full endpoint share, even if intermediate status events were never received.
            this.m_stepCountPnP = this.m_numStepsPnP;  // In case some events were missed, this may speed things up, but doesn't change the percentage.

            // When the event data is null, no completion is forwarded, and the timer keeps
            // running.
            if (data.IsNotNull())
            {
                if (data.EventType == StatusEventType.Complete)
                {
                    if (null != m_wirelessConnection)       // XP/Vista, or no wireless device.
                    {
                        // The port captured by USB PnP is handed to the wireless engine for device
                        // configuration only when the session is wireless and PnP succeeded.
                        if (CurrentConnection.Equals(DeviceConnectionType.Wireless))
                        {
                            if (data.Status == ReturnStatusType.Success)
                            {
                                // A failure here is logged and does not stop the PnP complete
                                // event from being forwarded.
                                try
                                {
                                    m_wirelessConnection.PortForDeviceConfig = m_usbConnection.CurrentPrinterPortName;
                                }
                                catch (Exception exception)
                                {
                                    m_logger.LogError("unable to set PortForDeviceConfig()", LogCat.Connect);
                                    m_logger.LogError(exception, LogCat.Connect);
                                }
                            }
                            else
                            {
                                m_logger.LogInfo("not seting PortForDeviceConfig because Status was not Success: " + data.Status, LogCat.Connect);
                            }
                        }
                    }
                }

                this.FirePnPConnectCompleteEvent(sender.ToString(), data);
            }
        }

        /// <summary>
        /// The PnP Disconnect event handler.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="eArgs">EventArgs containing the data being sent.</param>
        private void OnPnPDisconnectEvent(object sender, EventArgs eArgs)
        {
            var data = (CompletionEventData)eArgs;
            this.FirePnPDisconnectEvent(sender.ToString(), data);
        }

        /// <summary>
        /// Network device discovery complete event handler.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="eArgs">EventArgs containing the data being sent.</param>
        private void OnDeviceDiscoveryCompleteEvent(object sender, EventArgs eArgs)
        {
            var data = (CompletionEventData)eArgs;
            this.FireNetworkDeviceDiscoveryCompleteEvent(sender.ToString(), data);
            // The discovery subscriptions are removed after the completion event is forwarded, so
            // each StartDeviceDiscovery must subscribe again.
            this.UnSubscribeToDeviceDiscoveryEvents();
        }

        /// <summary>
        /// Wsow complete event handler.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="eArgs">EventArgs containing the data being sent.</param>
        private void OnWsowCompleteEvent(object sender, EventArgs eArgs)
        {
            var data = (CompletionEventData)eArgs;
            this.FireWsowCompleteEvent(sender.ToString(), data);
        }

        /// <summary>
        /// Sends status events to the caller.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="statusData">Status data.</param>
        private void FireStatusEvent(string sender, StatusEventData statusData)
        {
            // Events go out only when there is a subscriber and non-null data. Otherwise they are
            // dropped without being logged.
            if (StatusEvent.IsNotNull() && statusData.IsNotNull())
            {
                m_logger.LogInfo("Firing Status event: Percent Complete: " + this.m_pnpPercentComplete + ", Steps: " + this.m_stepCountPnP + " of " + this.m_numStepsPnP, LogCat.Connect);
                this.StatusEvent(sender, statusData);
            }
        }

        /// <summary>
        /// Sends PnP Connect Start events to the caller.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="pnpConnectStartData">CompletionEventData.</param>
        private void FirePnPConnectStartEvent(string sender, CompletionEventData pnpConnectStartData)
        {
            if (this.PnPConnectStart.IsNotNull() && pnpConnectStartData.IsNotNull())
            {
                m_logger.LogInfo("Firing PnPConnectStart event", LogCat.Connect);
                this.PnPConnectStart(sender, pnpConnectStartData);

                // Make sure the progress bar moves if the initial events moved it.
                var data = new StatusEventData(StatusEventType.ConnectModuleStatus, "StatusEvent after PnP has started.", ReturnStatusType.Success, true, string.Empty, string.Empty, 1, 0, this.m_numStepsPnP);
                this.FireStatusEvent("PnPConnectStart", data);
                // The simulated progress timer starts only when a PnPConnectStart subscriber
                // exists and the data is not null.
                this.StartStatusEventUpdateTimer();
            }
        }

        /// <summary>
        /// Sends PnP Connect Complete event to the caller.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="pnpConnectCompleteData">CompletionEventData.</param>
        private void FirePnPConnectCompleteEvent(string sender, CompletionEventData pnpConnectCompleteData)
        {
            if (this.PnPConnectComplete.IsNotNull() && pnpConnectCompleteData.IsNotNull())
            {
                // A final status with current step equal to total steps is sent before
                // PnPConnectComplete, so progress listeners see the last step first.
                var data = new StatusEventData(StatusEventType.Complete, "The Last Step of PnP", ReturnStatusType.Success, true, string.Empty, string.Empty, 1, this.m_numStepsPnP, this.m_numStepsPnP);
                this.FireStatusEvent("PnPConnectCompleteEvent", data);

                m_logger.LogInfo("Firing PnPConnectComplete event", LogCat.Connect);
                this.PnPConnectComplete(sender, pnpConnectCompleteData);
            }

            // Be done with fake times.
            this.StopStatusEventUpdateTimer();
        }

        /// <summary>
        /// Sends PnP Disconnect events to the caller.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="pnpDisconnectData">CompletionEventData.</param>
        private void FirePnPDisconnectEvent(string sender, CompletionEventData pnpDisconnectData)
        {
            if (this.PnPDisconnect.IsNotNull() && pnpDisconnectData.IsNotNull())
            {
                m_logger.LogInfo("Firing PnPDisconnect event", LogCat.Connect);
                this.PnPDisconnect(sender, pnpDisconnectData);
            }

            // Because SmartInstall un-plugs the device when the
            // OS is installed, avoid stopping the SI status update
            // timer prematurely.
            if (pnpDisconnectData.CompletionEventMessage.IsNotNull() &&
                pnpDisconnectData.CompletionEventMessage.Equals("SmartInstall"))
            {
                m_logger.LogInfo("PnPDisconnectEvent received during SmartInstall.  " +
                            "Not Stopping the Status Event Update timer.",
                            LogCat.Connect);
            }
            else
            {
                this.StopStatusEventUpdateTimer();
            }
        }

        /// <summary>
        /// Sends Network Device Discovery Complete events to the caller.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="networkDiscoveryCompleteData">CompletionEventData.</param>
        private void FireNetworkDeviceDiscoveryCompleteEvent(string sender, CompletionEventData networkDiscoveryCompleteData)
        {
            if (this.NetworkDeviceDiscoveryComplete.IsNotNull() && networkDiscoveryCompleteData.IsNotNull())
            {
                m_logger.LogInfo("Firing DeviceDiscoveryComplete event", LogCat.Connect);
                this.NetworkDeviceDiscoveryComplete(sender, networkDiscoveryCompleteData);
            }
        }

        /// <summary>
        /// Sends Wsow complete event to the caller.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="wsowCompleteData">
        /// The CompletionEventData containing the status result code
        /// from WSOW and the access point found.
        /// </param>
        private void FireWsowCompleteEvent(string sender, CompletionEventData wsowCompleteData)
        {
            if (this.WsowComplete.IsNotNull() && wsowCompleteData.IsNotNull())
            {
                m_logger.LogInfo("Firing WsowComplete event", LogCat.Connect);
                this.WsowComplete(sender, wsowCompleteData);
            }
        }

        /// <summary>
        /// Removes the connection members.
        /// </summary>
        /// <param name="connection">The connection.</param>
        private void RemoveConnectionMembers(ConnectionItem connection)
        {
            // List.Remove drops only the first matching entry.
            ConnectionsSupported.Remove(connection.ConnectionType);

            // The current connection is cleared only if it was the type being removed, so a
            // different default stays in place.
            if (m_currentConnection.Equals(connection.ConnectionType))
            {
                m_currentConnection = DeviceConnectionType.Unknown;
            }
        }

        /// <summary>
        /// Updates the connection members.
        /// </summary>
        /// <param name="connection">The connection.</param>
        private void UpdateConnectionMembers(ConnectionItem connection)
        {
            ConnectionsSupported.Add(connection.ConnectionType);

            // Only an item marked default changes the current connection.
            if (connection.IsDefaultConnection)
            {
                m_currentConnection = connection.ConnectionType;
            }
        }

        /// <summary>
        /// Get the number of steps from an event, unless the number of
        /// steps is zero and the current status indicates this is an
        /// issue.
        /// </summary>
        /// <param name="sed">StatusEventData Object</param>
        private void UpdateStepCount(StatusEventData sed)
        {
            m_logger.LogInfo("Event data received: "
                + "Current Step = " + sed.CurrentStep + ", "
                + "Number of steps = " + sed.NumberOfSteps, LogCat.Connect);

            var type = sed.EventType;
            // Only Complete-type events carry step counts that are used. Every other type is
            // logged and ignored.
            if (StatusEventType.Complete != type)
            {
                return;
            }

            if (sed.CurrentStatus.Equals(ReturnStatusType.Success) ||
                sed.CurrentStatus.Equals(ReturnStatusType.Working))
            {
                // m_numStepsPnP represents the number of endpoints found,
                // but we are only supposed to give 25% of the progress bar
                // for this part of the PnP action, and we will equate the
                // endpoints with that percentage.
                if (sed.NumberOfSteps > 0)
                {
                    this.m_numStepsPnP = sed.NumberOfSteps;
                }

                // The current step is taken as reported, even if it is lower than before. The
                // percentage itself still cannot go down, because ComputePercentComplete keeps the
                // maximum.
                this.m_stepCountPnP = sed.CurrentStep;
            }
        }

        /// <summary>
        /// Compute and return the percent complete for the endpoint
        /// steps, based on the current state.  Endpoint steps are
        /// very quick, so they are scaled to 25% of the total.
        /// </summary>
        /// <param name="stepsComplete">Steps complete in this area.</param>
        /// <param name="numSteps">Total steps in this area.</param>
        /// <returns>The percentage of progress bar used up at this time for this area.</returns>
        private int ComputePercentComplete(int stepsComplete, int numSteps)
        {
            // Do not allow the percentage to go backwards.
            var maxPercentComplete = this.m_pnpPercentComplete;

            // convert steps complete into a percentage of progress
            // to avoid going up past 25%
            var stepPercentComplete = m_percentOfProgressBarToUseForEndPoints * stepsComplete / Math.Max(numSteps - 1, 1);

            // if we get above 100, cap it at 100
            if (stepPercentComplete > 100)
            {
                // Any computed value above 100 is reported as exactly 100, even if the stored
                // percentage is already higher.
                maxPercentComplete = 100;
            }
            else if (stepPercentComplete > maxPercentComplete)
            {
                maxPercentComplete = stepPercentComplete;
            }

            return maxPercentComplete;
        }

        /// <summary>
        /// Starts the fake update timer, because until PnP is complete,
        /// we do not know how long a particular phase will take.  The
        /// Endpoints are installed quickly and would only take a few
        /// seconds, but on slow computers (especially VM's), it can
        /// take 20-30 seconds.  See PnPPercentComplete to see what
        /// is being updated in this routine.
        /// </summary>
        private void StartStatusEventUpdateTimer()
        {
            // If the update timer is not already started.
            if (ExtensionMethods.IsNull(m_statusUpdateTimer))
            {
                m_logger.LogInfo("PnP Status Event Timer Starting for: Plug-and-Play", LogCat.PnP);
                // To get what we want, we need some values.

                // How long is the thread active (in seconds)?
                var maximumTimeoutMilliSeconds = m_installerConfig.InstallationInfo.ThreadTimeoutSeconds;

                // The number of updates spread over the allocated time.
                var percentTimeoutBeganComputingPnPTime = 75;

                // How long is the estimated amount of time that we are allowed
                // to spend on this estimate.  63% of the maximum time allowed
                // in thread.
                var timeAllocatedForPnPEstimate = (this.m_installerConfig.InstallationInfo.ThreadTimeoutSeconds)
                    * m_percentOfThreadTimeoutToShowWaitingForFinish / 100;

                // The time between updates, so that 75 updates fill the
                // allocated time.
                var estimatePnpIterationTimeMilliSeconds =
                    1000 * timeAllocatedForPnPEstimate / percentTimeoutBeganComputingPnPTime;

                // Wait a twentieth of the update interval before the first update.
                var percentProgressPerUpdate =
                    estimatePnpIterationTimeMilliSeconds / 20;

                // The callback runs on a thread-pool thread, so OnStatusUpdateTick and StatusEvent
                // listeners can run at the same time as events raised by the engines.
                m_statusUpdateTimer =
                    new Timer(
                        this.OnStatusUpdateTick,
                        null,
                        percentProgressPerUpdate,
                        estimatePnpIterationTimeMilliSeconds);

                m_logger.LogInfo("PnP thread time out is " + maximumTimeoutMilliSeconds
                    + " seconds or " + maximumTimeoutMilliSeconds / 60 + " minutes.", LogCat.PnP);
                m_logger.LogInfo("PnP Percent Complete will start waiting for finish at "
                    + m_percentOfProgressBarToUseForEndPoints + "% (Progress bar value).", LogCat.PnP);
                m_logger.LogInfo("PnP Percent Complete is then optimized for waiting "
                    + timeAllocatedForPnPEstimate + " seconds or "
                    + timeAllocatedForPnPEstimate / 60 + " minutes.", LogCat.PnP);
                m_logger.LogInfo("PnP Percent Complete update time set for "
                    + estimatePnpIterationTimeMilliSeconds + " MSec or "
                    + estimatePnpIterationTimeMilliSeconds / 1000 + " seconds.", LogCat.PnP);
                m_logger.LogInfo("PnP Percent Complete maximum value is "
                    + m_maximumPercentCompleteDisplayed + "% and will stay at that value "
                    + "until PnP is complete, or until the thread times out.", LogCat.PnP);
            }
        }

        /// <summary>
        /// Stops the update timer when PnP is complete.
        /// </summary>
        private void StopStatusEventUpdateTimer()
        {
            if (ExtensionMethods.IsNotNull(m_statusUpdateTimer))
            {
                // The field is cleared, so a later StartStatusEventUpdateTimer call starts a new
                // timer.
                m_statusUpdateTimer.Dispose();
                m_statusUpdateTimer = null;
                m_logger.LogInfo("PnP Status Event Timer has been disposed. ", LogCat.PnP);
            }
        }

        /// <summary>
        /// Called when a Status Event Timer has elapsed, increment the fake percent complete.
        /// Based on the interval passed to the StartStatusEventUpdateTimer() function,
        /// the value is incremented by one until it reaches 99, to avoid conflict with
        /// the actual PnP event message that returns the last message.
        /// </summary>
        /// <param name="data">Unused timer state.</param>
        private void OnStatusUpdateTick(object data)
        {
            // The tick stops at 99 so the bar never shows completion before the real PnP complete
            // event. Only FirePnPConnectCompleteEvent reports the final step.
            if (this.m_pnpPercentComplete < m_maximumPercentCompleteDisplayed)
            {
                m_pnpPercentComplete++;
                // The current percentage goes out as the step of a 100-step total, so listeners
                // can read it directly as a percent.
                var statusData = new StatusEventData(StatusEventType.Complete, string.Empty, ReturnStatusType.Working, false, string.Empty, string.Empty, 0, this.m_pnpPercentComplete, 100);
                this.FireStatusEvent("PnPOnStatusUpdateTick", statusData);
            }
        }

        /// <summary>
        /// Retry BuildIPPrintPath when error.
        /// This code was added because of SDK 1.1.6 bug that was fixed in 1.1.9.
        /// Issue was that when SamplePrint driver is loaded, the IP print driver
        /// fails to extract the device IP address from the device (because devices
        /// are loaded at machine boot).  So the fix is to discover the device
        /// and then build the IP print path.
        /// </summary>
        /// <param name="networkDevice">The network device.</param>
        /// <returns>Status of the operation.</returns>
        private ReturnStatusType RetryBuildIPPrintPath(Installer_NetworkPrinter networkDevice)
        {
            m_logger.LogInfo(
                "Retrying BuildIPPrintPath() for " + networkDevice.ModelName +
                " IPv4Address: " + networkDevice.IPv4Address +
                " HostName: " + networkDevice.HostName +
                " HardwareAddress: " + networkDevice.HardwareAddress +
                " DomainName: " + networkDevice.DomainName,
                LogCat.Connect);

            var returnStatus = ReturnStatusType.Failure;
            var delayMilliSeconds = 10 * 1000; // 10 seconds.
            var maxNumberOfRetries = 3;
            var numberCount = 0;

            m_logger.LogInfo("delayMilliSeconds = " + delayMilliSeconds, LogCat.Connect);
            m_logger.LogInfo("maxNumberOfRetries = " + maxNumberOfRetries, LogCat.Connect);

            // This runs at most 3 attempts, each after a 10 second sleep, so a full failure waits
            // about 30 seconds. A success stops the loop early.
            while (numberCount < maxNumberOfRetries && !returnStatus.Equals(ReturnStatusType.Success))
            {
                Thread.Sleep(delayMilliSeconds);
                // A null m_networkConnection is not checked here, so callers must have a live
                // network engine.
                returnStatus = m_networkConnection.BuildIPPrintPath(networkDevice);
                numberCount++;
            }

            // The count of attempts actually made, from 1 to 3, is exposed through
            // RetriesAttemptedForBuildIPPrintPath.
            RetriesAttemptedForBuildIPPrintPath = numberCount;

            m_logger.LogInfo("Returning: " + returnStatus, LogCat.Connect);
            return returnStatus;
        }
        #endregion Private Methods
    }
}
