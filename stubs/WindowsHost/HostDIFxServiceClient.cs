// Stand-in Windows PC (not product code): the DIFx driver store, for IDIFxServiceClient
// (DIFxServiceClient over difxapi.dll). Pre-install copies the package's INF into its own folder
// under System32/DriverStore/FileRepository of the state folder (183 when the same INF is there
// already), GetPath finds that copy, and uninstall of a store INF removes its folder.
using System;
using System.IO;
using System.Linq;
using IXVEVO.InstallManager.CSI;

namespace WindowsHost
{
    public class HostDIFxServiceClient : IDIFxServiceClient
    {
        private const int ERROR_FILE_NOT_FOUND = 2;
        private const int ERROR_ALREADY_EXISTS = 183;
        private const int ERROR_DRIVER_PACKAGE_NOT_IN_STORE = unchecked((int)0xE0000302);

        public static string DriverStore
        {
            get { return Path.Combine(HostState.PathOf("System32"), "DriverStore", "FileRepository"); }
        }

        public int DIFxDriverPackagePreInstall(string infPath)
        {
            string source = HostTable.LocalPath(infPath);
            int code = 0;
            if (!File.Exists(source))
            {
                code = ERROR_FILE_NOT_FOUND;
            }
            else if (StoreCopy(source) != null)
            {
                code = ERROR_ALREADY_EXISTS;
            }
            else
            {
                string name = Path.GetFileName(source);
                int n = 1;
                while (Directory.Exists(Path.Combine(DriverStore, name + "_" + n)))
                {
                    n++;
                }
                string package = Directory.CreateDirectory(Path.Combine(DriverStore, name + "_" + n)).FullName;
                File.Copy(source, Path.Combine(package, name));
            }
            HostState.Record("difx preinstall " + infPath + " -> " + code);
            return code;
        }

        public string DIFxDriverPackageGetPath(string infPath)
        {
            return StoreCopy(HostTable.LocalPath(infPath)) ?? string.Empty;
        }

        public int DIFxDriverPackageUninstall(string infPath)
        {
            string storeInf = HostTable.LocalPath(infPath);
            int code = ERROR_DRIVER_PACKAGE_NOT_IN_STORE;
            if (File.Exists(storeInf) && storeInf.StartsWith(Path.GetFullPath(DriverStore)))
            {
                Directory.Delete(Path.GetDirectoryName(storeInf), true);
                code = 0;
            }
            HostState.Record("difx uninstall " + infPath + " -> " + code);
            return code;
        }

        private static string StoreCopy(string source)
        {
            if (!File.Exists(source) || !Directory.Exists(DriverStore))
            {
                return null;
            }
            string text = File.ReadAllText(source);
            return Directory.GetFiles(DriverStore, Path.GetFileName(source), SearchOption.AllDirectories)
                .FirstOrDefault(f => File.ReadAllText(f) == text);
        }
    }
}
