// Stand-in Windows PC (not product code): registers the stand-ins in place of the product's
// real Windows classes. The starts on this machine add it after the product's registrations.
using IXVEVO.CommonTools.CSI;
using Unity.Lifetime;

namespace WindowsHost
{
    public class WindowsHostInitializer : IDIContainerInitializer
    {
        public void Initialize(IDIContainer container)
        {
            // PDU stand-ins

            // Connection stand-ins
        }
    }
}
