/*
 * Declares install and uninstall driven by a discovered network printer and a model list.
 * NetScanInstallHandler implements Install and throws NotSupportedException from Uninstall.
 */
namespace IXVEVO.PDUObjects.CSI
{
    using IXVEVO.CommonTools.CSI;
    using System.Collections.Generic;

    public interface INetScanInstallHandler
    {
        ReturnStatusType Install(string plugInPath,
                                 string plugInName,
                                 string infFileName,
                                 Installer_NetworkPrinter discoveredPrinter,
                                 List<ModelInfoData> models);

        ReturnStatusType Uninstall();
    }
}
