using System;
using System.Runtime.InteropServices;
using System.Text;
using IXVEVO.CommonTools.CSI;

namespace IXVEVO.ConnectManager.CSI
{
    /// <summary>
    /// Result of an SDI SDK call.
    /// </summary>
    public enum SdiSdkReturnCode { Success = 0, Failure, GeneralError, NoDiscoveryInProgress, NotEnoughCharSpace }

    /// <summary>
    /// Discovery progress from the SDK (0-100; 100 ends the discovery). Called on an SDK thread.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate bool Callback(uint progress, IntPtr pPrivateData, bool done);

    /// <summary>
    /// The vendor's network discovery SDK (SDI): finds printers, keeps the results of the last
    /// discovery by index, and builds the IP print path (the TCP/IP port) of one of them.
    /// </summary>
    public interface ISdiSdk
    {
        SdiSdkReturnCode FirewallIsEnabled();
        SdiSdkReturnCode IsIPAvailable();
        SdiSdkReturnCode IsIPv6Available();
        SdiSdkReturnCode SetLoggingLevel(SdiSdkLoggingLevel loggingLevel);
        SdiSdkReturnCode Startup(bool openFwApplicationException);
        SdiSdkReturnCode Shutdown(bool closeFwApplicationException);
        SdiSdkReturnCode DiscoverIP(string ipAddress, string community, Callback callback, IntPtr pPrivateData);
        SdiSdkReturnCode DiscoverHostName(string hostName, string community, Callback callback, IntPtr pPrivateData);
        SdiSdkReturnCode DiscoverMAC(string macAddress, string community, Callback callback, IntPtr pPrivateData);
        SdiSdkReturnCode StartDiscoveringDevices(string community, Callback callback, IntPtr pPrivateData, int retries, int timeoutSeconds, int hops, int threads);
        SdiSdkReturnCode StopDiscoveringDevices();
        SdiSdkReturnCode GetNumDiscoveredDevices(out int numDevices);
        SdiSdkReturnCode GetModelName(int index, StringBuilder buffer, uint bufferSize, out uint sizeCopied);
        SdiSdkReturnCode GetMACAddress(int index, StringBuilder buffer, uint bufferSize, out uint sizeCopied);
        SdiSdkReturnCode GetHostName(int index, StringBuilder buffer, uint bufferSize, out uint sizeCopied);
        SdiSdkReturnCode GetIPAddress(int index, StringBuilder buffer, uint bufferSize, out uint sizeCopied);
        SdiSdkReturnCode GetIPv6Addresses(int index, StringBuilder buffer, uint bufferSize, out uint numIPs, out uint sizeCopied);
        SdiSdkReturnCode GetIPv4DomainName(int index, StringBuilder buffer, uint bufferSize, out uint sizeCopied);
        SdiSdkReturnCode IsValidIPAddress(string ipAddress);
        SdiSdkReturnCode IsValidIPv6Address(string ipv6Address);
        SdiSdkReturnCode IsValidIPHostname(string hostname);
        SdiSdkReturnCode IsValidMACAddress(string macAddress);
        SdiSdkReturnCode RecommendPortName(int index, StringBuilder buffer, uint bufferSize, out uint sizeCopied);
        SdiSdkReturnCode BuildIPPrintPath(int index, string portName);
    }
}
