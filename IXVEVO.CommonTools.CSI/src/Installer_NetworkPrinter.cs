/*
 * Plain data holder describing one network printer: model name, IPv4 address, host and domain
 * names, hardware address, an index and IPv6 data. Every property reads and writes its backing
 * field directly with no validation, so strings stay null and numbers stay zero until assigned.
 */
using System;
using System.Management;

namespace IXVEVO.CommonTools.CSI
{
    public class Installer_NetworkPrinter
    {
        private String _modelName;

        public String ModelName
        {
            get { return _modelName; }
            set { _modelName = value; }
        }

        private String _IPv4Address;

        public String IPv4Address
        {
            get { return _IPv4Address; }
            set { _IPv4Address = value; }
        }
        
        private String _hostName;

        public String HostName
        {
            get { return _hostName; }
            set { _hostName = value; }
        }
        
        private String _domainName;

        public String DomainName
        {
            get { return _domainName; }
            set { _domainName = value; }
        }

        private String _hardwareAddress;

        public String HardwareAddress
        {
            get { return _hardwareAddress; }
            set { _hardwareAddress = value; }
        }

        private int _index;

        public int Index
        {
            get { return _index; }
            set { _index = value; }
        }

        /// <summary>
        /// All IPv6 addresses share this single string; nothing here applies a format or separator
        /// to it.
        /// </summary>
        private String _IPv6Addresses;

        public String IPv6Addresses
        {
            get { return _IPv6Addresses; }
            set { _IPv6Addresses = value; }
        }

        /// <summary>
        /// Kept separately from IPv6Addresses; nothing in this class keeps the count and the string
        /// in step.
        /// </summary>
        private uint _numIPv6Addresses;

        public uint numIPv6Addresses
        {
            get { return _numIPv6Addresses; }
            set { _numIPv6Addresses = value; }
        }

        public Installer_NetworkPrinter()
        {
        }
    }
}
