/*
 * Exposes the list of port names and deletes a port by name.
 */
using System.Collections.Generic;

namespace IXVEVO.CommonTools.CSI
{
    public interface IPortMarshaller
    {
        List<string> PortList { get; }

        bool DeleteAPort(string portName);
    }
}
