/*
 * Logging contract in which the seven log methods take a LogCat: errors and warnings accept either
 * text or an exception, LogVerbose adds a LogVerb level, and LogPerfMark marks performance points.
 * The report methods take text only, and PerfReportTrace also says whether the entry counts toward
 * active install time.
 */
using System;

namespace IXVEVO.CommonTools.CSI
{
    //-----------------------------------------------------------------------
    // Interface: ILogger
    //-----------------------------------------------------------------------
    // Class Responsibility:
    //  Provide (simple) interface to generic logging/tracing functionality
    //-----------------------------------------------------------------------
    public interface ILogger
    {
        void LogError(string message, LogCat category);
        void LogError(Exception ex, LogCat category);
        void LogWarning(string message, LogCat category);
        void LogWarning(Exception ex, LogCat category);
        void LogInfo(string message, LogCat category);
        void LogVerbose(string message, LogCat category, LogVerb verbosity);
        void LogPerfMark(string message, LogCat category);

        //perf report
        void InstallReportInfo(string message);
        void InstallReportError(string message);
        void PerfReportTrace(string message, bool includeInActiveInstallTime);
    }
}
