namespace IXVEVO.PDUObjects.CSI
{
    using System;
    using IXVEVO.CommonTools.CSI;

    /// <summary>
    /// This class is meant to provide some generic functionality that
    /// is used by both NetPrint and NetScan install handlers.
    /// </summary>
    public class NetInstallHandlerHelper
    {
        #region Private Fields

        private readonly ILogger m_logger;

        #endregion Private Fields

        #region Public Constructors

        public NetInstallHandlerHelper(ILogger logger)
        {
            m_logger = logger;
        }

        #endregion Public Constructors

        #region Public Methods

        /// <summary>
        /// Returns the IPv4 address unless it is null, empty or the literal "IPv6"; only then, if
        /// the count is nonzero and the IPv6 string is non-empty, the whole IPv6 string is
        /// returned. Otherwise the original IPv4 value, possibly null or "IPv6", comes back.
        /// </summary>
        public string GetAppropriateIPAddress(string ipv4Address, string ipv6Addresses, uint numipv6Addresses)
        {
            m_logger.LogInfo("ipv4Address = " + ipv4Address, IXVEVO.CommonTools.CSI.LogCat.INSTALLER);
            m_logger.LogInfo("ipv6Addresses = " + ipv6Addresses, IXVEVO.CommonTools.CSI.LogCat.INSTALLER);
            m_logger.LogInfo("numipv6Addresses = " + numipv6Addresses, IXVEVO.CommonTools.CSI.LogCat.INSTALLER);

            string ret = ipv4Address;
            // If the IP address is null or empty, then the discovered printer may be IPv6
            // only.  Let's check the IPv6 addresses list and see if there are any available
            // addresses.  If so, then we will take them.
            if (!(!string.IsNullOrEmpty(ipv4Address) && !ipv4Address.Equals("IPv6")))
            {
                // A zero count keeps the IPv4 value even when the IPv6 string has text.
                if (!(numipv6Addresses == 0))
                {
                    if (!string.IsNullOrEmpty(ipv6Addresses))
                    {
                        m_logger.LogInfo("IPv6 situation detected", LogCat.INSTALLER);

                        ret = ipv6Addresses;
                    }
                }
            }

            m_logger.LogInfo("Returning: " + ret, IXVEVO.CommonTools.CSI.LogCat.INSTALLER);
            return ret;
        }

        #endregion Public Methods
    }
}
