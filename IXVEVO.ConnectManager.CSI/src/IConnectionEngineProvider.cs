namespace IXVEVO.ConnectManager.CSI
{
    /// <summary>
    /// Gives the connection manager its engines. Each may be null: the product or this PC does not
    /// have that connection.
    /// </summary>
    public interface IConnectionEngineProvider
    {
        INetworkConnectEngine ResolveNetworkConnectEngine();
        IUSBConnectEngine ResolveUSBConnectEngine();
        IWirelessConnectEngine ResolveWirelessConnectEngine();
    }
}
