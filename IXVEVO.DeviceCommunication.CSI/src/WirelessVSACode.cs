namespace IXVEVO.DeviceCommunication.CSI
{
    /// <summary>
    /// One VSA code reported by the device for its wireless configuration.
    /// </summary>
    public class WirelessVSACode
    {
        public int RuleNumber { get; set; }

        public VSASeverity Severity { get; set; }
    }
}
