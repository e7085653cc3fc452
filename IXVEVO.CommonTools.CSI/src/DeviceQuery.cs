using System;
using Com.HP.App.Device.DeviceSearch;

namespace IXVEVO.CommonTools.CSI
{
    /// <summary>
    /// Queries an installed printer: its spooler port, from the friendly name, leads to the device
    /// through the vendor's device search. The query is complete once asked, and successful when
    /// the device was found.
    /// </summary>
    public class DeviceQuery : IDeviceQuery
    {
        private readonly ILogger m_logger;
        private readonly ILocalDevices m_localDevices;

        public DeviceQuery(ILogger logger, ILocalDevices localDevices)
        {
            m_logger = logger;
            m_localDevices = localDevices;
        }

        public DeviceQueryData GetDeviceQueryData(string printerFriendlyName)
        {
            var data = new DeviceQueryData { IsQueryComplete = true };
            try
            {
                string portName = new SystemPrinterProperties(m_logger).PortName(printerFriendlyName);
                data.WasQuerySuccessful = !string.IsNullOrEmpty(portName) && m_localDevices.GetDeviceBySpoolerPortName(portName) != null;
                m_logger.LogInfo("Device query of \"" + printerFriendlyName + "\" on port " + portName + ": " + data.WasQuerySuccessful, LogCat.DeviceQuery);
            }
            catch (Exception e)
            {
                m_logger.LogError(e, LogCat.DeviceQuery);
            }
            return data;
        }
    }
}
