/*
 * Opens the file named by an InstanceResourcesFileName for read-only access that lets others read
 * it too.
 */
using System.IO;
using System.Reflection;
using IXVEVO.CommonTools.CSI;

namespace IXVEVO.CommonTools.CSI
{
    public class InstanceResourcesFileStream
    {
        private readonly InstanceResourcesFileName m_instanceResourcesFileName;

        public InstanceResourcesFileStream(InstanceResourcesFileName fileName)
        {
            m_instanceResourcesFileName = fileName;
        }

        public Stream GetStream()
        {
            string fileName = m_instanceResourcesFileName.FileName;
            // A path that does not exist from the current directory is retried under the folder of
            // the assembly that called GetStream.
            if (!File.Exists(fileName))
            {
                string assemblyName = Assembly.GetCallingAssembly().Location;
                fileName = Path.Combine(Path.GetDirectoryName(assemblyName), fileName);
            }

            // If neither path exists, opening throws; the caller owns the returned stream and must
            // dispose it.
            return new FileStream(fileName,
                            FileMode.Open,
                            FileAccess.Read,
                            FileShare.Read);
        }
    }
}
