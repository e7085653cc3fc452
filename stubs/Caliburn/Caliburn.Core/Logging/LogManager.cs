// Stand-in for Caliburn 1.x Caliburn.Core.Logging: the framework's log, written to System.Diagnostics.Trace.
using System;
using System.Diagnostics;

namespace Caliburn.Core.Logging
{
    public interface ILog
    {
        void Info(string message);
        void Error(Exception exception);
    }

    public static class LogManager
    {
        public static ILog GetLog(Type type)
        {
            return new TraceLog(type.Name);
        }

        private class TraceLog : ILog
        {
            private readonly string m_name;

            public TraceLog(string name) { m_name = name; }

            public void Info(string message) { Trace.TraceInformation("{0}: {1}", m_name, message); }

            public void Error(Exception exception) { Trace.TraceError("{0}: {1}", m_name, exception); }
        }
    }
}
