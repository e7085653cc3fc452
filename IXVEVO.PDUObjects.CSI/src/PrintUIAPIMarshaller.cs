/*
 * Exposes the PrintUIEntryW export of printui.dll as PrintUIEntry, which takes a command-line
 * string, logs it, and returns the call's integer result.
 */
using System;
using IXVEVO.CommonTools.CSI;

namespace IXVEVO.PDUObjects.CSI
{
    // This class handles the marshalling of parameters to/ from the printui.dll (Unmanaged code)
    public class PrintUIAPIMarshaller : IPrintUIAPI
    {
        private ILogger m_logger;
        /// <summary>
        /// CharSet.Auto with LPTStr marshals the string as UTF-16 on Windows, matching the
        /// wide-character entry point.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("printui.dll", EntryPoint = "PrintUIEntryW", CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError = true)]
        public static extern int PrintUIEntryW(
                                              IntPtr hwnd,
                                              IntPtr hinst,
                                              [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPTStr)] string lpszCmdLine,
                                              int nCmdShow
                                             );
        public PrintUIAPIMarshaller(ILogger logger)
        {
            m_logger = logger;
            m_logger.LogInfo("Constructor called.", LogCat.PDUTools);
        }

        public int PrintUIEntry(string commandLine)
        {
            m_logger.LogInfo("PrintUIEntry starting " + commandLine, LogCat.PDUTools);
            // No window or module handle is supplied and nCmdShow is 0. The result goes back
            // unchanged, with ErrorString used only to make the log readable.
            int returnValue = PrintUIEntryW(System.IntPtr.Zero, System.IntPtr.Zero, commandLine, 0);
            string returnMsg = ErrorString.GetErrorString(returnValue);
            m_logger.LogInfo("PrintUIEntry returned " + returnMsg, LogCat.PDUTools);
            return returnValue;
        }
    }
}
