/*
 * Reports the Windows version numbers and service pack text, along with WindowsVersion and
 * WindowsEdition values.
 */
namespace IXVEVO.CommonTools.CSI
{
    public interface ISystemInfo
    {
        int MajorVersion { get; }
        int MinorVersion { get; }
        int MajorRevision { get; }
        int MinorRevision { get; }
        int Revision { get; }
        int Build { get; }

        string ServicePack { get; }

        WindowsVersion Version { get; }
        WindowsEdition Edition { get; }
    }
}
