namespace IXVEVO.CommonTools.CSI
{
    /// <summary>
    /// Call SetFreeSpaceReference for a drive before asking for its free-space decrease. Every
    /// result is a double, including byte counts.
    /// </summary>
    public interface IDiskSpace
    {
        /// <summary>
        /// Get free space on a drive in total bytes available.
        /// </summary>
        /// <returns>returns double </returns>
        double GetFreeSpace(string driveLetter);

        double GetFreeSpaceKB(string driveLetter);

        double GetFreeSpaceMB(string driveLetter);

         /// <summary>
        /// Get total free space on a drive in total bytes.
        /// </summary>
        /// <returns>returns double </returns>
        double GetTotalSpace(string driveLetter);

        double GetUsedSpace(string driveLetter);

        void SetFreeSpaceReference(string driveLetter);
        double GetFreeSpaceDecrease(string driveLetter);
        double GetFreeSpaceDecreaseKB(string driveLetter);
        double GetFreeSpaceDecreaseMB(string driveLetter);
    }
}
