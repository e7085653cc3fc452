namespace IXVEVO.CommonTools.CSI.UI
{
    /// <summary>
    /// Gives the namespace IXVEVO.CommonTools.CSI.UI a type, so that hosts importing it (the post-install
    /// AppStartup) compile: a namespace without types does not reach other assemblies.
    /// </summary>
    internal static class UINamespace
    {
    }
}
