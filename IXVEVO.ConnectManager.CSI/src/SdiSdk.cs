using System;
using System.Runtime.InteropServices;
using System.Text;
using IXVEVO.CommonTools.CSI;

namespace IXVEVO.ConnectManager.CSI
{
    /// <summary>
    /// ISdiSdk over the vendor's native SDI SDK library (SDI_* exports, as the engine's log texts
    /// name them).
    /// </summary>
    public class SdiSdk : ISdiSdk
    {
        /// <summary>
        /// Every import below names this file, so they all load the same library, found by the
        /// normal DLL search. It is loaded on the first call, so a missing file shows up as
        /// DllNotFoundException from whichever wrapper runs first.
        /// </summary>
        private const string Dll = "SdiSdk.dll";

        /// <summary>
        /// These imports take no strings, so no CharSet is needed; each native result comes back
        /// unchanged as an SdiSdkReturnCode.
        /// </summary>
        [DllImport(Dll, EntryPoint = "SDI_FirewallIsEnabled")] static extern SdiSdkReturnCode SDI_FirewallIsEnabled();
        [DllImport(Dll, EntryPoint = "SDI_isIPAvailable")] static extern SdiSdkReturnCode SDI_isIPAvailable();
        [DllImport(Dll, EntryPoint = "SDI_isIPv6Available")] static extern SdiSdkReturnCode SDI_isIPv6Available();
        [DllImport(Dll, EntryPoint = "SDI_setLoggingLevel")] static extern SdiSdkReturnCode SDI_setLoggingLevel(SdiSdkLoggingLevel level);
        /// <summary>
        /// A C# bool parameter is marshalled by default as a 4-byte Win32 BOOL, which the native
        /// side must expect.
        /// </summary>
        [DllImport(Dll, EntryPoint = "SDI_startup")] static extern SdiSdkReturnCode SDI_startup(bool openFw);
        [DllImport(Dll, EntryPoint = "SDI_shutdown")] static extern SdiSdkReturnCode SDI_shutdown(bool closeFw);
        /// <summary>
        /// The marshaller keeps the callback delegate alive only for the length of the call. If the
        /// library calls back later, the caller must hold its own reference to the delegate for as
        /// long as callbacks can come.
        /// </summary>
        [DllImport(Dll, EntryPoint = "SDI_discoverIP", CharSet = CharSet.Unicode)] static extern SdiSdkReturnCode SDI_discoverIP(string address, string community, Callback cb, IntPtr data);
        [DllImport(Dll, EntryPoint = "SDI_discoverHostName", CharSet = CharSet.Unicode)] static extern SdiSdkReturnCode SDI_discoverHostName(string name, string community, Callback cb, IntPtr data);
        [DllImport(Dll, EntryPoint = "SDI_discoverMAC", CharSet = CharSet.Unicode)] static extern SdiSdkReturnCode SDI_discoverMAC(string mac, string community, Callback cb, IntPtr data);
        /// <summary>
        /// The callback and private data pointer are handed to native code together; the pointer is
        /// passed through as given and never read here.
        /// </summary>
        [DllImport(Dll, EntryPoint = "SDI_startDiscoveringDevices", CharSet = CharSet.Unicode)] static extern SdiSdkReturnCode SDI_startDiscoveringDevices(string community, Callback cb, IntPtr data, int retries, int timeout, int hops, int threads);
        [DllImport(Dll, EntryPoint = "SDI_stopDiscoveringDevices")] static extern SdiSdkReturnCode SDI_stopDiscoveringDevices();
        [DllImport(Dll, EntryPoint = "SDI_getNumDiscoveredDevices")] static extern SdiSdkReturnCode SDI_getNumDiscoveredDevices(out int num);
        /// <summary>
        /// With CharSet.Unicode the StringBuilder is passed as a UTF-16 buffer whose size is set by
        /// its capacity, so the caller must give it a capacity at least as large as the size it
        /// passes.
        /// </summary>
        [DllImport(Dll, EntryPoint = "SDI_getModelName", CharSet = CharSet.Unicode)] static extern SdiSdkReturnCode SDI_getModelName(int i, StringBuilder buf, uint size, out uint copied);
        [DllImport(Dll, EntryPoint = "SDI_getMACAddress", CharSet = CharSet.Unicode)] static extern SdiSdkReturnCode SDI_getMACAddress(int i, StringBuilder buf, uint size, out uint copied);
        [DllImport(Dll, EntryPoint = "SDI_getHostName", CharSet = CharSet.Unicode)] static extern SdiSdkReturnCode SDI_getHostName(int i, StringBuilder buf, uint size, out uint copied);
        [DllImport(Dll, EntryPoint = "SDI_getIPAddress", CharSet = CharSet.Unicode)] static extern SdiSdkReturnCode SDI_getIPAddress(int i, StringBuilder buf, uint size, out uint copied);
        /// <summary>
        /// Unlike the other getters, this one returns both an address count and a copied size
        /// through separate out parameters.
        /// </summary>
        [DllImport(Dll, EntryPoint = "SDI_getIPv6Addresses", CharSet = CharSet.Unicode)] static extern SdiSdkReturnCode SDI_getIPv6Addresses(int i, StringBuilder buf, uint size, out uint num, out uint copied);
        [DllImport(Dll, EntryPoint = "SDI_getIPv4DomainName", CharSet = CharSet.Unicode)] static extern SdiSdkReturnCode SDI_getIPv4DomainName(int i, StringBuilder buf, uint size, out uint copied);
        [DllImport(Dll, EntryPoint = "SDI_isValidIPAddress", CharSet = CharSet.Unicode)] static extern SdiSdkReturnCode SDI_isValidIPAddress(string s);
        [DllImport(Dll, EntryPoint = "SDI_isValidIPv6Address", CharSet = CharSet.Unicode)] static extern SdiSdkReturnCode SDI_isValidIPv6Address(string s);
        [DllImport(Dll, EntryPoint = "SDI_isValidIPHostname", CharSet = CharSet.Unicode)] static extern SdiSdkReturnCode SDI_isValidIPHostname(string s);
        [DllImport(Dll, EntryPoint = "SDI_isValidMACAddress", CharSet = CharSet.Unicode)] static extern SdiSdkReturnCode SDI_isValidMACAddress(string s);
        [DllImport(Dll, EntryPoint = "SDI_recommendPortName", CharSet = CharSet.Unicode)] static extern SdiSdkReturnCode SDI_recommendPortName(int i, StringBuilder buf, uint size, out uint copied);
        [DllImport(Dll, EntryPoint = "SDI_buildIPPrintPath", CharSet = CharSet.Unicode)] static extern SdiSdkReturnCode SDI_buildIPPrintPath(int i, string portName);

        /// <summary>
        /// Each wrapper forwards its arguments and returns the native code as is. None of them
        /// throws for a non-success code, so callers must check the returned value.
        /// </summary>
        public SdiSdkReturnCode FirewallIsEnabled() { return SDI_FirewallIsEnabled(); }
        public SdiSdkReturnCode IsIPAvailable() { return SDI_isIPAvailable(); }
        public SdiSdkReturnCode IsIPv6Available() { return SDI_isIPv6Available(); }
        public SdiSdkReturnCode SetLoggingLevel(SdiSdkLoggingLevel loggingLevel) { return SDI_setLoggingLevel(loggingLevel); }
        /// <summary>
        /// The flag says whether a firewall application exception is opened on startup; Shutdown
        /// takes the matching flag to close it.
        /// </summary>
        public SdiSdkReturnCode Startup(bool openFwApplicationException) { return SDI_startup(openFwApplicationException); }
        public SdiSdkReturnCode Shutdown(bool closeFwApplicationException) { return SDI_shutdown(closeFwApplicationException); }
        public SdiSdkReturnCode DiscoverIP(string ipAddress, string community, Callback callback, IntPtr pPrivateData) { return SDI_discoverIP(ipAddress, community, callback, pPrivateData); }
        public SdiSdkReturnCode DiscoverHostName(string hostName, string community, Callback callback, IntPtr pPrivateData) { return SDI_discoverHostName(hostName, community, callback, pPrivateData); }
        public SdiSdkReturnCode DiscoverMAC(string macAddress, string community, Callback callback, IntPtr pPrivateData) { return SDI_discoverMAC(macAddress, community, callback, pPrivateData); }
        /// <summary>
        /// The argument order must match the native export: retries, timeout, hops, then threads.
        /// </summary>
        public SdiSdkReturnCode StartDiscoveringDevices(string community, Callback callback, IntPtr pPrivateData, int retries, int timeoutSeconds, int hops, int threads) { return SDI_startDiscoveringDevices(community, callback, pPrivateData, retries, timeoutSeconds, hops, threads); }
        public SdiSdkReturnCode StopDiscoveringDevices() { return SDI_stopDiscoveringDevices(); }
        public SdiSdkReturnCode GetNumDiscoveredDevices(out int numDevices) { return SDI_getNumDiscoveredDevices(out numDevices); }
        public SdiSdkReturnCode GetModelName(int index, StringBuilder buffer, uint bufferSize, out uint sizeCopied) { return SDI_getModelName(index, buffer, bufferSize, out sizeCopied); }
        public SdiSdkReturnCode GetMACAddress(int index, StringBuilder buffer, uint bufferSize, out uint sizeCopied) { return SDI_getMACAddress(index, buffer, bufferSize, out sizeCopied); }
        public SdiSdkReturnCode GetHostName(int index, StringBuilder buffer, uint bufferSize, out uint sizeCopied) { return SDI_getHostName(index, buffer, bufferSize, out sizeCopied); }
        public SdiSdkReturnCode GetIPAddress(int index, StringBuilder buffer, uint bufferSize, out uint sizeCopied) { return SDI_getIPAddress(index, buffer, bufferSize, out sizeCopied); }
        public SdiSdkReturnCode GetIPv6Addresses(int index, StringBuilder buffer, uint bufferSize, out uint numIPs, out uint sizeCopied) { return SDI_getIPv6Addresses(index, buffer, bufferSize, out numIPs, out sizeCopied); }
        public SdiSdkReturnCode GetIPv4DomainName(int index, StringBuilder buffer, uint bufferSize, out uint sizeCopied) { return SDI_getIPv4DomainName(index, buffer, bufferSize, out sizeCopied); }
        public SdiSdkReturnCode IsValidIPAddress(string ipAddress) { return SDI_isValidIPAddress(ipAddress); }
        public SdiSdkReturnCode IsValidIPv6Address(string ipv6Address) { return SDI_isValidIPv6Address(ipv6Address); }
        public SdiSdkReturnCode IsValidIPHostname(string hostname) { return SDI_isValidIPHostname(hostname); }
        public SdiSdkReturnCode IsValidMACAddress(string macAddress) { return SDI_isValidMACAddress(macAddress); }
        public SdiSdkReturnCode RecommendPortName(int index, StringBuilder buffer, uint bufferSize, out uint sizeCopied) { return SDI_recommendPortName(index, buffer, bufferSize, out sizeCopied); }
        public SdiSdkReturnCode BuildIPPrintPath(int index, string portName) { return SDI_buildIPPrintPath(index, portName); }
    }
}
