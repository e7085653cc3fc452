namespace IXVEVO.CommonTools.CSI
{
    /// <summary>
    /// wProcessorArchitecture values of GetNativeSystemInfo, as IKernel32.OSArchitecture returns them.
    /// </summary>
    public enum OSArchitectureType { OS_32BIT = 0, OS_64BIT = 9, OS_ARM64 = 12 }
}
