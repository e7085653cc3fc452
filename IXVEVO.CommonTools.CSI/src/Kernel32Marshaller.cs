using System;
using System.Runtime.InteropServices;

namespace IXVEVO.CommonTools.CSI
{
    /// <summary>
    /// kernel32 calls. Failed calls leave their code for Marshal.GetLastWin32Error().
    /// </summary>
    public class Kernel32Marshaller : IKernel32
    {
        /// <summary>
        /// Passed to MoveFileEx so the operation is queued for the next boot instead of done now.
        /// </summary>
        private const int MOVEFILE_DELAY_UNTIL_REBOOT = 0x4;

        /// <summary>
        /// Field order and types must match the native struct exactly. dwLength must hold the
        /// struct size before the call.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct MEMORYSTATUSEX
        {
            public uint dwLength, dwMemoryLoad;
            public ulong ullTotalPhys, ullAvailPhys, ullTotalPageFile, ullAvailPageFile, ullTotalVirtual, ullAvailVirtual, ullAvailExtendedVirtual;
        }

        /// <summary>
        /// The IntPtr and UIntPtr fields make this struct's size follow the process bitness, as the
        /// native one does.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct SYSTEM_INFO
        {
            public ushort wProcessorArchitecture, wReserved;
            public uint dwPageSize;
            public IntPtr lpMinimumApplicationAddress, lpMaximumApplicationAddress;
            public UIntPtr dwActiveProcessorMask;
            public uint dwNumberOfProcessors, dwProcessorType, dwAllocationGranularity;
            public ushort wProcessorLevel, wProcessorRevision;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct OSVERSIONINFOEX
        {
            public uint dwOSVersionInfoSize, dwMajorVersion, dwMinorVersion, dwBuildNumber, dwPlatformId;
            /// <summary>
            /// An inline 128-character array, not a pointer; the size must stay 128 or the fields
            /// after it no longer line up.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string szCSDVersion;
            public ushort wServicePackMajor, wServicePackMinor, wSuiteMask;
            /// <summary>
            /// Single bytes in the native struct despite the w prefix.
            /// </summary>
            public byte wProductType, wReserved;
        }

        [DllImport("kernel32", SetLastError = true)]
        private static extern bool GlobalMemoryStatusEx(ref MEMORYSTATUSEX lpBuffer);

        [DllImport("kernel32", SetLastError = true, CharSet = CharSet.Unicode, EntryPoint = "GetDiskFreeSpaceExW")]
        private static extern bool GetDiskFreeSpaceEx(string lpDirectoryName, out ulong lpFreeBytesAvailable, out ulong lpTotalNumberOfBytes, out ulong lpTotalNumberOfFreeBytes);

        [DllImport("kernel32", SetLastError = true)]
        private static extern void GetNativeSystemInfo(out SYSTEM_INFO lpSystemInfo);

        [DllImport("kernel32", SetLastError = true, CharSet = CharSet.Unicode, EntryPoint = "MoveFileExW")]
        private static extern bool MoveFileEx(string lpExistingFileName, string lpNewFileName, int dwFlags);

        [DllImport("kernel32", SetLastError = true)]
        private static extern bool Wow64DisableWow64FsRedirection(ref IntPtr OldValue);

        [DllImport("kernel32", SetLastError = true)]
        private static extern bool Wow64RevertWow64FsRedirection(IntPtr OldValue);

        [DllImport("kernel32", SetLastError = true, CharSet = CharSet.Unicode, EntryPoint = "GetVersionExW")]
        private static extern bool GetVersionEx(ref OSVERSIONINFOEX lpVersionInfo);

        public bool MoveFileEx_DelayUntilReboot(string fileName)
        {
            // A null new name asks for the file to be deleted at the next boot.
            return MoveFileEx(fileName, null, MOVEFILE_DELAY_UNTIL_REBOOT);
        }

        public ulong DiskBytes(string directoryName)
        {
            ulong available, total, free;
            // A failed call returns 0, and its error code stays for Marshal.GetLastWin32Error.
            return GetDiskFreeSpaceEx(directoryName, out available, out total, out free) ? total : 0;
        }

        public ulong DiskBytesAvailable(string directoryName)
        {
            // Bytes the calling user may use, which quotas can make less than the volume's free bytes.
            ulong available, total, free;
            return GetDiskFreeSpaceEx(directoryName, out available, out total, out free) ? available : 0;
        }

        public ushort OSArchitecture()
        {
            // The native value, also when a 32-bit process runs under WOW64.
            SYSTEM_INFO info;
            GetNativeSystemInfo(out info);
            return info.wProcessorArchitecture;
        }

        public string OSArchitectureString()
        {
            // A value not named in OSArchitectureType comes back as its number, for example 5
            // gives "5".
            return ((OSArchitectureType)OSArchitecture()).ToString();
        }

        public byte OSProductType()
        {
            // Returns 0 when GetVersionEx fails, since GetVersionInfo then returns zeroed fields.
            return GetVersionInfo().wProductType;
        }

        public string OSServicePackValue()
        {
            return GetVersionInfo().wServicePackMajor.ToString();
        }

        public short OSSuiteMask()
        {
            // In the default unchecked context the bit pattern is kept, so 0x8000 comes out as
            // -32768.
            return (short)GetVersionInfo().wSuiteMask;
        }

        public ulong TotalPhysicalMemory()
        {
            MEMORYSTATUSEX status = new MEMORYSTATUSEX();
            // The call fails unless dwLength holds the struct size: 2 uints plus 7 ulongs, 64
            // bytes.
            status.dwLength = (uint)Marshal.SizeOf(typeof(MEMORYSTATUSEX));
            return GlobalMemoryStatusEx(ref status) ? status.ullTotalPhys : 0;
        }

        /// <summary>
        /// ptr receives the old redirection value. Pass that same value to RevertWow64FSRedirect on
        /// the same thread.
        /// </summary>
        public bool DisableWow64FSRedirect(ref IntPtr ptr)
        {
            return Wow64DisableWow64FsRedirection(ref ptr);
        }

        public bool RevertWow64FSRedirect(IntPtr ptr)
        {
            return Wow64RevertWow64FsRedirection(ptr);
        }

        private static OSVERSIONINFOEX GetVersionInfo()
        {
            // All fields stay zero when the call fails.
            OSVERSIONINFOEX info = new OSVERSIONINFOEX();
            // GetVersionEx reads this size to tell which struct it must fill; a wrong size makes
            // the call fail.
            info.dwOSVersionInfoSize = (uint)Marshal.SizeOf(typeof(OSVERSIONINFOEX));
            GetVersionEx(ref info);
            return info;
        }
    }
}
