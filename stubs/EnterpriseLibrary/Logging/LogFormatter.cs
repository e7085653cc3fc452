// Stand-in for Enterprise Library's Logging.Formatters.LogFormatter and TraceListeners.CustomTraceListener.
using System.Diagnostics;

namespace Microsoft.Practices.EnterpriseLibrary.Logging.Formatters
{
  public abstract class LogFormatter
  {
    public abstract string Format(LogEntry log);
  }
}

namespace Microsoft.Practices.EnterpriseLibrary.Logging.TraceListeners
{
  /// <summary>
  /// A trace listener created from the loggingConfiguration section, with the formatter named there.
  /// </summary>
  public abstract class CustomTraceListener : TraceListener
  {
    public Formatters.LogFormatter Formatter { get; set; }
  }
}
