using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using IXVEVO.CommonTools.CSI;

namespace IXVEVO.ConnectManager.CSI
{
    /// <summary>
    /// INetworkIPChecker over this PC's network interfaces (an interface's Id is its GUID).
    /// </summary>
    public class NetworkIPChecker : INetworkIPChecker
    {
        /// <summary>
        /// Returns false when no interface has this GUID, and when reading the IPv4 properties
        /// raises NetworkInformationException, so the caller cannot tell "not DHCP" from "not
        /// found".
        /// </summary>
        public bool NetworkUsesIPv4AndDHCP(Guid primaryInterfaceGuid)
        {
            NetworkInterface nic = Find(primaryInterfaceGuid);
            try
            {
                return nic != null && nic.GetIPProperties().GetIPv4Properties().IsDhcpEnabled;
            }
            catch (NetworkInformationException)
            {
                return false;
            }
        }

        public IPAddress GetIPv4Address(Guid interfaceGuid)
        {
            NetworkInterface nic = Find(interfaceGuid);
            if (nic == null)
            {
                return null;
            }
            // Takes the first IPv4 unicast address in the order the system lists them; null when
            // the interface has only IPv6 addresses.
            return nic.GetIPProperties().UnicastAddresses
                .Select(a => a.Address).FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork);
        }

        /// <summary>
        /// Prefix compare: true when every byte of the second array equals the byte at the same
        /// index of the first. Example: {192,168} against {192,168,1,5} is true, {192,169} is
        /// false, and an empty second array is always true.
        /// </summary>
        public bool IsIpAddressBytesSubMatch(byte[] addressBytes, byte[] compareToSubNetworkAddressBytes)
        {
            // The length check keeps the indexer in range, since the compare walks the second
            // array's indexes over the first.
            if (addressBytes == null || compareToSubNetworkAddressBytes == null || compareToSubNetworkAddressBytes.Length > addressBytes.Length)
            {
                return false;
            }
            return !compareToSubNetworkAddressBytes.Where((b, i) => addressBytes[i] != b).Any();
        }

        /// <summary>
        /// Returns null when no interface matches; callers treat that as "not found".
        /// </summary>
        private static NetworkInterface Find(Guid interfaceGuid)
        {
            // Guid.ToString() gives the hyphenated form without braces, so the braces are trimmed
            // from the Id before the case-insensitive compare.
            return NetworkInterface.GetAllNetworkInterfaces()
                .FirstOrDefault(n => n.Id.Trim('{', '}').Equals(interfaceGuid.ToString(), StringComparison.OrdinalIgnoreCase));
        }
    }
}
