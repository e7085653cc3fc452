using System.Resources;

namespace IXVEVO.CommonTools.CSI
{
    /// <summary>
    /// Provides implementations with a ResourceManager for lookup.
    /// </summary>
    public interface IStringLookupResourceManager
    {
        /// <summary>
        /// Gets the resource manager used for looking up resources
        /// </summary>
        ResourceManager ResourceManager { get; }
    }
}
