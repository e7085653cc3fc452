namespace IXVEVO.DeviceCommunication.CSI {

    /// <summary>
    /// RsnAuthorization Enum.
    /// </summary>
    public enum WiFiRsnAuthorization {
        /// <summary>
        /// autoWPA Rsn Authorization.
        /// </summary>
        autoWPA,
        /// <summary>
        /// WPA Rsn Authorization.
        /// </summary>
        WPA,
        /// <summary>
        /// WPA2 Rsn Authorization.
        /// </summary>
        WPA2
    }
}
