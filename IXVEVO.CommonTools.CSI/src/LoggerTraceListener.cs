/*
 * Appends log output to a text file as an Enterprise Library custom trace listener. The
 * constructors fix the file path once. Each write opens the file in append mode, writes, flushes
 * and closes it under a per-instance lock, so every entry reaches disk at once.
 */
using System.IO;
using System.Diagnostics;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Logging.TraceListeners;

namespace IXVEVO.CommonTools.CSI
{
  // File Logger Lister
  // This is a custom listener. 
  // Trace Listener called for each message that is to be written to the log

  [ConfigurationElementTypeAttribute(typeof(Microsoft.Practices.EnterpriseLibrary.Logging.Configuration.CustomTraceListenerData))]
  public class LoggerTraceListener : CustomTraceListener
  {
    string m_logFilePath;

    readonly string DefaultLogFileName = "jalrevioInstaller.log";
    readonly string DefaultLogFolder = System.IO.Path.GetTempPath();
    /// <summary>
    /// Serializes writes from several threads on this instance so lines don't interleave.
    /// </summary>
    readonly object m_streamWriterLock = new object();
    
    public LoggerTraceListener()
      :this(null, null)
    {
    }

    public LoggerTraceListener(string logFileName)
      :this(logFileName, null)
    {
    }

    public LoggerTraceListener(string logFileName, string logFolderPath)
    {
      // Null or empty arguments fall back to the defaults, so the parameterless constructor logs
      // to the default file name in the user's temp folder.
      logFolderPath = string.IsNullOrEmpty(logFolderPath) ? this.DefaultLogFolder : logFolderPath;
      logFileName = string.IsNullOrEmpty(logFileName) ? DefaultLogFileName : logFileName;
      m_logFilePath = System.IO.Path.Combine(logFolderPath, logFileName);
    }
    
    public override void Write(string message)
    {
      lock (m_streamWriterLock)
      {
        // Opening the file for each call keeps no handle between writes, and AppendText creates
        // the file if it is missing.
        using (StreamWriter writer = File.AppendText(m_logFilePath))
        {
          writer.Write(message);
          writer.Flush();
        }
      }
    }

    public override void WriteLine(string message)
    {
      lock (m_streamWriterLock)
      {
        using (StreamWriter writer = File.AppendText(m_logFilePath))
        {
          writer.WriteLine(message);
          writer.Flush();
        }
      }
    }

    public override void TraceData(TraceEventCache eventCache, string source, TraceEventType eventType, int id, object data)
    {
      // Without a formatter, or for data that is not a LogEntry, the object's ToString output is
      // written instead.
      if (data is Microsoft.Practices.EnterpriseLibrary.Logging.LogEntry && this.Formatter != null)
      {
        this.WriteLine(Formatter.Format(data as Microsoft.Practices.EnterpriseLibrary.Logging.LogEntry));
      }
      else 
      {
        this.WriteLine(data.ToString());
      }
    }
  }
}
