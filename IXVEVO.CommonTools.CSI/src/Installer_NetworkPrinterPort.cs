/*
 * Plain data holder pairing a printer port name with the host name or IP address it targets; both
 * are unvalidated strings that stay null until assigned.
 */
using System;

namespace IXVEVO.CommonTools.CSI
{
    public class Installer_NetworkPrinterPort
    {
        private String _portName;

        public String PortName
        {
            get { return _portName; }
            set { _portName = value; }
        }

        private String _hostNameOrIPAddress;

        public String HostNameOrIPAddress
        {
            get { return _hostNameOrIPAddress; }
            set { _hostNameOrIPAddress = value; }
        }

        public Installer_NetworkPrinterPort()
        {
        }

    }
}
