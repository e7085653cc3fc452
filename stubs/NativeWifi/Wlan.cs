// Stand-in for the Managed Wifi API's NativeWifi.Wlan: P/Invoke declarations over the Windows
// Native Wifi API (wlanapi.dll) and the structs/enums it returns, only those ManagedWiFi.cs uses.
// Layouts follow wlanapi.h / windot11.h; members nobody reads are left out or covered by explicit
// offsets. All members are public (ManagedWiFi lives in another assembly).
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace NativeWifi
{
    public static class Wlan
    {
        private const string WlanApi = "wlanapi.dll";

        [DllImport(WlanApi)]
        public static extern int WlanOpenHandle(uint clientVersion, IntPtr pReserved, out uint negotiatedVersion, out IntPtr clientHandle);

        [DllImport(WlanApi)]
        public static extern int WlanCloseHandle(IntPtr clientHandle, IntPtr pReserved);

        [DllImport(WlanApi)]
        public static extern int WlanEnumInterfaces(IntPtr clientHandle, IntPtr pReserved, out IntPtr ppInterfaceList);

        [DllImport(WlanApi)]
        public static extern void WlanFreeMemory(IntPtr pMemory);

        [DllImport(WlanApi)]
        public static extern int WlanGetAvailableNetworkList(IntPtr clientHandle, [In, MarshalAs(UnmanagedType.LPStruct)] Guid interfaceGuid,
            WlanGetAvailableNetworkFlags flags, IntPtr reservedPtr, out IntPtr availableNetworkListPtr);

        [DllImport(WlanApi)]
        public static extern int WlanScan(IntPtr clientHandle, [In, MarshalAs(UnmanagedType.LPStruct)] Guid interfaceGuid,
            IntPtr pDot11Ssid, IntPtr pIeData, IntPtr pReserved);

        [DllImport(WlanApi)]
        public static extern int WlanQueryInterface(IntPtr clientHandle, [In, MarshalAs(UnmanagedType.LPStruct)] Guid interfaceGuid,
            WlanIntfOpcode opCode, IntPtr pReserved, out int dataSize, out IntPtr ppData, out WlanOpcodeValueType wlanOpcodeValueType);

        [DllImport(WlanApi)]
        public static extern int WlanGetNetworkBssList(IntPtr clientHandle, [In, MarshalAs(UnmanagedType.LPStruct)] Guid interfaceGuid,
            IntPtr dot11SsidInt, Dot11BssType dot11BssType, bool securityEnabled, IntPtr reservedPtr, out IntPtr wlanBssList);

        [DllImport(WlanApi)]
        public static extern int WlanGetProfileList(IntPtr clientHandle, [In, MarshalAs(UnmanagedType.LPStruct)] Guid interfaceGuid,
            IntPtr pReserved, out IntPtr profileList);

        [DllImport(WlanApi)]
        public static extern int WlanConnect(IntPtr clientHandle, [In, MarshalAs(UnmanagedType.LPStruct)] Guid interfaceGuid,
            ref WlanConnectionParameters connectionParameters, IntPtr pReserved);

        /// <summary>Throws a Win32Exception for a non-zero Win32 error code.</summary>
        public static void ThrowIfError(int win32ErrorCode)
        {
            if (win32ErrorCode != 0)
                throw new Win32Exception(win32ErrorCode);
        }

        /// <summary>
        /// This enum is empty here. The library, like wlanapi.h, defines IncludeAllAdhocProfiles as
        /// 1 and IncludeAllManualHiddenProfiles as 2.
        /// </summary>
        [Flags]
        public enum WlanGetAvailableNetworkFlags
        {
        }

        public enum WlanIntfOpcode
        {
            InterfaceState = 6,
            CurrentConnection = 7,
        }

        /// <summary>
        /// This enum is empty here. The library lists the WLAN_OPCODE_VALUE_TYPE values: query
        /// only, set by group policy, set by user and invalid.
        /// </summary>
        public enum WlanOpcodeValueType
        {
        }

        /// <summary>
        /// Only NotReady and Connected have names here. Any other state the API returns comes
        /// through as an unnamed value, whereas the library names them all.
        /// </summary>
        public enum WlanInterfaceState
        {
            NotReady = 0,
            Connected = 1,
        }

        public enum WlanConnectionMode
        {
            Profile = 0,
            TemporaryProfile = 1,
        }

        /// <summary>
        /// Independent (2) is left out here, though the library defines it.
        /// </summary>
        public enum Dot11BssType
        {
            Infrastructure = 1,
            Any = 3,
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct Dot11Ssid
        {
            public uint SSIDLength;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public byte[] SSID;
        }

        /// <summary>WLAN_CONNECTION_ATTRIBUTES, leading fields only.</summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct WlanConnectionAttributes
        {
            public WlanInterfaceState isState;
            public WlanConnectionMode wlanConnectionMode;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            public string profileName;
        }

        /// <summary>WLAN_BSS_LIST header (dwTotalSize, dwNumberOfItems); the entries follow it.</summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct WlanBssListHeader
        {
            public uint totalSize;
            public uint numberOfItems;
        }

        /// <summary>WLAN_BSS_ENTRY (360 bytes); only the SSID, the channel frequency (kHz) and the IE block position are read.</summary>
        [StructLayout(LayoutKind.Explicit, Size = 360)]
        public struct WlanBssEntry
        {
            [FieldOffset(0)]
            public Dot11Ssid dot11Ssid;
            [FieldOffset(92)]
            public uint chCenterFrequency;
            [FieldOffset(352)]
            public uint ieOffset;
            [FieldOffset(356)]
            public uint ieSize;
        }

        /// <summary>An 802.11 information element header: id, length and the first 3 data bytes (a vendor OUI).</summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct InformationElement
        {
            public byte elementID;
            public byte ieDataBlocklength;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public byte[] oui;
        }

        /// <summary>WLAN_PROFILE_INFO_LIST header (dwNumberOfItems, dwIndex); the entries follow it.</summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct WlanProfileInfoListHeader
        {
            public uint numberOfItems;
            public uint index;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct WlanProfileInfo
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            public string profileName;
            public uint profileFlags;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct WlanConnectionParameters
        {
            public WlanConnectionMode wlanConnectionMode;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string profile;
            public IntPtr dot11SsidPtr;
            public IntPtr desiredBssidListPtr;
            public Dot11BssType dot11BssType;
            public uint flags;
        }
    }
}
