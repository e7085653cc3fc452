/*
 * Turns an Enterprise Library log entry into a single text line with local time, severity and
 * message, and marks errors as !ERROR!. The attribute lets it be named as a custom formatter in
 * Enterprise Library configuration.
 */
using System;
using System.Diagnostics;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Logging.Formatters;

namespace IXVEVO.CommonTools.CSI
{
  [ConfigurationElementTypeAttribute(typeof(Microsoft.Practices.EnterpriseLibrary.Logging.Configuration.CustomFormatterData))]
  public class LoggerFormatter : LogFormatter
  {
    const char Space = ' ';

    // Formatting constants
    const string Space5 = "     ";
    const string Tab = "    ";
    
    /// <summary>
    /// The attribute collection from configuration is accepted but not used.
    /// </summary>
    public LoggerFormatter(System.Collections.Specialized.NameValueCollection attributes) {}

    private string GetMainCategory(Microsoft.Practices.EnterpriseLibrary.Logging.LogEntry log)
    {
      // Returns the first category name, or a fixed placeholder when the entry has none.
      if (log.CategoriesStrings.Length > 0)
      {
        return log.CategoriesStrings[0];
      }

      return "No category";
    }

    private string FormatTimeStamp(Microsoft.Practices.EnterpriseLibrary.Logging.LogEntry log)
    {
      DateTime dateTime = log.TimeStamp.ToLocalTime();
      // The two-digit fraction gives hundredths of a second, e.g. 14:05:09.37.
      return dateTime.ToString("HH:mm:ss.ff");
    }

    public override string Format(Microsoft.Practices.EnterpriseLibrary.Logging.LogEntry log)
    {
      string sev = log.Severity.ToString();
      // Error severity is replaced so error lines stand out; other severities keep their enum
      // name, e.g. Information.
      if (log.Severity.Equals(TraceEventType.Error))
      {
        sev = "!ERROR!";
      }

      {
        // PadRight(11) keeps messages in one column: "Warning" gets four trailing spaces and
        // "Information" fills all 11.
        return String.Format("{0}  {1}  {2}",
            FormatTimeStamp(log),
            sev.PadRight(11),
            log.Message).ToString();
      }
    }
  }
}
