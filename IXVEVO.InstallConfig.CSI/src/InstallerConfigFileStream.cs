/*
 * Opens the installer config file read-only with shared read access, taking its names from an
 * InstallerConfigFileName. A custom name is used only if that file exists; otherwise the default
 * name is used and InvalidCustomICFileName is set, so read the flag after GetStream. A name not
 * found from the working directory is tried beside the calling assembly, then one folder above it.
 */
using System.IO;
using System.Reflection;

namespace IXVEVO.InstallConfig.CSI {
    public class InstallerConfigFileStream {

        private InstallerConfigFileName _icFileName;
        public InstallerConfigFileStream(InstallerConfigFileName installerConfigFileName) {
            this.ICFileName = installerConfigFileName;
        }

        public Stream GetStream() {

            string fileName = ICFileName.DefaultFileName;
            if (!string.IsNullOrEmpty(ICFileName.CustomFileName)) {
                if (File.Exists(ICFileName.CustomFileName)) {
                    fileName = ICFileName.CustomFileName;
                }else{
                    InvalidCustomICFileName = true;
                }

            }

            if (!File.Exists(fileName)) {
                // GetCallingAssembly resolves to whichever assembly called GetStream, so the
                // search folder depends on the caller.
                string path = System.Reflection.Assembly.GetCallingAssembly().Location;
                fileName = Path.Combine(Path.GetDirectoryName(path), fileName);

                if (!File.Exists(fileName)) {
                    var upOneFolder = Directory.GetParent(System.IO.Path.GetDirectoryName(fileName));
                    if (upOneFolder != null) {
                        var upOneFolderPath = Path.Combine(upOneFolder.FullName, ICFileName.DefaultFileName);
                        if (File.Exists(upOneFolderPath)) {
                            fileName = upOneFolderPath;
                        }
                    }
                }
             }

            // If no candidate exists, fileName ends as the assembly-folder path and FileMode.Open
            // throws FileNotFoundException; the caller must dispose the returned stream.
            return new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);

        }

        public InstallerConfigFileName ICFileName { get { return _icFileName; } private set { _icFileName = value; } }
        public bool InvalidCustomICFileName { get; private set; }
    }
}
