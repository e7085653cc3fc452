using System;

namespace IXVEVO.CommonTools.CSI
{
    /// <summary>
    /// The Windows version from Environment.OSVersion and the edition from the product type
    /// (1 workstation, 2 domain controller, 3 server). Any other platform is Unknown.
    /// </summary>
    public class SystemInfo : ISystemInfo
    {
        private readonly IKernel32 m_kernel32;

        public SystemInfo(IKernel32 kernel32)
        {
            m_kernel32 = kernel32;
        }

        public int MajorVersion { get { return Environment.OSVersion.Version.Major; } }
        public int MinorVersion { get { return Environment.OSVersion.Version.Minor; } }
        public int MajorRevision { get { return Environment.OSVersion.Version.MajorRevision; } }
        public int MinorRevision { get { return Environment.OSVersion.Version.MinorRevision; } }
        public int Revision { get { return Environment.OSVersion.Version.Revision; } }
        public int Build { get { return Environment.OSVersion.Version.Build; } }

        public string ServicePack { get { return Environment.OSVersion.ServicePack; } }

        public WindowsEdition Edition
        {
            get
            {
                if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                    return WindowsEdition.Unknown;
                // Only product type 1 gives Workstation. Types 2 and 3, and any other value, give
                // Server.
                return m_kernel32.OSProductType() == 1 ? WindowsEdition.Workstation : WindowsEdition.Server;
            }
        }

        public WindowsVersion Version
        {
            get
            {
                if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                    return WindowsVersion.Unknown;
                // Edition calls OSProductType again on every read of Version.
                bool server = Edition == WindowsEdition.Server;
                // Major and minor form one key. For example, 6.1 gives 61 and 10.0 gives 100, and
                // 6.3 shares the 6.2 result.
                switch (MajorVersion * 10 + MinorVersion)
                {
                    case 51: return WindowsVersion.WindowsXP;
                    case 52: return WindowsVersion.WindowsServer2003;
                    case 60: return server ? WindowsVersion.WindowsServer2008 : WindowsVersion.WindowsVista;
                    case 61: return server ? WindowsVersion.WindowsServer2008R2 : WindowsVersion.Windows7;
                    case 62:
                    case 63: return server ? WindowsVersion.WindowsServer2012 : WindowsVersion.Windows8;
                    // On version 10.0, a server edition reports Unknown, not a Windows 10 value.
                    case 100: return server ? WindowsVersion.Unknown : WindowsVersion.Windows10;
                    default: return WindowsVersion.Unknown;
                }
            }
        }
    }
}
