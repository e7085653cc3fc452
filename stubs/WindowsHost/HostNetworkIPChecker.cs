// Stand-in Windows PC (not product code): the address of the PC's WLAN interface, for
// INetworkIPChecker (NetworkIPChecker in production, whose rules it keeps). This machine's interfaces
// do not follow the stand-in Wi-Fi (stubs/native/wlanapi.c): the address (by DHCP) is the one
// wlan.txt gives for the network wlanstate.txt says the PC is on.
using System;
using System.Net;
using IXVEVO.CommonTools.CSI;
using IXVEVO.ConnectManager.CSI;

namespace WindowsHost
{
    public class HostNetworkIPChecker : NetworkIPChecker, INetworkIPChecker
    {
        /// <summary>The stand-in PC's WLAN interface (as wlanapi.c gives it).</summary>
        public static readonly Guid InterfaceGuid = new Guid("0b1d5c3e-7a2f-4e61-9c38-5d2e8f4a6b10");

        public new bool NetworkUsesIPv4AndDHCP(Guid primaryInterfaceGuid)
        {
            return GetIPv4Address(primaryInterfaceGuid) != null;
        }

        public new IPAddress GetIPv4Address(Guid interfaceGuid)
        {
            string[] state = HostTable.Find("wlanstate", "connected");
            string[] network = state == null || state.Length < 2 ? null : HostTable.Find("wlan", state[1]);
            IPAddress address;
            return interfaceGuid == InterfaceGuid && network != null && network.Length > 4
                && IPAddress.TryParse(network[4], out address) ? address : null;
        }
    }
}
