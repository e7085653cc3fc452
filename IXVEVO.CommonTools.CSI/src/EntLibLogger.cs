using System;
using System.Text;
using System.Reflection;
using System.Linq;
using IXVEVO.CommonTools.CSI;
using Microsoft.Practices.EnterpriseLibrary.Logging.Formatters;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using System.Diagnostics;

namespace IXVEVO.CommonTools.CSI
{
  /// <summary>
  /// Central logging utility class providing an entry point to all logging.
  /// </summary>
  public class EntLibLogger : ILogger
  {
    // Logging message default levels
    const int DefaultEventId = 0;
    const int DefaultPriority = 0;
    
    // Levels
    const int ErrorPriority = 0;
    /// <summary>
    /// All priorities are zero, so filters keyed on priority cannot tell these levels apart.
    /// </summary>
    const int WarningPriority = 0;
    const int InfoPriority = 0;
    const int VerbosePriority = 0;

    // Policies for Enterprise Library Exception Handling Application Block (used in handling Exception's during Assert and when errors are logged via ex argument)
    const string ErrorPolicy = "Error";
    const string WarningPolicy = "Warning";

    // Install-report and perf-report lines carry their own category and prefix
    const string InstallReportCategory = "InstallReport";
    const string InstallReportPrefix = "InstallReport: ";
    const string PerfReportCategory = "PerfReport";
    const string PerfReportPrefix = "PerfReport: ";

    /// <summary>
    /// Milliseconds since local midnight, set on the first perf call; perf marks are relative to
    /// it.
    /// </summary>
    int m_perfLogStartTimeMS;
    bool m_isPerfLogStarted = false;
    bool m_prependClassMethodName = true;

    /// <summary>
    /// Constructor: Logs Application Start with appropriate EntLib Logging call.
    /// </summary>
    public EntLibLogger()
    {
      // Written under the AppStart category at construction, so each new logger instance adds
      // another banner.
      Logger.Write(@"+++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++
                              Starting execution of CSI Installer...
                              " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString() + "" + @"
+++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++",
                ((LogCat.AppStart).ToString()),
                 DefaultPriority,
                 DefaultEventId,
                 TraceEventType.Information);
    }

    /// <summary>
    /// Verifies a condition, and throws an Exception if condition is false. 
    /// </summary>
    public void Assert(bool condition, string message, LogCat category)
    {
      if (!condition)
      {
        // The exception is published through the error policy first and then thrown, so it is
        // logged even if the caller catches it.
        AssertFailedException ex = new AssertFailedException(message);
        
        // Publish exception to EntLib exception policy.
        Microsoft.Practices.EnterpriseLibrary.ExceptionHandling.ExceptionPolicy.HandleException(ex, ErrorPolicy);
        
        throw ex;
      }
    }

    /// <summary>
    /// Logs a message with error level using Enterprise Library Logging Application Block 
    /// </summary>
    public void LogError(string message, LogCat category)
    {
      // The class and method prefix comes from the stack frame two levels up, so this must be
      // called directly by the code being logged.
      Logger.Write((GetClassMethodName() + message), category.ToString(), DefaultPriority, DefaultEventId, System.Diagnostics.TraceEventType.Error);
    }
    
    /// <summary>
    /// Handles an exception with the error policy of the Enterprise Library Exception Handling Application Block.
    /// </summary>
    public void LogError(Exception ex, LogCat category)
    {
      // Publish (if applicable)
      Microsoft.Practices.EnterpriseLibrary.ExceptionHandling.ExceptionPolicy.HandleException(ex, ErrorPolicy);
    }

    /// <summary>
    /// Logs a message with warning level using Enterprise Library Logging Application Block 
    /// </summary>
    public void LogWarning(string message, LogCat category)
    {
      Logger.Write((GetClassMethodName() + message), category.ToString(), DefaultPriority, DefaultEventId, System.Diagnostics.TraceEventType.Warning);
    }

    /// <summary>
    /// Handles an exception with the warning policy of the Enterprise Library Exception Handling Application Block.
    /// </summary>
    public void LogWarning(Exception ex, LogCat category)
    {
      // Unlike the message overload, nothing is written here directly; what gets logged depends on
      // how the "Warning" policy is configured.
      Microsoft.Practices.EnterpriseLibrary.ExceptionHandling.ExceptionPolicy.HandleException(ex, WarningPolicy);
    }

    /// <summary>
    /// Logs an information message.
    /// </summary>
    public void LogInfo(string message, LogCat category)
    {
      Logger.Write((GetClassMethodName() + message), category.ToString(), DefaultPriority, DefaultEventId, System.Diagnostics.TraceEventType.Information);
    }

    /// <summary>
    ///  Logs a verbose message. 
    /// </summary>
    public void LogVerbose(string message, LogCat category, LogVerb verbosity)
    {
      // The verbosity value is passed as the priority, so priority filters can suppress finer
      // verbose levels.
      Logger.Write((GetClassMethodName() + message), category.ToString(), (int)verbosity, DefaultEventId, System.Diagnostics.TraceEventType.Verbose);
    }

    /// <summary>
    ///  Logs a perf mark message which lists a timestamp at the end of the message into the log. 
    /// </summary>
    public void LogPerfMark(string message, LogCat category)
    {
      // The first perf call starts the clock, so its mark reads about 0 ms.
      if (!m_isPerfLogStarted)
      {
        InitPerfLog();
      }

      // Calculate perf time
      int currentTimeMS = DateTimeToMS(DateTime.Now);
      StringBuilder sb = new StringBuilder()
        .Append((GetClassMethodName()))
        .Append(message)
        .Append("   ~PerfLogMark:  ")
        .Append(currentTimeMS-(this.m_perfLogStartTimeMS))
        .Append(" ms  ");
      Logger.Write((sb.ToString()), category.ToString(), DefaultPriority, DefaultEventId, System.Diagnostics.TraceEventType.Information);
    }

    /// <summary>
    /// Logs the difference between two time points in MS with a timestamp for the end point. 
    /// </summary>
    public void LogPerfTime(string message, string measurementTitle, DateTime measureFromDateTime, LogCat category)
    {
      if (!m_isPerfLogStarted)
      {
        InitPerfLog();
      }

      // write out an mark
      int currentTimeMS = DateTimeToMS(DateTime.Now);
      // This uses time of day only, so a start before midnight and an end after it give a negative
      // result, for example 00:00:01 minus 23:59:59 gives -86398000.
      int measureFromTimeMS = DateTimeToMS(measureFromDateTime);

      StringBuilder sbMessage = new StringBuilder()
        .Append((GetClassMethodName()))
        .Append(message)
        .Append("   ~PerfLogMark:  ")
        .Append(currentTimeMS - (this.m_perfLogStartTimeMS))
        .Append(" ms  ");
      Logger.Write((sbMessage.ToString()), category.ToString(), DefaultPriority, DefaultEventId, System.Diagnostics.TraceEventType.Information);

      // Two lines are written: the mark since the perf start, then the elapsed time since
      // measureFromDateTime under measurementTitle.
      StringBuilder sbTimeElapsed = new StringBuilder()
        .Append((GetClassMethodName()))
        .Append(measurementTitle)
        .Append("   ~PerfLogTime:  ")
        .Append(currentTimeMS - (measureFromTimeMS))
        .Append(" ms  ");
      Logger.Write((sbTimeElapsed.ToString()), category.ToString(), DefaultPriority, DefaultEventId, System.Diagnostics.TraceEventType.Information);
    }

    public void InstallReportInfo(string message)
    {
      Logger.Write(InstallReportPrefix + message, InstallReportCategory, DefaultPriority, DefaultEventId, TraceEventType.Information);
    }

    public void InstallReportError(string message)
    {
      Logger.Write(InstallReportPrefix + message, InstallReportCategory, DefaultPriority, DefaultEventId, TraceEventType.Error);
    }

    public void PerfReportTrace(string message, bool includeInActiveInstallTime)
    {
      if (!m_isPerfLogStarted)
      {
        InitPerfLog();
      }

      StringBuilder sb = new StringBuilder(PerfReportPrefix)
        .Append(message)
        .Append("   ~PerfLogMark:  ")
        .Append(DateTimeToMS(DateTime.Now) - this.m_perfLogStartTimeMS)
        .Append(" ms  ActiveInstallTime=")
        .Append(includeInActiveInstallTime);
      Logger.Write(sb.ToString(), PerfReportCategory, DefaultPriority, DefaultEventId, TraceEventType.Information);
    }

    string GetClassMethodName()
    {
      if (m_prependClassMethodName)
      {
        // Frame 0 is this method, frame 1 the public Log method and frame 2 its caller. Adding a
        // wrapper in between shifts this and names the wrong method.
        int frame = 2;
        StackTrace st = new StackTrace();
        StackFrame sf = st.GetFrame(frame);
        MethodBase mb = sf.GetMethod();

        string calledMethodName = mb.Name;
        // ReflectedType can be null for global or dynamic methods, and that would throw here.
        string className = mb.ReflectedType.Name;
        StringBuilder message = new StringBuilder(className).Append(".").Append(calledMethodName).Append("(): ");
        return message.ToString();
      }
      else
      {
        return string.Empty;
      }
      
    }

    void InitPerfLog()
    {
      this.m_perfLogStartTimeMS = DateTimeToMS(DateTime.Now);
      this.m_isPerfLogStarted = true;
    }

    int DateTimeToMS(DateTime dateTime)
    {
      // Milliseconds since midnight; the largest value, 86399999, fits in an int. For example
      // 01:02:03.004 gives 3723004.
      int msDateTime = dateTime.Millisecond + (dateTime.Second * 1000) + (dateTime.Minute * 60*1000) + (dateTime.Hour * 60 * 60 * 1000);
      return msDateTime;
    }
  }
}
