using System;
using System.Collections.Generic;

namespace IXVEVO.ConnectManager.CSI
{
    /// <summary>
    /// This PC's Wi-Fi through the Native Wifi API (wlanapi).
    /// </summary>
    public interface IManagedWiFi
    {
        bool OpenHandle();
        bool CloseHandle();
        ManagedWiFi.WLAN_INTERFACE_INFO_LIST GetInterfaceList();
        ManagedWiFi.WLAN_AVAILABLE_NETWORK_LIST GetVisibleNetworkList(ref Guid interfaceGuid);
        string GetProfile(ref Guid interfaceGuid, string profileName, int flags, int access);
        bool Scan(Guid interfaceGuid);
        NativeWifi.Wlan.WlanConnectionAttributes GetWlanConnectionAttributes(ref Guid interfaceGuid);
        NativeWifi.Wlan.WlanBssEntry[] GetNetworkBssList(ref Guid interfaceGuid, NativeWifi.Wlan.Dot11Ssid ssid, NativeWifi.Wlan.Dot11BssType bssType, bool securityEnabled);
        List<WsowApInfo> GetNetworkBssListIeInfo(ref Guid interfaceGuid, string hpSetupWsowRegEx);
        List<WsowApInfo> GetNetworkBssListIeInfo(ref Guid interfaceGuid, NativeWifi.Wlan.Dot11Ssid ssid, NativeWifi.Wlan.Dot11BssType bssType, bool securityEnabled, string hpSetupWsowRegEx);
        NativeWifi.Wlan.WlanProfileInfo[] GetProfiles(ref Guid interfaceGuid);
        ManagedWiFi.WLAN_AVAILABLE_NETWORK GetActiveNetwork(ref ManagedWiFi.WLAN_AVAILABLE_NETWORK_LIST networkList);
        ManagedWiFi.WLAN_AVAILABLE_NETWORK GetNetwork(string ssid, ref ManagedWiFi.WLAN_AVAILABLE_NETWORK_LIST networkList);
        string GetBssTypeString(ManagedWiFi.DOT11_BSS_TYPE dot11BssType);
        string GetAuthAlgoString(ManagedWiFi.DOT11_AUTH_ALGORITHM dot11AuthAlgo);
        string GetCipherAlgoString(ManagedWiFi.DOT11_CIPHER_ALGORITHM dot11CipherAlgo);
        bool LanDisconnect(ref Guid interfaceGuid);
        bool SetProfile(ref Guid interfaceGuid, string profileXML, string profileSecurity, bool overWrite);
        bool LanConnect(ref Guid interfaceGuid, string profileXml, string profileName);
        NativeWifi.Wlan.WlanInterfaceState GetCurrentInterfaceState(Guid interfaceGuid);
    }
}
