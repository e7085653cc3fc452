// Stand-in Windows PC (not product code): msiexec.exe, for the IProcessStart of MSIExecWrapper.
// "msiexec.exe /i|/x <package> ..." opens the package (1619 when it is not there, relative to the
// working folder) and records the product, by package file name, with the rest of its command
// line in msi.txt (/i) or removes it (/x; 1605 when it is not installed). Other programs run as in
// ProcessStart.
using System;
using System.Collections.Generic;
using System.IO;
using IXVEVO.CommonTools.CSI;

namespace WindowsHost
{
    public class HostMsiExec : ProcessStart, IProcessStart
    {
        private const int ERROR_UNKNOWN_PRODUCT = 1605;
        private const int ERROR_INSTALL_PACKAGE_OPEN_FAILED = 1619;
        private const int ERROR_INVALID_COMMAND_LINE = 1639;

        private int? m_exitCode;

        public HostMsiExec(ILogger logger) : base(logger)
        {
        }

        public new void Start()
        {
            m_exitCode = null;
            if (PSI != null && string.Equals(Path.GetFileName(PSI.FileName), "msiexec.exe", StringComparison.OrdinalIgnoreCase))
            {
                m_exitCode = Run(PSI.Arguments, PSI.WorkingDirectory);
                HostState.Record("msiexec " + PSI.Arguments + " -> " + m_exitCode);
                return;
            }
            base.Start();
        }

        public new void WaitForCompletion()
        {
            if (m_exitCode == null)
            {
                base.WaitForCompletion();
            }
        }

        public new int GetReturnValue()
        {
            return m_exitCode ?? base.GetReturnValue();
        }

        public new bool HasExited()
        {
            return m_exitCode != null || base.HasExited();
        }

        private static int Run(string arguments, string workingDirectory)
        {
            List<string> words = HostTable.Words(arguments);
            if (words.Count < 2 || !(HostTable.Same(words[0], "/i") || HostTable.Same(words[0], "/x")))
            {
                return ERROR_INVALID_COMMAND_LINE;
            }
            string package = HostTable.LocalPath(words[1], workingDirectory);
            if (!File.Exists(package))
            {
                return ERROR_INSTALL_PACKAGE_OPEN_FAILED;
            }
            string product = Path.GetFileName(package);
            if (HostTable.Same(words[0], "/i"))
            {
                HostTable.Put("msi", product, string.Join(" ", words.GetRange(2, words.Count - 2)));
                return 0;
            }
            if (HostTable.Find("msi", product) == null)
            {
                return ERROR_UNKNOWN_PRODUCT;
            }
            HostTable.Remove("msi", product);
            return 0;
        }
    }
}
