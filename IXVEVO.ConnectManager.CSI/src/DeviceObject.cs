using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.CommonTools.CSI;
using System.Text;
using System.Runtime.InteropServices;

namespace IXVEVO.ConnectManager.CSI
{
    /// <summary>
    /// Contains device information for the devices enumerated through SetupAPI
    /// </summary>
    public class DeviceObject : IDeviceObject, IDisposable
    {
        private const UInt32 CONFIGFLAG_IGNORE_MASK = 258064;
        private const UInt32 SPDRP_HARDWAREID = 0x00000001;
        private const UInt32 SPDRP_CONFIGFLAGS = 0x0000000A;
        private const UInt32 WAIT_OBJECT_0 = 0;
        private const UInt32 WAIT_TIMEOUT = 258;

        /// <summary>
        /// Returns only devices that are currently present in a system.
        /// </summary>
        private const UInt32 DIGCF_PRESENT = 0x00000002;

        /// <summary>
        /// Return devices of all setup classes.
        /// </summary>
        private const UInt32 DIGCF_ALLCLASSES = 0x00000004;

        /// <summary>
        /// unknown/undefined value
        /// </summary>
        const int INVALID_HANDLE_VALUE = -1;

        private uint m_index = 0;

        private IntPtr m_devInfoSet = IntPtr.Zero;

        private List<SP_DEVINFO_DATA> m_deviceList = new List<SP_DEVINFO_DATA>();

        private ILogger m_logger;

        /// <summary>
        /// Destroys a device information set and frees all associated memory.
        /// </summary>
        /// <param name="hDevInfo">Pointer to device information set that can be obtained from SetupDiGetClassDevs</param>
        /// <returns>BOOL</returns>
        [DllImport("SETUPAPI.DLL", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern bool SetupDiDestroyDeviceInfoList(IntPtr hDevInfo);

        // An application can obtain the list of PnP device instances present in a particular class by calling SetupDiGetClassDevs with ClassGuid set to the device setup class GUID.
        [DllImport("SetupAPI.dll", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern IntPtr SetupDiGetClassDevs(
            IntPtr ClassGuid,
            [MarshalAs(UnmanagedType.LPTStr)] string Enumerator,
            IntPtr hwndParent,
            [MarshalAs(UnmanagedType.U4)] UInt32 Flags);

        // Retrieves the device information element at the given index of a device information set.
        [DllImport("SetupAPI.dll", SetLastError = true, CharSet = CharSet.Auto)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool SetupDiEnumDeviceInfo(
            IntPtr DeviceInfoSet,
            [MarshalAs(UnmanagedType.U4)] UInt32 MemberIndex,
            ref SP_DEVINFO_DATA DeviceInfoData);

        // A device identification string can be retrieved by CM_Get_Device_ID for individual device instances by specifying a device instance handle
        [DllImport("SetupAPI.dll", SetLastError = true, CharSet = CharSet.Auto)]
        [return: MarshalAs(UnmanagedType.U4)]
        private static extern UInt32 CM_Get_Device_ID_Size(
            ref uint pulLen,
            [MarshalAs(UnmanagedType.U4)] UInt32 dnDevInst,
            [MarshalAs(UnmanagedType.U4)] UInt32 ulFlags);
        
        [DllImport("SetupAPI.dll", SetLastError = true, CharSet = CharSet.Auto)]
        [return: MarshalAs(UnmanagedType.U4)]
        private static extern UInt32 CM_Get_Device_ID(
            [MarshalAs(UnmanagedType.U4)] UInt32 dnDevInst,
            [MarshalAs(UnmanagedType.LPTStr), Out] StringBuilder Buffer,
            [MarshalAs(UnmanagedType.U4)] UInt32 BufferLen,
            [MarshalAs(UnmanagedType.U4)] UInt32 ulFlags);

        
        [DllImport("SetupAPI.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern Boolean SetupDiGetDeviceRegistryProperty(
            IntPtr DeviceInfoSet,
            ref SP_DEVINFO_DATA DeviceInfoData,
            [MarshalAs(UnmanagedType.U4)] UInt32 Property,
            out UInt32 PropertyRegDataType,
            [Out, MarshalAs(UnmanagedType.LPTStr)] StringBuilder PropertyBuffer,
            [MarshalAs(UnmanagedType.U4)] UInt32 PropertyBufferSize,
            out UInt32 RequiredSize
        );

        [DllImport("SetupAPI.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern Boolean SetupDiGetDeviceRegistryProperty(
            IntPtr DeviceInfoSet,
            ref SP_DEVINFO_DATA DeviceInfoData,
            [MarshalAs(UnmanagedType.U4)] UInt32 Property,
            out UInt32 PropertyRegDataType,
            byte[] PropertyBuffer,
            [MarshalAs(UnmanagedType.U4)] UInt32 PropertyBufferSize,
            out UInt32 RequiredSize
        );

        [DllImport("SetupAPI.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern Boolean SetupDiRemoveDevice(
            IntPtr DeviceInfoSet,
            ref SP_DEVINFO_DATA DeviceInfoData
        );

        [DllImport("cfgmgr32.dll")]
        [return: MarshalAs(UnmanagedType.U4)]
        public static extern UInt32 CMP_WaitNoPendingInstallEvents([MarshalAs(UnmanagedType.U4)] UInt32 timeout);

        [DllImport("cfgmgr32.dll")]
        [return: MarshalAs(UnmanagedType.U4)]
        public static extern UInt32 CM_Reenumerate_DevNode_Ex([MarshalAs(UnmanagedType.U4)] UInt32 dnDevInst, [MarshalAs(UnmanagedType.U4)] UInt32 ulFlags, IntPtr hMachine);

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="logger"></param>
        public DeviceObject(ILogger logger)
        {
            m_index = 0;
            m_devInfoSet = IntPtr.Zero;
            m_deviceList = new List<SP_DEVINFO_DATA>();
            m_logger = logger;
        }

        /// <summary>
        /// Releases the device information set
        /// </summary>
        public void Dispose()
        {
            Cleanup();
        }

        /// <summary>
        /// Cleanup - frees system resources
        /// </summary> 
        private void Cleanup()
        {
            // Called to destroy the device list we've built or to release
            // the memory if only a partial list was built                
            if (m_devInfoSet != IntPtr.Zero)
            {
                // Entries in Devices belong to this set and must not be passed to the property or
                // remove calls once it is destroyed.
                SetupDiDestroyDeviceInfoList(m_devInfoSet);
                // Zeroing the handle keeps a second Dispose or a later GetDevices from destroying
                // the same set twice.
                m_devInfoSet = IntPtr.Zero;
                m_index = 0;
            }
        }

        /// <summary>
        /// Return list of devices associated with device object
        /// </summary>
        public List<SP_DEVINFO_DATA> Devices
        {
            get { return m_deviceList; }
        }

        /// <summary>
        /// Gets the devices of all classes, onlyLookAtPresentDevices means that non-present devices should be skipped
        /// </summary>
        /// <param name="onlyLookAtPresentDevices">Present Flag</param>
        /// <returns></returns>
        public bool GetDevices(Boolean onlyLookAtPresentDevices)
        {
            // The class GUID passed below is null, so the all-classes flag is needed to get any
            // devices. Without the present flag, devices that are not attached are listed too.
            UInt32 deviceFlags = DIGCF_ALLCLASSES;
            if (onlyLookAtPresentDevices)
            {
                deviceFlags |= DIGCF_PRESENT;
            }
            return GetDevicesByClass(deviceFlags);
        }

        /// <summary>
        /// Gets the devices based on the digcfClass flags, and passes that to SetupDiGet to create a device information set
        /// that can be used to perform additional operations on. Sets up the device info set and device info struction, and keeps track of the device index
        /// </summary>    
        /// <param name="digcfClass">Flags that specify what type of devices to look for</param> 
        /// <returns></returns>
        private bool GetDevicesByClass(UInt32 digcfClass)
        {
            // Clean up
            Cleanup();

            // Get the handle to a device information set that contains requested device information elements for a local machine.
            // This handle will be later used to obtain a list of associated devices.
            m_devInfoSet = SetupDiGetClassDevs(
                IntPtr.Zero, //use NULL if not used.
                null, // Enumerator
                IntPtr.Zero,
                digcfClass);


            // ToInt64 sign-extends on 32-bit processes, so a failed call's -1 handle matches here
            // in both 32-bit and 64-bit builds.
            if (m_devInfoSet.ToInt64() == INVALID_HANDLE_VALUE)
            {
                return false;
            }

            // The list is rebuilt only after a valid set exists, so its entries always refer to
            // the current m_devInfoSet.
            m_deviceList.Clear();

            bool moreData = true;
            m_index = 0;

            while (moreData)
            {

                SP_DEVINFO_DATA deviceEntry = new SP_DEVINFO_DATA();
                // cbSize must equal the managed struct size for the running bitness, or SetupAPI
                // rejects the struct; it is reset for every entry.
                deviceEntry.cbSize = (UInt32)Marshal.SizeOf(deviceEntry);

                // Indices are contiguous from 0, so the first failed call ends the loop, whether
                // it means no more items or some other error.
                moreData = SetupDiEnumDeviceInfo(
                    m_devInfoSet,
                    m_index,
                    ref deviceEntry
                );

                if (moreData)
                {
                    m_deviceList.Add(deviceEntry);
                }

                m_index++;
            }
            return true;
        }

        /// <summary>
        /// Gets the devices ID by sizing the device ID string size and passing that information to retreive it
        /// </summary>
        /// <param name="device">SP_DEVINFO_DATA context device information</param>
        /// <returns>Device ID as string</returns>
        public string GetDeviceID(SP_DEVINFO_DATA device)
        {
           UInt32 pulLen = 0;
           // The reported length excludes the terminating null, hence the extra character below.
           CM_Get_Device_ID_Size(ref pulLen, device.DevInst, 0);

           StringBuilder buffer = new StringBuilder((Int32)pulLen + 1);
           CM_Get_Device_ID(device.DevInst, buffer, pulLen + 1, 0);

           return buffer.ToString();
        }

        /// <summary>
        /// Returns the device property
        /// </summary>
        /// <param name="device">SP_DEVINFO_DATA context device information</param>
        /// <returns>Device Property as string</returns>
        public string GetProperty(SP_DEVINFO_DATA device)
        {
            UInt32 requiredLen, dataType;
            StringBuilder szBuffer = null;

            // This call only sizes the buffer: with no buffer and size 0 it fails by design and
            // fills requiredLen.
            SetupDiGetDeviceRegistryProperty(m_devInfoSet, ref device, SPDRP_HARDWAREID, out dataType, szBuffer, 0, out requiredLen);

            szBuffer = new StringBuilder((int)requiredLen);

            // If the device has no hardware ID this call fails and an empty string is returned.
            // The marshaled text ends at the first null, so only the first string of a
            // multi-string value comes back.
            if (SetupDiGetDeviceRegistryProperty(m_devInfoSet, ref device, SPDRP_HARDWAREID, out dataType, szBuffer, requiredLen, out requiredLen))
            {
                return szBuffer.ToString();
            }
        return string.Empty;
        }

        /// <summary>
        /// Returns true when the device's configuration flags have any bit outside
        /// CONFIGFLAG_IGNORE_MASK. Returns false when the property cannot be read or only masked
        /// bits are set.
        /// </summary>
        public bool GetPropertyConfig(SP_DEVINFO_DATA devInfo)
        {
            UInt32 requiredLen, dataType;
            // Configuration flags are a 32-bit value, so 4 bytes hold the whole property.
            UInt32 size = 4;
            Byte[] prop = new Byte[size];
            
            if (SetupDiGetDeviceRegistryProperty(m_devInfoSet, ref devInfo, SPDRP_CONFIGFLAGS, out dataType, prop, size, out requiredLen))
            {
                UInt32 val  = BitConverter.ToUInt32(prop, 0);

                // A value made only of bits in the mask gives 0 here and is treated as false.
                if ((val & ~CONFIGFLAG_IGNORE_MASK) > 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Removes the device from the device setup action
        /// </summary>
        /// <param name="devInfo"></param>
        /// <returns>boolean</returns>
        public bool RemoveDevice(SP_DEVINFO_DATA devInfo)
        {
            m_logger.LogInfo("Remove Device called" + m_devInfoSet, LogCat.Default);

            // devInfo must come from the current device set, because the call is made against
            // m_devInfoSet.
            return(SetupDiRemoveDevice(m_devInfoSet, ref devInfo));
        }


        /// <summary>
        /// Function polls the all PnP install events using the CMP_WaitNoPendingInstallEvents function
        /// </summary>
        /// <returns>true if a plug and play event is running</returns>
        public bool PnPIsRunning()
        {
            // A timeout of 0 polls without blocking. WAIT_TIMEOUT means installs are still
            // pending.
            UInt32 retval = CMP_WaitNoPendingInstallEvents(0);

            // Check the return value to determine if it was successful.
            if (retval == WAIT_TIMEOUT)
            {
                return true;
            }
            else if (retval == WAIT_OBJECT_0)
            {
                return false;
            }
            else
            {
                // Any other return value, including a failure, is reported as not running.
                return false;
            }
        }

        /// <summary>
        /// Function Enumerates the device with the CM Enumeration DevNode function
        /// </summary>
        /// <param name="devId">DevId -  device instance</param>
        /// <returns>Boolean - unless exception thrown</returns>
        public bool ForceReenumerate(uint devId)
        {
            // devId is a device instance handle such as SP_DEVINFO_DATA.DevInst, not an instance
            // ID string.
            UInt32 ret;

            // A zero machine handle targets the local machine.
            IntPtr machine = IntPtr.Zero;

            try
            {
                ret = CM_Reenumerate_DevNode_Ex(devId, CR_Reenumerate_DevNode.CM_REENUMERATE_RETRY_INSTALLATION, machine);

                // Any result other than 0, the success code, counts as failure.
                if (ret != 0)
                {
                    m_logger.LogInfo("CM_Reenumerate_DevNode_Ex failed for device ID: " + devId, LogCat.Default);
                    return false;
                }
            }
            catch (Exception)
            {
                // Catches P/Invoke failures such as a missing DLL or entry point, so callers
                // always get a bool.
                m_logger.LogInfo("CM_Reenumerate_DevNode_Ex threw an exception for device ID: " + devId, LogCat.Default);
                return false;
            }

            m_logger.LogInfo("CM_Reenumerate_DevNode_Ex returned Success for device ID: " + devId, LogCat.Default);
            return true;
        }
    }
}
