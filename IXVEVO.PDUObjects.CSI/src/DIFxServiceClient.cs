using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace IXVEVO.InstallManager.CSI
{
    /// <summary>
    /// Calls difxapi.dll. INF paths are made absolute first, as DIFx takes fully qualified paths.
    /// </summary>
    public class DIFxServiceClient : IDIFxServiceClient
    {
        private const int ERROR_INSUFFICIENT_BUFFER = 122;
        /// <summary>
        /// The unchecked cast keeps the 32-bit pattern, which is negative as an int. Its low word
        /// is 0x302, which is 770.
        /// </summary>
        private const int ERROR_DRIVER_PACKAGE_NOT_IN_STORE = unchecked((int)0xE0000302);

        [DllImport("difxapi.dll", CharSet = CharSet.Unicode)]
        private static extern int DriverPackagePreinstallW(string driverPackageInfPath, int flags);

        [DllImport("difxapi.dll", CharSet = CharSet.Unicode)]
        private static extern int DriverPackageGetPathW(string driverPackageInfPath, StringBuilder destInfPath, ref int numOfChars);

        [DllImport("difxapi.dll", CharSet = CharSet.Unicode)]
        private static extern int DriverPackageUninstallW(string driverPackageInfPath, int flags, IntPtr installerInfo, out bool needReboot);

        public int DIFxDriverPackagePreInstall(string infPath)
        {
            return DriverPackagePreinstallW(Path.GetFullPath(infPath), 0);
        }

        public string DIFxDriverPackageGetPath(string infPath)
        {
            // The first call uses 260 characters. On ERROR_INSUFFICIENT_BUFFER the call has set
            // size to the length it needs, and one retry is made with that. Any other failure
            // gives an empty string.
            int size = 260;
            StringBuilder storeInf = new StringBuilder(size);
            int errorCode = DriverPackageGetPathW(Path.GetFullPath(infPath), storeInf, ref size);
            if (errorCode == ERROR_INSUFFICIENT_BUFFER)
            {
                storeInf = new StringBuilder(size);
                errorCode = DriverPackageGetPathW(Path.GetFullPath(infPath), storeInf, ref size);
            }
            return errorCode == 0 ? storeInf.ToString() : string.Empty;
        }

        public int DIFxDriverPackageUninstall(string infPath)
        {
            bool needReboot;
            int errorCode = DriverPackageUninstallW(Path.GetFullPath(infPath), 0, IntPtr.Zero, out needReboot);
            // DifxHandler reads a package not in the store by the code's low word (770).
            return errorCode == ERROR_DRIVER_PACKAGE_NOT_IN_STORE ? errorCode & 0xFFFF : errorCode;
        }
    }
}
