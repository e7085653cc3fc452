// Stand-in for Enterprise Library's Logging.LogEntry.
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Microsoft.Practices.EnterpriseLibrary.Logging
{
  /// <summary>
  /// One message handed to the trace listeners by Logger.Write.
  /// </summary>
  public class LogEntry
  {
    public string Message { get; set; }
    public List<string> Categories { get; set; } = new List<string>();
    public string[] CategoriesStrings { get { return Categories.ToArray(); } }
    public int Priority { get; set; }
    public int EventId { get; set; }
    public TraceEventType Severity { get; set; }
    /// <summary>UTC time the entry was written.</summary>
    public DateTime TimeStamp { get; set; }

    public override string ToString()
    {
      return Message;
    }
  }
}
