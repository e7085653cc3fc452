// Stand-in Windows PC (not product code): winspool's EnumPorts and DeletePort, for IPortMarshaller
// (PortMarshaller, under the product's PortManipulator). The ports are those in ports.txt; a port a
// queue is on cannot be deleted.
using System.Collections.Generic;
using System.Linq;
using IXVEVO.CommonTools.CSI;

namespace WindowsHost
{
    public class HostPortMarshaller : IPortMarshaller
    {
        public List<string> PortList
        {
            get { return HostTable.Read("ports").Select(p => p[0]).ToList(); }
        }

        public bool DeleteAPort(string portName)
        {
            bool deleted = HostTable.Find("ports", portName) != null && !HostTable.Read("printers").Any(p => HostTable.Same(p[2], portName));
            if (deleted)
            {
                HostTable.Remove("ports", portName);
            }
            HostState.Record("port delete " + portName + " -> " + deleted);
            return deleted;
        }
    }
}
