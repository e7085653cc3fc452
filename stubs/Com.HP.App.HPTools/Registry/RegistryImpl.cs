// Stand-in for the vendor's Com.HP.App.HPTools.Registry. The code only registers
// IRegistry -> RegistryImpl (the post-install DIContainerInitializer) and calls no member, so none is written.
namespace Com.HP.App.HPTools.Registry
{
    public interface IRegistry
    {
    }

    public class RegistryImpl : IRegistry
    {
    }
}
