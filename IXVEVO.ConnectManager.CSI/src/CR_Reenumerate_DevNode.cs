namespace IXVEVO.ConnectManager.CSI
{
    /// <summary>
    /// Flags of CM_Reenumerate_DevNode(_Ex), cfgmgr32.h.
    /// </summary>
    public static class CR_Reenumerate_DevNode
    {
        public const uint CM_REENUMERATE_RETRY_INSTALLATION = 0x00000002;
    }
}
