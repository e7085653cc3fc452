using System.Collections.Generic;

using IXVEVO.CommonTools.CSI;

namespace IXVEVO.DeviceCommunication.CSI
{
    /// <summary>
    /// Wireless Data Model interface.
    /// </summary>
    public interface IWirelessDataModel
    {
        /// <summary>
        /// Check Device Have Wireless or not.
        /// </summary>
        bool DoesDeviceHaveWireless { get; }


        /// <summary>
        /// Check Ethernet cable present or not.
        /// </summary>
        bool IsEthernetCableConnected { get; }


        /// <summary>
        /// Check Device  Associate With a Network or not.
        /// </summary>
        bool IsDeviceAssociatedWithANetwork { get; }


        /// <summary>
        /// Initialize the wireless section.
        /// </summary>
        /// <param name="Port"></param>
        /// <returns></returns>
        ReturnStatusType InitializeWireless(string Port);


        /// <summary>
        /// ReLockPort.
        /// </summary>
        /// <returns></returns>
        ReturnStatusType ReLockPort();


        /// <summary>
        /// ReleaseExclusiveLock.
        /// </summary>
        void ReleaseExclusiveLock();


        /// <summary>
        /// Enable Wireless Radio.
        /// </summary>
        /// <returns></returns>
        ReturnStatusType TurnOnRadio();


        /// <summary>
        /// InitiateUndirectedScan.
        /// </summary>
        /// <returns></returns>
        List<WiFiNetworkArchitecture> InitiateUndirectedScan();


        /// <summary>
        /// InitiateDirectedScan.
        /// </summary>
        /// <param name="SSID"></param>
        /// <returns></returns>
        List<WiFiNetworkArchitecture> InitiateDirectedScan(string SSID);


        /// <summary>
        /// Get Network Attributes.
        /// </summary>
        /// <returns></returns>
        Installer_NetworkPrinter GetDeviceNetworkAttributes();


        /// <summary>
        /// Associate With Network.
        /// </summary>
        /// <param name="accessPointCredentials"></param>
        /// <returns></returns>
        ReturnStatusType AssociateWithANetwork(WiFiNetworkArchitecture accessPointCredentials);


        /// <summary>
        /// Get VSA Codes
        /// </summary>
        /// <returns></returns>
        List<WirelessVSACode> GetVSACodes();


        /// <summary>
        /// GetCurrentWiFiNetwork.
        /// </summary>
        /// <returns></returns>
        WiFiNetworkArchitecture GetCurrentWiFiNetwork();
    }
}
