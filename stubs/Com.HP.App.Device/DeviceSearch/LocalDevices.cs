// Stand-in for the vendor's device search (Com.HP.App.Device.DeviceSearch). It finds devices in the
// injected device list by address (literal compare, no DNS) or by spooler port name. Nothing fills
// the list on this machine (finding printers needs real devices and the Windows spooler's ports);
// a host may add HPDevice entries to DeviceInstanceList.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace Com.HP.App.Device.DeviceSearch
{
    public interface IDeviceList : IList<HPDevice>
    {
    }

    public class DeviceInstanceList : List<HPDevice>, IDeviceList
    {
    }

    public interface ILocalDevices
    {
        IHPDevice GetDeviceByAddressNoDns(string address);
        IHPDevice GetDeviceBySpoolerPortName(string portName);
    }

    public class LocalDevices : ILocalDevices
    {
        private readonly IDeviceList m_devices;

        public LocalDevices(IDeviceList devices)
        {
            m_devices = devices;
        }

        public IHPDevice GetDeviceByAddressNoDns(string address)
        {
            return m_devices.FirstOrDefault(d => SameAddress(d.Address, address));
        }

        public IHPDevice GetDeviceBySpoolerPortName(string portName)
        {
            return m_devices.FirstOrDefault(d => string.Equals(d.SpoolerPortName, portName, StringComparison.OrdinalIgnoreCase));
        }

        private static bool SameAddress(string a, string b)
        {
            IPAddress ipA, ipB;
            if (IPAddress.TryParse(a, out ipA) && IPAddress.TryParse(b, out ipB))
                return ipA.Equals(ipB);
            return a != null && string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }
    }
}
