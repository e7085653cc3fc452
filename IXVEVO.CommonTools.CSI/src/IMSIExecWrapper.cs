/*
 * Runs an MSI action for a path and command, returning MSIReturnStatusType.
 */
namespace IXVEVO.CommonTools.CSI
{
    public interface IMSIExecWrapper
    {
        MSIReturnStatusType MSIExecAction(string path, string command, int testReturnErrorCodeValue, bool retryOn1638Error);
    }
}
