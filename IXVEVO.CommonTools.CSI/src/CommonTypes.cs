using System;

namespace IXVEVO.CommonTools.CSI
{
    public enum WindowsVersion { Unknown = 0, WindowsXP, WindowsServer2003, WindowsVista, WindowsServer2008, Windows7, WindowsServer2008R2, Windows8, WindowsServer2012, Windows10 }

    public enum WindowsEdition { Unknown = 0, Workstation, Server }

    /// <summary>
    /// One localized string of the instance resources.
    /// </summary>
    public class StringResource
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public string Comment { get; set; }
    }

    /// <summary>
    /// The identity of an installed printer, as its device query returned it.
    /// </summary>
    public class DeviceQueryData
    {
        public bool IsQueryComplete { get; set; }
        public bool WasQuerySuccessful { get; set; }
        public string MakeAndModel { get; set; }
        public string MakeAndModelBase { get; set; }
        public string MakeAndModelFirmwareDownload { get; set; }
        public string ProductNumber { get; set; }
        public string SerialNumber { get; set; }
        public string ServiceID { get; set; }
        public string PrinterID { get; set; }
        public DateTime? FwRevision { get; set; }
    }

    /// <summary>
    /// One block, supported or minimum-only system check: Name is a condition expression,
    /// ErrorMessage the string-table key shown when it fails.
    /// </summary>
    public class SystemCheckConditionItem
    {
        public string Name { get; set; }
        public string ErrorMessage { get; set; }
    }

    public class IntPair
    {
        public int First { get; set; }
        public int Second { get; set; }
    }
}
