// Stand-in for MSjogren.Samples.ShellLink.ShellShortcut (a COM wrapper over the Windows shell's
// IShellLink). There is no Windows shell here: Save() writes the link file as plain ini-like text
// recording the target, the arguments and the description, not as a binary .lnk.
using System.IO;
using System.Text;

namespace MSjogren.Samples.ShellLink
{
    public class ShellShortcut
    {
        private readonly string m_linkPath;

        public ShellShortcut(string linkPath)
        {
            m_linkPath = linkPath;
        }

        public string Path { get; set; }

        public string Arguments { get; set; }

        public string Description { get; set; }

        public void Save()
        {
            var text = new StringBuilder();
            text.AppendLine("[ShellLink]");
            text.AppendLine("Path=" + Path);
            text.AppendLine("Arguments=" + Arguments);
            text.AppendLine("Description=" + Description);
            File.WriteAllText(m_linkPath, text.ToString(), Encoding.UTF8);
        }
    }
}
