namespace IXVEVO.DeviceCommunication.CSI
{
    /// <summary>
    /// WiFiWEPKeyIndex Enum.
    /// </summary>
    public enum WiFiWEPKeyIndex
    {
        /// <summary>
        /// auto KeyIndex.
        /// </summary>
        auto, 

        /// <summary>
        /// index1 KeyIndex.
        /// </summary>
        index1, 

        /// <summary>
        /// index2 KeyIndex.
        /// </summary>
        index2, 

        /// <summary>
        /// index3 KeyIndex.
        /// </summary>
        index3, 
        
        /// <summary>
        /// index4 KeyIndex.
        /// </summary>
        index4
    }
}
