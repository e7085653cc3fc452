using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace IXVEVO.ConnectManager.CSI
{
    /// <summary>
    /// information we need
    /// </summary>
    public struct SP_DEVINFO_DATA
    {
        /// <summary>
        /// Mirrors the Win32 SetupAPI SP_DEVINFO_DATA layout; cbSize must be set to the struct's
        /// marshaled size before passing it in, or the call fails.
        /// </summary>
        public uint cbSize;
        public Guid ClassGuid;
        public uint DevInst;
        /// <summary>
        /// UIntPtr keeps this field pointer-sized, so the struct size differs between 32-bit and
        /// 64-bit processes.
        /// </summary>
        public UIntPtr Reserved;
    }

    public interface IDeviceObject : IDisposable
    {
        /// <summary>
        /// collection of devices
        /// </summary>
        List<SP_DEVINFO_DATA> Devices { get; }

        /// <summary>
        /// Pass true to skip devices that are installed but not currently plugged in.
        /// </summary>
        bool GetDevices(bool onlyLookAtPresentDevices);

        string GetDeviceID(SP_DEVINFO_DATA device);

        string GetProperty(SP_DEVINFO_DATA device);

        bool GetPropertyConfig(SP_DEVINFO_DATA devInfo);

        /// <summary>
        /// checks to see if other PnP function has been run
        /// </summary>
        /// <returns></returns>
        bool PnPIsRunning();

        /// <summary>
        /// tries to remove device
        /// </summary>
        /// <param name="devInfo"></param>
        /// <returns></returns>
        bool RemoveDevice(SP_DEVINFO_DATA devInfo);
    }
}
