/*
 * Describes one device-query value to place on a command line as a parameter, and whether to quote
 * it.
 */
namespace IXVEVO.CommonTools.CSI
{
    public class DevQueryCommandLineItem
    {
        public string DeviceQueryItemName { get; set; }
        public string CommandLineParameter { get; set; }
        public bool ValueRequiresQuotes { get; set; }
        public string PrependTextValue { get; set; }
    }
}
