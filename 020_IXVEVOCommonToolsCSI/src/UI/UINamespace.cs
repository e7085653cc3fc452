namespace IXVEVO.CommonTools.CSI.UI
{
    /// <summary>
    /// Gives the namespace IXVEVO.CommonTools.CSI.UI a type, so that hosts importing it (005
    /// AppStartup) compile: a namespace without types does not reach other assemblies.
    /// </summary>
    internal static class UINamespace
    {
    }
}
