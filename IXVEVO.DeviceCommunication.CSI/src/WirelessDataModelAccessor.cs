/*
 * Wraps a printer's device-communication object so the rest of the program can query and change
 * the printer's wireless setup. Initialize must run first. It stores the port and picks a device:
 * by spooler port name for USB ports, in which case it also tries to take an exclusive USB lock,
 * or by network address otherwise. It then caches that device's NetworkConfiguration. Query
 * members read the cached configuration, while write operations build a fresh
 * NetworkConfiguration, pass it to SetDeviceData and commit it with ApplySettings. Scan results
 * are turned into the local WiFiNetworkArchitecture type by one shared mapper, and credentials are
 * copied back into the device library's type before association.
 */
namespace IXVEVO.DeviceCommunication.CSI
{
    using System;
    using System.Text;
    using Com.HP.App.Device;
    using Com.HP.App.Device.DeviceSettings;
    using Com.HP.App.Device.DeviceSearch;
    using IXVEVO.CommonTools.CSI;
    using System.Collections.Generic;

    /// <summary>
    /// This class provides the methods necessary to retrieve data from an EWS device.
    /// </summary>
    public class WirelessDataModelAccessor : IWirelessDataModel, IDataModel
    {
        #region Private Properties...
        /// <summary>
        /// Fixed values written into every association request: infrastructure mode, the WEP key
        /// index in both its string and enum forms, AES as the RSN encryption for the WPA and WPA2
        /// cases, and 802.1X authorization for the two enterprise cases.
        /// </summary>
        private const CommunicationMode m_accessPointCommunicationMode = CommunicationMode.Infrastructure;
        private const string m_accessPointWEPKeyArrayIndex = "1";
        private const WEPKeyIndex m_accessPointWEPKeyIndex = WEPKeyIndex._1;
        private const RsnEncryption m_rsnEncryption = RsnEncryption.AES;
        private const RsnAuthorization m_rsnAuthorization = RsnAuthorization._8021X;
        private CommonTools.CSI.ILogger m_logger;
        /// <summary>
        /// Source of device objects; Initialize asks it for a device by spooler port name or by
        /// address, depending on the port string.
        /// </summary>
        private ILocalDevices m_localDevs;
        /// <summary>
        /// Device handle chosen by Initialize; it stays null until a lookup succeeds, and every
        /// read or write in this class goes through it or through the configuration taken from it.
        /// </summary>
        private IHPDevice m_hpDevice;
        /// <summary>
        /// NetworkConfiguration read from the device once during Initialize; the query members and
        /// scans read from this cached object instead of fetching a new one on each call.
        /// </summary>
        private NetworkConfiguration m_networkConfig;
        /// <summary>
        /// True only while a SetExclusiveUSBLock call has succeeded and no successful release has
        /// followed; ReleaseExclusiveLock reads it to decide whether a release call is needed at
        /// all.
        /// </summary>
        private bool m_exclusiveAccess = false;
        private string m_className = String.Empty;
        /// <summary>
        /// Port string given to Initialize; while it is empty, CheckIfPortDefined throws, which
        /// stops the query and write members.
        /// </summary>
        private string m_port = String.Empty;
        /// <summary>
        /// Lock duration passed unchanged to SetExclusiveUSBLock on every attempt, including the
        /// attempts made by ReLockPort.
        /// </summary>
        private ulong m_exclusiveUSBDuration = 180;
        #endregion

        #region Public Methods...
        /// <summary>
        /// Constructor method.
        /// </summary>
        /// <param name="logger">Messaging logger object.</param>
        /// <param name="localDevs">LocalDevs object passed from UI.</param>
        public WirelessDataModelAccessor(CommonTools.CSI.ILogger logger, ILocalDevices localDevs)
        {
            // The logger is used on the very next line, so passing a null logger makes
            // construction fail with a NullReferenceException.
            this.m_logger = logger;
            this.m_logger.LogInfo("Entry.", LogCat.Wireless);
            this.m_localDevs = localDevs;
            this.m_className = this.GetType().Name;
        }

        /// <summary>
        /// Returns true if exclusive USB lock has been achieved.
        /// </summary>
        public Boolean ExclusiveUsbAccess
        {
            get
            {
                // Shows the result of the last lock attempt or release; Initialize returns SUCCESS
                // on the USB path whether or not the lock was obtained, so this property is where
                // that outcome can be seen.
                return this.m_exclusiveAccess;
            }
        }

        /// <summary>
        /// Determines if current (printer) device has wireless option.
        /// </summary>
        public Boolean DoesDeviceHaveWireless
        {
            get
            {
                try
                {
                    Boolean deviceHasWireless = false;

                    /// Execute EWS (HPDevice) method call...
                    this.m_logger.LogInfo("Entering DoesDeviceHaveWireless.", LogCat.DeviceComm);
                    // Throws ApplicationException when no port has been stored; the catch below
                    // replaces that exception with this property's own message.
                    this.CheckIfPortDefined();
                    // Answered from the configuration cached by Initialize, not from a new device
                    // read.
                    deviceHasWireless = this.m_networkConfig.IsWirelessSupported();
                    this.m_logger.LogInfo("Exiting DoesDeviceHaveWireless.", LogCat.DeviceComm);
                    return deviceHasWireless;
                }
                catch (Exception ex)
                {
                    this.m_logger.LogError("Determining if device has wireless", LogCat.DeviceComm);
                    this.m_logger.LogError(ex, LogCat.DeviceComm);
                    // The original exception is only logged; the thrown ApplicationException
                    // carries a fixed message and no inner exception, a pattern the other public
                    // members repeat.
                    throw new System.ApplicationException("Unable to determine if device has wireless.");
                }
            }
        }

        /// <summary>
        /// Determines if ethernet cable is connected to device.
        /// </summary>
        public Boolean IsEthernetCableConnected
        {
            get
            {
                try
                {
                    Boolean cableIsConnected = false;

                    /// Execute EWS (HPDevice) method call...
                    this.m_logger.LogInfo("Entering IsEthernetCableConnected.", LogCat.DeviceComm);
                    // Same guard and cached-configuration pattern as DoesDeviceHaveWireless; any
                    // failure, including a missing port, becomes the ApplicationException below.
                    this.CheckIfPortDefined();
                    cableIsConnected = this.m_networkConfig.IsEthernetCableConnected();
                    this.m_logger.LogInfo("Exiting IsEthernetCableConnected.", LogCat.DeviceComm);
                    return cableIsConnected;
                }
                catch (Exception ex)
                {
                    this.m_logger.LogError("Determining if Ethernet is connected.", LogCat.DeviceComm);
                    this.m_logger.LogError(ex, LogCat.DeviceComm);
                    throw new System.ApplicationException("Unable to determine if Ethernet is connected.");
                }
            }
        }

        /// <summary>
        /// Determines if device is already associated with a network.
        /// </summary>
        public Boolean IsDeviceAssociatedWithANetwork
        {
            get
            {
                try
                {
                    Boolean deviceIsAssociated = false;

                    /// Execute EWS (HPDevice) method call...
                    this.m_logger.LogInfo("Entering IsDeviceAssociatedWithANetwork.", LogCat.DeviceComm);
                    this.CheckIfPortDefined();
                    // Same query that GetCurrentWiFiNetwork makes before deciding whether to read
                    // the current network.
                    deviceIsAssociated = this.m_networkConfig.IsDeviceAssociatedWithANetwork();
                    this.m_logger.LogInfo("Exiting IsDeviceAssociatedWithANetwork.", LogCat.DeviceComm);
                    return deviceIsAssociated;
                }
                catch (Exception ex)
                {
                    this.m_logger.LogError("Determining if device is associated with a network.", LogCat.DeviceComm);
                    this.m_logger.LogError(ex, LogCat.DeviceComm);
                    throw new System.ApplicationException("Unable to determine if device is associated with a network.");
                }
            }
        }

        /// <summary>
        /// Initialize the HPDevice object
        /// </summary>
        /// <param name="port">Printer Port</param>
        /// <returns>ReturnStatusType</returns>
        /// <exception cref="System.Exception">
        /// <para>Exception attributes.</para>
        /// </exception>
        public ReturnStatusType InitializeWireless(String port)
        {
            // Forwards the port to Initialize unchanged, so both entry points behave identically.
            return this.Initialize(port);
        }

        /// <summary>
        /// Initialize the HPDevice object
        /// </summary>
        /// <param name="port">Printer Port</param>
        /// <returns>ReturnStatusType</returns>
        /// <exception cref="System.Exception">
        /// <para>Exception attributes.</para>
        /// </exception>
        public ReturnStatusType Initialize(String port)
        {
            // A null or empty port skips the whole setup and falls through to the throw at the
            // end, leaving any previous device and configuration in place.
            if (!String.IsNullOrEmpty(port))
            {
                this.m_logger.LogInfo("Entering Initialize.", LogCat.DeviceComm);
                this.m_port = port;
                // The prefix test is case-sensitive: for example "USB001" takes the USB path,
                // while "usb001" or an IP address string takes the address path.
                if (this.m_port.StartsWith("USB"))
                {
                    // USB ports are resolved through the print spooler port name; if no device is
                    // found, FAILURE is returned before any lock is attempted or any configuration
                    // is read.
                    this.m_hpDevice = this.m_localDevs.GetDeviceBySpoolerPortName(this.m_port);
                    if (null == this.m_hpDevice)
                    {
                        this.m_logger.LogError("m_hpDevice is null after attempting to initialize. Port: " + this.m_port, LogCat.DeviceComm);
                        return ReturnStatusType.FAILURE;
                    }
                    // Makes up to 15 attempts; the result is not checked here, and Initialize
                    // still returns SUCCESS, with the outcome kept in m_exclusiveAccess.
                    this.GetExclusiveLock();
                }
                else
                {
                    // Any port string not starting with "USB" is treated as a network address and
                    // looked up without DNS resolution.
                    this.m_hpDevice = this.m_localDevs.GetDeviceByAddressNoDns(this.m_port);
                    if (null == this.m_hpDevice)
                    {
                        this.m_logger.LogError("m_hpDevice is null after attempting to initialize. Port: " + this.m_port, LogCat.DeviceComm);
                        return ReturnStatusType.FAILURE;
                    }
                    // Only network devices are switched to a secure connection; the USB path
                    // leaves this setting as the device object already has it.
                    this.m_hpDevice.UseSecureConnection = true;
                }
                // Read once here and cached; every query member depends on it, so Initialize must
                // have returned SUCCESS before they are used.
                this.m_networkConfig = this.m_hpDevice.GetDeviceData<NetworkConfiguration>();
                this.m_logger.LogInfo("Exiting Initialize.", LogCat.DeviceComm);
                return ReturnStatusType.SUCCESS;
            }

            this.m_logger.LogError("DataAccessor Initialize Failed.", LogCat.DeviceComm);
            // Plain System.Exception, unlike the ApplicationException thrown by the other members
            // for their failures.
            throw new System.Exception("DataAccessor Not Initialized.  Port Value Must Be A Valid String.");
        }

        /// <summary>
        /// Obtains the exclusive USB lock on the device.
        /// </summary>
        private void GetExclusiveLock()
        {
            // Check for the exclusive lock in a loop... 15 tries
            m_logger.LogInfo("USB path being followed.", LogCat.DeviceComm);
            // Makes up to 15 attempts with a one-second pause after each failed one, so a device
            // that never grants the lock holds the caller for at least 15 seconds; a success
            // breaks out before the pause.
            for (int tries = 0; tries < 15; tries++)
            {
                // Make call to obtain exclusive lock...
                m_exclusiveAccess = m_hpDevice.SetExclusiveUSBLock(m_exclusiveUSBDuration);
                if (m_exclusiveAccess)
                {
                    m_logger.LogInfo("Exclusive USB Lock received.", LogCat.DeviceComm);
                    break;
                }
                else
                {
                    m_logger.LogInfo("Exclusive USB Lock not received.", LogCat.DeviceComm);
                    // Logs the zero-based attempt index, so a full run of failures logs tries 0
                    // through 14.
                    m_logger.LogInfo("Try: " + tries, LogCat.DeviceComm);
                }
                System.Threading.Thread.Sleep(1000);
            }
        }

        /// <summary>
        /// Releases Exclusive USB lock on port.
        /// </summary>
        public void ReleaseExclusiveLock()
        {
            this.m_logger.LogInfo("WirelessDataModelAccessor ReleaseExclusiveLock called.", LogCat.DeviceComm);

            // Make call to release exclusive USB lock if lock was obtained...
            if (this.m_exclusiveAccess)
            {
                this.m_logger.LogInfo("Calling ReleaseExclusiveUSBBlock.", LogCat.DeviceComm);
                // Only reached when this object believes it holds the lock, so no release call is
                // made after a failed or skipped lock.
                bool releaseResults = this.m_hpDevice.ReleaseExclusiveUSBLock();
                if (releaseResults)
                {
                    m_logger.LogInfo("Exclusive USB lock released.", LogCat.DeviceComm);
                    // The flag is cleared only after a successful release; after a failed release
                    // it stays true, so a later call will try the release again.
                    this.m_exclusiveAccess = false;
                }
                else
                {
                    m_logger.LogInfo("Exclusive USB lock failed. Lock not released.", LogCat.DeviceComm);
                }
            }
            else
            {
                this.m_logger.LogInfo("Exclusive USB lock was not set. No need to release!", LogCat.DeviceComm);
            }
        }

        /// <summary>
        /// Re-locks port.
        /// </summary>
        public ReturnStatusType ReLockPort()
        {
            // Runs the same 15-attempt loop as Initialize and returns SUCCESS even if no lock was
            // obtained; ExclusiveUsbAccess tells whether the relock worked.
            this.GetExclusiveLock();
            return ReturnStatusType.SUCCESS;
        }

        /// <summary>
        /// Method to turn on device radio.
        /// </summary>
        /// <returns>ReturnStatusType</returns>
        public ReturnStatusType TurnOnRadio()
        {
            // The value returned is always SUCCESS; failures never produce a status and leave
            // through the throw in the catch.
            ReturnStatusType retVal = ReturnStatusType.SUCCESS;

            try
            {
                this.m_logger.LogInfo("Entering TurnOnRadio.", LogCat.DeviceComm);
                this.CheckIfPortDefined();
                // A new configuration object carrying only the radio setting is sent, rather than
                // the cached one read during Initialize.
                NetworkConfiguration config = new NetworkConfiguration();
                config.SetWifiAdapterRadio = OnOff.On;
                this.m_hpDevice.SetDeviceData(config);
                // ApplySettings follows SetDeviceData, the same two-step order
                // SetNetworkConfiguration uses to commit a change.
                this.m_hpDevice.ApplySettings();
                retVal = ReturnStatusType.SUCCESS;
                this.m_logger.LogInfo("Exiting TurnOnRadio", LogCat.DeviceComm);
                return retVal;
            }
            catch (Exception ex)
            {
                this.m_logger.LogError("Exception turning on the radio.", LogCat.DeviceComm);
                this.m_logger.LogError(ex, LogCat.DeviceComm);
                throw new System.ApplicationException("Unable to turn on radio.");
            }
        }

        /// <summary>
        /// Method to initiate an undirected scan for Wireless LAN networks.
        /// </summary>
        /// <returns>List<WiFiNetworkArchitecture></returns>
        public List<WiFiNetworkArchitecture> InitiateUndirectedScan()
        {
            try
            {
                this.m_logger.LogInfo("Entering InitiateUndirectedScan.", LogCat.DeviceComm);
                this.CheckIfPortDefined();
                // An empty list, never null, is returned when the device reports no networks.
                List<WiFiNetworkArchitecture> retVal = new List<WiFiNetworkArchitecture>();
                this.m_logger.LogInfo("Getting Wifi Networks.", LogCat.DeviceComm);
                // The device's full scan list taken from the cached configuration; a null result
                // and an empty list are both treated as no networks.
                List<WifiNetwork> currentNetworks = this.m_networkConfig.GetWifiNetworks();
                if (null != currentNetworks && 0 < currentNetworks.Count)
                {
                    WiFiNetworkArchitecture currentNetwork = null;
                    foreach (WifiNetwork network in currentNetworks)
                    {
                        this.m_logger.LogInfo("Mapping WiFiNetwork structure for network " + network.BSSID, LogCat.DeviceComm);
                        currentNetwork = this.MapWiFiNetworkStructure(network);
                        // Results the mapper returns as null are not added to the list.
                        if (null != currentNetwork) { retVal.Add(currentNetwork); }
                    }
                }
                else
                {
                    this.m_logger.LogInfo("No wifi networks returned by device", LogCat.DeviceComm);
                }
                this.m_logger.LogInfo("Exiting InitiateUndirectedScan", LogCat.DeviceComm);
                return retVal;
            }
            catch (Exception ex)
            {
                this.m_logger.LogError("Trying to initiate an undirected scan.", LogCat.DeviceComm);
                this.m_logger.LogError(ex, LogCat.DeviceComm);
                throw new System.ApplicationException("Unable to initiate an undirected scan.");
            }
        }

        /// <summary>
        /// Method to initiate an directed scan for Wireless LAN networks.
        /// </summary>
        /// <param name="SSID">The SSID of the access point previously selected (by the user) from the undirected scan results.</param>
        /// <returns>List<WiFiNetworkArchitecture></returns>
        public List<WiFiNetworkArchitecture> InitiateDirectedScan(String SSID)
        {
            try
            {
                this.m_logger.LogInfo("Entering InitiateDirectedScan.", LogCat.DeviceComm);
                List<WiFiNetworkArchitecture> retVal = new List<WiFiNetworkArchitecture>();
                // Filters by SSID through GetWifiNetworksSSID, then maps each result exactly as
                // InitiateUndirectedScan does.
                List<WifiNetwork> currentNetworks = this.m_networkConfig.GetWifiNetworksSSID(SSID);
                if (null != currentNetworks && 0 < currentNetworks.Count)
                {
                    WiFiNetworkArchitecture currentNetwork = null;
                    foreach (WifiNetwork network in currentNetworks)
                    {
                        this.m_logger.LogInfo("Mapping WiFiNetwork structure for network " + network.BSSID, LogCat.DeviceComm);
                        currentNetwork = this.MapWiFiNetworkStructure(network);
                        if (null != currentNetwork) { retVal.Add(currentNetwork); }
                    }
                }
                else
                {
                    this.m_logger.LogInfo("No wifi networks returned by device", LogCat.DeviceComm);
                }
                this.m_logger.LogInfo("Exiting InitiateDirectedScan", LogCat.DeviceComm);
                return retVal;
            }
            catch (Exception ex)
            {
                this.m_logger.LogError("Trying to initiate a directed scan.", LogCat.DeviceComm);
                this.m_logger.LogError(ex, LogCat.DeviceComm);
                throw new System.ApplicationException("Unable to initiate a directed scan.");
            }
        }

        /// <summary>
        /// Method to return current wifi network on device.
        /// </summary>
        /// <returns>WiFiNetworkArchitecture</returns>
        public WiFiNetworkArchitecture GetCurrentWiFiNetwork()
        {
            // Stays null when the device is not associated, so in that case the caller gets null
            // rather than an exception.
            WiFiNetworkArchitecture retVal = null;
            try
            {
                this.m_logger.LogInfo("Entering GetCurrentWiFiNetwork.", LogCat.DeviceComm);
                this.CheckIfPortDefined();
                this.m_logger.LogInfo("Checking if device is associated with a network.", LogCat.DeviceComm);
                if (this.m_networkConfig.IsDeviceAssociatedWithANetwork())
                {
                    this.m_logger.LogInfo("Device is indeed associated with a network.", LogCat.DeviceComm);
                    this.m_logger.LogInfo("Getting current WiFiNetwork structure.", LogCat.DeviceComm);
                    WifiNetwork currentNetwork = this.m_networkConfig.GetCurrentWiFiNetwork();
                    if (null != currentNetwork)
                    {
                        this.m_logger.LogInfo("Valid WiFiNetwork structure found.", LogCat.DeviceComm);
                    }
                    else
                    {
                        this.m_logger.LogInfo("WiFiNetwork structure is null.", LogCat.DeviceComm);
                    }
                    // A null device network is passed on as well; the mapper returns null for it,
                    // so the result is null in that case too.
                    retVal = this.MapWiFiNetworkStructure(currentNetwork);
                }
                this.m_logger.LogInfo("Exiting GetCurrentWiFiNetwork.", LogCat.DeviceComm);
                return retVal;
            }
            catch (Exception ex)
            {
                this.m_logger.LogError("Obtaining current WiFiNetwork structure.", LogCat.DeviceComm);
                this.m_logger.LogError(ex, LogCat.DeviceComm);
                throw new System.ApplicationException("Unable to obtain current WiFiNetwork structure.");
            }
        }

        /// <summary>
        /// Method to associate the product with the selected access point.
        /// </summary>
        /// <param name="accessPointCredentials">The credentials that were collected from PCAT.</param>
        /// <returns>ReturnStatusType</returns>
        public ReturnStatusType AssociateWithANetwork(WiFiNetworkArchitecture accessPointCredentials)
        {
            try
            {
                this.m_logger.LogInfo("Entering AssociateWithANetwork.", LogCat.DeviceComm);
                this.CheckIfPortDefined();
                // A null accessPointCredentials fails here and is reported as the association
                // ApplicationException from the catch below.
                this.m_logger.LogInfo("SSID equals " + accessPointCredentials.AccessPointSSID, LogCat.DeviceComm);
                // Fully qualified because the unqualified WiFiNetworkArchitecture is the local
                // type used for scan results and for this method's parameter; values are copied
                // from the local object into this device object.
                Com.HP.App.Device.DeviceSettings.WiFiNetworkArchitecture deviceCredentials = new Com.HP.App.Device.DeviceSettings.WiFiNetworkArchitecture();
                // common settings...
                deviceCredentials.AccessPointCommunicationMode = DeviceCommunication.CSI.WirelessDataModelAccessor.m_accessPointCommunicationMode;
                // Translates the local encryption choice into device settings. The PSK cases use
                // Psk authorization with AES, and the enterprise cases use the 802.1X
                // authorization constant with AES.
                switch (accessPointCredentials.AccessPointEncryptionType)
                {
                    // The WEP case is the only one that sets key index values or a bit depth; the
                    // WPA cases below leave those fields untouched.
                    case WiFiEncryptionType.WEP:
                        deviceCredentials.AccessPointWEPKeyArrayIndex = WirelessDataModelAccessor.m_accessPointWEPKeyArrayIndex;
                        deviceCredentials.AccessPointAuthenticationMode = AuthenticationMode.Open;
                        deviceCredentials.AccessPointWEPKeyIndex = DeviceCommunication.CSI.WirelessDataModelAccessor.m_accessPointWEPKeyIndex;
                        // Null when no password is set; otherwise WEP104 for passwords longer than
                        // 10 characters and WEP40 for shorter ones.
                        deviceCredentials.AccessPointWEPBitDepth = this.GetWifiWepBitDepth(accessPointCredentials);
                        deviceCredentials.AccessPointEncryptionType = EncryptionType.Wep;
                        this.m_logger.LogInfo("WiFi Encryption WEP.", LogCat.DeviceComm);
                        this.m_logger.LogInfo("   AccessPointWEPKeyArrayIndex = " + deviceCredentials.AccessPointWEPKeyArrayIndex, LogCat.DeviceComm);
                        break;
                    case WiFiEncryptionType.WPA_PSK:
                        deviceCredentials.AccessPointEncryptionType = EncryptionType.WpaPsk;
                        deviceCredentials.AccessPointAuthenticationMode = AuthenticationMode.WpaPsk;
                        deviceCredentials.AccessPointRsnAuthorization = RsnAuthorization.Psk;
                        deviceCredentials.AccessPointRsnEncryption = DeviceCommunication.CSI.WirelessDataModelAccessor.m_rsnEncryption;
                        break;
                    case WiFiEncryptionType.WPA2_PSK:
                        deviceCredentials.AccessPointEncryptionType = EncryptionType.Wpa2Psk;
                        deviceCredentials.AccessPointAuthenticationMode = AuthenticationMode.WpaPsk;
                        deviceCredentials.AccessPointRsnAuthorization = RsnAuthorization.Psk;
                        deviceCredentials.AccessPointRsnEncryption = DeviceCommunication.CSI.WirelessDataModelAccessor.m_rsnEncryption;
                        break;
                    case WiFiEncryptionType.WPA_Enterprise:
                        deviceCredentials.AccessPointEncryptionType = EncryptionType.WpaEnterprise;
                        deviceCredentials.AccessPointAuthenticationMode = AuthenticationMode.WpaPsk;
                        deviceCredentials.AccessPointRsnAuthorization = DeviceCommunication.CSI.WirelessDataModelAccessor.m_rsnAuthorization;
                        deviceCredentials.AccessPointRsnEncryption = DeviceCommunication.CSI.WirelessDataModelAccessor.m_rsnEncryption;
                        break;
                    case WiFiEncryptionType.WPA2_Enterprise:
                        deviceCredentials.AccessPointEncryptionType = EncryptionType.Wpa2Enterprise;
                        deviceCredentials.AccessPointAuthenticationMode = AuthenticationMode.WpaPsk;
                        deviceCredentials.AccessPointRsnAuthorization = DeviceCommunication.CSI.WirelessDataModelAccessor.m_rsnAuthorization;
                        deviceCredentials.AccessPointRsnEncryption = DeviceCommunication.CSI.WirelessDataModelAccessor.m_rsnEncryption;
                        break;
                    // No encryption sets only the encryption type; no authentication or RSN fields
                    // are written.
                    case WiFiEncryptionType.none:
                        deviceCredentials.AccessPointEncryptionType = EncryptionType.None;
                        this.m_logger.LogInfo("WiFi Encryption NONE.", LogCat.DeviceComm);
                        break;
                    // Unknown and unlisted values leave the encryption and authentication fields
                    // at the new object's defaults, but SSID, BSSID and password are still copied
                    // and sent below.
                    case WiFiEncryptionType.Unknown:
                        this.m_logger.LogInfo("WiFi Encryption UNKNOWN.", LogCat.DeviceComm);
                        break;
                    default:
                        this.m_logger.LogInfo("WiFi Encryption DEFAULT.", LogCat.DeviceComm);
                        break;
                }
                // These four values are copied for every encryption type, including none and
                // unknown.
                deviceCredentials.AccessPointSSID = accessPointCredentials.AccessPointSSID;
                deviceCredentials.AccessPointBSSID = accessPointCredentials.AccessPointBSSID;
                // Both the text and the byte form of the password are passed on to the device
                // object.
                deviceCredentials.AccessPointPassPhrase = accessPointCredentials.AccessPointPassword;
                deviceCredentials.AccessPointPassPhraseBytes = accessPointCredentials.AccessPointPasswordBytes;

                // Make ews call to set network config...
                this.m_logger.LogInfo("Sending Wifi credentials to device...", LogCat.DeviceComm);
                // Goes through the virtual method so a derived class can replace how the
                // credentials are sent; its ApplicationException is caught below and replaced with
                // the association message.
                this.SetNetworkConfiguration(deviceCredentials);
                this.m_logger.LogInfo("Credentials sent. Exiting AssociateWithANetwork.", LogCat.DeviceComm);
                // SUCCESS is returned once SetNetworkConfiguration returns without throwing.
                return ReturnStatusType.SUCCESS;
            }
            catch (Exception ex)
            {
                this.m_logger.LogError("Trying to associate with a network.", LogCat.DeviceComm);
                this.m_logger.LogError(ex, LogCat.DeviceComm);
                throw new System.ApplicationException("Unable to associate with a network.");
            }
        }

        /// <summary>
        /// Set Network Configuration
        /// </summary>
        protected virtual void SetNetworkConfiguration(Com.HP.App.Device.DeviceSettings.WiFiNetworkArchitecture deviceCredentials)
        {
            try
            {
                // A fresh configuration holding only the association request, written with
                // SetDeviceData and committed with ApplySettings.
                NetworkConfiguration config = new NetworkConfiguration();
                config.SetWifiNetworkAssociation = deviceCredentials;
                this.m_hpDevice.SetDeviceData(config);
                this.m_hpDevice.ApplySettings();
            }
            catch (Exception ex)
            {
                this.m_logger.LogError("Trying to SetNetworkConfiguration.", LogCat.DeviceComm);
                this.m_logger.LogError(ex, LogCat.DeviceComm);
                throw new System.ApplicationException("Unable to SetNetworkConfiguration.");
            }
        }

        /// <summary>
        /// Method to return VSA error codes.
        /// </summary>
        /// <returns>WirelessVSACode</returns>
        public List<WirelessVSACode> GetVSACodes()
        {
            try
            {
                this.m_logger.LogInfo("Entering GetVSACodes.", LogCat.DeviceComm);
                // Stays empty when the device returns null or an empty code list.
                List<WirelessVSACode> retVal = new List<WirelessVSACode>();
                this.CheckIfPortDefined();
                WirelessVSACode currentVSACode;
                List<VsaCode> deviceVSACodes = this.m_networkConfig.GetVSAErrorCodes();
                if (deviceVSACodes != null)
                {
                    // Device codes are converted one at a time into the local WirelessVSACode
                    // type.
                    foreach (VsaCode vsaCode in deviceVSACodes)
                    {
                        currentVSACode = new WirelessVSACode();
                        // Per-code guard: a code whose rule number cannot be converted is logged
                        // and left out, and the remaining codes are still processed.
                        try
                        {
                            // A conversion failure here jumps to the inner catch before the code
                            // is added, so that code is skipped.
                            currentVSACode.RuleNumber = System.Convert.ToInt32(vsaCode.RuleNumber);
                            this.m_logger.LogInfo("VSA rule number: " + currentVSACode.RuleNumber, LogCat.DeviceComm);
                            // Each device severity has a matching local value; any other value
                            // maps to unknown instead of failing.
                            switch (vsaCode.Severity)
                            {
                                case Com.HP.App.Device.DeviceSettings.Severity.DEBUG:
                                    currentVSACode.Severity = VSASeverity.debug;
                                    this.m_logger.LogInfo("VSA severity code equals debug.", LogCat.DeviceComm);
                                    break;
                                case Com.HP.App.Device.DeviceSettings.Severity.ERROR:
                                    currentVSACode.Severity = VSASeverity.error;
                                    this.m_logger.LogInfo("VSA severity code equals error.", LogCat.DeviceComm);
                                    break;
                                case Com.HP.App.Device.DeviceSettings.Severity.FATAL:
                                    currentVSACode.Severity = VSASeverity.fatal;
                                    this.m_logger.LogInfo("VSA severity code equals fatal.", LogCat.DeviceComm);
                                    break;
                                case Com.HP.App.Device.DeviceSettings.Severity.INFO:
                                    currentVSACode.Severity = VSASeverity.info;
                                    this.m_logger.LogInfo("VSA severity code equals info.", LogCat.DeviceComm);
                                    break;
                                case Com.HP.App.Device.DeviceSettings.Severity.STRICT_WARNING:
                                    currentVSACode.Severity = VSASeverity.strict_warning;
                                    this.m_logger.LogInfo("VSA severity code equals strict warning.", LogCat.DeviceComm);
                                    break;
                                case Com.HP.App.Device.DeviceSettings.Severity.WARNING:
                                    currentVSACode.Severity = VSASeverity.warning;
                                    this.m_logger.LogInfo("VSA severity code equals warning.", LogCat.DeviceComm);
                                    break;
                                default:
                                    currentVSACode.Severity = VSASeverity.unknown;
                                    this.m_logger.LogInfo("VSA severity code unknown.", LogCat.DeviceComm);
                                    break;
                            }
                            // Added only after both the rule number and the severity have been
                            // set.
                            retVal.Add(currentVSACode);
                        }
                        catch (Exception ex)
                        {
                            this.m_logger.LogError("Exception caught:  " + ex.Message, LogCat.DeviceComm);
                            this.m_logger.LogError(ex, LogCat.DeviceComm);
                            this.m_logger.LogError("Trying to get VSA code rule number.", LogCat.DeviceComm);
                        }
                    }
                }
                else
                {
                    this.m_logger.LogInfo("Device VSA codes are null.", LogCat.DeviceComm);
                }
                this.m_logger.LogInfo("Exiting GetVSACodes.", LogCat.DeviceComm);
                return retVal;
            }
            catch (Exception ex)
            {
                // Failures outside the per-code loop are logged under the RCM category, unlike the
                // DeviceComm category used elsewhere in this method.
                this.m_logger.LogError("Exception caught:  " + ex.Message, LogCat.RCM);
                this.m_logger.LogError(ex, LogCat.RCM);
                this.m_logger.LogError("Trying to get VSA codes.", LogCat.RCM);
                throw new System.ApplicationException("Unable to get VSA codes.");
            }
        }

        /// <summary>
        /// Method to get the network attributes of the wireless printer...
        /// </summary>
        /// <returns>Installer_NetworkPrinter</returns>
        public Installer_NetworkPrinter GetDeviceNetworkAttributes()
        {
            // Created before the try, so any field not found on the device keeps its default
            // value.
            Installer_NetworkPrinter retVal = new Installer_NetworkPrinter();
            try
            {
                this.m_logger.LogInfo("Entering GetDeviceNetworkAttributes.", LogCat.DeviceComm);
                this.CheckIfPortDefined();

                // active profile for ip address...
                Profile activeProfile = this.m_networkConfig.GetSpecificWifiProfile("Active");
                // The profile is looked up by the name "Active"; IsActiveProfileValid rejects a
                // null profile or a null NetworkProfile before any address is read.
                if (IsActiveProfileValid(activeProfile))
                {
                    // The IPv4 address is copied only when that section exists and is enabled;
                    // otherwise IPv4Address keeps its default.
                    if (null != activeProfile.NetworkProfile.IPv4Network &&
                        activeProfile.NetworkProfile.IPv4Network.IPv4 == EnableDisable.Enable)
                    {
                        retVal.IPv4Address = activeProfile.NetworkProfile.IPv4Network.IPAddress;
                    }
                    if (null != activeProfile.NetworkProfile.IPv6Network &&
                        activeProfile.NetworkProfile.IPv6Network.IPv6 == EnableDisable.Enable)
                    {
                        // Only the preferred IPv6 address is taken, so the count is set to 1
                        // whenever this branch runs and keeps its default otherwise.
                        retVal.IPv6Addresses = activeProfile.NetworkProfile.IPv6Network.PreferredIPAddress;
                        retVal.numIPv6Addresses = 1;
                    }
                }

                /// Get the hardware (MAC) address of device...
                retVal.HardwareAddress = m_networkConfig.GetCurrentWiFiHardwareAddress();

                /// Now get the hostname...
                IoConfiguration deviceIoConfig = m_networkConfig.GetIoConfiguration();
                // The host name is read only when both the I/O configuration and its device
                // section are present.
                if (null != deviceIoConfig && null != deviceIoConfig.IoDeviceConfig)
                {
                    retVal.HostName = deviceIoConfig.IoDeviceConfig.Hostname;
                }
                // Logged values include any left at their defaults when a branch above was
                // skipped.
                this.m_logger.LogInfo("IPv4Address = " + retVal.IPv4Address, LogCat.DeviceComm);
                this.m_logger.LogInfo("IPv6Addresses = " + retVal.IPv6Addresses, LogCat.DeviceComm);
                this.m_logger.LogInfo("HardwareAddress = " + retVal.HardwareAddress, LogCat.DeviceComm);
                this.m_logger.LogInfo("HostName = " + retVal.HostName, LogCat.DeviceComm);
                this.m_logger.LogInfo("Exiting GetDeviceNetworkAttributes.", LogCat.DeviceComm);
                return retVal;
            }
            catch (Exception ex)
            {
                this.m_logger.LogError("Trying to device IP address.", LogCat.DeviceComm);
                this.m_logger.LogError(ex, LogCat.DeviceComm);
                // Like the other public members, the caller gets a fixed message and the cause is
                // only in the log.
                throw new System.ApplicationException("Unable to get device IP address.");
            }
        }
        #endregion

        #region Private Methods...
        /// <summary>
        /// Checks to ensure that port has been defined.
        /// </summary>
        private void CheckIfPortDefined()
        {
            // Checks only the stored port string, so it stops members called before Initialize has
            // accepted a port.
            if (String.IsNullOrEmpty(m_port))
            {
                this.m_logger.LogError("Device port not defined.", LogCat.DeviceComm);
                throw new ApplicationException("Device port undefined.");
            }
        }

        /// <summary>
        /// Checks to ensure active profile is non-null object.
        /// </summary>
        private bool IsActiveProfileValid(Profile activeProfile)
        {
            // Both levels must be non-null before the IPv4 and IPv6 sections of NetworkProfile are
            // read.
            return (activeProfile != null && activeProfile.NetworkProfile != null);
        }

        /// <summary>
        /// Method to return the WEPBitDepth based on AP password length.
        /// </summary>
        /// <param name="accessPointCredentials">Network credentials...</param>
        /// <returns>Nullable<WEPBitDepth></returns>
        private Nullable<WEPBitDepth> GetWifiWepBitDepth(WiFiNetworkArchitecture accessPointCredentials)
        {
            Nullable<WEPBitDepth> retVal = null;
            // Without credentials or without a password, the result is null and the bit depth is
            // sent as null.
            if (accessPointCredentials != null && accessPointCredentials.AccessPointPassword != null)
            {
                WiFiWEPBitDepth? bitDepth = null;
                // Threshold of 10 characters: a 10-character password gives WEP40, while an 11- or
                // 13-character one gives WEP104.
                if (accessPointCredentials.AccessPointPassword.Length > 10)
                {
                    bitDepth = WiFiWEPBitDepth.WEP104;
                }
                else
                {
                    bitDepth = WiFiWEPBitDepth.WEP40;
                }
                // Converts from the local enum to the device enum by member name, so WEPBitDepth
                // needs members named exactly WEP40 and WEP104 or Enum.Parse throws
                // ArgumentException.
                retVal = (WEPBitDepth)Enum.Parse(typeof(WEPBitDepth), bitDepth.ToString());
            }
            return retVal;
        }

        /// <summary>
        /// Method to map WifiNetwork structure returned from device to our local structure.
        /// </summary>
        /// <param name="currentNetwork">The WiFiNetwork structure returned from the device.</param>
        /// <returns>WiFiNetworkArchitecture</returns>
        private WiFiNetworkArchitecture MapWiFiNetworkStructure(WifiNetwork currentNetwork)
        {
            // A null input returns null.
            WiFiNetworkArchitecture retVal = null;
            this.m_logger.LogInfo("Entering MapWiFiNetworkStructure.", LogCat.DeviceComm);
            if (null != currentNetwork)
            {
                // The local type is constructed with this object's logger.
                WiFiNetworkArchitecture currentWifiNetwork = new WiFiNetworkArchitecture(this.m_logger);
                currentWifiNetwork.AccessPointBSSID = currentNetwork.BSSID;
                this.m_logger.LogInfo("BSSID = " + currentWifiNetwork.AccessPointBSSID, LogCat.DeviceComm);
                if (null != currentNetwork.EncryptionTypes)
                {
                    // Only the first encryption type listed by the device is used; when the list
                    // is null, the encryption type keeps the new object's default value.
                    switch (currentNetwork.EncryptionTypes[0])
                    {
                        case EncryptionType.None:
                            currentWifiNetwork.AccessPointEncryptionType = WiFiEncryptionType.none;
                            this.m_logger.LogInfo("Encryption type = none", LogCat.DeviceComm);
                            break;
                        case EncryptionType.Wep:
                            currentWifiNetwork.AccessPointEncryptionType = WiFiEncryptionType.WEP;
                            this.m_logger.LogInfo("Encryption type = WEP", LogCat.DeviceComm);
                            break;
                        case EncryptionType.WpaEnterprise:
                            currentWifiNetwork.AccessPointEncryptionType = WiFiEncryptionType.WPA_Enterprise;
                            this.m_logger.LogInfo("Encryption type = WPA Enterprise", LogCat.DeviceComm);
                            break;
                        case EncryptionType.WpaPsk:
                            currentWifiNetwork.AccessPointEncryptionType = WiFiEncryptionType.WPA_PSK;
                            this.m_logger.LogInfo("Encryption type = WPA PSK", LogCat.DeviceComm);
                            break;
                        case EncryptionType.Wpa2Psk:
                            currentWifiNetwork.AccessPointEncryptionType = WiFiEncryptionType.WPA2_PSK;
                            this.m_logger.LogInfo("Encryption type = WPA2_PSK", LogCat.DeviceComm);
                            break;
                        case EncryptionType.Wpa2Enterprise:
                            currentWifiNetwork.AccessPointEncryptionType = WiFiEncryptionType.WPA2_Enterprise;
                            this.m_logger.LogInfo("Encryption type = WPA2 Enterprise", LogCat.DeviceComm);
                            break;
                        default:
                            currentWifiNetwork.AccessPointEncryptionType = WiFiEncryptionType.Unknown;
                            this.m_logger.LogInfo("Encryption type = Unknown", LogCat.DeviceComm);
                            break;
                    }
                }
                try
                {
                    // Any failure here, including a null SignalInfo or a value that does not
                    // convert to Int32, sets the strength to 0 instead of dropping the network.
                    currentWifiNetwork.AccessPointSignalStrength = System.Convert.ToInt32(currentNetwork.SignalInfo.SignalStrength);
                    this.m_logger.LogInfo("Signal Strength = " + currentWifiNetwork.AccessPointSignalStrength, LogCat.DeviceComm);
                }
                catch (Exception ex)
                {
                    currentWifiNetwork.AccessPointSignalStrength = 0;
                    this.m_logger.LogError("Exception caught:  " + ex.Message, LogCat.DeviceComm);
                    this.m_logger.LogError("Trying to get access point signal strength.", LogCat.DeviceComm);
                }
                if (null != currentNetwork.SSID)
                {
                    // The SSID arrives as bytes and is decoded as UTF-8; when it is null,
                    // AccessPointSSID is left unset.
                    currentWifiNetwork.AccessPointSSID = System.Text.Encoding.UTF8.GetString(currentNetwork.SSID);
                    this.m_logger.LogInfo("SSID = " + currentWifiNetwork.AccessPointSSID, LogCat.DeviceComm);
                }
                // A missing compatibility value is treated as supported; a value that is present
                // counts as supported unless it equals UNSUPPORTED.
                if (currentNetwork.Compatibility.HasValue)
                {
                    if (currentNetwork.Compatibility.Equals(Compatibility.UNSUPPORTED))
                    {
                        currentWifiNetwork.AccessPointCompatibility = WiFiCompatibility.UnSupported;
                        this.m_logger.LogInfo("Access Point Compatibility = Unsupported", LogCat.DeviceComm);
                    }
                    else
                    {
                        currentWifiNetwork.AccessPointCompatibility = WiFiCompatibility.Supported;
                        this.m_logger.LogInfo("Access Point Compatibility = Supported", LogCat.DeviceComm);
                    }
                }
                else
                {
                    currentWifiNetwork.AccessPointCompatibility = WiFiCompatibility.Supported;
                    this.m_logger.LogInfo("Access Point Compatibility = Supported (not specified)", LogCat.DeviceComm);
                }
                // This check runs after the device's own report and can override it: networks with
                // no encryption, WPA Enterprise or WPA2 Enterprise are always marked unsupported.
                // Example: an open network reported as compatible ends up UnSupported, while WEP,
                // WPA_PSK, WPA2_PSK and Unknown networks keep the value chosen above.
                if (!(currentWifiNetwork.AccessPointEncryptionType != WiFiEncryptionType.none &&
                    currentWifiNetwork.AccessPointEncryptionType != WiFiEncryptionType.WPA_Enterprise &&
                    currentWifiNetwork.AccessPointEncryptionType != WiFiEncryptionType.WPA2_Enterprise))
                {
                    currentWifiNetwork.AccessPointCompatibility = WiFiCompatibility.UnSupported;
                    this.m_logger.LogInfo(currentWifiNetwork.AccessPointEncryptionType + " network type, changing Access Point Compatibility = Unsupported", LogCat.DeviceComm);
                }
                retVal = currentWifiNetwork;
            }
            this.m_logger.LogInfo("Exiting MapWiFiNetworkStructure.", LogCat.DeviceComm);
            return retVal;
        }
        #endregion
    }
}
