using IXVEVO.XMLSchemaObjects.CSI;

namespace IXVEVO.InstallConfig.CSI
{
    /// <summary>
    /// This interface is used to define an object that can translate the download URL
    /// provided in the product config into the actual path where the file is located.
    /// </summary>
    public interface ILaunchActionItemResolver
    {
        /// <summary>
        /// Returns the real path for the item's configured download URL.
        /// </summary>
        string ResolveUrl(cfgLaunchActionItem cfgLaunchItem);
    }
}
