/*
 * Reports the LCID of the current thread's culture through IGetSystemLCID.
 */
using System.Threading;


namespace IXVEVO.CommonTools.CSI
{
    public class GetSystemLCID : IGetSystemLCID
    {
        public int GetSysLCID()
        {
            return Thread.CurrentThread.CurrentCulture.LCID;
        }
    }
}
