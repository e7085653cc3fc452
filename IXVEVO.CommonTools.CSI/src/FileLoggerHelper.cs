using System;
using System.IO;

namespace IXVEVO.CommonTools.CSI
{
    /// <summary>
    /// File logger handed to the vendor's common libraries (through LoggerAdaptor): appends one
    /// line per message to its file.
    /// </summary>
    public class FileLoggerHelper
    {
        private readonly string m_logFilePath;
        private readonly object m_lock = new object();

        public FileLoggerHelper(string logFilePath)
        {
            m_logFilePath = logFilePath;
        }

        /// <summary>Whether the libraries may write private data (addresses, names) to the log.</summary>
        public bool SetPrivateData { private get; set; }

        /// <summary>Lets private data be written whatever SetPrivateData says.</summary>
        public bool OverrideSetPrivateData { private get; set; }

        public void LogError(string message, LogCat category)
        {
            Write("ERROR", message, category);
        }

        public void LogWarning(string message, LogCat category)
        {
            Write("WARNING", message, category);
        }

        public void LogInfo(string message, LogCat category)
        {
            Write("INFO", message, category);
        }

        private void Write(string level, string message, LogCat category)
        {
            lock (m_lock)
            {
                File.AppendAllText(m_logFilePath, string.Format("{0:HH:mm:ss.ff}  {1,-8} {2}: {3}{4}", DateTime.Now, level, category, message, Environment.NewLine));
            }
        }
    }
}
