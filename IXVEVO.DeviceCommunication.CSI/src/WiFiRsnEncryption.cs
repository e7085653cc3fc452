namespace IXVEVO.DeviceCommunication.CSI
{

    /// <summary>
    /// RsnEncryption Enum.
    /// </summary>
    public enum WiFiRsnEncryption
    {
        /// <summary>
        /// AES Encryption.
        /// </summary>
        AES,

        /// <summary>
        /// AESOrTKIP Encryption.
        /// </summary>
        AESOrTKIP,

        /// <summary>
        /// No Encryption.
        /// </summary>
        none,

        /// <summary>
        /// TKIP Encryption.
        /// </summary>
        TKIP,

        /// <summary>
        /// WEP Encryption.
        /// </summary>
        WEP
    }
}
