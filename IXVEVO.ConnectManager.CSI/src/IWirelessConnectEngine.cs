using System;
using System.Collections.Generic;
using IXVEVO.CommonTools.CSI;
using IXVEVO.DeviceCommunication.CSI;

namespace IXVEVO.ConnectManager.CSI
{
    /// <summary>
    /// The printer's Wi-Fi set-up: through its wireless data model, or over its set-up hotspot
    /// (WSOW) from this PC's Wi-Fi.
    /// </summary>
    public interface IWirelessConnectEngine
    {
        event EventHandler StatusEvent;
        event EventHandler WsowComplete;

        string PortForDeviceConfig { get; set; }
        bool DoesDeviceHaveWireless { get; }
        bool IsEthernetCableConnected { get; }
        bool IsDeviceAssociatedWithANetwork { get; }
        string WsowRegExMatchString { get; set; }
        bool SupportsAWCInformationElement { get; set; }
        string WsowApFoundSsid { get; }
        WsowApInfo WsowApFound { get; }
        Installer_NetworkPrinter WsowDeviceNetworkAttributes { get; }
        WiFiNetworkArchitecture WsowPrereqPcWifiNetwork { get; }

        ReturnStatusType ReLockPort();
        void ReleaseExclusiveLock();
        ReturnStatusType TurnOnRadio();
        List<WiFiNetworkArchitecture> GetDiscoveredWifiNetworks();
        List<WiFiNetworkArchitecture> GetWifiNetworksWithSSID(string SSID);
        Installer_NetworkPrinter GetDeviceNetworkAttributes();
        ReturnStatusType AssociateWithANetwork(WiFiNetworkArchitecture accessPointCredentials);
        List<WirelessVSACode> GetVSACodes();
        WiFiNetworkArchitecture GetCurrentWiFiNetwork();
        WiFiNetworkArchitecture GetActiveWifiProfile();
        List<WiFiNetworkArchitecture> GetAllWifiProfiles();
        bool DoWirelessSetupOfWireless();
        bool IsPcReconnectedToNetwork();
        bool WsowPrerequisitesMet(List<ModelInfoData> models);
    }
}
