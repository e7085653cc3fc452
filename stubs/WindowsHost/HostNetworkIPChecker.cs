// Stand-in Windows PC (not product code): the address of the PC's WLAN interface, for
// INetworkIPChecker (NetworkIPChecker in production). The address (by DHCP) is the one wlan.txt
// gives for the network the PC is on (see HostWifiApi).
using System;
using System.Linq;
using System.Net;
using IXVEVO.CommonTools.CSI;

namespace WindowsHost
{
    public class HostNetworkIPChecker : INetworkIPChecker
    {
        public bool NetworkUsesIPv4AndDHCP(Guid primaryInterfaceGuid)
        {
            return GetIPv4Address(primaryInterfaceGuid) != null;
        }

        public IPAddress GetIPv4Address(Guid interfaceGuid)
        {
            string[] network = HostWifiApi.ConnectedNetwork();
            IPAddress address;
            return interfaceGuid == HostWifiApi.InterfaceGuid && network != null && network.Length > 3
                && IPAddress.TryParse(network[3], out address) ? address : null;
        }

        public bool IsIpAddressBytesSubMatch(byte[] addressBytes, byte[] compareToSubNetworkAddressBytes)
        {
            return addressBytes.Take(compareToSubNetworkAddressBytes.Length).SequenceEqual(compareToSubNetworkAddressBytes);
        }
    }
}
