// Stand-in for the vendor's LEDM IoMgmt mapper (Com.HP.HPXML.DD.LEDMObjects.LEDMMapperObjects): reads
// the IoMgmt trees through the object manager and sends the settings (radio on, association) to the
// device as the trees WifiRadio and WifiNetworkAssociation; false when the device does not take them.
using System.Linq;
using System.Text;
using Com.HP.HPXML.DD.LEDMObjects.IOMgmt;

namespace Com.HP.HPXML.DD.LEDMObjects.LEDMMapperObjects
{
    public class LedmWiFiNetworkArchitecture
    {
        public string AccessPointSSID { get; set; }
        public DDWifi.EncryptionType AccessPointEncryptionType { get; set; }
        public string AccessPointPassPhrase { get; set; }
        public byte[] AccessPointPassPhraseBytes { get; set; }
    }

    public class LedmIoMgmtInterface
    {
        private readonly LedmXmlObjectManager m_manager;

        public LedmIoMgmtInterface(LedmXmlObjectManager manager)
        {
            m_manager = manager;
        }

        /// <summary>True when the device answers with its IoMgmt adapter tree.</summary>
        public bool Supported
        {
            get { return m_manager.GetTree<Adapter>() != null; }
        }

        public bool GetIsWirelessSupported()
        {
            var adapter = m_manager.GetTree<Adapter>();
            return adapter != null && adapter.WirelessSupported;
        }

        public bool GetIsEthernetCableConnected()
        {
            var adapter = m_manager.GetTree<Adapter>();
            return adapter != null && adapter.EthernetCableConnected;
        }

        public bool GetIsDeviceAssociatedWithANetwork()
        {
            var adapter = m_manager.GetTree<Adapter>();
            return adapter != null && adapter.AssociatedWithANetwork;
        }

        public WifiNetwork GetCurrentWiFiNetwork()
        {
            var adapter = m_manager.GetTree<Adapter>();
            return adapter == null ? null : adapter.CurrentWifiNetwork;
        }

        public string GetCurrentWiFiHardwareAddress()
        {
            var adapter = m_manager.GetTree<Adapter>();
            return adapter == null || adapter.HardwareAddress == null ? string.Empty : adapter.HardwareAddress;
        }

        public WifiNetworks GetWifiNetworks()
        {
            var networks = m_manager.GetTree<WifiNetworks>();
            if (networks != null && networks.WifiNetwork == null)
                networks.WifiNetwork = new WifiNetwork[0];
            return networks;
        }

        /// <summary>The networks whose SSID (UTF-8) equals the given one.</summary>
        public WifiNetworks GetWifiNetworksSSID(string ssid)
        {
            var networks = GetWifiNetworks();
            if (networks != null)
                networks.WifiNetwork = networks.WifiNetwork
                    .Where(n => n.SSID != null && Encoding.UTF8.GetString(n.SSID) == ssid).ToArray();
            return networks;
        }

        public VsaCodes GetVSAErrorCodes()
        {
            return m_manager.GetTree<VsaCodes>();
        }

        public bool SetWifiAdapterRadioOn()
        {
            return m_manager.SendTreeObject("WifiRadio", new WifiRadio { On = true });
        }

        public bool SetWifiNetworkAssociation(LedmWiFiNetworkArchitecture accessPoint)
        {
            return m_manager.SendTreeObject("WifiNetworkAssociation", accessPoint);
        }
    }
}
