/*
 * Returns the system locale identifier as an int.
 */
namespace IXVEVO.CommonTools.CSI
{
    public interface IGetSystemLCID
    {
        int GetSysLCID();
    }
}
