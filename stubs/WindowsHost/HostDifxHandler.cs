// Stand-in Windows PC (not product code): the product's DifxHandler, scanning the stand-in's driver
// store (System32 of the state folder) where it would scan Windows' System32 folder.
using System;
using System.Collections.Generic;
using System.IO;
using IXVEVO.CommonTools.CSI;
using IXVEVO.InstallManager.CSI;
using IXVEVO.PDUObjects.CSI;

namespace WindowsHost
{
    public class HostDifxHandler : DifxHandler
    {
        public HostDifxHandler(ILogger logger, IDIFxServiceClient difxServiceClient, IDriverManagement driverManagement, IKernel32 kernel32, ISetupApiMarshaller setupApiMarshaller, IUserErrors userErrors, IServiceManipulator serviceManipulator)
            : base(logger, difxServiceClient, driverManagement, kernel32, setupApiMarshaller, userErrors, serviceManipulator)
        {
        }

        protected override List<FileInfo> GetMatchingFiles(string basePath, string infFile)
        {
            string store = basePath.Substring(Environment.GetFolderPath(Environment.SpecialFolder.System).Length).TrimStart('\\', '/');
            return base.GetMatchingFiles(HostTable.LocalPath(store, HostState.PathOf("System32")), infFile);
        }
    }
}
