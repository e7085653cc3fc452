using System;
using IXVEVO.CommonTools.CSI;

namespace IXVEVO.ConnectManager.CSI
{
    /// <summary>
    /// Creates the three connection engines from the container. An engine that cannot be built
    /// here (for the wireless engine: the product names no wireless data model) gives null.
    /// </summary>
    public class ConnectionEngineProvider : IConnectionEngineProvider
    {
        private readonly ILogger m_logger;
        private readonly IDIContainer m_diContainer;

        public ConnectionEngineProvider(ILogger logger, IDIContainer diContainer)
        {
            m_logger = logger;
            m_diContainer = diContainer;
        }

        public INetworkConnectEngine ResolveNetworkConnectEngine()
        {
            return Resolve<INetworkConnectEngine>();
        }

        public IUSBConnectEngine ResolveUSBConnectEngine()
        {
            return Resolve<IUSBConnectEngine>();
        }

        public IWirelessConnectEngine ResolveWirelessConnectEngine()
        {
            return Resolve<IWirelessConnectEngine>();
        }

        private T Resolve<T>() where T : class
        {
            try
            {
                return m_diContainer.Resolve<T>();
            }
            catch (Exception ex)
            {
                m_logger.LogInfo("No " + typeof(T).Name + " on this PC: " + (ex.InnerException ?? ex).Message, LogCat.Connect);
                return null;
            }
        }
    }
}
