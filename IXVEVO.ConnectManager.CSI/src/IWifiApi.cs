using System;
using System.Collections.Generic;
using IXVEVO.CommonTools.CSI;
using IXVEVO.DeviceCommunication.CSI;

namespace IXVEVO.ConnectManager.CSI
{
    /// <summary>
    /// This PC's Wi-Fi as WSOW needs it: the active network and its key, the printers' set-up
    /// hotspots in range, and switching between networks.
    /// </summary>
    public interface IWifiApi
    {
        /// <summary>The only connected Wi-Fi interface; Guid.Empty for none or several.</summary>
        Guid GetSingleActiveWirelessInterfaceGuid();
        WiFiNetworkArchitecture GetActiveWifiProfile();
        string GetActiveWifiProfileRaw();
        bool UpdateNetworkList();
        List<string> GetWsowAccessPoints(string wsowRegEx);
        List<WsowApInfo> GetWsowAccessPointsWithInformationElements(string wsowRegEx, List<ModelInfoData> models);
        string GetWsowProfileTemplate(string ssid);
        /// <summary>Connects by a temporary profile XML, or by a stored profile name.</summary>
        bool SwitchHostToWiFiNetwork(string profileXml, string profileName);
        bool WaitForConnectedState(int seconds, Guid interfaceGuid, string ssid, string backupProfileXml);
        List<WiFiNetworkArchitecture> GetAllWifiProfiles();
    }
}
