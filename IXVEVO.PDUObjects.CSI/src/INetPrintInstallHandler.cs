/*
 * Declares one install operation that takes a plug-in location, an INF name, a discovered network
 * printer, a model list, and port and driver names, and reports a ReturnStatusType.
 */
namespace IXVEVO.PDUObjects.CSI
{
    using IXVEVO.CommonTools.CSI;
    using System.Collections.Generic;

    public interface INetPrintInstallHandler
    {
        ReturnStatusType Install(string plugInPath, 
                                 string plugInName,
                                 string infFileName,
                                 Installer_NetworkPrinter discoveredPrinter,
                                 List<ModelInfoData> models,
                                 string printerPortName,
                                 string printDriverName);
    }
}
