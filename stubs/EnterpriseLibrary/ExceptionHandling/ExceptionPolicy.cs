// Stand-in for Enterprise Library's ExceptionHandling.ExceptionPolicy.
using System;
using System.Diagnostics;
using Microsoft.Practices.EnterpriseLibrary.Logging;

namespace Microsoft.Practices.EnterpriseLibrary.ExceptionHandling
{
  /// <summary>
  /// Every policy logs the exception under the policy name as category ("Error" as an error, any
  /// other as a warning) and recommends no rethrow.
  /// </summary>
  public static class ExceptionPolicy
  {
    public static bool HandleException(Exception exceptionToHandle, string policyName)
    {
      TraceEventType severity = policyName == "Error" ? TraceEventType.Error : TraceEventType.Warning;
      Logger.Write(exceptionToHandle.ToString(), policyName, 0, 0, severity);
      return false;
    }
  }
}
