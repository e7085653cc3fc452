// Stand-in for the vendor's SDI discovery SDK behind ISdiSdk (SdiSdk in production), not product
// code. The printers on the network are the lines of the devices file named by IXVEVO_DEVICES_FILE
// (default: devices.txt beside the program): "model; IPv4; IPv6 addresses (comma-separated); host
// name; MAC". A discovery matches its query against them on a worker thread, reports progress to
// the callback up to 100 and keeps the matches for the result-by-index calls. BuildIPPrintPath adds
// the printer's port to the stand-in PC (ports.txt).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using IXVEVO.CommonTools.CSI;
using IXVEVO.ConnectManager.CSI;

namespace WindowsHost
{
    public class HostSdiSdk : ISdiSdk
    {
        public const string DevicesFileVariable = "IXVEVO_DEVICES_FILE";

        private enum Field { Model, IPv4, IPv6, HostName, Mac }

        private List<string[]> m_found = new List<string[]>();
        private bool m_started;
        private volatile bool m_discovering;
        private volatile bool m_stop;

        public static string DevicesFile
        {
            get
            {
                return Environment.GetEnvironmentVariable(DevicesFileVariable)
                    ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "devices.txt");
            }
        }

        private static List<string[]> Devices()
        {
            return File.ReadAllLines(DevicesFile).Select(l => l.Trim())
                .Where(l => l.Length > 0 && !l.StartsWith("#"))
                .Select(l => l.Split(';').Select(f => f.Trim()).Concat(Enumerable.Repeat(string.Empty, 5)).Take(5).ToArray())
                .ToList();
        }

        public SdiSdkReturnCode FirewallIsEnabled() { return SdiSdkReturnCode.Failure; }
        public SdiSdkReturnCode IsIPAvailable() { return Code(Socket.OSSupportsIPv4); }
        public SdiSdkReturnCode IsIPv6Available() { return Code(Socket.OSSupportsIPv6); }
        public SdiSdkReturnCode SetLoggingLevel(SdiSdkLoggingLevel loggingLevel) { return SdiSdkReturnCode.Success; }

        public SdiSdkReturnCode Startup(bool openFwApplicationException)
        {
            m_started = true;
            return SdiSdkReturnCode.Success;
        }

        public SdiSdkReturnCode Shutdown(bool closeFwApplicationException)
        {
            m_stop = true;
            m_started = false;
            return SdiSdkReturnCode.Success;
        }

        public SdiSdkReturnCode DiscoverIP(string ipAddress, string community, Callback callback, IntPtr pPrivateData)
        {
            IPAddress wanted;
            if (!IPAddress.TryParse(ipAddress ?? string.Empty, out wanted))
                return SdiSdkReturnCode.Failure;
            return Discover("ip " + ipAddress, d => SameAddress(d[(int)Field.IPv4], wanted)
                || d[(int)Field.IPv6].Split(',').Any(a => SameAddress(a, wanted)), callback, pPrivateData);
        }

        public SdiSdkReturnCode DiscoverHostName(string hostName, string community, Callback callback, IntPtr pPrivateData)
        {
            string name = (hostName ?? string.Empty).Split('.')[0];
            return Discover("host " + hostName, d => d[(int)Field.HostName].Split('.')[0].Equals(name, StringComparison.OrdinalIgnoreCase), callback, pPrivateData);
        }

        public SdiSdkReturnCode DiscoverMAC(string macAddress, string community, Callback callback, IntPtr pPrivateData)
        {
            return Discover("mac " + macAddress, d => HexOf(d[(int)Field.Mac]) == HexOf(macAddress), callback, pPrivateData);
        }

        public SdiSdkReturnCode StartDiscoveringDevices(string community, Callback callback, IntPtr pPrivateData, int retries, int timeoutSeconds, int hops, int threads)
        {
            return Discover("all", d => true, callback, pPrivateData);
        }

        public SdiSdkReturnCode StopDiscoveringDevices()
        {
            if (!m_discovering)
                return SdiSdkReturnCode.NoDiscoveryInProgress;
            m_stop = true;
            return SdiSdkReturnCode.Success;
        }

        public SdiSdkReturnCode GetNumDiscoveredDevices(out int numDevices)
        {
            numDevices = m_found.Count;
            return SdiSdkReturnCode.Success;
        }

        public SdiSdkReturnCode GetModelName(int index, StringBuilder buffer, uint bufferSize, out uint sizeCopied)
        {
            return Copy(index, d => d[(int)Field.Model], buffer, bufferSize, out sizeCopied);
        }

        public SdiSdkReturnCode GetMACAddress(int index, StringBuilder buffer, uint bufferSize, out uint sizeCopied)
        {
            return Copy(index, d => d[(int)Field.Mac], buffer, bufferSize, out sizeCopied);
        }

        public SdiSdkReturnCode GetHostName(int index, StringBuilder buffer, uint bufferSize, out uint sizeCopied)
        {
            return Copy(index, d => d[(int)Field.HostName].Split('.')[0], buffer, bufferSize, out sizeCopied);
        }

        public SdiSdkReturnCode GetIPAddress(int index, StringBuilder buffer, uint bufferSize, out uint sizeCopied)
        {
            return Copy(index, d => d[(int)Field.IPv4].Length > 0 ? d[(int)Field.IPv4] : "0.0.0.0", buffer, bufferSize, out sizeCopied);
        }

        public SdiSdkReturnCode GetIPv6Addresses(int index, StringBuilder buffer, uint bufferSize, out uint numIPs, out uint sizeCopied)
        {
            numIPs = index < m_found.Count ? (uint)m_found[index][(int)Field.IPv6].Split(',').Count(a => a.Length > 0) : 0;
            return Copy(index, d => d[(int)Field.IPv6], buffer, bufferSize, out sizeCopied);
        }

        public SdiSdkReturnCode GetIPv4DomainName(int index, StringBuilder buffer, uint bufferSize, out uint sizeCopied)
        {
            string host = index < m_found.Count ? m_found[index][(int)Field.HostName] : string.Empty;
            sizeCopied = 0;
            if (host.IndexOf('.') < 0)
                return SdiSdkReturnCode.Failure;
            return Copy(index, d => host.Substring(host.IndexOf('.') + 1), buffer, bufferSize, out sizeCopied);
        }

        public SdiSdkReturnCode IsValidIPAddress(string ipAddress)
        {
            IPAddress address;
            return Code(Regex.IsMatch(ipAddress ?? string.Empty, @"^\d{1,3}(\.\d{1,3}){3}$") && IPAddress.TryParse(ipAddress, out address));
        }

        public SdiSdkReturnCode IsValidIPv6Address(string ipv6Address)
        {
            IPAddress address;
            return Code(IPAddress.TryParse(ipv6Address ?? string.Empty, out address) && address.AddressFamily == AddressFamily.InterNetworkV6);
        }

        public SdiSdkReturnCode IsValidIPHostname(string hostname)
        {
            return Code(Uri.CheckHostName(hostname) == UriHostNameType.Dns);
        }

        public SdiSdkReturnCode IsValidMACAddress(string macAddress)
        {
            return Code(Regex.IsMatch(macAddress ?? string.Empty, @"^[0-9A-Fa-f]{2}([-:]?[0-9A-Fa-f]{2}){5}$"));
        }

        public SdiSdkReturnCode RecommendPortName(int index, StringBuilder buffer, uint bufferSize, out uint sizeCopied)
        {
            return Copy(index, d => "IP_" + (d[(int)Field.IPv4].Length > 0 ? d[(int)Field.IPv4] : d[(int)Field.HostName]), buffer, bufferSize, out sizeCopied);
        }

        public SdiSdkReturnCode BuildIPPrintPath(int index, string portName)
        {
            if (index < 0 || index >= m_found.Count || string.IsNullOrEmpty(portName))
                return SdiSdkReturnCode.Failure;
            string[] device = m_found[index];
            HostTable.Put("ports", portName, device[(int)Field.IPv4].Length > 0 ? device[(int)Field.IPv4] : device[(int)Field.HostName]);
            HostState.Record("port add " + portName + " for " + device[(int)Field.Model]);
            return SdiSdkReturnCode.Success;
        }

        private SdiSdkReturnCode Discover(string query, Func<string[], bool> matches, Callback callback, IntPtr pPrivateData)
        {
            if (!m_started || m_discovering)
                return SdiSdkReturnCode.GeneralError;
            m_discovering = true;
            m_stop = false;
            m_found = new List<string[]>();
            new Thread(() =>
            {
                try
                {
                    List<string[]> devices = Devices();
                    var found = new List<string[]>();
                    for (int i = 0; i < devices.Count && !m_stop; i++)
                    {
                        if (matches(devices[i]))
                            found.Add(devices[i]);
                        callback((uint)(99 * (i + 1) / devices.Count), pPrivateData, false);
                    }
                    m_found = found;
                    HostState.Record("sdi discover " + query + " -> " + found.Count + " found");
                }
                catch (Exception ex)
                {
                    HostState.Record("sdi discover " + query + " failed: " + ex.Message);
                }
                finally
                {
                    m_discovering = false;
                    callback(100, pPrivateData, true);
                }
            }) { IsBackground = true }.Start();
            return SdiSdkReturnCode.Success;
        }

        private SdiSdkReturnCode Copy(int index, Func<string[], string> field, StringBuilder buffer, uint bufferSize, out uint sizeCopied)
        {
            sizeCopied = 0;
            if (index < 0 || index >= m_found.Count)
                return SdiSdkReturnCode.Failure;
            string value = field(m_found[index]);
            sizeCopied = (uint)value.Length + 1;
            if (buffer == null || sizeCopied > bufferSize)
                return SdiSdkReturnCode.NotEnoughCharSpace;
            buffer.Clear().Append(value);
            return SdiSdkReturnCode.Success;
        }

        private static bool SameAddress(string text, IPAddress wanted)
        {
            IPAddress address;
            return IPAddress.TryParse(text.Trim(), out address) && address.Equals(wanted);
        }

        private static string HexOf(string mac)
        {
            return Regex.Replace(mac ?? string.Empty, "[^0-9A-Fa-f]", string.Empty).ToUpperInvariant();
        }

        private static SdiSdkReturnCode Code(bool success)
        {
            return success ? SdiSdkReturnCode.Success : SdiSdkReturnCode.Failure;
        }
    }
}
