// Stand-in Windows PC (not product code): the folder that holds its state, named by the
// environment variable IXVEVO_HOST_STATE (default: <temp>/ixvevo-host). Every stand-in records
// what it did there, so a run can be read back.
using System;
using System.IO;

namespace WindowsHost
{
    public static class HostState
    {
        public const string Variable = "IXVEVO_HOST_STATE";

        public static string Folder
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable(Variable);
                if (string.IsNullOrEmpty(folder))
                {
                    folder = Path.Combine(Path.GetTempPath(), "ixvevo-host");
                }
                Directory.CreateDirectory(folder);
                return folder;
            }
        }

        public static string PathOf(string name)
        {
            return Path.Combine(Folder, name);
        }

        static readonly object s_lock = new object();

        /// <summary>Appends a line to the host's record (record.log).</summary>
        public static void Record(string line)
        {
            lock (s_lock)
            {
                File.AppendAllText(PathOf("record.log"), DateTime.Now.ToString("s") + " " + line + Environment.NewLine);
            }
        }
    }
}
