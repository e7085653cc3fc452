namespace IXVEVO.DeviceCommunication.CSI
{
	/// <summary>
	/// CommunicationMode Enum.
	/// </summary>
	public enum WiFiCommunicationMode
    {
        /// <summary>
        /// adHoc CommunicationMode.
        /// </summary>
        adHoc,

        /// <summary>
        /// infrastructure CommunicationMode.
        /// </summary>
        infrastructure
    }
}
