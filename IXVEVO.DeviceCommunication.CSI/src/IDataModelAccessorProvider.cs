using IXVEVO.CommonTools.CSI;
using IXVEVO.InstallConfig.CSI;

namespace IXVEVO.DeviceCommunication.CSI
{
	/// <summary>
	/// Interface for MVEN to retrieve the correct DeviceDataModel.
	/// </summary>
	public interface IDataModelAccessorProvider
    {
        /// <summary>
        /// Determine correct wireless data accessor
        /// </summary>
        /// <returns></returns>
        IWirelessDataModel ResolveWirelessDataAccessor();

    }

}
