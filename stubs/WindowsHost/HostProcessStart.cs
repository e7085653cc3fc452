// Stand-in Windows PC (not product code): the shell that opens a link. IXVEVO.CommonTools.CSI.ProcessStart
// starts a ProcessStartInfo built from a link through the Windows shell, which opens it in the browser;
// here the opened link is recorded as "open <link>". Everything else runs as in ProcessStart.
using System;
using IXVEVO.CommonTools.CSI;

namespace WindowsHost
{
    public class HostProcessStart : ProcessStart, IProcessStart
    {
        public HostProcessStart(ILogger logger) : base(logger)
        {
        }

        public new void Start()
        {
            Uri link;
            if (PSI != null && PSI.UseShellExecute && Uri.TryCreate(PSI.FileName, UriKind.Absolute, out link) && !link.IsFile)
            {
                HostState.Record("open " + PSI.FileName);
                return;
            }
            base.Start();
        }
    }
}
