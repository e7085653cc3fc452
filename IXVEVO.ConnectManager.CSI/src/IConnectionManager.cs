using System;
using System.Collections.Generic;
using IXVEVO.CommonTools.CSI;
using IXVEVO.DeviceCommunication.CSI;

namespace IXVEVO.ConnectManager.CSI
{
    /// <summary>
    /// The connections of an install (USB, network, wireless) as the install manager sees them.
    /// </summary>
    public interface IConnectionManager
    {
        event EventHandler PnPConnectStart;
        event EventHandler PnPConnectComplete;
        event EventHandler StatusEvent;
        event EventHandler PnPDisconnect;
        event EventHandler NetworkDeviceDiscoveryComplete;
        event EventHandler WsowComplete;

        List<DeviceConnectionType> ConnectionsSupported { get; set; }
        DeviceConnectionType CurrentConnection { get; set; }
        int PnPPercentComplete { get; }
        Installer_NetworkPrinterPort CurrentNetworkPrinterPort { get; set; }
        string CurrentPrinterUSBPortName { get; set; }
        List<ModelInfoData> Models { get; set; }
        string CoInstallerFinishEventName { get; set; }
        bool IsFireWallEnabled { get; }
        bool IsIPv4Available { get; }
        bool IsIPv6Available { get; }
        bool IsDeviceDiscoveryDone { get; }
        int DeviceDiscoveryPercentComplete { get; }
        string PortForDeviceConfig { get; set; }
        int RetriesAttemptedForBuildIPPrintPath { get; }
        bool DoesDeviceHaveWireless { get; }
        bool IsEthernetCableConnected { get; }
        bool IsDeviceAssociatedWithWifiNetwork { get; }
        string WsowApFoundSsid { get; }
        WsowApInfo WsowApFound { get; }
        Installer_NetworkPrinter WsowDeviceNetworkAttributes { get; }
        WiFiNetworkArchitecture WsowPreqPcWifiNetwork { get; }

        ReturnStatusType Initialize();
        ReturnStatusType Startup(SdiSdkLoggingLevel sdiSdkLoggingLevel);
        ReturnStatusType Shutdown();
        bool IsSupportedDeviceConnectedOnUSB();
        ReturnStatusType SuppressPnP();
        ReturnStatusType UnsuppressPnP();
        ReturnStatusType ListenForPnPEvents();
        ReturnStatusType StopListeningForPnPEvents();
        ReturnStatusType StartDeviceDiscovery(string searchString, string inputString, DeviceDiscoveryType discoveryType);
        ReturnStatusType StopDeviceDiscovery();
        List<Installer_NetworkPrinter> GetDiscoveredDevices();
        ReturnStatusType GetIPv6Addresses(Installer_NetworkPrinter networkDevice);
        ReturnStatusType ReLockPort();
        void ReleaseExclusiveLock();
        ReturnStatusType TurnOnRadio();
        List<WiFiNetworkArchitecture> GetDiscoveredWifiNetworks();
        List<WiFiNetworkArchitecture> GetWifiNetworksWithSSID(string ssid);
        Installer_NetworkPrinter GetDeviceNetworkAttributes();
        ReturnStatusType AssociateWithANetwork(WiFiNetworkArchitecture accessPointCredentials);
        List<WirelessVSACode> GetVSACodes();
        WiFiNetworkArchitecture GetCurrentWiFiNetwork();
        WiFiNetworkArchitecture GetActiveWifiProfile();
        List<WiFiNetworkArchitecture> GetAllWifiProfiles();
        ReturnStatusType ListenForWsowEvents();
        ReturnStatusType StopListeningForWsowEvents();
        bool IsWsowSupported();
        bool DoWirelessSetupOfWireless();
        bool IsPcReconnectedToNetwork();
        bool WsowPrerequisitesMet();
        Installer_NetworkPrinter SearchForMatchingDevice(int numberOfRetries, Installer_NetworkPrinter networkDevice, string searchString);
        bool IsValidIPAddress(string ipAddress);
        bool IsValidIPv6Address(string ipv6Address);
        bool IsValidIPHostname(string hostname);
        bool IsValidMACAddress(string macAddress);
        string GetIPV4FromIPv6(string ipv6Address);
        ReturnStatusType BuildIPPrintPath(Installer_NetworkPrinter networkDevice);
        Installer_NetworkPrinter RetrieveDomainNameFromDiscoveredDevice(Installer_NetworkPrinter discoveredDevice);
        ReturnStatusType Uninstall();
        ReturnStatusType RemoveUSBSOWIOStack();
        ReturnStatusType RemoveAllUSBEndPoints();
        ReturnStatusType RemovePrintEndPointsForSmartInstall();
        void Cancel();
        bool IsDeviceInDirectPrintMode(Installer_NetworkPrinter networkDevice);
    }
}
