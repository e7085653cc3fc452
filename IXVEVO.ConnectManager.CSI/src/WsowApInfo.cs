namespace IXVEVO.ConnectManager.CSI
{
    /// <summary>
    /// A printer's set-up hotspot found by WSOW, with what its vendor information element tells.
    /// </summary>
    public class WsowApInfo
    {
        public string Ssid { get; set; }
        public string AwcVersion { get; set; }
        public string StaIpV4Address { get; set; }
        public string ModelName { get; set; }
        public bool StaOn { get; set; }
        public bool StaConfigured { get; set; }
        public bool StaConnected { get; set; }
        public bool Supports5Ghz { get; set; }
        public bool UsbConnectedToHost { get; set; }
    }
}
