using System;
using System.Collections.Generic;

using IXVEVO.CommonTools.CSI;
using IXVEVO.DeviceCommunication.CSI;

namespace IXVEVO.InstallManager.CSI
{
    /// <summary>
    /// Runs the install stages for a user interface. Each stage taking an async flag runs off the
    /// caller's thread when it is true: it raises StatusEvent (StatusEventData) while it works and
    /// its completion event (CompletionEventData) when done, and returns INCOMPLETE at once.
    /// Otherwise it blocks and returns the final status.
    /// </summary>
    public interface IInstallManager
    {
        #region Events
        /// <summary>
        /// Raised by any stage run with async true. Its EventArgs is StatusEventData, and the
        /// completion events below carry CompletionEventData.
        /// </summary>
        event EventHandler StatusEvent;
        event EventHandler SystemChecksComplete;
        event EventHandler PrepareToInstallComplete;
        event EventHandler NetworkDeviceDiscoveryComplete;
        event EventHandler InstallComplete;
        event EventHandler PnPConnectStart;
        event EventHandler PnPConnectComplete;
        event EventHandler PnPDisconnect;
        event EventHandler UninstallComplete;
        event EventHandler PostInstallComplete;
        #endregion

        #region Properties
        bool IsReLaunch { get; }
        bool IsHWFirst { get; }
        bool IsUninstall { get; }
        bool IsForcedUninstall { get; }
        bool IsWirelessReConfig { get; set; }
        bool IsReConnect { get; set; }
        bool IsDocumentationOnlyInstall { get; }
        bool IsUpgrade { get; }
        bool HasConnections { get; }
        /// <summary>
        /// False when no connection is supported at all, so an empty list never counts as USB only.
        /// </summary>
        bool HasOnlyUSBConnection { get; }
        ProductInformationData ProductInfo { get; }
        InstallationInfoData InstallationInfo { get; }
        List<NavigationPageItem> NavigationPages { get; }
        string CurrentLocale { get; set; }
        bool CanCancel { get; }
        bool IsCleanupComplete { get; }

        /// <summary>
        /// Setting this also sets the connection manager's current connection.
        /// </summary>
        DeviceConnectionType ConnectionSelection { get; set; }
        IConnectionState ConnectionState { get; }
        DeviceDiscoverySelection DiscoverySelection { get; set; }
        List<DeviceConnectionType> ConnectionsSupported { get; }
        /// <summary>
        /// The product's model names joined by "|": models A and B give "A|B", and no models give
        /// an empty string.
        /// </summary>
        string NetworkModelFilter { get; }
        Installer_NetworkPrinter NetworkDeviceToInstall { get; set; }
        /// <summary>
        /// A new empty list at each discovery start. It is filled only when discovery ends with
        /// COMPLETE.
        /// </summary>
        List<Installer_NetworkPrinter> DiscoveredDevices { get; }
        /// <summary>
        /// True once StopNetworkDeviceDiscovery has been called, until the next start.
        /// </summary>
        bool LastDeviceDiscoveryStopped { get; }

        int SystemChecksPercentComplete { get; }
        int PrepareToInstallPercentComplete { get; }
        int PnPPercentComplete { get; }
        int NetworkDeviceDiscoveryPercentComplete { get; }
        int InstallPercentComplete { get; }
        int UninstallPercentComplete { get; }

        bool IsPnPStarted { get; }
        bool IsPnPComplete { get; }
        bool IsIPv4Available { get; }
        bool IsIPv6Available { get; }
        bool IsUserErrorPresent { get; }

        List<CustomerVisibleFeature> InstallFeaturesAvailable { get; }
        List<CustomerVisibleFeature> InstallFeaturesSelected { get; set; }
        bool IsForcedMinimumInstall { get; }
        bool IsMinimumInstall { get; set; }
        List<CustomerVisibleFeature> PostInstallFeaturesAvailable { get; }
        List<CustomerVisibleFeature> PostInstallFeaturesSelected { get; set; }

        bool IsInstallComplete { get; }
        bool IsPostInstallComplete { get; }
        bool IsRebootNeeded { get; }
        bool IsUninstallComplete { get; }

        bool DoesDeviceHaveWireless { get; }
        bool IsEthernetCableConnected { get; }
        bool IsDeviceAssociatedWithWifiNetwork { get; }
        List<WiFiNetworkArchitecture> CachedDiscoveredWifiList { get; set; }
        WiFiNetworkArchitecture CurrentWiFiNetwork { get; }
        WiFiNetworkArchitecture SelectedWifiNetwork { get; set; }
        List<WirelessVSACode> VsaCodes { get; set; }
        #endregion

        #region Methods
        ReturnStatusType Initialize();
        ReturnStatusType Cancel();
        ReturnStatusType Cleanup(bool async);
        ReturnStatusType RebootNow(uint seconds);

        ReturnStatusType RunSystemChecks(bool async);
        ReturnStatusType PrepareToInstall(bool async);
        ReturnStatusType Install(bool async, Installer_NetworkPrinter networkPrinter);
        ReturnStatusType PostInstall(bool async);
        ReturnStatusType Uninstall(bool async);

        LaunchActionItem GetHelpItem(string helpContent);
        List<string> GetUserErrors();
        string GetUserErrorTitle();
        void SetUserError(UserError userError);
        void ClearUserErrors();

        bool IsSupportedDeviceConnectedOnUSB();
        /// <summary>
        /// With refresh false, a search that finds nothing leaves the Smart Install state as it
        /// was.
        /// </summary>
        bool IsSmartInstallDeviceConnected(bool refresh);
        bool SwitchConnectedSmartInstallDevice();
        ReturnStatusType DisconnectSmartInstallDevice();
        ReturnStatusType RemovePrintEndPointsForSmartInstall();
        ReturnStatusType RemoveAllUSBEndPoints();
        /// <summary>
        /// Every engine with a driver model is tried even after one fails; the result is FAILED if
        /// any of them failed.
        /// </summary>
        ReturnStatusType UninstallPrintQueues();
        ReturnStatusType UninstallUSBSOWPrintQueue();
        ReturnStatusType ListenForPnPEvents();
        ReturnStatusType StopListeningForPnPEvents();

        /// <summary>
        /// Returns INCOMPLETE while the search runs, or FAILED if it cannot start.
        /// NetworkDeviceDiscoveryComplete is raised in both cases.
        /// </summary>
        ReturnStatusType StartNetworkDeviceDiscovery(string modelFilter, string address, DeviceDiscoveryType discoveryType);
        /// <summary>
        /// Ends the search with COMPLETE and keeps what was found so far. If discovery has already
        /// ended, no second completion event is raised.
        /// </summary>
        ReturnStatusType StopNetworkDeviceDiscovery();
        /// <summary>
        /// Returns the DiscoveredDevices list itself, which is replaced at the next start.
        /// </summary>
        List<Installer_NetworkPrinter> GetDiscoveredNetworkDevices();
        bool IsValidIPAddress(string ipAddress);
        bool IsValidIPv6Address(string ipv6Address);
        bool IsValidIPHostname(string hostname);
        bool IsValidMACAddress(string macAddress);

        ReturnStatusType ReLockPort();
        ReturnStatusType TurnOnRadio();
        List<WiFiNetworkArchitecture> GetDiscoveredWifiNetworks();
        ReturnStatusType SetCurrentWiFiNetwork();
        ReturnStatusType AssociateWithANetwork(WiFiNetworkArchitecture network);
        Installer_NetworkPrinter GetDeviceNetworkAttributes();
        List<WirelessVSACode> GetVSACodes();
        #endregion
    }
}
