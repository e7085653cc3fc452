/*
 * Declares getting and setting a path string keyed by INF file name.
 */
namespace IXVEVO.PDUObjects.CSI
{
    public interface IDriverManagement
    {
        string GetInfPath(string infFile);

        void SetInf(string infFile, string infFilePath);
    }
}
