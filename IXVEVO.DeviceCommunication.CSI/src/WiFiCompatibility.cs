namespace IXVEVO.DeviceCommunication.CSI
{
    /// <summary>
    /// WiFiCompatibility Enum.
    /// </summary>
    public enum WiFiCompatibility
    {
        /// <summary>
        /// UnSupported.
        /// </summary>
        UnSupported,

        /// <summary>
        /// Supported.
        /// </summary>
        Supported,

        NotSupported = UnSupported
    }  
}
