/*
 * Returns the DeviceQueryData gathered for one printer, given its friendly name.
 */
namespace IXVEVO.CommonTools.CSI
{
    public interface IDeviceQuery
    {
        DeviceQueryData GetDeviceQueryData(string printerFriendlyName);
    }
}
