/*
 * Builds an IDIContainer from an ILogger and a CmdLineArgs value.
 */
namespace IXVEVO.CommonTools.CSI
{
    public interface IDIContainerProvider
    {
        IDIContainer GetContainer(ILogger logger, CmdLineArgs args);
    }
}
