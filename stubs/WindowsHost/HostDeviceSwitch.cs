// Stand-in Windows PC (not product code): the printer maker's device switch, for
// IDeviceSwitchMarshaller (InstallManager's Smart Install path), over the PC's USB devices: the
// lines of usb.txt that the setupapi stand-in serves ("instance ID<TAB>hardware ID"). A printer in
// its Smart Install mode is a line whose hardware ID is SMARTINSTALL\<model name>. Switching it
// replaces the line with the printer's own USB interface node, USB\<UsbID of the model>&MI_00 with
// the same last part of the instance ID, and writes record.log.
using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.CommonTools.CSI;
using IXVEVO.InstallConfig.CSI;

namespace WindowsHost
{
    public class HostDeviceSwitch : IDeviceSwitchMarshaller
    {
        private const string SmartInstallMark = @"SMARTINSTALL\";
        private readonly IInstallerConfig m_installerConfig;

        public HostDeviceSwitch(IInstallerConfig installerConfig)
        {
            m_installerConfig = installerConfig;
        }

        public bool IsSmartInstallDeviceConnected(string modelList)
        {
            return HostTable.Read("usb").Any(d => SmartInstallModel(d, modelList) != null);
        }

        public bool SwitchConnectedSmartInstallDevice(string modelList)
        {
            List<string[]> devices = HostTable.Read("usb");
            bool switched = false;
            foreach (string[] device in devices)
            {
                ModelInfoData model = SmartInstallModel(device, modelList);
                if (model != null)
                {
                    string instance = @"USB\" + model.UsbID + @"&MI_00\" + device[0].Substring(device[0].LastIndexOf('\\') + 1);
                    HostState.Record("usb switch " + device[0] + " -> " + instance);
                    device[0] = instance;
                    device[1] = @"USB\" + model.UsbID + "&REV_0100&MI_00";
                    switched = true;
                }
            }
            HostTable.Write("usb", devices);
            return switched;
        }

        /// <summary>The model of the list that the device is in its Smart Install mode, or null.</summary>
        private ModelInfoData SmartInstallModel(string[] device, string modelList)
        {
            if (device.Length < 2 || !device[1].StartsWith(SmartInstallMark, StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }
            string name = device[1].Substring(SmartInstallMark.Length);
            return (modelList ?? string.Empty).Split('|').Any(m => HostTable.Same(m, name))
                ? m_installerConfig.ProductInfo.Models.FirstOrDefault(m => HostTable.Same(m.DeviceModelName, name)) : null;
        }
    }
}
