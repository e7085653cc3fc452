using System.Linq;
using NLog;

namespace IXVEVO.CommonTools.CSI
{
    /// <summary>
    /// This class acts as an adapter to allow us to use our own interfaces and classes, instead of the original
    /// HPTools.LogTools.Logger class and direct calls to Logger.log() like this: Logger.log(message, Logger.LoggerLevel.INF);
    /// This class will be inherited from services, which will pass their existing FileLoggerHelper objects.
    /// </summary>
    public class LoggerAdaptor : Com.HP.App.HPTools.LogTools.ILogger
    {
        /// <summary>
        /// Holds the logger every call is forwarded to; the constructor stores it without a null
        /// check, so a null logger only fails on the first log call.
        /// </summary>
        private FileLoggerHelper m_logger;

        public LoggerAdaptor(FileLoggerHelper logger)
        {
            m_logger = logger;
        }

        /// <summary>
        /// The message type argument is ignored here and in the other log methods; every message is
        /// written under the DeviceCommunication category.
        /// </summary>
        public void LogError(string message, Com.HP.App.HPTools.LogTools.LogMessageType msgType)
        {
            m_logger.LogError(message, LogCat.DeviceCommunication);
        }

        public void LogWarning(string message, Com.HP.App.HPTools.LogTools.LogMessageType msgType)
        {
            m_logger.LogWarning(message, LogCat.DeviceCommunication);
        }

        public void LogInfo(string message, Com.HP.App.HPTools.LogTools.LogMessageType msgType)
        {
            m_logger.LogInfo(message, LogCat.DeviceCommunication);
        }

        /// <summary>
        /// The thread id is not written; only the message is forwarded at info level.
        /// </summary>
        public void LogThreadID(string message, int ThreadID, Com.HP.App.HPTools.LogTools.LogMessageType msgType)
        {
            m_logger.LogInfo(message, LogCat.DeviceCommunication);
        }

        public bool SetPrivateData
        {
            set
            {
                m_logger.SetPrivateData = value;
            }
        }

        public bool OverrideSetPrivateData
        {
            set
            {
                m_logger.OverrideSetPrivateData = value;
            }
        }

    }
}
