/*
 * Per-interface IPv4 and DHCP checks by GUID, plus a byte-level subnetwork address match.
 */
using System.Net;

namespace IXVEVO.CommonTools.CSI
{
    public interface INetworkIPChecker
    {
        bool NetworkUsesIPv4AndDHCP(System.Guid primaryInterfaceGuid);
        IPAddress GetIPv4Address(System.Guid interfaceGuid);
        bool IsIpAddressBytesSubMatch(byte[] addressBytes, byte[] compareToSubNetworkAddressBytes);
    }
}
