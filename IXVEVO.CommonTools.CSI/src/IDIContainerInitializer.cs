/*
 * Takes an IDIContainer so an implementation can fill it with registrations.
 */
namespace IXVEVO.CommonTools.CSI
{
    public interface IDIContainerInitializer
    {
        void Initialize(IDIContainer container);
    }
}
