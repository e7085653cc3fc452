namespace IXVEVO.DeviceCommunication.CSI
{

    /// <summary>
    /// Represents a Wifi Adapter Bands (2.4 GHz or 5.0 GHz)
    /// </summary>
    public enum WifiBand
    {
        /// <summary>
        /// 2.4 GHz band.
        /// </summary>
        E24GHz,
        /// <summary>
        /// 5 GHz band.
        /// </summary>
        E5GHz,
        /// <summary>
        /// Indicates that the band is unknown.
        /// </summary>
        Unknown,
        GHz_2_4 = E24GHz
    }
}
