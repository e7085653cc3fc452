namespace IXVEVO.CommonTools.CSI
{
    /// <summary>
    /// The printer address the user gave and which of its fields discovery searches by.
    /// </summary>
    public class DeviceDiscoverySelection
    {
        public DeviceDiscoveryType DiscoverySelectionType { get; set; }
        public string IPv4Address { get; set; }
        public string IPv6Address { get; set; }
        public string HostName { get; set; }
        public string HardwareAddress { get; set; }
    }
}
