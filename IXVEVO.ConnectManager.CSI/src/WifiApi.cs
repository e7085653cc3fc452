using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;
using IXVEVO.CommonTools.CSI;
using IXVEVO.DeviceCommunication.CSI;

namespace IXVEVO.ConnectManager.CSI
{
    /// <summary>
    /// IWifiApi over the Native Wifi API (ManagedWiFi). Profiles are read as WLAN profile XML with
    /// the key in plain text where Windows allows it, otherwise decrypted by the encryption handler.
    /// </summary>
    public class WifiApi : IWifiApi
    {
        private const int WLAN_PROFILE_GET_PLAINTEXT_KEY = 4;
        private const int ScanSettleMilliseconds = 4000;
        private static readonly XNamespace Wlan = "http://www.microsoft.com/networking/WLAN/profile/v1";

        private readonly ILogger m_logger;
        private readonly IManagedWiFi m_wifi;
        private readonly IEncryptionHandler m_encryptionHandler;

        public WifiApi(ILogger logger, IManagedWiFi managedWiFi, IEncryptionHandler encryptionHandler)
        {
            m_logger = logger;
            m_wifi = managedWiFi;
            m_encryptionHandler = encryptionHandler;
        }

        public Guid GetSingleActiveWirelessInterfaceGuid()
        {
            List<Guid> connected = WithHandle(() => Interfaces()
                .Where(i => i.isState == ManagedWiFi.WLAN_INTERFACE_STATE.wlan_interface_state_connected)
                .Select(i => i.InterfaceGuid).ToList());
            return connected.Count == 1 ? connected[0] : Guid.Empty;
        }

        public string GetActiveWifiProfileRaw()
        {
            Guid guid = GetSingleActiveWirelessInterfaceGuid();
            if (guid == Guid.Empty)
            {
                return null;
            }
            return WithHandle(() =>
            {
                string profileName = m_wifi.GetWlanConnectionAttributes(ref guid).profileName;
                return string.IsNullOrEmpty(profileName) ? null : m_wifi.GetProfile(ref guid, profileName, WLAN_PROFILE_GET_PLAINTEXT_KEY, 0);
            });
        }

        public WiFiNetworkArchitecture GetActiveWifiProfile()
        {
            string xml = GetActiveWifiProfileRaw();
            if (xml == null)
            {
                return null;
            }
            WiFiNetworkArchitecture network = ToNetwork(xml);
            network.AccessPointIsConnected = true;
            Guid guid = GetSingleActiveWirelessInterfaceGuid();
            var ssid = new NativeWifi.Wlan.Dot11Ssid { SSID = new byte[32] };
            byte[] name = Encoding.UTF8.GetBytes(network.AccessPointSSID);
            Array.Copy(name, ssid.SSID, Math.Min(name.Length, 32));
            ssid.SSIDLength = (uint)Math.Min(name.Length, 32);
            NativeWifi.Wlan.WlanBssEntry[] bss = WithHandle(() => m_wifi.GetNetworkBssList(ref guid, ssid, NativeWifi.Wlan.Dot11BssType.Infrastructure, network.AccessPointEncryptionType != WiFiEncryptionType.none));
            network.AccessPointBand = bss.Length == 0 ? WifiBand.Unknown
                : bss[0].chCenterFrequency < 3000000 ? WifiBand.E24GHz : WifiBand.E5GHz;
            return network;
        }

        public List<WiFiNetworkArchitecture> GetAllWifiProfiles()
        {
            return WithHandle(() =>
            {
                var networks = new List<WiFiNetworkArchitecture>();
                foreach (Guid interfaceGuid in Interfaces().Select(i => i.InterfaceGuid))
                {
                    Guid guid = interfaceGuid;
                    foreach (NativeWifi.Wlan.WlanProfileInfo profile in m_wifi.GetProfiles(ref guid))
                    {
                        string xml = m_wifi.GetProfile(ref guid, profile.profileName, WLAN_PROFILE_GET_PLAINTEXT_KEY, 0);
                        if (xml != null)
                        {
                            networks.Add(ToNetwork(xml));
                        }
                    }
                }
                return networks;
            });
        }

        public bool UpdateNetworkList()
        {
            bool scanned = WithHandle(() => Interfaces().Select(i => m_wifi.Scan(i.InterfaceGuid)).ToList().Contains(true));
            Thread.Sleep(ScanSettleMilliseconds);
            return scanned;
        }

        public List<string> GetWsowAccessPoints(string wsowRegEx)
        {
            return WithHandle(() => Interfaces().SelectMany(i =>
            {
                Guid guid = i.InterfaceGuid;
                ManagedWiFi.WLAN_AVAILABLE_NETWORK[] visible = m_wifi.GetVisibleNetworkList(ref guid).Networks ?? new ManagedWiFi.WLAN_AVAILABLE_NETWORK[0];
                return visible.Select(n => n.dot11Ssid.ucSSID);
            }).Where(ssid => Regex.IsMatch(ssid, wsowRegEx)).Distinct().ToList());
        }

        public List<WsowApInfo> GetWsowAccessPointsWithInformationElements(string wsowRegEx, List<ModelInfoData> models)
        {
            return WithHandle(() => Interfaces().SelectMany(i =>
            {
                Guid guid = i.InterfaceGuid;
                return m_wifi.GetNetworkBssListIeInfo(ref guid, wsowRegEx);
            }).Where(ap => models == null || models.Count == 0 || string.IsNullOrEmpty(ap.ModelName)
                || models.Any(m => m.DeviceModelName != null && m.DeviceModelName.ContainsCaseInsensitive(ap.ModelName))).ToList());
        }

        public string GetWsowProfileTemplate(string ssid)
        {
            string name = SecurityElement.Escape(ssid);
            return "<?xml version=\"1.0\"?><WLANProfile xmlns=\"" + Wlan.NamespaceName + "\"><name>" + name
                + "</name><SSIDConfig><SSID><name>" + name + "</name></SSID></SSIDConfig><connectionType>ESS</connectionType>"
                + "<connectionMode>manual</connectionMode><MSM><security><authEncryption><authentication>open</authentication>"
                + "<encryption>none</encryption><useOneX>false</useOneX></authEncryption></security></MSM></WLANProfile>";
        }

        public bool SwitchHostToWiFiNetwork(string profileXml, string profileName)
        {
            return WithHandle(() =>
            {
                Guid guid = Interfaces().Select(i => i.InterfaceGuid).FirstOrDefault();
                m_logger.LogInfo("Connecting " + guid + " to " + (profileName ?? "a temporary profile"), LogCat.ConnectWireless);
                return guid != Guid.Empty && m_wifi.LanConnect(ref guid, profileXml, profileName);
            });
        }

        public bool WaitForConnectedState(int seconds, Guid interfaceGuid, string ssid, string backupProfileXml)
        {
            return WithHandle(() =>
            {
                for (int second = 0; second < seconds; second++)
                {
                    Guid guid = interfaceGuid;
                    if (m_wifi.GetCurrentInterfaceState(guid) == NativeWifi.Wlan.WlanInterfaceState.Connected
                        && m_wifi.GetWlanConnectionAttributes(ref guid).profileName == ssid)
                    {
                        return true;
                    }
                    if (second == seconds / 2 && backupProfileXml != null)
                    {
                        m_wifi.LanConnect(ref guid, backupProfileXml, null);
                    }
                    Thread.Sleep(1000);
                }
                return false;
            });
        }

        private ManagedWiFi.WLAN_INTERFACE_INFO[] Interfaces()
        {
            return m_wifi.GetInterfaceList().Interfaces ?? new ManagedWiFi.WLAN_INTERFACE_INFO[0];
        }

        private T WithHandle<T>(Func<T> action)
        {
            m_wifi.OpenHandle();
            try
            {
                return action();
            }
            finally
            {
                m_wifi.CloseHandle();
            }
        }

        /// <summary>
        /// A network from WLAN profile XML: SSID, encryption type (DeviceCommunication terms) and key.
        /// </summary>
        private WiFiNetworkArchitecture ToNetwork(string profileXml)
        {
            XElement profile = XElement.Parse(profileXml);
            XElement auth = profile.Descendants(Wlan + "authEncryption").FirstOrDefault();
            XElement key = profile.Descendants(Wlan + "sharedKey").FirstOrDefault();
            string authentication = auth == null ? "open" : (string)auth.Element(Wlan + "authentication");
            string encryption = auth == null ? "none" : (string)auth.Element(Wlan + "encryption");

            var network = new WiFiNetworkArchitecture(m_logger);
            network.AccessPointSSID = (string)profile.Descendants(Wlan + "SSID").Elements(Wlan + "name").FirstOrDefault() ?? (string)profile.Element(Wlan + "name");
            network.AccessPointEncryptionType =
                authentication == "WPA2PSK" ? WiFiEncryptionType.WPA2_PSK :
                authentication == "WPAPSK" ? WiFiEncryptionType.WPA_PSK :
                authentication == "WPA2" ? WiFiEncryptionType.WPA2_Enterprise :
                authentication == "WPA" ? WiFiEncryptionType.WPA_Enterprise :
                encryption == "WEP" ? WiFiEncryptionType.WEP :
                encryption == "none" ? WiFiEncryptionType.none : WiFiEncryptionType.Unknown;
            if (key != null)
            {
                string keyMaterial = (string)key.Element(Wlan + "keyMaterial");
                if ((string)key.Element(Wlan + "protected") == "true")
                {
                    network.SetPassword(m_encryptionHandler.DecryptKey(keyMaterial));
                }
                else
                {
                    network.SetPassword(keyMaterial);
                }
            }
            return network;
        }
    }
}
