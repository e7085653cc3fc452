// Stand-in Windows PC (not product code): the PC's Wi-Fi, for IWifiApi (WifiApi over the Native Wifi
// API in production). The PC has one WLAN interface. The networks in range, which are also its
// stored profiles, are the entries of wlan.txt: SSID, encryption (WiFiEncryptionType name), key,
// the IPv4 address the PC gets on that network, band (E24GHz unless E5GHz). The network it is on
// is the "connected" entry of wlanstate.txt.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using IXVEVO.CommonTools.CSI;
using IXVEVO.ConnectManager.CSI;
using IXVEVO.DeviceCommunication.CSI;

namespace WindowsHost
{
    public class HostWifiApi : IWifiApi
    {
        public static readonly Guid InterfaceGuid = new Guid("0b1d5c3e-7a2f-4e61-9c38-5d2e8f4a6b10");

        private readonly ILogger m_logger;

        public HostWifiApi(ILogger logger)
        {
            m_logger = logger;
        }

        /// <summary>The entry of the network the PC is on, or null.</summary>
        public static string[] ConnectedNetwork()
        {
            string[] state = HostTable.Find("wlanstate", "connected");
            return state == null ? null : HostTable.Find("wlan", state[1]);
        }

        public Guid GetSingleActiveWirelessInterfaceGuid()
        {
            return ConnectedNetwork() == null ? Guid.Empty : InterfaceGuid;
        }

        public WiFiNetworkArchitecture GetActiveWifiProfile()
        {
            string[] network = ConnectedNetwork();
            return network == null ? null : ToNetwork(network);
        }

        public string GetActiveWifiProfileRaw()
        {
            string[] network = ConnectedNetwork();
            return network == null ? null : GetWsowProfileTemplate(network[0]);
        }

        public bool UpdateNetworkList()
        {
            HostState.Record("wlan scan");
            return true;
        }

        public List<string> GetWsowAccessPoints(string wsowRegEx)
        {
            return HostTable.Read("wlan").Select(n => n[0]).Where(ssid => Regex.IsMatch(ssid, wsowRegEx)).ToList();
        }

        public List<WsowApInfo> GetWsowAccessPointsWithInformationElements(string wsowRegEx, List<ModelInfoData> models)
        {
            return GetWsowAccessPoints(wsowRegEx).Select(ssid => new WsowApInfo { Ssid = ssid, AwcVersion = "1.0" }).ToList();
        }

        public string GetWsowProfileTemplate(string ssid)
        {
            return "<WLANProfile><name>" + System.Security.SecurityElement.Escape(ssid) + "</name></WLANProfile>";
        }

        public bool SwitchHostToWiFiNetwork(string profileXml, string profileName)
        {
            string ssid = profileName ?? Regex.Match(profileXml ?? string.Empty, "<name>(.*?)</name>").Groups[1].Value;
            bool known = HostTable.Find("wlan", ssid) != null;
            if (known)
            {
                HostTable.Put("wlanstate", "connected", ssid);
            }
            HostState.Record("wlan connect " + ssid + " -> " + known);
            return known;
        }

        public bool WaitForConnectedState(int seconds, Guid interfaceGuid, string ssid, string backupProfileXml)
        {
            string[] network = ConnectedNetwork();
            return interfaceGuid == InterfaceGuid && network != null && network[0] == ssid;
        }

        public List<WiFiNetworkArchitecture> GetAllWifiProfiles()
        {
            return HostTable.Read("wlan").Select(ToNetwork).ToList();
        }

        private WiFiNetworkArchitecture ToNetwork(string[] entry)
        {
            string[] network = entry.Concat(Enumerable.Repeat(string.Empty, 5)).ToArray();
            var wifi = new WiFiNetworkArchitecture(m_logger);
            wifi.AccessPointSSID = network[0];
            WiFiEncryptionType encryption;
            wifi.AccessPointEncryptionType = Enum.TryParse(network[1], out encryption) ? encryption : WiFiEncryptionType.Unknown;
            wifi.SetPassword(network[2]);
            wifi.AccessPointBand = network[4] == "E5GHz" ? WifiBand.E5GHz : WifiBand.E24GHz;
            string[] connected = ConnectedNetwork();
            wifi.AccessPointIsConnected = connected != null && connected[0] == network[0];
            return wifi;
        }
    }
}
