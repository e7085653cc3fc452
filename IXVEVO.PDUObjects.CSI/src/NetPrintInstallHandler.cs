/*
 * Installs a discovered network printer by checking its data, finding its model in a supplied
 * list, and then driving an INetPrintWrapper through Setup followed by Execute. Printer fields are
 * read once into locals, the IP address is chosen by NetInstallHandlerHelper, and the INF path is
 * resolved through IDriverManagement before Setup. Every failed check logs its reason and returns
 * FinishedFailError; otherwise the wrapper's status is returned.
 */
using IXVEVO.CommonTools.CSI;
using System.Collections.Generic;

namespace IXVEVO.PDUObjects.CSI
{
    public class NetPrintInstallHandler : INetPrintInstallHandler
    {
        private readonly ILogger m_logger;
        private readonly INetPrintWrapper m_netPrintWrapper;
        private readonly IDriverManagement m_driverManagement;

        public NetPrintInstallHandler(ILogger logger, INetPrintWrapper netPrintWrapper, IDriverManagement driverManagement)
        {
            m_logger = logger;
            m_netPrintWrapper = netPrintWrapper;
            m_driverManagement = driverManagement;
        }

        /// <summary>
        /// Returns FinishedFailError for a null printer, missing inputs, an empty model list or an
        /// unknown model. Otherwise it returns the status from Setup, or from Execute when Setup
        /// reports FinishedSuccess. plugInPath and plugInName are logged and passed on without
        /// being checked here.
        /// </summary>
        public ReturnStatusType Install(string plugInPath, string plugInName, string infFileName, Installer_NetworkPrinter discoveredPrinter, List<ModelInfoData> models, string printerPortName, string printDriverName)
        {
            // Rejects a missing printer before any of its properties are read.
            if (discoveredPrinter.IsNull())
            {
                m_logger.LogError("Essential variable is null.  discoveredPrinter = " + discoveredPrinter, LogCat.PDUTools);
                m_logger.LogInfo("Returning: FinishedFailError", LogCat.PDUTools);
                return ReturnStatusType.FinishedFailError;
            }

            string modelName = discoveredPrinter.ModelName;
            string hostName = discoveredPrinter.HostName;
            // The helper picks one address from the IPv4 value and the IPv6 list; an empty result
            // is accepted below only if a host name exists.
            string ipAddress = GetAppropriateIPAddress(discoveredPrinter.IPv4Address, discoveredPrinter.IPv6Addresses, discoveredPrinter.numIPv6Addresses);
            string hardwareAddress = discoveredPrinter.HardwareAddress;

            // A host name or an IP address suffices, but the INF name, port name, driver name,
            // model name and hardware address are all required.
            if (string.IsNullOrEmpty(infFileName) || string.IsNullOrEmpty(printerPortName) || string.IsNullOrEmpty(printDriverName) ||
                string.IsNullOrEmpty(modelName) || (string.IsNullOrEmpty(hostName) && string.IsNullOrEmpty(ipAddress)) || string.IsNullOrEmpty(hardwareAddress))
            {
                m_logger.LogError("Essential variable is null or empty.  infFileName = " + infFileName + 
                                                                     ", modelName = " + modelName +
                                                                     ", hostName = " + hostName +
                                                                     ", ipAddress = " + ipAddress +
                                                                     ", hardwareAddress = " + hardwareAddress,
                                                                    LogCat.PDUTools);
                m_logger.LogInfo("Returning: FinishedFailError", LogCat.PDUTools);
                return ReturnStatusType.FinishedFailError;
            }

            if (models.IsNull() || models.Count.Equals(0))
            {
                m_logger.LogError("Null or empty model list", LogCat.PDUTools);
                m_logger.LogInfo("Returning: FinishedFailError", LogCat.PDUTools);
                return ReturnStatusType.FinishedFailError;
            }

            string parbId = null;

            // The first entry whose DeviceModelName exactly equals the discovered model name wins,
            // compared with case-sensitive string.Equals; later matches are ignored.
            foreach (ModelInfoData model in models)
            {
                if (discoveredPrinter.ModelName.Equals(model.DeviceModelName))
                {
                    parbId = model.ParbID;
                    m_logger.LogInfo("Found discoveredPrinter.ModelName (" + discoveredPrinter.ModelName + ") in InstallerConfig model list.", LogCat.PDUTools);
                    m_logger.LogInfo("usbID set to: " + parbId, LogCat.PDUTools);
                    break;
                }
            }

            // parbId stays null when no entry matched, and also when the matching entry's ParbID
            // is itself null; both cases fail here.
            if (parbId.IsNull())
            {
                m_logger.LogError("Cound not find a model listed in the Installer Config model list that matches the model name of the discovered device.", LogCat.PDUTools);
                m_logger.LogInfo("Discovered device ModelName = " + discoveredPrinter.ModelName, LogCat.PDUTools);
                m_logger.LogInfo("ModelNames listed in Installer Config model list:", LogCat.PDUTools);
                foreach (ModelInfoData model in models)
                {
                    m_logger.LogInfo("    " + model.DeviceModelName, LogCat.PDUTools);
                }
                m_logger.LogInfo("Returning: FinishedFailError", LogCat.PDUTools);
                return ReturnStatusType.FinishedFailError;
            }

            // With HostName "prn01" and DomainName "corp", hostName becomes "prn01.corp"; the
            // qualified name appears in the log below.
            if (!string.IsNullOrEmpty(discoveredPrinter.DomainName))
            {
                m_logger.LogInfo("DomainName specified in the discovered printer: " + discoveredPrinter.DomainName, LogCat.PDUTools);
                m_logger.LogInfo("DomainName will be appended to HostName: " + hostName, LogCat.PDUTools);
                hostName = hostName + "." + discoveredPrinter.DomainName;
            }

            // GetInfPath gives the stored path for this INF file name, or infFileName unchanged
            // when none was set through SetInf.
            string infFileFromDriverStore = m_driverManagement.GetInfPath(infFileName);

            m_logger.LogInfo("Calling NetPrintWrapper.Setup()", LogCat.PDUTools);
            m_logger.LogInfo("plugInPath: " + plugInPath, LogCat.PDUTools);
            m_logger.LogInfo("plugInName: " + plugInName, LogCat.PDUTools);
            m_logger.LogInfo("infFileName (passed in): " + infFileName, LogCat.PDUTools);
            m_logger.LogInfo("infFileFromDriverStore: " + infFileFromDriverStore, LogCat.PDUTools);
            m_logger.LogInfo("usbID: " + parbId, LogCat.PDUTools);
            m_logger.LogInfo("hostName: " + hostName, LogCat.PDUTools);
            m_logger.LogInfo("ipAddress: " + ipAddress, LogCat.PDUTools);
            m_logger.LogInfo("hardwareAddress: " + hardwareAddress, LogCat.PDUTools);

            // Setup receives the hardware address and host name straight from discoveredPrinter,
            // not the local hostName variable. Execute runs only after a successful Setup; a
            // failed Setup's status is returned unchanged.
            ReturnStatusType status = m_netPrintWrapper.Setup(plugInPath, plugInName, printerPortName, infFileFromDriverStore, printDriverName, ipAddress, parbId, discoveredPrinter.HardwareAddress, discoveredPrinter.HostName);
            if (status.Equals(ReturnStatusType.FinishedSuccess))
            {
                m_logger.LogInfo("Calling NetPrintWrapper.Execute()", LogCat.PDUTools);
                status = m_netPrintWrapper.Execute();
            }
            m_logger.LogInfo("Returning: " + status, LogCat.PDUTools);
            return status;
        }

        /// <summary>
        /// A new helper is built on every call and shares this handler's logger.
        /// </summary>
        private string GetAppropriateIPAddress(string ipv4Address, string ipv6Addresses, uint numipv6Addresses)
        {
            NetInstallHandlerHelper helper = new NetInstallHandlerHelper(m_logger);
            return helper.GetAppropriateIPAddress(ipv4Address, ipv6Addresses, numipv6Addresses);
        }
    }
}
