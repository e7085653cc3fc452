/*
 * Contract for preinstalling one driver INF file and uninstalling the driver packages matching a
 * list of INF names.
 */
using System.Collections.Generic;
using IXVEVO.CommonTools.CSI;

namespace IXVEVO.PDUObjects.CSI
{
    public interface IDifxHandler
    {
        ReturnStatusType DriverPackagePreInstall(string infFileName, bool isPrinterDriver);

        ReturnStatusType DriverPackageUninstall(List<string> infFileNames);
    }
}
