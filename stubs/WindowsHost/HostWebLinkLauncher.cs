// Stand-in Windows PC (not product code): stands in for IXVEVO.CommonTools.CSI.WebLinkLauncher, which
// opens the link with Process.Start(uri) in the browser; here the opened link is recorded as "open <link>".
using IXVEVO.CommonTools.CSI;

namespace WindowsHost
{
    public class HostWebLinkLauncher : IWebLinkLauncher
    {
        public void Launch(string uri)
        {
            HostState.Record("open " + uri);
        }
    }
}
