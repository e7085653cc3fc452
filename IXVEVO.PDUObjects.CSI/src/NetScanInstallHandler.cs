/*
 * Sets up and runs a scan install for one discovered network printer. Install checks the printer,
 * the INF name and the model list. It chooses an IPv4 or IPv6 address through
 * NetInstallHandlerHelper, maps the model name to a USB ID, optionally adds the domain to the host
 * name, and resolves the INF to its driver-store path through IDriverManagement. Everything then
 * goes to INetScanWrapper.Setup, with Execute called only if Setup succeeded, and the last status
 * is returned. Uninstall is not supported.
 */
namespace IXVEVO.PDUObjects.CSI
{
    using IXVEVO.CommonTools.CSI;
    using System;
    using System.Collections.Generic;

    public class NetScanInstallHandler : INetScanInstallHandler
    {
        #region Private Fields

        private readonly ILogger m_logger;
        private readonly INetScanWrapper m_netScanWrapper;
        private readonly IDriverManagement m_driverManagement;

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// Stores the three dependencies as given; they are not null-checked here.
        /// </summary>
        public NetScanInstallHandler(ILogger logger, INetScanWrapper netScanWrapper, IDriverManagement driverManagement)
        {
            this.m_logger = logger;
            this.m_netScanWrapper = netScanWrapper;
            this.m_driverManagement = driverManagement;
        }

        #endregion Public Constructors

        #region Public Methods

        /// <summary>
        /// Performs installation steps specific to installing for NetScan.
        /// </summary>
        /// <param name="discoveredPrinter"></param>
        /// <param name="plugInPath"></param>
        /// <param name="plugInName"></param>
        /// <param name="infFileName"></param>
        /// <returns>ReturnStatusType enum</returns>
        public ReturnStatusType Install(string plugInPath,
                                        string plugInName,
                                        string infFileName,
                                        Installer_NetworkPrinter discoveredPrinter,
                                        List<ModelInfoData> models)
        {
            // Check inputs
            bool varIsGood = !discoveredPrinter.IsNull();
            // The printer is checked first because every later step reads its properties.
            if (!varIsGood)
            {
                m_logger.LogError("Essential variable is null.  discoveredPrinter = " + discoveredPrinter, LogCat.INSTALLER);
                m_logger.LogInfo("Returning: " + ReturnStatusType.FinishedFailError, LogCat.INSTALLER);
                return ReturnStatusType.FinishedFailError;
            }

            string modelName = discoveredPrinter.ModelName;
            // The host name is kept in a local because it may later gain the domain suffix.
            string hostName = discoveredPrinter.HostName;

            // The IPv4 value is kept unless it is null, empty or the literal "IPv6". In those
            // cases the IPv6 string replaces it only when the count is non-zero and the string is
            // non-empty; otherwise the original value, possibly null, passes on. For example, IPv4
            // "IPv6", count 1 and IPv6 "fe80::1" give "fe80::1".
            string ipAddress = GetAppropriateIPAddress(discoveredPrinter.IPv4Address,
                                                       discoveredPrinter.IPv6Addresses,
                                                       discoveredPrinter.numIPv6Addresses);

            string hardwareAddress = discoveredPrinter.HardwareAddress;

            // Either a host name or an address is enough. plugInPath and plugInName are not
            // validated here.
            varIsGood = !string.IsNullOrEmpty(infFileName) &&
                        !string.IsNullOrEmpty(modelName) &&
                        (!string.IsNullOrEmpty(hostName) || !string.IsNullOrEmpty(ipAddress)) &&
                        !string.IsNullOrEmpty(hardwareAddress);

            if (!varIsGood)
            {
                m_logger.LogError("Essential variable is null or empty.  infFileName = " +
                                                                    infFileName +
                                                                    ", modelName = " +
                                                                    modelName +
                                                                    ", hostName = " +
                                                                    hostName +
                                                                    ", ipAddress = " +
                                                                    ipAddress +
                                                                    ", hardwareAddress = " +
                                                                    hardwareAddress, LogCat.INSTALLER);
                m_logger.LogInfo("Returning: " + ReturnStatusType.FinishedFailError, LogCat.INSTALLER);
                return ReturnStatusType.FinishedFailError;
            }

            // An empty list fails here rather than reaching the no-match error below.
            varIsGood = !models.IsNull() && 
                         !models.Count.Equals(0);

            if (!varIsGood)
            {
                m_logger.LogError("Null or empty model list", LogCat.INSTALLER);
                m_logger.LogInfo("Returning: " + ReturnStatusType.FinishedFailError, LogCat.INSTALLER);
                return ReturnStatusType.FinishedFailError;
            }

            string usbID = null;

            // Match up the discovered device's model name with the model info from the config file to determine
            // the USB ID to use.
            foreach (var modelInfo in models)
            {
                // Matching uses exact, case-sensitive Equals, and the first match wins. ModelName
                // is already known to be non-empty, so this call cannot hit a null receiver.
                if (discoveredPrinter.ModelName.Equals(modelInfo.DeviceModelName))
                {
                    // A matching entry with a null UsbID leaves usbID null after the break, so it
                    // is reported below as no match.
                    usbID = modelInfo.UsbID;
                    m_logger.LogInfo("Found discoveredPrinter.ModelName (" + discoveredPrinter.ModelName + ") in InstallerConfig model list.",
                                                                            IXVEVO.CommonTools.CSI.LogCat.INSTALLER);
                    m_logger.LogInfo("usbID set to: " + usbID, IXVEVO.CommonTools.CSI.LogCat.INSTALLER);
                    break;
                }
            }

            // Logs every configured model name so the discovered name can be compared against
            // them.
            if (usbID.IsNull())
            {
                m_logger.LogError("Cound not find a model listed in the Installer Config model list that matches the model name of the discovered device.",
                                                                                  IXVEVO.CommonTools.CSI.LogCat.INSTALLER);
                m_logger.LogInfo("Discovered device ModelName = " + discoveredPrinter.ModelName,
                                                            IXVEVO.CommonTools.CSI.LogCat.INSTALLER);
                m_logger.LogInfo("ModelNames listed in Installer Config model list:",
                                            IXVEVO.CommonTools.CSI.LogCat.INSTALLER);

                foreach (var modelInfo in models)
                {
                    m_logger.LogInfo("    " + modelInfo.DeviceModelName, LogCat.INSTALLER);
                }

                m_logger.LogInfo("Returning: " + ReturnStatusType.FinishedFailError, LogCat.INSTALLER);
                return ReturnStatusType.FinishedFailError;
            }

            // If the DomainName property of the discovered printer was specified we should append it
            // to the hostname.
            if (!string.IsNullOrEmpty(discoveredPrinter.DomainName) && !string.IsNullOrEmpty(hostName))
            {
                // The domain is added only when both the domain and the host name are non-empty;
                // for example, host scan1 with domain lab becomes scan1.lab.
                m_logger.LogInfo("DomainName specified in the discovered printer: " + discoveredPrinter.DomainName, LogCat.INSTALLER);
                m_logger.LogInfo("DomainName will be appended to HostName: " + hostName, LogCat.INSTALLER);

                // Append domain to host
                hostName += "." + discoveredPrinter.DomainName;
            }

            // NetScan wants the INF here in the driver store, instead of the copy of the INF in application's working directory.
            string infFileFromDriverStore = this.m_driverManagement.GetInfPath(infFileName);

            m_logger.LogInfo("Calling NetScanWrapper.Setup()", LogCat.INSTALLER);
            m_logger.LogInfo("plugInPath: " + plugInPath, LogCat.INSTALLER);
            m_logger.LogInfo("plugInName: " + plugInName, LogCat.INSTALLER);
            m_logger.LogInfo("infFileName (passed in): " + infFileName, LogCat.INSTALLER);
            m_logger.LogInfo("infFileFromDriverStore: " + infFileFromDriverStore, LogCat.INSTALLER);
            m_logger.LogInfo("usbID: " + usbID, LogCat.INSTALLER);
            m_logger.LogInfo("hostName: " + hostName, LogCat.INSTALLER);
            m_logger.LogInfo("ipAddress: " + ipAddress, LogCat.INSTALLER);
            m_logger.LogInfo("hardwareAddress: " + hardwareAddress, LogCat.INSTALLER);
            // The scan value is a fixed literal and is not taken from the discovered printer.
            m_logger.LogInfo("ipScanValue: &IP_SCAN", LogCat.INSTALLER);

            // The ipAddress passed here may be an IPv6 string chosen above, even though the
            // parameter is named for IPv4.
            ReturnStatusType retVal = this.m_netScanWrapper.Setup(plugInPath,
                plugInName,
                infFileFromDriverStore,
                usbID,
                hostName,
                ipAddress,
                hardwareAddress,
                "&IP_SCAN");

            // A failed Setup status is returned directly without calling Execute.
            if (retVal.Equals(ReturnStatusType.FinishedSuccess))
            {
                m_logger.LogInfo("Calling NetScanWrapper.Execute()", LogCat.INSTALLER);
                retVal = this.m_netScanWrapper.Execute();
            }

            m_logger.LogInfo("Returning: " + retVal, LogCat.INSTALLER);
            return retVal;
        }

        public ReturnStatusType Uninstall()
        {
            // This always throws; no uninstall path exists in this handler.
            throw new NotSupportedException();
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Creates a new helper on each call that shares this handler's logger. The helper holds no
        /// other state, so nothing carries over between calls.
        /// </summary>
        private string GetAppropriateIPAddress(string ipv4Address, string ipv6Addresses, uint numipv6Addresses)
        {
            var helper = new NetInstallHandlerHelper(this.m_logger);
            return helper.GetAppropriateIPAddress(ipv4Address, ipv6Addresses, numipv6Addresses);
        }

        #endregion Private Methods
    }
}
