// Stand-in for the vendor's Com.HP.App.HPTools.LogTools: the logger interface its libraries write
// to (CommonTools' LoggerAdaptor implements it), with only the members the code names.
namespace Com.HP.App.HPTools.LogTools
{
    /// <summary>Kind of a log message; the callers pass it through without naming a member.</summary>
    public enum LogMessageType
    {
    }

    public interface ILogger
    {
        void LogError(string message, LogMessageType msgType);
        void LogWarning(string message, LogMessageType msgType);
        void LogInfo(string message, LogMessageType msgType);
        void LogThreadID(string message, int ThreadID, LogMessageType msgType);
        bool SetPrivateData { set; }
        bool OverrideSetPrivateData { set; }
    }
}
