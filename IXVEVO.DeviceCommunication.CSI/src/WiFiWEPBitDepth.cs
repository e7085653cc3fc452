namespace IXVEVO.DeviceCommunication.CSI
{
    /// <summary>
	/// WEPBitDepth Enum.
	/// </summary>
	public enum WiFiWEPBitDepth {

        /// <summary>
        /// WEP40 BitDepth.
        /// </summary>
        WEP40,

        /// <summary>
        /// WEP104 BitDepth.
        /// </summary>
        WEP104,
    }   
}
