using System.Net.NetworkInformation;

using IXVEVO.CommonTools.CSI;

namespace IXVEVO.DeviceCommunication.CSI
{
    /// <summary>
    /// DataModel inteface which will describe the operation on Printer.
    /// </summary>
    public interface IDataModel
    {
        /// <summary>
        /// Initialize Printer.
        /// </summary>
        /// <param name="Port"></param>
        /// <returns></returns>
        ReturnStatusType Initialize(string Port);
    }
}
