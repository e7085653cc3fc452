// Stand-in for Enterprise Library's Logging.Logger.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;

namespace Microsoft.Practices.EnterpriseLibrary.Logging
{
  /// <summary>
  /// Writes entries to the listeners of the application's loggingConfiguration section, read once on
  /// first use. With no such section nothing is written.
  /// </summary>
  public static class Logger
  {
    static readonly object s_lock = new object();
    static List<TraceListener> s_listeners;

    public static void Write(object message, string category, int priority, int eventId, TraceEventType severity)
    {
      LogEntry entry = new LogEntry
      {
        Message = Convert.ToString(message),
        Priority = priority,
        EventId = eventId,
        Severity = severity,
        TimeStamp = DateTime.UtcNow
      };
      entry.Categories.Add(category);

      lock (s_lock)
      {
        if (s_listeners == null)
        {
          s_listeners = ConfigurationManager.GetSection("loggingConfiguration") as List<TraceListener> ?? new List<TraceListener>();
        }
        foreach (TraceListener listener in s_listeners)
        {
          listener.TraceData(new TraceEventCache(), "", severity, eventId, entry);
        }
      }
    }
  }
}
