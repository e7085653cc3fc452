/*
 * Lists Wi-Fi encryption types with fixed values 0 through 6, then adds alternate names that share
 * those same values.
 */
namespace IXVEVO.DeviceCommunication.CSI {

    /// <summary>
    /// WiFiEncryptionType Enum.
    /// </summary>
    public enum WiFiEncryptionType
    {
        Unknown = 0,

        none = 1,

        WEP = 2,

        WPA2_PSK = 3,

        WPA_Enterprise = 4,

        WPA2_Enterprise = 5,

        WPA_PSK = 6,

        /// <summary>
        /// Aliases add no new values, so ToString on a shared value may return either spelling.
        /// </summary>
        None = none, WEP40 = WEP, CCMP = WPA2_PSK,
        WE_None = none, WE_Unknown = Unknown, WPA2 = WPA2_PSK, WPA2PSK = WPA2_PSK,
        WPAEnterprise = WPA_Enterprise, WPA2Enterprise = WPA2_Enterprise, WPAPSK = WPA_PSK
    }
}
