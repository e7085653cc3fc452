// Stand-in for the vendor's network settings object (Com.HP.App.Device.DeviceSettings), which is
// read from and written to a printer. No device data can be read on this machine, so a
// configuration reports no wireless, no cable, no association and empty lists; the two setters
// only carry the settings meant for the device.
using System.Collections.Generic;

namespace Com.HP.App.Device.DeviceSettings
{
    public class NetworkConfiguration
    {
        private OnOff? m_wifiAdapterRadio;
        private WiFiNetworkArchitecture m_wifiNetworkAssociation;

        public OnOff SetWifiAdapterRadio
        {
            set { m_wifiAdapterRadio = value; }
        }

        public WiFiNetworkArchitecture SetWifiNetworkAssociation
        {
            set { m_wifiNetworkAssociation = value; }
        }

        public bool IsWirelessSupported() { return false; }

        public bool IsEthernetCableConnected() { return false; }

        public bool IsDeviceAssociatedWithANetwork() { return false; }

        public List<WifiNetwork> GetWifiNetworks() { return new List<WifiNetwork>(); }

        public List<WifiNetwork> GetWifiNetworksSSID(string ssid) { return new List<WifiNetwork>(); }

        public WifiNetwork GetCurrentWiFiNetwork() { return null; }

        public List<VsaCode> GetVSAErrorCodes() { return new List<VsaCode>(); }

        public Profile GetSpecificWifiProfile(string profileName) { return null; }

        public string GetCurrentWiFiHardwareAddress() { return string.Empty; }

        public IoConfiguration GetIoConfiguration() { return null; }
    }

    public class WiFiNetworkArchitecture
    {
        public CommunicationMode AccessPointCommunicationMode { get; set; }
        public string AccessPointWEPKeyArrayIndex { get; set; }
        public AuthenticationMode AccessPointAuthenticationMode { get; set; }
        public WEPKeyIndex AccessPointWEPKeyIndex { get; set; }
        public WEPBitDepth? AccessPointWEPBitDepth { get; set; }
        public EncryptionType AccessPointEncryptionType { get; set; }
        public RsnAuthorization AccessPointRsnAuthorization { get; set; }
        public RsnEncryption AccessPointRsnEncryption { get; set; }
        public string AccessPointSSID { get; set; }
        public string AccessPointBSSID { get; set; }
        public string AccessPointPassPhrase { get; set; }
        public byte[] AccessPointPassPhraseBytes { get; set; }
    }

    public class WifiNetwork
    {
        public string BSSID { get; set; }
        public IList<EncryptionType> EncryptionTypes { get; set; }
        public SignalInfo SignalInfo { get; set; }
        public byte[] SSID { get; set; }
        public Compatibility? Compatibility { get; set; }
    }

    public class SignalInfo
    {
        public string SignalStrength { get; set; }
    }

    public class VsaCode
    {
        public string RuleNumber { get; set; }
        public Severity Severity { get; set; }
    }

    public class Profile
    {
        public NetworkProfile NetworkProfile { get; set; }
    }

    public class NetworkProfile
    {
        public IPv4Network IPv4Network { get; set; }
        public IPv6Network IPv6Network { get; set; }
    }

    public class IPv4Network
    {
        public EnableDisable IPv4 { get; set; }
        public string IPAddress { get; set; }
    }

    public class IPv6Network
    {
        public EnableDisable IPv6 { get; set; }
        public string PreferredIPAddress { get; set; }
    }

    public class IoConfiguration
    {
        public IoDeviceConfig IoDeviceConfig { get; set; }
    }

    public class IoDeviceConfig
    {
        public string Hostname { get; set; }
    }
}
