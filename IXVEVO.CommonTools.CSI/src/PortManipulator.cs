using System;
using System.Linq;

namespace IXVEVO.CommonTools.CSI
{
    /// <summary>
    /// Deletes a printer port through the port marshaller; a port that is not there is reported as
    /// not deleted.
    /// </summary>
    public class PortManipulator : IPortManipulator
    {
        private readonly ILogger m_logger;
        private readonly IPortMarshaller m_portMarshaller;

        public PortManipulator(ILogger logger, IPortMarshaller portMarshaller)
        {
            m_logger = logger;
            m_portMarshaller = portMarshaller;
        }

        public bool DeletePort(string portName)
        {
            if (!m_portMarshaller.PortList.Contains(portName, StringComparer.OrdinalIgnoreCase))
            {
                m_logger.LogInfo("Port not found: " + portName, LogCat.InstallTools);
                return false;
            }
            bool deleted = m_portMarshaller.DeleteAPort(portName);
            m_logger.LogInfo("DeletePort " + portName + ": " + deleted, LogCat.InstallTools);
            return deleted;
        }
    }
}
