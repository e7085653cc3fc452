/*
 * Reads the driver version string for an INF file path.
 */
namespace IXVEVO.CommonTools.CSI
{
    public interface ISetupApiMarshaller
    {
        string GetDriverVersion(string infFile);
    }
}
