// Stand-in Windows PC (not product code): the tables the stand-ins keep in the state folder, one
// text file each (printers, drivers, ports, services, msi), one tab-separated entry a line with its
// name first; and Windows paths and command lines as the stand-ins read them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace WindowsHost
{
    public static class HostTable
    {
        public static List<string[]> Read(string table)
        {
            string path = HostState.PathOf(table + ".txt");
            return File.Exists(path) ? File.ReadAllLines(path).Where(l => l.Length > 0).Select(l => l.Split('\t')).ToList() : new List<string[]>();
        }

        public static void Write(string table, IEnumerable<string[]> rows)
        {
            File.WriteAllLines(HostState.PathOf(table + ".txt"), rows.Select(r => string.Join("\t", r)));
        }

        /// <summary>The entry of that name (case-insensitive), or null.</summary>
        public static string[] Find(string table, string name)
        {
            return Read(table).FirstOrDefault(r => Same(r[0], name));
        }

        /// <summary>Writes the entry, replacing the one of the same name.</summary>
        public static void Put(string table, params string[] row)
        {
            Write(table, Read(table).Where(r => !Same(r[0], row[0])).Concat(new[] { row }));
        }

        public static void Remove(string table, string name)
        {
            Write(table, Read(table).Where(r => !Same(r[0], name)));
        }

        public static bool Same(string a, string b)
        {
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>A Windows path (backslashes, relative to baseDir or the current folder) as a full local path.</summary>
        public static string LocalPath(string path, string baseDir = null)
        {
            path = path.Replace('\\', Path.DirectorySeparatorChar);
            return Path.GetFullPath(string.IsNullOrEmpty(baseDir) ? path : Path.Combine(baseDir.Replace('\\', Path.DirectorySeparatorChar), path));
        }

        /// <summary>The words of a command line; a quoted word loses its quotes.</summary>
        public static List<string> Words(string commandLine)
        {
            return Regex.Matches(commandLine ?? string.Empty, "\"([^\"]*)\"|(\\S+)").Cast<Match>()
                .Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value).ToList();
        }
    }
}
