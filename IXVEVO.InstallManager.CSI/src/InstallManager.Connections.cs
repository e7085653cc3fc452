using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;

using IXVEVO.CommonTools.CSI;
using IXVEVO.DeviceCommunication.CSI;
using IXVEVO.PDUObjects.CSI;

namespace IXVEVO.InstallManager.CSI
{
    /// <summary>
    /// Connection choice, network discovery, USB plug and play and wireless set-up, through the
    /// connection manager and its engines.
    /// </summary>
    public partial class InstallManager
    {
        /// <summary>
        /// Used when InstallationInfo.ThreadTimeoutSeconds is zero or negative: 120 s gives a
        /// one-shot timer due after 120000 ms.
        /// </summary>
        private const int DefaultDiscoveryTimeoutSeconds = 120;

        /// <summary>
        /// Guards the discovery fields and the timer. Engine completion, stop, timeout and a failed
        /// start can all reach FinishDiscovery, and only the first of them raises the event.
        /// </summary>
        private readonly object m_discoveryLock = new object();
        private bool m_discoveryRunning;
        private DeviceDiscoveryType m_discoveryType;
        private string m_discoveryAddress;
        private Timer m_discoveryTimer;
        private DeviceConnectionType m_connectionSelection;

        #region Connection
        public DeviceConnectionType ConnectionSelection
        {
            get { return m_connectionSelection; }
            set
            {
                m_connectionSelection = value;
                m_connectionManager.CurrentConnection = value;
            }
        }

        public IConnectionState ConnectionState { get; private set; }
        public List<DeviceConnectionType> ConnectionsSupported { get; private set; }
        /// <summary>
        /// HasOnlyUSBConnection needs this check because All on an empty list is true.
        /// </summary>
        public bool HasConnections { get { return ConnectionsSupported.Count > 0; } }
        public bool HasOnlyUSBConnection { get { return HasConnections && ConnectionsSupported.All(c => c.Equals(DeviceConnectionType.USB)); } }
        public bool IsIPv4Available { get { return m_connectionManager.IsIPv4Available; } }
        public bool IsIPv6Available { get { return m_connectionManager.IsIPv6Available; } }
        public bool IsSupportedDeviceConnectedOnUSB() { return m_connectionManager.IsSupportedDeviceConnectedOnUSB(); }

        public bool IsValidIPAddress(string ipAddress) { return m_connectionManager.IsValidIPAddress(ipAddress); }
        public bool IsValidIPv6Address(string ipv6Address) { return m_connectionManager.IsValidIPv6Address(ipv6Address); }
        public bool IsValidIPHostname(string hostname) { return m_connectionManager.IsValidIPHostname(hostname); }
        public bool IsValidMACAddress(string macAddress) { return m_connectionManager.IsValidMACAddress(macAddress); }
        #endregion

        #region Network discovery
        public DeviceDiscoverySelection DiscoverySelection { get; set; }
        public Installer_NetworkPrinter NetworkDeviceToInstall { get; set; }
        public List<Installer_NetworkPrinter> DiscoveredDevices { get; private set; }
        public bool LastDeviceDiscoveryStopped { get; private set; }
        public int NetworkDeviceDiscoveryPercentComplete { get { return m_connectionManager.DeviceDiscoveryPercentComplete; } }

        /// <summary>
        /// The exact model names of the product, as the network engine filters them.
        /// </summary>
        public string NetworkModelFilter
        {
            get
            {
                // No models give an empty filter instead of an exception.
                List<ModelInfoData> models = ProductInfo.Models ?? new List<ModelInfoData>();
                return string.Join("|", models.Select(m => m.DeviceModelName));
            }
        }

        /// <summary>
        /// Returns INCOMPLETE once the search runs; NetworkDeviceDiscoveryComplete follows, also
        /// when it cannot start or finds nothing within the thread timeout.
        /// </summary>
        public ReturnStatusType StartNetworkDeviceDiscovery(string modelFilter, string address, DeviceDiscoveryType discoveryType)
        {
            // A search by IP address with no address (the wireless reconfiguration) looks for the
            // printer of the last install.
            if (discoveryType.Equals(DeviceDiscoveryType.IPv4Address) && string.IsNullOrEmpty(address) && HasEarlierInstall)
            {
                address = m_installData.GetLastInstallIpAddress();
            }
            m_logger.LogInfo("Discovery by " + discoveryType + ": " + address, LogCat.InstallManager);
            // State is reset before the engine starts, so a completion arriving at once finds the
            // running flag and the new list.
            lock (m_discoveryLock)
            {
                DiscoveredDevices = new List<Installer_NetworkPrinter>();
                LastDeviceDiscoveryStopped = false;
                m_discoveryType = discoveryType;
                m_discoveryAddress = address;
                m_discoveryRunning = true;
            }
            // The network engine has no IPv6 lookup: the whole network is searched and the
            // printer with that address is kept.
            DeviceDiscoveryType searchType = discoveryType.Equals(DeviceDiscoveryType.IPv6Address) ? DeviceDiscoveryType.All : discoveryType;
            // A null filter is passed on as empty.
            ReturnStatusType status = m_connectionManager.StartDeviceDiscovery(modelFilter ?? string.Empty, address, searchType);
            if (!status.Equals(ReturnStatusType.INCOMPLETE))
            {
                m_logger.LogError("Discovery did not start: " + status, LogCat.InstallManager);
                // The completion event still follows on a pool thread rather than inside this
                // call.
                ThreadPool.QueueUserWorkItem(s => FinishDiscovery(ReturnStatusType.FAILED));
                return ReturnStatusType.FAILED;
            }
            int seconds = InstallationInfo.ThreadTimeoutSeconds > 0 ? InstallationInfo.ThreadTimeoutSeconds : DefaultDiscoveryTimeoutSeconds;
            lock (m_discoveryLock)
            {
                // If the engine has already completed, no timer is created.
                if (m_discoveryRunning)
                {
                    m_discoveryTimer = new Timer(s => OnDiscoveryTimeout(), null, seconds * 1000, Timeout.Infinite);
                }
            }
            return ReturnStatusType.INCOMPLETE;
        }

        public ReturnStatusType StopNetworkDeviceDiscovery()
        {
            // Set before the stop, so completion handlers see it.
            LastDeviceDiscoveryStopped = true;
            ReturnStatusType status = m_connectionManager.StopDeviceDiscovery();
            // When discovery has already ended, FinishDiscovery returns without raising the event.
            ThreadPool.QueueUserWorkItem(s => FinishDiscovery(ReturnStatusType.COMPLETE));
            return status;
        }

        public List<Installer_NetworkPrinter> GetDiscoveredNetworkDevices()
        {
            return DiscoveredDevices;
        }

        private void OnDiscoveryComplete(object sender, EventArgs e)
        {
            var data = e as CompletionEventData;
            // Any status other than Success, including missing event data, ends discovery as
            // FAILED.
            ReturnStatusType status = (data != null && data.Status.Equals(ReturnStatusType.Success)) ? ReturnStatusType.COMPLETE : ReturnStatusType.FAILED;
            ThreadPool.QueueUserWorkItem(s => FinishDiscovery(status));
        }

        private void OnDiscoveryTimeout()
        {
            // This check takes no lock; FinishDiscovery checks again under the lock, so a race
            // still gives one completion.
            if (m_discoveryRunning)
            {
                m_logger.LogError("Discovery timed out.", LogCat.InstallManager);
                m_connectionManager.StopDeviceDiscovery();
                m_userErrors.SetError(UserError.ThreadTimeout);
                FinishDiscovery(ReturnStatusType.FAILED);
            }
        }

        /// <summary>
        /// Ends the running discovery once: reads what it found and raises the completion event.
        /// </summary>
        private void FinishDiscovery(ReturnStatusType status)
        {
            lock (m_discoveryLock)
            {
                // A second caller returns here and raises nothing.
                if (!m_discoveryRunning)
                {
                    return;
                }
                m_discoveryRunning = false;
                if (m_discoveryTimer != null)
                {
                    // Disposed so that a timeout after completion has no effect.
                    m_discoveryTimer.Dispose();
                    m_discoveryTimer = null;
                }
                // On FAILED, DiscoveredDevices stays the empty list made at start.
                if (status.Equals(ReturnStatusType.COMPLETE))
                {
                    IEnumerable<Installer_NetworkPrinter> found = m_connectionManager.GetDiscoveredDevices();
                    if (m_discoveryType.Equals(DeviceDiscoveryType.IPv6Address))
                    {
                        // Where is lazy; ToList below runs the filter while the lock still holds
                        // m_discoveryAddress.
                        found = found.Where(p => HasIPv6Address(p, m_discoveryAddress));
                    }
                    DiscoveredDevices = found.ToList();
                }
            }
            if (DiscoveredDevices.Count > 0)
            {
                // Found on the network, the device set up over USB needs no more wireless set-up:
                // the wait page installs next.
                ConnectionState.RemoveState(ConnectionStatusType.USB_NEEDS_SWITCH);
            }
            m_logger.LogInfo("Discovery finished: " + status + ", " + DiscoveredDevices.Count + " found", LogCat.InstallManager);
            // Raised after the lock is released, so handlers that take it from another thread are
            // not blocked.
            RaiseCompletion(NetworkDeviceDiscoveryComplete, StatusEventType.NETWORK_DEVICE_DISCOVERY, status);
        }

        private static bool HasIPv6Address(Installer_NetworkPrinter printer, string address)
        {
            IPAddress wanted;
            // False when the printer lists no IPv6 address or the wanted address does not parse.
            if (string.IsNullOrEmpty(printer.IPv6Addresses) || !IPAddress.TryParse(address, out wanted))
            {
                return false;
            }
            // Parsed addresses are compared, not text, so "::1" and "0:0:0:0:0:0:0:1" match.
            foreach (string text in printer.IPv6Addresses.Split(new[] { ',', ';', ' ', '|' }, StringSplitOptions.RemoveEmptyEntries))
            {
                IPAddress candidate;
                if (IPAddress.TryParse(text, out candidate) && candidate.Equals(wanted))
                {
                    return true;
                }
            }
            return false;
        }

        private void OnConnectionStatusEvent(object sender, EventArgs e)
        {
            // Copied to a local so an unsubscribe between the check and the call cannot leave it
            // null.
            EventHandler handler = StatusEvent;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        #endregion

        #region USB plug and play
        public bool IsPnPStarted { get; private set; }
        public bool IsPnPComplete { get; private set; }
        public int PnPPercentComplete { get { return m_connectionManager.PnPPercentComplete; } }

        /// <summary>
        /// StartedPNP tells the connection choice page to listen again when it is shown anew.
        /// </summary>
        public ReturnStatusType ListenForPnPEvents()
        {
            ReturnStatusType status = m_connectionManager.ListenForPnPEvents();
            // StartedPNP is set only when listening returned Success, and cleared otherwise.
            SetConnectionState(ConnectionStatusType.StartedPNP, status.Equals(ReturnStatusType.Success));
            return status;
        }

        public ReturnStatusType StopListeningForPnPEvents()
        {
            // Cleared before the stop, whatever the stop returns.
            ConnectionState.RemoveState(ConnectionStatusType.StartedPNP);
            return m_connectionManager.StopListeningForPnPEvents();
        }
        public ReturnStatusType RemoveAllUSBEndPoints() { return m_connectionManager.RemoveAllUSBEndPoints(); }
        public ReturnStatusType RemovePrintEndPointsForSmartInstall() { return m_connectionManager.RemovePrintEndPointsForSmartInstall(); }
        public ReturnStatusType DisconnectSmartInstallDevice() { return m_connectionManager.RemovePrintEndPointsForSmartInstall(); }

        /// <summary>
        /// Smart Install devices are found and switched by the device switch, when one is
        /// registered. A device found marks the Smart Install path (SmartInstallDevice), which
        /// holds through the switch and the unplugging until a refresh finds no device.
        /// </summary>
        public bool IsSmartInstallDeviceConnected(bool refresh)
        {
            // False without Smart Install support or without a registered device switch.
            bool connected = ProductInfo.SupportsSmartInstall && m_deviceSwitch != null && m_deviceSwitch.IsSmartInstallDeviceConnected(NetworkModelFilter);
            // A miss without refresh keeps SmartInstallDevice, so the path survives the switch and
            // the unplugging.
            if (connected || refresh)
            {
                SetConnectionState(ConnectionStatusType.SmartInstallDevice, connected);
            }
            return connected;
        }

        public bool SwitchConnectedSmartInstallDevice()
        {
            return m_deviceSwitch != null && m_deviceSwitch.SwitchConnectedSmartInstallDevice(NetworkModelFilter);
        }

        /// <summary>
        /// Removes every queue of the product's drivers, as before a new install.
        /// </summary>
        public ReturnStatusType UninstallPrintQueues()
        {
            ReturnStatusType status = ReturnStatusType.COMPLETE;
            // Engines with no driver model are skipped; a failure does not stop the remaining
            // engines.
            foreach (InstallPDUEngine engine in m_engines.Where(e => !string.IsNullOrEmpty(e.PrintDriverModelName)))
            {
                if (engine.UninstallPrintQueues(engine.PrintDriverModelName).Equals(ReturnStatusType.FAILED))
                {
                    status = ReturnStatusType.FAILED;
                }
            }
            return status;
        }

        public ReturnStatusType UninstallUSBSOWPrintQueue()
        {
            // Read once, before any queue is removed.
            string port = m_connectionManager.CurrentPrinterUSBPortName;
            foreach (InstallPDUEngine engine in m_engines.Where(e => !string.IsNullOrEmpty(e.PrintDriverModelName)))
            {
                engine.UninstallUSBSOWPrinter(engine.PrintDriverModelName, port);
            }
            return m_connectionManager.RemoveUSBSOWIOStack();
        }

        private void OnPnPConnectStart(object sender, EventArgs e)
        {
            IsPnPStarted = true;
            Forward(PnPConnectStart, e);
        }

        /// <summary>
        /// A device plugged in for the wireless choice is set up for wireless over USB: the wait
        /// page configures it (USB_NEEDS_SWITCH, until discovery finds it on the network) and the
        /// unplug page removes its USB queue (USBSOWDeviceConnected). The states are set before
        /// the pages hear the event.
        /// </summary>
        private void OnPnPConnectComplete(object sender, EventArgs e)
        {
            var data = e as CompletionEventData;
            // Missing event data counts as not complete.
            IsPnPComplete = data != null && data.Status.Equals(ReturnStatusType.Success);
            if (IsPnPComplete)
            {
                bool wirelessOverUSB = ConnectionSelection.Equals(DeviceConnectionType.WirelessNetwork);
                // Both flags move together: set for the wireless choice, cleared for any other.
                SetConnectionState(ConnectionStatusType.USBSOWDeviceConnected | ConnectionStatusType.USB_NEEDS_SWITCH, wirelessOverUSB);
            }
            Forward(PnPConnectComplete, e);
        }

        private void OnPnPDisconnect(object sender, EventArgs e)
        {
            IsPnPComplete = false;
            Forward(PnPDisconnect, e);
        }

        private void Forward(EventHandler handler, EventArgs e)
        {
            if (handler != null)
            {
                handler(this, e);
            }
        }
        #endregion

        #region Wireless
        public bool DoesDeviceHaveWireless { get { return m_connectionManager.DoesDeviceHaveWireless; } }
        public bool IsEthernetCableConnected { get { return m_connectionManager.IsEthernetCableConnected; } }
        public bool IsDeviceAssociatedWithWifiNetwork { get { return m_connectionManager.IsDeviceAssociatedWithWifiNetwork; } }
        public List<WiFiNetworkArchitecture> CachedDiscoveredWifiList { get; set; }
        public WiFiNetworkArchitecture CurrentWiFiNetwork { get; private set; }
        public WiFiNetworkArchitecture SelectedWifiNetwork { get; set; }
        public List<WirelessVSACode> VsaCodes { get; set; }

        public ReturnStatusType ReLockPort() { return m_connectionManager.ReLockPort(); }
        public ReturnStatusType TurnOnRadio() { return m_connectionManager.TurnOnRadio(); }
        public List<WiFiNetworkArchitecture> GetDiscoveredWifiNetworks() { return m_connectionManager.GetDiscoveredWifiNetworks(); }
        public ReturnStatusType AssociateWithANetwork(WiFiNetworkArchitecture network) { return m_connectionManager.AssociateWithANetwork(network); }
        public Installer_NetworkPrinter GetDeviceNetworkAttributes() { return m_connectionManager.GetDeviceNetworkAttributes(); }
        public List<WirelessVSACode> GetVSACodes() { return m_connectionManager.GetVSACodes(); }

        public ReturnStatusType SetCurrentWiFiNetwork()
        {
            CurrentWiFiNetwork = m_connectionManager.GetCurrentWiFiNetwork();
            // A null network gives FAILED and also clears CurrentWiFiNetwork.
            return CurrentWiFiNetwork != null ? ReturnStatusType.COMPLETE : ReturnStatusType.FAILED;
        }
        #endregion
    }
}
