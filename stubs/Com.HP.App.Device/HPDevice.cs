// Stand-in for the vendor's device object (Com.HP.App.Device), which talks to a printer's embedded
// web server over USB or HTTP(S). There is no device connection on this machine: a device yields
// no data of its own (GetDeviceData gives an empty object of the asked type), settings cannot be
// sent (ApplySettings throws), and the exclusive USB lock is never granted.
using System;

namespace Com.HP.App.Device
{
    public interface IHPDevice
    {
        bool UseSecureConnection { set; }
        T GetDeviceData<T>() where T : new();
        void SetDeviceData(object data);
        void ApplySettings();
        bool SetExclusiveUSBLock(ulong seconds);
        bool ReleaseExclusiveUSBLock();
    }

    /// <summary>A printer known to this PC, by its network address and/or its spooler port name.</summary>
    public class HPDevice : IHPDevice
    {
        private object m_pendingSettings;

        public HPDevice(string address, string spoolerPortName)
        {
            Address = address;
            SpoolerPortName = spoolerPortName;
        }

        public string Address { get; private set; }
        public string SpoolerPortName { get; private set; }
        public bool UseSecureConnection { get; set; }

        public T GetDeviceData<T>() where T : new()
        {
            return new T();
        }

        public void SetDeviceData(object data)
        {
            m_pendingSettings = data;
        }

        public void ApplySettings()
        {
            object settings = m_pendingSettings;
            m_pendingSettings = null;
            throw new NotSupportedException("No device connection on this machine: " + settings + " cannot be sent to " + (Address ?? SpoolerPortName) + ".");
        }

        public bool SetExclusiveUSBLock(ulong seconds)
        {
            return false;
        }

        public bool ReleaseExclusiveUSBLock()
        {
            return false;
        }
    }
}
