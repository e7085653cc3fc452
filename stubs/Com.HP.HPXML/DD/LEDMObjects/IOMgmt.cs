// Stand-in for the vendor's LEDM IoMgmt tree objects (Com.HP.HPXML.DD.LEDMObjects.IOMgmt):
// XmlSerializer classes. Adapter (the wireless adapter's state) is this stand-in's own tree for the
// facts the mapper reports.
using System.Xml.Serialization;

namespace Com.HP.HPXML.DD.LEDMObjects.IOMgmt
{
    public class Adapter
    {
        public bool WirelessSupported { get; set; }
        public bool EthernetCableConnected { get; set; }
        public bool AssociatedWithANetwork { get; set; }
        public string HardwareAddress { get; set; }
        public WifiNetwork CurrentWifiNetwork { get; set; }
    }

    public class WifiRadio
    {
        public bool On { get; set; }
    }

    public class WifiNetworks
    {
        [XmlElement("WifiNetwork")]
        public WifiNetwork[] WifiNetwork { get; set; }
    }

    public class WifiNetwork
    {
        public string BSSID { get; set; }
        [XmlElement("EncryptionType")]
        public DDWifi.EncryptionType[] EncryptionType { get; set; }
        public SignalInfo SignalInfo { get; set; }
        public byte[] SSID { get; set; }
        public DDWifi.Compatibility Compatibility { get; set; }
        [XmlIgnore]
        public bool CompatibilitySpecified { get; set; }
    }

    public class SignalInfo
    {
        public string SignalStrength { get; set; }
    }

    public class VsaCodes
    {
        [XmlElement("VsaCode")]
        public VsaCode[] VsaCode { get; set; }
    }

    public class VsaCode
    {
        public string RuleNumber { get; set; }
        public Severity Severity { get; set; }
    }
}
