namespace IXVEVO.DeviceCommunication.CSI {
    
    /// <summary>
    /// WiFiAuthenticationMode Enum.
    /// </summary>
    public enum WiFiAuthenticationMode {
        /// <summary>
        /// AuthenticationMode as open.
        /// </summary>
        open,

        /// <summary>
        /// AuthenticationMode as openThenShared.
        /// </summary>
        openThenShared,

        /// <summary>
        /// AuthenticationMode as shared.
        /// </summary>
        shared,

        /// <summary>
        /// AuthenticationMode as WPA_PSK.
        /// </summary>
        WPA_PSK,

        /// <summary>
        ///Unknown AuthenticationMode.
        /// </summary>
        Unknown
    }
}
