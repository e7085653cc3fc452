/*
 * Checks for, and switches, a connected device matching a model list string.
 */
namespace IXVEVO.CommonTools.CSI
{
    public interface IDeviceSwitchMarshaller
    {
        bool IsSmartInstallDeviceConnected(string modelList);

        bool SwitchConnectedSmartInstallDevice(string modelList);
    }
}
