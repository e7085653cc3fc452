/*
 * Wraps the native Wlan* API (wlanapi.dll on Windows) behind a managed interface. It lists Wi-Fi
 * adapters, visible networks, BSS entries and stored profiles, and it scans, connects, disconnects
 * and stores profiles. OpenHandle must succeed before the methods that call Wlan* functions,
 * because they all pass the shared m_clientHandle; CloseHandle releases it once every OpenHandle
 * call has been matched. Native lists are copied into managed structs by walking raw pointers with
 * fixed strides, then released with WlanFreeMemory. For BSS entries whose SSID matches a
 * caller-supplied regular expression, ConvertBssListPtr also walks the information elements and
 * turns one vendor element's subtypes into WsowApInfo records.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Text;

namespace IXVEVO.ConnectManager.CSI
{
	/// <summary>
	/// The Managed WiFi API provides an easy to use interface for managing IEEE 802.11 (Wi-Fi) adapter on Windows XP SP2.
	/// </summary>
	public class ManagedWiFi : IManagedWiFi
	{
		/// <summary>
		/// Client handle from WlanOpenHandle, passed to every native call. IntPtr.Zero means not
		/// open, and several methods skip their native call when it is zero.
		/// </summary>
		private IntPtr m_clientHandle;
        /// <summary>
        /// Receives every diagnostic this class writes, all under LogCat.ConnectWireless.
        /// </summary>
        private CommonTools.CSI.ILogger m_logger;
        
		/// <summary>
		/// The profile XML is a by-ref string marshaled as Unicode, so the native output string
		/// becomes a managed String. Flags and granted access are passed by reference.
		/// </summary>
		[DllImport("Wlanapi", EntryPoint="WlanGetProfile" ,CharSet=CharSet.Unicode)]
		internal static extern uint WlanGetProfile([In] IntPtr clientHandle,ref Guid interfaceGuid,String profileName,IntPtr pReserved,ref String strProfileXml,ref int dwFlags,ref int dwGrantedAccess);

		/// <summary>
		/// Returns a Win32 error code, which callers compare with ERROR_SUCCESS.
		/// </summary>
		[DllImport("Wlanapi", EntryPoint="WlanDisconnect" ,CharSet=CharSet.Unicode)]
		internal static extern uint WlanDisconnect(IntPtr clientHandle, ref Guid interfaceGuid, IntPtr pReserved);

		/// <summary>
		/// The profile XML and the all-user security string are raw pointers, so the caller
		/// allocates and frees those unmanaged strings, as SetProfile does. pdwReasonCode receives
		/// the reason code used to build error text.
		/// </summary>
		[DllImport("Wlanapi", EntryPoint="WlanSetProfile", CharSet=CharSet.Unicode)]
        internal static extern uint WlanSetProfile([In] IntPtr clientHandle,ref Guid interfaceGuid,int dwFlags,IntPtr strProfileXml,IntPtr strAllUserProfileSecurity,Boolean bOverwrite,IntPtr pReserved,ref int pdwReasonCode);

		/// <summary>
		/// Writes readable text for a reason code into a caller-supplied buffer of bufferSize
		/// characters; SetProfile uses it to log why WlanSetProfile failed.
		/// </summary>
		[DllImport("Wlanapi", EntryPoint="WlanReasonCodeToString")]
        internal static extern uint WlanReasonCodeToString(int reasonCode, int bufferSize, IntPtr stringBuffer, IntPtr pReserved);
		
		/// <summary>
		/// WLAN_MAX_PHY_TYPE_NUMBER constant used in WLAN_AVAILABLE_NETWORK structure.
		/// </summary>
		public const int WLAN_MAX_PHY_TYPE_NUMBER = 8;

		/// <summary>
		/// Passed wherever the API takes a reserved pointer argument; it stays IntPtr.Zero.
		/// </summary>
		private IntPtr m_reservedIntPtrZero = IntPtr.Zero;
		/// <summary>
		/// Win32 success code that native return values are compared against.
		/// </summary>
		private const UInt32 ERROR_SUCCESS = 0;
		/// <summary>
		/// Bit in WLAN_AVAILABLE_NETWORK.dwFlags that GetActiveNetwork tests to find the network
		/// currently connected.
		/// </summary>
		public const uint WLAN_AVAILABLE_NETWORK_CONNECTED = 1;
		/// <summary>
		/// Bit in the same dwFlags that marks a network for which a profile exists.
		/// </summary>
		public const uint WLAN_AVAILABLE_NETWORK_HAS_PROFILE = 2;

		/// <summary>
		/// Number of OpenHandle calls not yet matched by CloseHandle. Only the step from 0 to 1
		/// opens the native handle, and only the return to 0 closes it.
		/// </summary>
		private int m_openHandleCounter = 0;
        
        /// <summary>
		/// Constructor for the ManagedWiFi class.
		/// </summary>
        public ManagedWiFi(CommonTools.CSI.ILogger logger)
		{
            m_logger = logger;
			// Starting at zero makes the handle-checking methods treat the client as not open
			// until OpenHandle succeeds.
			m_clientHandle = IntPtr.Zero;
		}
        
		// Test if we are running Vista or XP. The result of the check tells us which client version
		// WlanOpenHandle needs to be called with, the older or the newer one.
		UInt32 GetClientVersion()
		{
			// Windows versions before Vista (major version below 6) get client version 1 and later
			// ones get 2; the result is the first argument of WlanOpenHandle.
			if(IsPreVista())
			{
				return (1) ;
			}
			else
			{
				return (2) ;
			}
		}

		/// <summary>
		/// Opens the handle for making native Wlan* API calls
		/// </summary>
        /// <returns>true if the method succeeds</returns>
		public bool OpenHandle()
		{
            m_logger.LogInfo("Opening Handle for Wlan: " + m_openHandleCounter, CommonTools.CSI.LogCat.ConnectWireless);

			// The counter is incremented before the open attempt, so a later caller sees a count
			// above 1 and reuses the existing handle. Example: the first two calls give counts 1
			// and 2, and only the first reaches WlanOpenHandle.
			m_openHandleCounter++;

			if (m_openHandleCounter > 1)
			{
                m_logger.LogInfo("Handle already opened", CommonTools.CSI.LogCat.ConnectWireless);
                return true;
			}
			
			try
			{
                // Receives the negotiated version from WlanOpenHandle; it is not read afterwards.
                UInt32 unused;
                // On success the native call writes the new handle straight into m_clientHandle.
                int retVal = NativeWifi.Wlan.WlanOpenHandle(GetClientVersion(), m_reservedIntPtrZero, out unused, out m_clientHandle);

                m_logger.LogInfo("WlanOpenHandle result: " + retVal, CommonTools.CSI.LogCat.ConnectWireless);

                if (retVal != ERROR_SUCCESS)
				{
                    m_logger.LogInfo("Error calling WlanOpenHandle: " + retVal, CommonTools.CSI.LogCat.ConnectWireless);
                    return false;
				}

                return true;
			}
			catch (Exception e)
			{
                // Any exception from the native call is logged and reported as false.
                m_logger.LogError(e, CommonTools.CSI.LogCat.ConnectWireless);
				return false;
			}
		}
		
		/// <summary>
		/// Closes the handle used for making native Wlan* API calls
		/// </summary>
		/// <returns>TRUE if the method succeeds</returns>
		public bool CloseHandle()
		{
			// Each CloseHandle undoes one OpenHandle. While opens are still outstanding (count
			// above 0), it only returns true.
			m_openHandleCounter--;

			if(m_openHandleCounter == 0)
			{
				// At count 0, WlanCloseHandle runs only for a non-zero handle. The result is false
				// when there was no handle or the native close failed, and the handle is reset to
				// zero only on success.
				if(m_clientHandle != IntPtr.Zero)
				{
					int result = NativeWifi.Wlan.WlanCloseHandle(m_clientHandle,m_reservedIntPtrZero);

					if(result == ERROR_SUCCESS)
					{
						m_clientHandle = System.IntPtr.Zero;
						return true;
					}
				}

				return false;
			}
			
			return true;
		}

		/// <summary>
		/// Requests a list of all Wi-Fi adapters present in the system.
		/// </summary>
		/// <returns>A list of Wi-Fi Adapters</returns>
		public WLAN_INTERFACE_INFO_LIST GetInterfaceList()
		{
			// Remains the default zero pointer when there is no handle or enumeration fails; in
			// those cases an empty list with a null Interfaces array is returned.
			IntPtr ppInterfaceList=default(IntPtr);
			WLAN_INTERFACE_INFO_LIST retval = new WLAN_INTERFACE_INFO_LIST();
			if(m_clientHandle != IntPtr.Zero)
			{
                var result = NativeWifi.Wlan.WlanEnumInterfaces(m_clientHandle, m_reservedIntPtrZero, out ppInterfaceList);
                if(result == ERROR_SUCCESS)
				{
					// The constructor copies every entry out of the native buffer, so freeing that
					// buffer afterwards leaves retval intact.
					retval = new WLAN_INTERFACE_INFO_LIST(ppInterfaceList);
				}
			}
            NativeWifi.Wlan.WlanFreeMemory(ppInterfaceList);
			return retval;
		}

		/// <summary>
		/// Returns a list of available networks for a specific Wi-Fi Adapter
		/// </summary>
		/// <param name="interfaceGuid">The Guid identifying the Wi-Fi Adapter</param>
		/// <returns>Available networks, as a WLAN_AVAILABLE_NETWORK_LIST struct</returns>
		public WLAN_AVAILABLE_NETWORK_LIST GetVisibleNetworkList(ref Guid interfaceGuid)
		{
			// Stays zero unless the native call runs.
			IntPtr ppAvailableNetworkList = default(IntPtr);
            // Without a handle, or on failure, the default list comes back: zero items and a null
            // Networks array.
            WLAN_AVAILABLE_NETWORK_LIST retval = new WLAN_AVAILABLE_NETWORK_LIST();

			if(m_clientHandle != IntPtr.Zero)
			{
                // Zero flags request no optional behaviour from WlanGetAvailableNetworkList.
                NativeWifi.Wlan.WlanGetAvailableNetworkFlags flags = 0;
                var result = NativeWifi.Wlan.WlanGetAvailableNetworkList(m_clientHandle, interfaceGuid, flags, m_reservedIntPtrZero, out ppAvailableNetworkList);
						// The constructor copies every entry, so the WlanFreeMemory on the next
						// line does not affect retval.
						if (result == ERROR_SUCCESS) retval = new WLAN_AVAILABLE_NETWORK_LIST(ppAvailableNetworkList);
                NativeWifi.Wlan.WlanFreeMemory(ppAvailableNetworkList);
            }

			return retval;
		}

		/// <summary>
		/// Returns a profile
		/// </summary>
		/// <param name="interfaceGuid">The Guid identifying the Wi-Fi Adapter</param>
		/// <returns>Profile, as Profile XML</returns>
		public String GetProfile(ref Guid interfaceGuid, String profileName, int flags, int access)
		{
			int _flags=flags;
			// Replaced by the native output on success; on any other path null is returned
			// instead.
			String _profileXml="";
			int _access=access;

			if(m_clientHandle != IntPtr.Zero)
			{
				// A non-success code is logged and leads to null, just as a missing handle does.
				uint result = WlanGetProfile(m_clientHandle,ref interfaceGuid,profileName,m_reservedIntPtrZero,ref _profileXml,ref _flags,ref _access);

				if(result==ERROR_SUCCESS)
					return(_profileXml);
				else
				{

                    m_logger.LogInfo("WlanGetProfile returned " + result, CommonTools.CSI.LogCat.ConnectWireless);
				}
			}
			return(null);
		}

		/// <summary>
		/// Triggers a rescan.
		/// </summary>
		/// <param name="interfaceGuid">The Guid identifying the Wi-Fi Adapter</param>
        /// <returns>TRUE if the method succeeds, FALSE if failed</returns>
        public bool Scan(Guid interfaceGuid)
		{
			InformationElementData _pInfoBlob=new InformationElementData();
			if(m_clientHandle != IntPtr.Zero)
			{

                // No SSID and no information-element blob are passed, so this requests a plain
                // scan. Success only means the scan was requested; results are read later through
                // GetVisibleNetworkList or the BSS list methods.
                var result = NativeWifi.Wlan.WlanScan(m_clientHandle, interfaceGuid, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);


                m_logger.LogInfo("WlanScan returned " + result, CommonTools.CSI.LogCat.ConnectWireless);

				if(result==ERROR_SUCCESS)
					return(true);
				else
				{

                    m_logger.LogInfo("WlanGetProfile returned " + result, CommonTools.CSI.LogCat.ConnectWireless);                 
				}
			}
			return(false);
		}

		/// <summary>
		/// Checks if the operating system is older than Vista.
		/// </summary>
		/// <returns>TRUE if the OS version is below Vista, FALSE otherwise</returns>
		bool IsPreVista()
		{		
			// Windows Vista reports version 6.0, so any major version below 6 counts as earlier.
			OperatingSystem os = Environment.OSVersion;
			Version pver = os.Version;

			if(pver.Major < 6)
				return true;
			else
				return false;
		}

        public NativeWifi.Wlan.WlanConnectionAttributes GetWlanConnectionAttributes(ref Guid interfaceGuid)
        {
            // Queries the CurrentConnection opcode without checking m_clientHandle. When
            // ThrowIfError throws, the catch logs the exception and returns a default
            // WlanConnectionAttributes.
            try
            {
                IntPtr ptr;
                int size;
                NativeWifi.Wlan.WlanOpcodeValueType opCode;
                NativeWifi.Wlan.ThrowIfError(
                        NativeWifi.Wlan.WlanQueryInterface(
                                m_clientHandle,
                                interfaceGuid,
                                NativeWifi.Wlan.WlanIntfOpcode.CurrentConnection,
                                IntPtr.Zero,
                                out size,
                                out ptr,
                                out opCode)
                    );

                // The struct is copied out of the native buffer before WlanFreeMemory releases it,
                // so these two steps must stay in this order.
                var result =
                    (NativeWifi.Wlan.WlanConnectionAttributes)Marshal.PtrToStructure(
                    ptr,
                    typeof(NativeWifi.Wlan.WlanConnectionAttributes));
                NativeWifi.Wlan.WlanFreeMemory(ptr);
                return result;
            }
            catch (Exception e)
            {
               m_logger.LogError(e, CommonTools.CSI.LogCat.ConnectWireless);
               return new NativeWifi.Wlan.WlanConnectionAttributes();
            }
        }

        public NativeWifi.Wlan.WlanBssEntry[] GetNetworkBssList(ref Guid interfaceGuid, NativeWifi.Wlan.Dot11Ssid ssid, NativeWifi.Wlan.Dot11BssType bssType, bool securityEnabled)
        {
            // WlanGetNetworkBssList takes a pointer to a DOT11_SSID, so the SSID is copied into
            // unmanaged memory. The outer finally frees it on every path.
            IntPtr dot11SsidPtr = Marshal.AllocHGlobal(Marshal.SizeOf(ssid));
            Marshal.StructureToPtr(ssid, dot11SsidPtr, false);
            try
            {
                IntPtr bssListPtr;
                NativeWifi.Wlan.ThrowIfError(
                    NativeWifi.Wlan.WlanGetNetworkBssList(
                        m_clientHandle,
                        interfaceGuid,
                        dot11SsidPtr,
                        bssType,
                        securityEnabled,
                        IntPtr.Zero,
                        out bssListPtr
                    )
                );
                // The inner finally frees the native list even when conversion throws, before the
                // outer catch logs the exception and returns an empty array.
                try
                {
                    return ConvertBssListPtr(bssListPtr);
                }
                finally
                {
                    NativeWifi.Wlan.WlanFreeMemory(bssListPtr);
                }
            }
            catch (Exception e) 
            {
                m_logger.LogInfo("caught exception: " + e.Message, CommonTools.CSI.LogCat.ConnectWireless);
                m_logger.LogError(e, CommonTools.CSI.LogCat.ConnectWireless);
                return new NativeWifi.Wlan.WlanBssEntry[0];
            }
            finally
            {
                Marshal.FreeHGlobal(dot11SsidPtr);
            }
        }

        private List<WsowApInfo> ConvertBssListPtr(IntPtr bssListPtr, Boolean getIeInfo, String hpSetupWsowRegEx)
        {
            // Only the first entry starts with a ready object. From the second entry on,
            // validAwcEntry is null at the top of the loop and is created only when the SSID
            // matches, so no record carries fields over from an earlier entry.
            WsowApInfo validAwcEntry = new WsowApInfo();
            List<WsowApInfo> validAwcEntries = new List<WsowApInfo>();
            var header = (NativeWifi.Wlan.WlanBssListHeader)Marshal.PtrToStructure(
                bssListPtr,
                typeof(NativeWifi.Wlan.WlanBssListHeader));

            String response;
            // Entries start right after the list header. listPtrValue advances by one entry size
            // at the end of each iteration.
            long listPtrValue = (bssListPtr.ToInt64() + Marshal.SizeOf(typeof(NativeWifi.Wlan.WlanBssListHeader)));
            NativeWifi.Wlan.WlanBssEntry[] bssEntries = new NativeWifi.Wlan.WlanBssEntry[header.numberOfItems];
            NativeWifi.Wlan.InformationElement[] informationElements = new NativeWifi.Wlan.InformationElement[header.numberOfItems];
            for (int i = 0; i < header.numberOfItems; i++)
            {
                // A ref local, so the assignment below writes straight into the array slot.
                ref var bssEntry = ref bssEntries[i];
                bssEntry = (NativeWifi.Wlan.WlanBssEntry)Marshal.PtrToStructure(
                    new IntPtr(listPtrValue),
                    typeof(NativeWifi.Wlan.WlanBssEntry));

                // Decodes SSIDLength bytes of the SSID array as ASCII; the regular expression is
                // matched against this text.
                response =  Encoding.ASCII.GetString(bssEntries[i].dot11Ssid.SSID, 0, (int)bssEntries[i].dot11Ssid.SSIDLength);

               
                if (getIeInfo)
                {
                  
                    // Regex.IsMatch throws ArgumentNullException for a null pattern, and an empty
                    // pattern matches every SSID.
                    if (System.Text.RegularExpressions.Regex.IsMatch(response, hpSetupWsowRegEx))
                    {
                        if (validAwcEntry == null)
                        {
                            validAwcEntry = new WsowApInfo();
                        }


                        validAwcEntry.Ssid = response;
                        m_logger.LogInfo("\n##########################################\n", CommonTools.CSI.LogCat.ConnectWireless);
                        m_logger.LogInfo("SSID: " + Encoding.ASCII.GetString(bssEntries[i].dot11Ssid.SSID, 0, (int)bssEntries[i].dot11Ssid.SSIDLength), CommonTools.CSI.LogCat.ConnectWireless);


                        // The entry's ieOffset is counted from the start of that entry, so adding
                        // it to the entry address gives the first information element.
                        IntPtr pIE = new System.IntPtr(listPtrValue + bssEntries[i].ieOffset);
                        int ieOffset = 0;

                        // Each element is an ID, a length and its data. ieOffset moves element by
                        // element until the entry's ieSize bytes are used up.
                        while (ieOffset < bssEntries[i].ieSize)
                        {

                            IntPtr currentieP = new System.IntPtr(pIE.ToInt64() + ieOffset);
                            NativeWifi.Wlan.InformationElement IE = new NativeWifi.Wlan.InformationElement();

                            IE = (NativeWifi.Wlan.InformationElement)Marshal.PtrToStructure(currentieP, (typeof(NativeWifi.Wlan.InformationElement)));

                            // The element's full size is its data length plus the marshaled sizes
                            // of the ID and length fields. If both fields are one byte, an element
                            // with 10 data bytes occupies 12.
                            int IESizeOnBoth = IE.ieDataBlocklength + System.Runtime.InteropServices.Marshal.SizeOf(IE.elementID) + System.Runtime.InteropServices.Marshal.SizeOf(IE.ieDataBlocklength);

                            // An element that would run past ieSize ends the walk for this entry
                            // instead of being read.
                            if (ieOffset + IESizeOnBoth > bssEntries[i].ieSize)
                            {
                                break;
                            }

                            // The offset moves forward before the element is interpreted; the data
                            // read below was already checked to lie inside the blob.
                            ieOffset = ieOffset + IESizeOnBoth;

                            m_logger.LogInfo("ElementId: " + Convert.ToString(IE.elementID), CommonTools.CSI.LogCat.ConnectWireless);
                            switch (IE.elementID)
                            {
                                case 0:
                                    {
                                        /* SSID*/
                                        m_logger.LogInfo("\tIE Type: SSID", CommonTools.CSI.LogCat.ConnectWireless);
                                        break;
                                    }
                                // 221 is the 802.11 vendor-specific element ID. Its data opens
                                // with a three-byte OUI, which is why 3 is subtracted to get the
                                // length of the subtype area.
                                case 221:
                                    {
                                        m_logger.LogInfo("\tIE Type: Vendor Specific", CommonTools.CSI.LogCat.ConnectWireless);
                                        int ieDataBlocklength = IE.ieDataBlocklength - 3;
                                        // Only elements carrying this exact three-byte OUI are
                                        // decoded further; other vendor elements are passed over.
                                        if ((IE.oui[0] == 0x8 && IE.oui[1] == 0x00 && IE.oui[2] == 0x9))
                                        {
                                            m_logger.LogInfo("\tOUI: 0x080009", CommonTools.CSI.LogCat.ConnectWireless);

                                            // Counts bytes used inside the subtype area. That area
                                            // holds back-to-back records, each a type byte, a
                                            // length byte and that many data bytes.
                                            int offset = 0;

                                            while (offset < ieDataBlocklength)
                                            {
                                                // Address of the current record: element start, plus
                                                // the ID and length field sizes, plus
                                                // SizeOf(IE.oui.Length), which is 4 because Length
                                                // is an int, minus 1, then plus offset. The 4 minus
                                                // 1 covers the three OUI bytes. With one-byte ID and
                                                // length fields, the first record starts 5 bytes
                                                // into the element.
                                                long subTypeOffset = System.Runtime.InteropServices.Marshal.SizeOf(IE.elementID) + System.Runtime.InteropServices.Marshal.SizeOf(IE.ieDataBlocklength) + System.Runtime.InteropServices.Marshal.SizeOf(IE.oui.Length) + offset + currentieP.ToInt64() - 1;

                                                // A record needs at least its type and length bytes;
                                                // fewer than 2 remaining bytes ends the walk.
                                                if (offset + 2 > ieDataBlocklength)
                                                {
                                                    break;
                                                }

                                                //read the ieSubtype
                                                byte ieSubtype = Marshal.ReadByte(new IntPtr(subTypeOffset++));
                                                byte subtypeDataLen = Marshal.ReadByte(new IntPtr(subTypeOffset++));

                                                // A record whose declared data would overrun the
                                                // area also ends the walk. Example: area length 10,
                                                // offset 6 and data length 3 give 6+2+3 = 11 > 10,
                                                // so it stops.
                                                if (offset + 2 + subtypeDataLen > ieDataBlocklength)
                                                {
                                                    break;
                                                }

                                                // The data is copied byte by byte; subTypeOffset
                                                // already points past the type and length bytes.
                                                byte[] subTypeData = new byte[subtypeDataLen];

                                                for (int j = 0; j < subtypeDataLen; j++)
                                                {
                                                    subTypeData[j] = Marshal.ReadByte(new IntPtr(subTypeOffset++));
                                                }

                                                // Only the version, IPv4, model and status subtypes
                                                // fill WsowApInfo fields; the other listed subtypes
                                                // and unknown ones are stepped over.
                                                switch (ieSubtype)
                                                {
                                                    case 0x0B:
                                                        break;
                                                    case 0x02: // HP_WSOW_IE_NOT_JOINED
                                                        break;
                                                    case 0x01: //HP_WSOW_IE_HPAWC_VERSION
                                                        {
                                                            // The version is formatted as major.minor from the
                                                            // first two bytes, so bytes 2 and 5 give "2.5".
                                                            // Setting AwcVersion is what later lets the record
                                                            // into the result.
                                                            if (subTypeData.Length >= 2)
                                                            {
                                                                m_logger.LogInfo("\tType: HPAWC version: " + Convert.ToString(subTypeData[0]) + "." + Convert.ToString(subTypeData[1]), CommonTools.CSI.LogCat.ConnectWireless);
                                                                validAwcEntry.AwcVersion = Convert.ToString(subTypeData[0]) + "." + Convert.ToString(subTypeData[1]);
                                                            }
                                                            break;
                                                        }
                                                    case 0x07: //HP_WSOW_IE_STA_IP_ADDR
                                                        {
                                                            // The first four bytes are joined with dots in
                                                            // dotted-decimal form; shorter data leaves
                                                            // StaIpV4Address unset.
                                                            if (subTypeData.Length >= 4)
                                                            {
                                                                m_logger.LogInfo("\tType: STA IPv4 Address", CommonTools.CSI.LogCat.ConnectWireless);
                                                                m_logger.LogInfo("\t\t: " + Convert.ToString(subTypeData[0]) + "." + Convert.ToString(subTypeData[1]) + "." + Convert.ToString(subTypeData[2]) + "." + Convert.ToString(subTypeData[3]), CommonTools.CSI.LogCat.ConnectWireless);
                                                                validAwcEntry.StaIpV4Address = Convert.ToString(subTypeData[0]) + "." + Convert.ToString(subTypeData[1]) + "." + Convert.ToString(subTypeData[2]) + "." + Convert.ToString(subTypeData[3]);
                                                            }
                                                            break;
                                                        }
                                                    case 0x05: //HP_WSOW_IE_REASON_STR
                                                        break;
                                                    case 0x06:
                                                        break;
                                                    case 0x08: //HP_WSOW_IE_STA_GW_ADDR
                                                        break;
                                                    case 0x0A: //HP_WSOW_IE_STA_GW_COUNT
                                                        break;
                                                    case 0x09: //HP_WSOW_IE_STA_DNS_ADDR
                                                        break;
                                                    case 0x03: //HP_WSOW_IE_MODEL_STR
                                                        {
                                                            m_logger.LogInfo("\tType: Model Name String", CommonTools.CSI.LogCat.ConnectWireless);
                                                            // The whole data is decoded as ASCII with no
                                                            // terminator handling.
                                                            m_logger.LogInfo("\t\tValue: " + Encoding.ASCII.GetString(subTypeData, 0, subTypeData.Length), CommonTools.CSI.LogCat.ConnectWireless);
                                                            validAwcEntry.ModelName = Encoding.ASCII.GetString(subTypeData, 0, subTypeData.Length);
                                                            break;
                                                        }
                                                    case 0x04:
                                                        break;
                                                    case 0x00: //HP_WSOW_IE_STA_STATUS
                                                        {
                                                            // Status is decoded only when the data is exactly
                                                            // four bytes long; any other length leaves the
                                                            // status flags unset.
                                                            if (subtypeDataLen == 0x04)
                                                            {
                                                                m_logger.LogInfo("\tType: Status Bitfield", CommonTools.CSI.LogCat.ConnectWireless);
                                                                byte[] subTypeDataArray = subTypeData;
                                                                // subTypeDataArray is the same array, so
                                                                // Array.Reverse changes subTypeData in place. On a
                                                                // little-endian machine BitConverter then reads the
                                                                // original bytes as big-endian. Example: 00 00 00 05
                                                                // reverses to 05 00 00 00, giving x = 5, so bits 0x1
                                                                // and 0x4 are set: on and connected, not configured.
                                                                Array.Reverse(subTypeDataArray);
                                                                int x = BitConverter.ToInt32(subTypeDataArray, 0);

                                                                m_logger.LogInfo((x & 0x1) != 0x0 ? "\t\tSTA is on" : "\t\tSTA is off", CommonTools.CSI.LogCat.ConnectWireless);
                                                                validAwcEntry.StaOn = (Convert.ToInt32((x & 0x01)) == 0 ? false : true);

                                                                m_logger.LogInfo((x & 0x2) != 0x0 ? "\t\tSTA is configured" : "\t\tSTA is NOT configured", CommonTools.CSI.LogCat.ConnectWireless);
                                                                validAwcEntry.StaConfigured = (Convert.ToInt32((x & (0x02))) == 0 ? false : true);

                                                                m_logger.LogInfo((x & 0x4) != 0x0 ? "\t\tSTA is connected" : "\t\tSTA is NOT connected", CommonTools.CSI.LogCat.ConnectWireless);
                                                                validAwcEntry.StaConnected = (Convert.ToInt32((x & 0x04)) == 0 ? false : true);

                                                                m_logger.LogInfo((x & 0x8) != 0x0 ? "\t\tSupports 5 GHz" : "\t\tDoes NOT support 5 GHz", CommonTools.CSI.LogCat.ConnectWireless);
                                                                validAwcEntry.Supports5Ghz = (Convert.ToInt32((x & 0x08)) == 0 ? false : true);

                                                                m_logger.LogInfo((x & 0x10) != 0x0 ? "\t\tUSB connected to host" : "\t\tNOT USB connected to host", CommonTools.CSI.LogCat.ConnectWireless);
                                                                validAwcEntry.UsbConnectedToHost = (Convert.ToInt32((x & 0x10)) == 0 ? false : true);

                                                            }
                                                            break;
                                                        }
                                                    default:
                                                        /* Unknown */
                                                        break;
                                                }

                                                // Marshal.SizeOf of each byte is 1, so offset grows
                                                // by 2 plus the data length. A four-byte status
                                                // record moves it by 6.
                                                offset = offset + (Marshal.SizeOf(ieSubtype) + Marshal.SizeOf(subtypeDataLen) + subtypeDataLen);

                                            }
                                        }

                                        break;
                                    }/* IXVEVO IE */
                                default: /* Unknown */
                                    break;
                            }
                        }
                    }
               }
              // An entry reaches the result only if a version subtype set AwcVersion. Non-matching
              // SSIDs, and matching ones without that subtype, are dropped.
              if(validAwcEntry != null)
              {
                   if (validAwcEntry.AwcVersion != null)
                    {
                        m_logger.LogInfo("Adding stuff to validAwcEntries AwcVersion:" + validAwcEntry.AwcVersion, CommonTools.CSI.LogCat.ConnectWireless);
                        m_logger.LogInfo("Adding stuff to validAwcEntries ModelName:" + validAwcEntry.ModelName, CommonTools.CSI.LogCat.ConnectWireless);

                        validAwcEntries.Add(validAwcEntry);
                    }
              }

                // Cleared so the next entry starts without a record; a new WsowApInfo is created
                // only when that entry's SSID matches.
                validAwcEntry = null;
                // Moves by the fixed native entry size; IE blobs are reached through ieOffset, not
                // through this stride.
                listPtrValue += Marshal.SizeOf(typeof(NativeWifi.Wlan.WlanBssEntry));
            }

            return validAwcEntries;
        }

        /// <summary>
        /// Gets BSS list for this adapter
        /// </summary>
        public List<WsowApInfo> GetNetworkBssListIeInfo(ref Guid interfaceGuid, String hpSetupWsowRegEx)
        {
            // A null SSID pointer with the infrastructure type lists entries for every SSID,
            // ignoring security. Nothing here catches exceptions from ThrowIfError or from
            // conversion, so they reach the caller.
            IntPtr bssListPtr;
            NativeWifi.Wlan.ThrowIfError(
                    NativeWifi.Wlan.WlanGetNetworkBssList(
                            m_clientHandle,
                            interfaceGuid,
                            IntPtr.Zero,
                            NativeWifi.Wlan.Dot11BssType.Infrastructure,
                            false,
                                IntPtr.Zero,
                            out bssListPtr)
                );

            try
            {
                // The conversion copies everything it keeps into managed records, so the finally
                // can free the native list.
                return ConvertBssListPtr(bssListPtr, true, hpSetupWsowRegEx);
            }
            finally
            {
                NativeWifi.Wlan.WlanFreeMemory(bssListPtr);
            }

        }
        /// <summary>
        /// Gets BSS list for this adapter
        /// </summary>
        public List<WsowApInfo> GetNetworkBssListIeInfo(ref Guid interfaceGuid, NativeWifi.Wlan.Dot11Ssid ssid, NativeWifi.Wlan.Dot11BssType bssType, bool securityEnabled, String hpSetupWsowRegEx)
        {
            // Works like GetNetworkBssList but returns decoded records and lets exceptions
            // propagate. The native list is freed in the inner finally and the SSID buffer in the
            // outer one.
            IntPtr dot11SsidPtr = Marshal.AllocHGlobal(Marshal.SizeOf(ssid));
            Marshal.StructureToPtr(ssid, dot11SsidPtr, false);
            try
            {
                IntPtr bssListPtr;
                NativeWifi.Wlan.ThrowIfError(
                        NativeWifi.Wlan.WlanGetNetworkBssList(
                                m_clientHandle,
                                interfaceGuid,
                                dot11SsidPtr,
                                bssType,
                                securityEnabled,
                                    IntPtr.Zero,
                                out bssListPtr)
                    );
                try
                {
                    return ConvertBssListPtr(bssListPtr, true, hpSetupWsowRegEx);
                }
                finally
                {
                    NativeWifi.Wlan.WlanFreeMemory(bssListPtr);
                }
            }
            finally
            {
                Marshal.FreeHGlobal(dot11SsidPtr);
            }
        }
        private NativeWifi.Wlan.WlanBssEntry[] ConvertBssListPtr(IntPtr bssListPtr)
        {
            // Copies the numberOfItems entries that follow the header into a managed array,
            // stepping by SizeOf(WlanBssEntry); IE blobs are not read. Zero items gives an empty
            // array.
            var header = (NativeWifi.Wlan.WlanBssListHeader)Marshal.PtrToStructure(
                bssListPtr,
                typeof(NativeWifi.Wlan.WlanBssListHeader));

            long listPtrValue = (bssListPtr.ToInt64() + Marshal.SizeOf(typeof(NativeWifi.Wlan.WlanBssListHeader)));
            NativeWifi.Wlan.WlanBssEntry[] bssEntries = new NativeWifi.Wlan.WlanBssEntry[header.numberOfItems];
            for (int i = 0; i < header.numberOfItems; i++)
            {
                ref var bssEntry = ref bssEntries[i];

                bssEntry = (NativeWifi.Wlan.WlanBssEntry)Marshal.PtrToStructure(
                    new IntPtr(listPtrValue),
                    typeof(NativeWifi.Wlan.WlanBssEntry));
                listPtrValue += Marshal.SizeOf(typeof(NativeWifi.Wlan.WlanBssEntry));

            }
            return bssEntries;
        }

        /// <summary>
        /// Gets list of profiles
        /// </summary>
        public NativeWifi.Wlan.WlanProfileInfo[] GetProfiles(ref Guid interfaceGuid)
        {
           // Any exception, including one raised through ThrowIfError, is logged and turned into
           // an empty array.
           try
            {

                var unmgdPtr = new IntPtr();
                NativeWifi.Wlan.ThrowIfError(
                        NativeWifi.Wlan.WlanGetProfileList(
                                m_clientHandle,
                                interfaceGuid,
                                IntPtr.Zero,
                            out unmgdPtr)
                    );
                try
                {
                // The list header supplies the item count; the entries follow it back to back.
                var profileList = (NativeWifi.Wlan.WlanProfileInfoListHeader)Marshal.PtrToStructure(
                    unmgdPtr,
                    typeof(NativeWifi.Wlan.WlanProfileInfoListHeader));

                var list = new NativeWifi.Wlan.WlanProfileInfo[profileList.numberOfItems];

                // The first item starts right after the header, and p then moves by the marshaled
                // size of WlanProfileInfo for each item.
                long p = (unmgdPtr.ToInt64() + Marshal.SizeOf(profileList));
                for (int i = 0; i < profileList.numberOfItems; i++)
                {
                    var item = (NativeWifi.Wlan.WlanProfileInfo)Marshal.PtrToStructure(new IntPtr(p), typeof(NativeWifi.Wlan.WlanProfileInfo));
                    list[i] = item;
                    p += Marshal.SizeOf(item);
                }
                return list;
            }
            finally {
                // Runs after the items are copied, and also when a copy throws, before the outer
                // catch logs the exception.
                NativeWifi.Wlan.WlanFreeMemory(unmgdPtr);
            }
            }
            catch (Exception e)
            {
                m_logger.LogError(e, CommonTools.CSI.LogCat.ConnectWireless);
                return new NativeWifi.Wlan.WlanProfileInfo[0];
            }
        }

        /// <summary>
        /// Returns the network the adapter is currently connected to
        /// </summary>
        public WLAN_AVAILABLE_NETWORK GetActiveNetwork(ref WLAN_AVAILABLE_NETWORK_LIST networkList)
        {
            // Returns the first network whose dwFlags has the CONNECTED bit. If none has it, a
            // default struct comes back with a null strProfileName and zero flags.
            for (int i = 0; i < networkList.Networks.Length; i++)
            {
                if ((networkList.Networks[i].dwFlags & WLAN_AVAILABLE_NETWORK_CONNECTED) != 0)
                    return networkList.Networks[i];
            }
            return new WLAN_AVAILABLE_NETWORK();
        }

        /// <summary>
        /// Returns the network with the given SSID
        /// </summary>
        public WLAN_AVAILABLE_NETWORK GetNetwork(String ssid, ref WLAN_AVAILABLE_NETWORK_LIST networkList)
        {
            // Exact, case-sensitive comparison with ucSSID, which the DOT11_SSID constructor built
            // with all zero bytes removed. The first match wins, a miss gives a default struct,
            // and a null ssid throws NullReferenceException once the list has entries.
            for (int i = 0; i < networkList.Networks.Length; i++)
            {
                if (ssid.Equals(networkList.Networks[i].dot11Ssid.ucSSID))
                    return networkList.Networks[i];
            }
            return new WLAN_AVAILABLE_NETWORK();
        }

        /// <summary>
        /// Returns a readable name for a BSS type
        /// </summary>
        public String GetBssTypeString(DOT11_BSS_TYPE dot11BssType)
        {
            String bssTypeString;
            // Only the three defined values get names; anything else, such as 0, gives "Unknown
            // BSS type".
            switch (dot11BssType)
            {
                case DOT11_BSS_TYPE.dot11_BSS_type_infrastructure:
                    bssTypeString = "Infrastructure";
                    break;
                case DOT11_BSS_TYPE.dot11_BSS_type_independent:
                    bssTypeString = "Ad hoc";
                    break;
                case DOT11_BSS_TYPE.dot11_BSS_type_any:
                    bssTypeString = "Any";
                    break;
                default:
                    bssTypeString = "Unknown BSS type";
                    break;
            }
            return bssTypeString;
        }

        /// <summary>
        /// Returns a readable name for an authentication algorithm
        /// </summary>
        public String GetAuthAlgoString(DOT11_AUTH_ALGORITHM dot11AuthAlgo)
        {
            // Kept when neither a named case nor the vendor range applies.
            String authAlgoString = "Unknown algorithm";
            switch (dot11AuthAlgo)
            {
                case DOT11_AUTH_ALGORITHM.DOT11_AUTH_ALGO_80211_OPEN:
                    authAlgoString = "Open";
                    break;
                case DOT11_AUTH_ALGORITHM.DOT11_AUTH_ALGO_80211_SHARED_KEY:
                    authAlgoString = "Shared";
                    break;
                case DOT11_AUTH_ALGORITHM.DOT11_AUTH_ALGO_WPA:
                    authAlgoString = "WPA-Enterprise";
                    break;
                case DOT11_AUTH_ALGORITHM.DOT11_AUTH_ALGO_WPA_PSK:
                    authAlgoString = "WPA-Personal";
                    break;
                case DOT11_AUTH_ALGORITHM.DOT11_AUTH_ALGO_WPA_NONE:
                    authAlgoString = "WPA-NONE";
                    break;
                case DOT11_AUTH_ALGORITHM.DOT11_AUTH_ALGO_RSNA:
                    authAlgoString = "WPA2-Enterprise";
                    break;
                case DOT11_AUTH_ALGORITHM.DOT11_AUTH_ALGO_RSNA_PSK:
                    authAlgoString = "WPA2-Personal";
                    break;
                default:
                    // Values with the top bit set fall in the range starting at
                    // DOT11_AUTH_ALGO_IHV_START, so 0x80000003 gives "Vendor-specific algorithm".
                    // A value of 8 has no case and no top bit, so it stays "Unknown algorithm".
                    if ((dot11AuthAlgo & DOT11_AUTH_ALGORITHM.DOT11_AUTH_ALGO_IHV_START) != 0)
                    {
                        authAlgoString = "Vendor-specific algorithm";
                    }
                    break;
            }
            return authAlgoString;
        }

        /// <summary>
        /// Returns a readable name for a cipher algorithm
        /// </summary>
        public String GetCipherAlgoString(DOT11_CIPHER_ALGORITHM dot11CipherAlgo)
        {
            String cipherAlgoString = "Unknown algorithm";
            switch (dot11CipherAlgo)
            {
                case DOT11_CIPHER_ALGORITHM.DOT11_CIPHER_ALGO_NONE:
                    cipherAlgoString = "None";
                    break;
                case DOT11_CIPHER_ALGORITHM.DOT11_CIPHER_ALGO_WEP40:
                    cipherAlgoString = "WEP40";
                    break;
                case DOT11_CIPHER_ALGORITHM.DOT11_CIPHER_ALGO_TKIP:
                    cipherAlgoString = "TKIP";
                    break;
                case DOT11_CIPHER_ALGORITHM.DOT11_CIPHER_ALGO_CCMP:
                    cipherAlgoString = "AES";
                    break;
                case DOT11_CIPHER_ALGORITHM.DOT11_CIPHER_ALGO_WEP104:
                    cipherAlgoString = "WEP104";
                    break;
                // DOT11_CIPHER_ALGO_RSN_USE_GROUP has the same value 0x100, so this label covers
                // both names.
                case DOT11_CIPHER_ALGORITHM.DOT11_CIPHER_ALGO_WPA_USE_GROUP:
                    cipherAlgoString = "USE-GROUP";
                    break;
                case DOT11_CIPHER_ALGORITHM.DOT11_CIPHER_ALGO_WEP:
                    cipherAlgoString = "WEP";
                    break;
                default:
                    // Same top-bit test as for authentication: 0x80000010 is vendor-specific,
                    // while 0x03 stays "Unknown algorithm".
                    if ((dot11CipherAlgo & DOT11_CIPHER_ALGORITHM.DOT11_CIPHER_ALGO_IHV_START) != 0)
                    {
                        cipherAlgoString = "Vendor-specific algorithm";
                    }
                    break;
            }
            return cipherAlgoString;
        }

        #region Helpers

        #region marshalPointerToType

        private static uint marshalPtrToUint32(IntPtr unmgdPtr, int offset)
        {
            // Reads a 32-bit int at the byte offset. Convert.ToUInt32 throws OverflowException for
            // a negative int, which happens whenever the native value has its top bit set.
            uint retVal = System.Convert.ToUInt32(Marshal.ReadInt32(unmgdPtr, offset));
            return retVal;
        }

        private static string marshalPtrToString(IntPtr unmgdPtr, int ofs, int len)
        {
            // Copies len raw bytes starting ofs bytes past unmgdPtr, decodes them as ASCII and
            // removes every '\0', not only trailing ones. UTF-16 text in the ASCII range comes out
            // as plain characters because each high byte is zero. Example: 'A',0,'B',0 gives "AB".
            string _str = "";
            byte[] _byteArr = new byte[len];

            IntPtr _ptr = new IntPtr(unmgdPtr.ToInt64() + ofs);


            for (int i = 0; i < len; i++)
            {
                _byteArr[i] = Marshal.ReadByte(_ptr, i);
            }
            _str = Encoding.ASCII.GetString(_byteArr).Replace("\0", ""); ;
            return _str;
        }
        #endregion
        #endregion

        ///<summary>
		///Disconnects the interface from its current network.
		///</summary>
		///<returns>TRUE if the method succeeds, FALSE if failed</returns>
		public bool LanDisconnect(ref Guid interfaceGuid)
        {
            // Calls WlanDisconnect without checking m_clientHandle; the result is true only for
            // ERROR_SUCCESS.
            uint result = WlanDisconnect(m_clientHandle, ref interfaceGuid, m_reservedIntPtrZero);
            if(result == ERROR_SUCCESS)
                return true;
            else
                return false;
        }

        /// <summary>
		///Stores a profile for the interface.
		///</summary>
		///<returns>TRUE if the method succeeds, FALSE if failed</returns>
		public bool SetProfile(ref Guid interfaceGuid, 
                                String profileXML, String profileSecurity, bool overWrite)
        {
            // 0 equals ERROR_SUCCESS, and result changes only when the native call is made.
            uint result = 0;
            int reasonCode = 0;
                IntPtr pReserved = IntPtr.Zero;
                int flags = 0;
               

                if(m_clientHandle != IntPtr.Zero)
                {
                 
                    // Four unmanaged bytes, freed on both return paths and not passed to
                    // WlanSetProfile.
                    pReserved = Marshal.AllocHGlobal(4);

                    // On Windows, StringToHGlobalAuto allocates the XML as a Unicode string, the
                    // wide-character text WlanSetProfile reads. It is freed right after the call.
                    IntPtr profilePtr = Marshal.StringToHGlobalAuto(profileXML);

                    // Passes flags 0, no all-user security string and no overwrite. reasonCode
                    // receives the native reason when the call fails.
                    result = WlanSetProfile(m_clientHandle, ref interfaceGuid, flags, profilePtr, IntPtr.Zero, false, IntPtr.Zero, ref reasonCode);
                    Marshal.FreeHGlobal(profilePtr);
                }

            if(result == ERROR_SUCCESS)
            {
                if (pReserved != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(pReserved);
                }
                return true;
            }
            else
            {
                int resp2 = Marshal.ReadInt16(pReserved);
                // Buffer size in characters, handed to WlanReasonCodeToString.
                int reasonCodeLen = 200;
                 // build a string with 200 spaces
                String reasonCodeStr = new string(' ', reasonCodeLen);
              // A string of 200 spaces becomes an unmanaged buffer of 200 characters plus a
              // terminator, which the native call can overwrite. PtrToStringAuto then reads up to
              // the first null character.
              IntPtr reasonCodeStrPtr = Marshal.StringToHGlobalAuto(reasonCodeStr);
              result = WlanReasonCodeToString(reasonCode, reasonCodeLen, reasonCodeStrPtr, IntPtr.Zero);

              String errStr =  Marshal.PtrToStringAuto(reasonCodeStrPtr);
              Marshal.FreeHGlobal(reasonCodeStrPtr);
                m_logger.LogInfo("SetProfile Error=" + errStr, CommonTools.CSI.LogCat.ConnectWireless);
                    if (pReserved != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(pReserved);
                    }
                    return false;
            }
        }

        /// <summary>
        /// Connects the interface using a stored profile name or a temporary profile XML.
        /// </summary>
        /// <returns>TRUE if the method succeeds, FALSE if failed</returns>
        public bool LanConnect(ref Guid interfaceGuid, String profileXml, String profileName)
        {
            NativeWifi.Wlan.WlanConnectionParameters connectionParams = new NativeWifi.Wlan.WlanConnectionParameters();

            // A stored profile name takes precedence; the XML is used as a temporary profile only
            // when the name is null or empty. When both are empty, the method returns false
            // without calling WlanConnect.
            if (!String.IsNullOrEmpty(profileName))
            {
                connectionParams.wlanConnectionMode = NativeWifi.Wlan.WlanConnectionMode.Profile;
                connectionParams.profile = profileName;
            }
            else if (!String.IsNullOrEmpty(profileXml))
            {
                connectionParams.wlanConnectionMode = NativeWifi.Wlan.WlanConnectionMode.TemporaryProfile;
                connectionParams.profile = profileXml;
            }
            else
            {
                return false;
            }

            // Any BSS type and no flags, so the chosen profile alone decides which network is
            // joined.
            connectionParams.dot11BssType = NativeWifi.Wlan.Dot11BssType.Any;
            connectionParams.flags = 0;

            // True only for ERROR_SUCCESS. WlanConnect only starts the connection, so success does
            // not yet mean the adapter is connected.
            int result = NativeWifi.Wlan.WlanConnect(m_clientHandle, interfaceGuid, ref connectionParams, IntPtr.Zero);
            if (result == ERROR_SUCCESS)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Returns the current state of the interface
        /// </summary>
        public NativeWifi.Wlan.WlanInterfaceState GetCurrentInterfaceState(Guid interfaceGuid)
        {
            int dataSize;
            IntPtr dataPtr;
            NativeWifi.Wlan.WlanOpcodeValueType opcodeValueType;
            // The InterfaceState opcode returns a single 32-bit state value.
            int result = NativeWifi.Wlan.WlanQueryInterface(m_clientHandle, interfaceGuid, NativeWifi.Wlan.WlanIntfOpcode.InterfaceState, IntPtr.Zero, out dataSize, out dataPtr, out opcodeValueType);

            try
            {
                if (result == ERROR_SUCCESS)
                {
                    // The first int of the returned buffer is cast to WlanInterfaceState.
                    int state = Marshal.ReadInt32(dataPtr);
                    return (NativeWifi.Wlan.WlanInterfaceState)state;
                }
            }
            catch (Exception e)
            {
                m_logger.LogError(e, CommonTools.CSI.LogCat.ConnectWireless);
            }
            finally
            {
                NativeWifi.Wlan.WlanFreeMemory(dataPtr);
            }

            // Reached when the query failed or reading the buffer threw; NotReady is the fallback
            // state.
            return NativeWifi.Wlan.WlanInterfaceState.NotReady;
        }

		/// <summary>
		/// Managed copy of the native interface list: two ints followed by the interface entries.
		/// </summary>
		public struct WLAN_INTERFACE_INFO_LIST
		{
			public int NumberOfItems;
			public int Index;
			public  WLAN_INTERFACE_INFO[] Interfaces;

            public WLAN_INTERFACE_INFO_LIST(IntPtr pUnmgdList)
            {
                // Reads the count and index from the 8-byte header, then marshals each entry at
                // header + i × 532. Example: entry 2 starts 8 + 2×532 = 1072 bytes into the
                // buffer.
                int offset = 0;
                NumberOfItems = Marshal.ReadInt32(pUnmgdList, offset);
                offset += 4;
                Index = Marshal.ReadInt32(pUnmgdList, offset);
                offset += 4;

                Interfaces = new WLAN_INTERFACE_INFO[NumberOfItems];
                int sizeOfWlanInterfaceInfos = 532;// sizeof(Guid) + 512 bytes description + 4 bytes state
                long listHeader = pUnmgdList.ToInt64();
                for (int i = 0; i < NumberOfItems; i++)
                {
                    IntPtr currListPtr = new IntPtr(listHeader + (i * (sizeOfWlanInterfaceInfos)) + offset);
                    WLAN_INTERFACE_INFO wlif = new WLAN_INTERFACE_INFO();
                    wlif = (WLAN_INTERFACE_INFO)Marshal.PtrToStructure(currListPtr, typeof(WLAN_INTERFACE_INFO));
                    Interfaces[i] = wlif;
                }
            }
		}

		/// <summary>
		/// Sequential Unicode layout makes the 256-character ByValTStr occupy 512 bytes. With the
		/// 16-byte Guid and the 4-byte state, that gives the 532-byte stride used above.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode)]
		public struct WLAN_INTERFACE_INFO
		{
			public Guid InterfaceGuid;
			[MarshalAs(UnmanagedType.ByValTStr,SizeConst=256)]
			public string strInterfaceDescription;
			public WLAN_INTERFACE_STATE isState;
		}

		/// <summary>
		/// Values follow the native order from 0, and their positions must stay as they are because
		/// the state is read straight from native memory.
		/// </summary>
		public enum WLAN_INTERFACE_STATE : int	
		{
			wlan_interface_state_not_ready = 0,
			wlan_interface_state_connected,
			wlan_interface_state_ad_hoc_network_formed,
			wlan_interface_state_disconnecting,
			wlan_interface_state_disconnected,
			wlan_interface_state_associating,
			wlan_interface_state_discovering,
			wlan_interface_state_authenticating
		}

		public struct FOUNDPRINTER
		{
			public string PrinterName; public string IPAddress;
		}

		/// <summary>
		/// Managed copy of the 36-byte native DOT11_SSID, built by reading raw bytes instead of by
		/// layout marshaling.
		/// </summary>
		public struct DOT11_SSID 
		{
			public UInt32  uSSIDLength;
			public string ucSSID;

            public DOT11_SSID(ref IntPtr pUnmgdStruct)
            {
                int offset = 0;
                // The first four bytes are the length. The string below ignores that length: it
                // reads all 32 bytes and drops zero bytes.
                this.uSSIDLength = (UInt32)Marshal.PtrToStructure(pUnmgdStruct, typeof(UInt32));
                offset += 4;
                this.ucSSID = marshalPtrToString(pUnmgdStruct, offset, 32);
                offset += 32;
            }
		}

        /// <summary>
        /// Filled by the pointer constructor below, which reads each native field at an explicit
        /// byte offset.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode)]
		public struct WLAN_AVAILABLE_NETWORK 
		{  
			public string strProfileName;
			public DOT11_SSID dot11Ssid;
			public DOT11_BSS_TYPE dot11BssType;
			public UInt32 uNumberOfBssids;
			public bool bNetworkConnectable;
			public UInt32 wlanNotConnectableReason;
			public UInt32 uNumberOfPhyTypes;
			public DOT11_PHY_TYPE[] dot11PhyTypes;
			public bool bMorePhyTypes;
			public UInt32 wlanSignalQuality;
			public bool bSecurityEnabled;
			public DOT11_AUTH_ALGORITHM dot11DefaultAuthAlgorithm;
			public DOT11_CIPHER_ALGORITHM dot11DefaultCipherAlgorithm;
			public UInt32 dwFlags;
			public UInt32 dwReserved;

            public WLAN_AVAILABLE_NETWORK(IntPtr pUnmgdStruct)
            {
                // Offsets follow the native layout: a 512-byte profile name, a 36-byte SSID, five
                // 4-byte fields, eight 4-byte PHY types, then seven more 4-byte fields. That adds
                // up to 512+36+20+32+28 = 628, the stride WLAN_AVAILABLE_NETWORK_LIST uses.
                int offset = 0;
                // Only the first 256 of the 512 bytes are decoded, as ASCII with zeros dropped,
                // while offset still skips the full 512.
                strProfileName = marshalPtrToString(pUnmgdStruct, offset, 256);
                offset += 512;
                
                IntPtr dot11SSIDptr = new IntPtr(pUnmgdStruct.ToInt64() +offset);
                dot11Ssid = new DOT11_SSID(ref dot11SSIDptr); // 4 bytes for reporting the length and 32 bytes for the SSID data
                offset += 36;
                dot11BssType = (DOT11_BSS_TYPE)Marshal.ReadInt32(pUnmgdStruct, offset);
                offset += 4;
                uNumberOfBssids =(UInt32) marshalPtrToUint32(pUnmgdStruct, offset);
                offset += 4;
                // Convert.ToBoolean of an int is true for any non-zero value.
                bNetworkConnectable = Convert.ToBoolean(Marshal.ReadInt32(pUnmgdStruct, offset));
                offset += 4;
                wlanNotConnectableReason = marshalPtrToUint32(pUnmgdStruct, offset);
                offset += 4;
                uNumberOfPhyTypes = marshalPtrToUint32(pUnmgdStruct, offset);
                offset += 4;
                // All eight slots are read no matter what uNumberOfPhyTypes says; slots past that
                // count hold whatever the native array contains there.
                dot11PhyTypes = new DOT11_PHY_TYPE[WLAN_MAX_PHY_TYPE_NUMBER];
                for (int i = 0; i < WLAN_MAX_PHY_TYPE_NUMBER; i++)
                {
                    dot11PhyTypes[i] = (DOT11_PHY_TYPE)marshalPtrToUint32(pUnmgdStruct, offset);
                    offset += 4;
                }
                bMorePhyTypes = Convert.ToBoolean(Marshal.ReadInt32(pUnmgdStruct, offset));
                offset += 4;
                wlanSignalQuality = marshalPtrToUint32(pUnmgdStruct, offset);
                offset += 4;
                bSecurityEnabled = Convert.ToBoolean(Marshal.ReadInt32(pUnmgdStruct, offset));
                offset += 4;
                dot11DefaultAuthAlgorithm = (DOT11_AUTH_ALGORITHM)marshalPtrToUint32(pUnmgdStruct, offset);
                offset += 4;
                dot11DefaultCipherAlgorithm = (DOT11_CIPHER_ALGORITHM)marshalPtrToUint32(pUnmgdStruct, offset);
                offset += 4;
                dwFlags = marshalPtrToUint32(pUnmgdStruct, offset);
                offset += 4;
                dwReserved = marshalPtrToUint32(pUnmgdStruct, offset);
                offset += 4;
            }
		}

		/// <summary>
		/// Managed copy of the native network list: an 8-byte header of count and index, then
		/// entries of 628 bytes each.
		/// </summary>
		public struct WLAN_AVAILABLE_NETWORK_LIST
		{
			public int NumberOfItems;
			public int Index;
			public  WLAN_AVAILABLE_NETWORK[] Networks;

            public WLAN_AVAILABLE_NETWORK_LIST(IntPtr pUnmgdNetworkList)
            {
                long ptr = pUnmgdNetworkList.ToInt64();
                int offset = 0;
                NumberOfItems = Marshal.ReadInt32(pUnmgdNetworkList, offset);
                offset += 4;
                Index = Marshal.ReadInt32(pUnmgdNetworkList, offset);
                offset += 4;
                
                Networks = new WLAN_AVAILABLE_NETWORK[NumberOfItems];
                for (int i = 0; i < NumberOfItems; i++)
                {
                    // Entry i starts at 8 + i × 628 bytes, so entry 1 is at byte 636.
                    IntPtr currListPtr = new IntPtr(pUnmgdNetworkList.ToInt64() + offset);
                    Networks[i] = new WLAN_AVAILABLE_NETWORK(currListPtr);
                    offset += 628; // size of one native WLAN_AVAILABLE_NETWORK entry
                }
            }
		}

        [StructLayout(LayoutKind.Sequential)]
        public class InformationElementData
		{  
			uint size;
			byte[] datablob;
		}

		/// <summary>
		/// Named algorithms use native values 1 through 7; values from 0x80000000 up are
		/// vendor-specific.
		/// </summary>
		public enum DOT11_AUTH_ALGORITHM : uint 
		{
			DOT11_AUTH_ALGO_80211_OPEN		=1,
			DOT11_AUTH_ALGO_80211_SHARED_KEY,
			DOT11_AUTH_ALGO_WPA,
			DOT11_AUTH_ALGO_WPA_PSK,
			DOT11_AUTH_ALGO_WPA_NONE,
			DOT11_AUTH_ALGO_RSNA,
			DOT11_AUTH_ALGO_RSNA_PSK,
			DOT11_AUTH_ALGO_IHV_START 		=	0x80000000,
			DOT11_AUTH_ALGO_IHV_END			=	0xffffffff
		}

		/// <summary>
		/// Native numbering starts at 1, and 3 stands for any BSS type.
		/// </summary>
		public enum DOT11_BSS_TYPE : int 
		{
			dot11_BSS_type_infrastructure      =1,
			dot11_BSS_type_independent         =2,
			dot11_BSS_type_any                 =3
		}

		/// <summary>
		/// Two names share 0x100, so GetCipherAlgoString can only have one case label for that
		/// value.
		/// </summary>
		public enum DOT11_CIPHER_ALGORITHM : uint 
		{
			DOT11_CIPHER_ALGO_NONE 			= 0x00,
			DOT11_CIPHER_ALGO_WEP40 		= 0x01,
			DOT11_CIPHER_ALGO_TKIP 			= 0x02,
			DOT11_CIPHER_ALGO_CCMP 			= 0x04,
			DOT11_CIPHER_ALGO_WEP104      = 0x05,
			DOT11_CIPHER_ALGO_WPA_USE_GROUP = 0x100,
			DOT11_CIPHER_ALGO_RSN_USE_GROUP = 0x100,
			DOT11_CIPHER_ALGO_WEP 			= 0x101,
			DOT11_CIPHER_ALGO_IHV_START		= 0x80000000,
			DOT11_CIPHER_ALGO_IHV_END			= 0xffffffff
		}

		/// <summary>
		/// Unknown and any share the value 0, so a cast from 0 cannot tell them apart.
		/// </summary>
		public enum DOT11_PHY_TYPE : uint		
		{
			dot11_phy_type_unknown         =	0,
			dot11_phy_type_any             =	0,
			dot11_phy_type_fhss            =	1,
			dot11_phy_type_dsss            =	2,
			dot11_phy_type_irbaseband      =	3,
			dot11_phy_type_ofdm            =	4,
			dot11_phy_type_hrdsss          =	5,
			dot11_phy_type_erp             =	6,
			dot11_phy_type_ht              =	7,
			dot11_phy_type_IHV_start       =	8,
			dot11_phy_type_IHV_end         =	0xffffffff
		}

        #region WlanConnectionParameters

        /// <summary>
        /// Enumeration of Connection Mode
        /// </summary>
        public enum WLAN_CONNECTION_MODE : uint
        {
            /// <summary>
            /// Numbering starts at 0 in native order, with profile mode first.
            /// </summary>
            WLAN_CONNECTION_MODE_PROFILE,
            WLAN_CONNECTION_MODE_TEMPORARY_PROFILE,
            WLAN_CONNECTION_MODE_DISCOVERY_SECURE,
            WLAN_CONNECTION_MODE_DISCOVERY_UNSECURE,
            WLAN_CONNECTION_MODE_AUTO,
            WLAN_CONNECTION_MODE_INVALID
        }
   
        /// <summary>
        /// Connection Parameters structure
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode)]
        public struct WLAN_CONNECTION_PARAMETERS
        {
            /// <summary>
            /// strProfile is marshaled through LPWStr as a pointer to a wide string. pDot11Ssid and
            /// pDesiredBssidList are raw pointers that the caller fills or leaves at zero.
            /// </summary>
            public WLAN_CONNECTION_MODE wlanConnectionMode;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string strProfile;
            public IntPtr pDot11Ssid;
            public IntPtr pDesiredBssidList;
            public DOT11_BSS_TYPE dot11BssType;
            public UInt32 dwFlags;
        }

        #endregion
    }
}
