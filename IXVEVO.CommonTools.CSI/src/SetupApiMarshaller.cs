using System;
using System.Runtime.InteropServices;
using System.Text;

namespace IXVEVO.CommonTools.CSI
{
    /// <summary>
    /// Reads the DriverVer line of an INF's [Version] section through setupapi.dll, for example
    /// "07/01/2013,64.0.4.100". Returns an empty string when the INF or the line cannot be read.
    /// </summary>
    public class SetupApiMarshaller : ISetupApiMarshaller
    {
        /// <summary>
        /// Only INF files in Windows 4 style are opened.
        /// </summary>
        private const int INF_STYLE_WIN4 = 2;
        private static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);

        [DllImport("setupapi.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr SetupOpenInfFile(string fileName, string infClass, int infStyle, IntPtr errorLine);

        [DllImport("setupapi.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool SetupGetLineText(IntPtr context, IntPtr infHandle, string section, string key, StringBuilder returnBuffer, int returnBufferSize, out int requiredSize);

        [DllImport("setupapi.dll", SetLastError = true)]
        private static extern void SetupCloseInfFile(IntPtr infHandle);

        public string GetDriverVersion(string infFile)
        {
            IntPtr inf = SetupOpenInfFile(infFile, null, INF_STYLE_WIN4, IntPtr.Zero);
            // SetupOpenInfFile signals failure with INVALID_HANDLE_VALUE, not a null handle.
            if (inf == INVALID_HANDLE_VALUE)
            {
                return string.Empty;
            }
            try
            {
                var driverVer = new StringBuilder(256);
                int size;
                // With a null context the line is looked up by section and key. A line longer than
                // the 256-character buffer makes the call fail, giving an empty string.
                return SetupGetLineText(IntPtr.Zero, inf, "Version", "DriverVer", driverVer, driverVer.Capacity, out size) ? driverVer.ToString() : string.Empty;
            }
            finally
            {
                // Runs on every path after a successful open, including when reading throws.
                SetupCloseInfFile(inf);
            }
        }
    }
}
