using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.CommonTools.CSI;
using IXVEVO.DeviceCommunication.CSI;
using System.Net;
using System.Threading;

namespace IXVEVO.ConnectManager.CSI
{
    /// <summary>
    /// Drives setup of a printer's Wi‑Fi through its setup hotspot. WsowPrerequisitesMet must
    /// succeed first, because it sets WsowApFoundSsid and WsowPrereqPcWifiNetwork, which
    /// DoWirelessSetupOfWireless reads.
    /// </summary>
    public class WirelessConnectEngine : IWirelessConnectEngine
    {
        #region Private Variables

        /// <summary>
        /// The device is reached at this fixed address once the PC has joined its setup hotspot,
        /// and it sits inside m_deviceApDhcpRange.
        /// </summary>
        private readonly string m_magicWsowDeviceIpAddress = Environment.GetEnvironmentVariable("IXVEVO_DEVICE_SETUP_ADDRESS") ?? "192.168.223.1";
        private string m_portForDeviceCfg = string.Empty; 
        private const int m_secondsToWaitForConnectedState = 30;
        /// <summary>
        /// First three octets handed out by the device hotspot. An address matching them means the
        /// PC is on the hotspot, and any other address means it is on some other network.
        /// </summary>
        private readonly byte[] m_deviceApDhcpRange = { 192, 168, 223 };
        /// <summary>
        /// Number of one-second polls for an address after the connected state is reached, so the
        /// wait is about 31 seconds in all, because the check is count &gt; 30.
        /// </summary>
        private const int m_dhcpWaitTime = 30;
        private string m_className = null;

        private ILogger m_logger;
        private IWirelessDataModel m_wirelessDataAccessor;
        private IWifiApi m_wifiApi;
        private INetworkIPChecker m_networkIpChecker;
        private IRegistryManipulator m_registryManipulator;

        /// <summary>
        /// Progress is kept as a percent. Each step adds 2 and each poll adds 1, and
        /// ProgressStatusFireEvent caps it at 98.
        /// </summary>
        private double m_progress = 0.0;

        #endregion //Private Variables

		public event EventHandler StatusEvent;
        public event EventHandler WsowComplete;

        #region Constructors

        public WirelessConnectEngine(
            ILogger logger, 
            IDataModelAccessorProvider dataModelAccessorProvider, 
            IWifiApi wifiApi, 
            INetworkIPChecker networkIpChecker,
            IRegistryManipulator registryManipulator)
        {
            m_logger = logger;
            m_logger.LogInfo("Constructor called.", LogCat.WSODIntegration);
            
            m_wifiApi = wifiApi;
            m_className = this.GetType().Name;
            m_networkIpChecker = networkIpChecker;
            m_registryManipulator = registryManipulator;

            // get a data model accessor
            m_wirelessDataAccessor = dataModelAccessorProvider.ResolveWirelessDataAccessor();
        }

        #endregion //Constructors

        #region Public Wirless Interface Methods

        public bool DoesDeviceHaveWireless
        {
            get
            {
                return m_wirelessDataAccessor.DoesDeviceHaveWireless;
            }
        }

        public bool IsEthernetCableConnected
        {
            get
            {
                return m_wirelessDataAccessor.IsEthernetCableConnected;
            }
        }

        public bool IsDeviceAssociatedWithANetwork
        {
            get
            {
                return m_wirelessDataAccessor.IsDeviceAssociatedWithANetwork;
            }
        }

        /// <summary>
        /// Setting the port also initializes wireless access on the data accessor at that address,
        /// so assigning it talks to the device.
        /// </summary>
        public string PortForDeviceConfig
        {
            get
            {
                return m_portForDeviceCfg;
            }
            set
            {
                m_portForDeviceCfg = value;
                m_wirelessDataAccessor.InitializeWireless(value);
            }
        }
        
        public void ReleaseExclusiveLock()
        {
            m_wirelessDataAccessor.ReleaseExclusiveLock();
        }

        public ReturnStatusType ReLockPort()
        {
            return m_wirelessDataAccessor.ReLockPort();
        }

        public ReturnStatusType TurnOnRadio()
        {
            return m_wirelessDataAccessor.TurnOnRadio();
        }

        public List<WiFiNetworkArchitecture> GetDiscoveredWifiNetworks()
        {
            return m_wirelessDataAccessor.InitiateUndirectedScan();
        }

        public List<WiFiNetworkArchitecture> GetWifiNetworksWithSSID(string SSID)
        {
            return m_wirelessDataAccessor.InitiateDirectedScan(SSID);
        }

        public Installer_NetworkPrinter GetDeviceNetworkAttributes()
        {
            return m_wirelessDataAccessor.GetDeviceNetworkAttributes();
        }

        public ReturnStatusType AssociateWithANetwork(WiFiNetworkArchitecture accessPointCredentials)
        {
            return m_wirelessDataAccessor.AssociateWithANetwork(accessPointCredentials);
        }
        
        #endregion //Public Wirless Interface Methods

        #region Working Models

        public string WsowApFoundSsid { get; private set; }
        public string WsowRegExMatchString { get; set; }
        public bool SupportsAWCInformationElement { get; set; }
        public WiFiNetworkArchitecture WsowPrereqPcWifiNetwork { get; private set; }
        public Installer_NetworkPrinter WsowDeviceNetworkAttributes { get; private set; }
        public WsowApInfo WsowApFound { get; set; }
                
        #endregion

        #region WSOW Prereqs

        /// <summary>
        /// Returns true only when the OS is major version 6 or later, the PC is on a suitable 2.4
        /// GHz personal network with a known key, it has one Wi‑Fi interface with a DHCP IPv4
        /// address outside the hotspot range, and exactly one setup hotspot is visible. Each
        /// failure is logged to the install report, and exceptions yield false.
        /// </summary>
        public bool WsowPrerequisitesMet(List<ModelInfoData> models)
        {
            try
            {
                // This is cleared first so a failed check never leaves an SSID from an earlier run
                // for the setup step to use.
                WsowApFoundSsid = string.Empty;

                if (Environment.OSVersion.Version.Major < 6)
                {
                    m_logger.LogInfo("WSOW Prereq: OS not supported for WSOW", LogCat.WSODIntegration);
                    m_logger.InstallReportInfo("WSOWPrereqFailed=OS not supported for WSOW");
                    return false;
                }

                WiFiNetworkArchitecture currentWiFi = EvaluateActiveWifiNetwork();

                if (null == currentWiFi)
                {
                    return false;
                }

                if (!CheckNetworkSetup()) 
                {
                    return false;
                }

                // The OS reports cached values in this stage, do a new search.
                WsowApFoundSsid = SearchForOneMatchingWsowAp(models);

                if (String.IsNullOrEmpty(WsowApFoundSsid))
                {
                    return false;
                }

                m_logger.LogInfo("WSOW Prereq: all Prereqs Met. Returning True", LogCat.WSODIntegration);

                // This is stored only on success. The setup step compares the PC's network at that
                // point against it.
                WsowPrereqPcWifiNetwork = currentWiFi;

                return true;
            }
            catch (Exception exception)
            {
                m_logger.LogError("exception caught attempting to check WSOWPrereqs", LogCat.WSODIntegration);
                m_logger.LogError(exception, LogCat.WSODIntegration);

                m_logger.InstallReportInfo("WSOWPrereqFailed=Exception caught attempting to check WSOWPrereqs" + exception.Message);

                return false;
            }
        }
        
        /// <summary>
        /// Checks the PC's interface and address. Guid.Empty stands for zero or several active
        /// Wi‑Fi interfaces.
        /// </summary>
        private bool CheckNetworkSetup()
        {

            var activeWifiInterface = m_wifiApi.GetSingleActiveWirelessInterfaceGuid();

            if (activeWifiInterface == Guid.Empty)
            {
                m_logger.LogInfo("WSOW Prereq: Has Just One Wi-Fi Interface: False", LogCat.WSODIntegration);
                m_logger.InstallReportInfo("WSOWPrereqFailed=Has Just One Wi-Fi Interface: False");
                return false;
            }

            if (!m_networkIpChecker.NetworkUsesIPv4AndDHCP(activeWifiInterface))
            {
                m_logger.InstallReportInfo("WSOWPrereqFailed=Network uses IPv4 and DHC: False");
                return false;                
            }

            IPAddress ipAddress = m_networkIpChecker.GetIPv4Address(activeWifiInterface);

            if (ipAddress.IsNull())
            {
                m_logger.InstallReportInfo("WSOWPrereqFailed=IP address is Null or invalid");
                m_logger.LogInfo("WSOW Prereq: ip address is Null or invalid", LogCat.WSODIntegration);
                return false;
            }
            
            // A PC already holding a hotspot-range address is rejected, because the original
            // network could not then be told apart from the device hotspot.
            if (m_networkIpChecker.IsIpAddressBytesSubMatch(ipAddress.GetAddressBytes(), m_deviceApDhcpRange))
            {
                m_logger.InstallReportInfo("WSOWPrereqFailed=PC is on network besides 192.168.223: Failed");             
                m_logger.LogInfo("WSOW Prereq: PC is on network besides 192.168.223: Failed", LogCat.WSODIntegration);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the active network only if it is connected, 2.4 GHz, personal-authenticated and
        /// has a readable key, and returns null otherwise. The caller needs it to pass the
        /// credentials on later.
        /// </summary>
        private WiFiNetworkArchitecture EvaluateActiveWifiNetwork()
        {
            WiFiNetworkArchitecture currentWiFiNet = m_wifiApi.GetActiveWifiProfile();

            if (null == currentWiFiNet)
            {
                m_logger.LogInfo("WSOW Prereq: Could not find active profile", LogCat.WSODIntegration);
                m_logger.InstallReportInfo("WSOWPrereqFailed=Could not find active profile");
                return null;
            }
            if (!currentWiFiNet.AccessPointIsConnected)
            {
                m_logger.LogInfo("WSOW Prereq: AccessPoint Not Connected", LogCat.WSODIntegration);
                m_logger.InstallReportInfo("WSOWPrereqFailed=AccessPoint Not Connected");
                return null;
            }

            m_logger.LogInfo("WSOW Prereq: Supports Wi-Fi, Using Wifi, Has a Profile, Can access Profile", LogCat.WSODIntegration);
            m_logger.LogInfo("WSOW Prereq: Have sufficient access to manipulate Wi-Fi profiles", LogCat.WSODIntegration);

            if (!Is2_4GhzNetwork(currentWiFiNet))
            {
                m_logger.InstallReportInfo("WSOWPrereqFailed=Current Wi-Fi Network is 2.4 GHz: FALSE");
                m_logger.LogInfo("WSOW Prereq: Current Wi-Fi Network is 2.4 GHz: FALSE", LogCat.WSODIntegration);
                return null;
            }
            m_logger.LogInfo("WSOW Prereq : Current Wi-Fi Network is 2.4 GHz: True", LogCat.WSODIntegration);

            if (!IsPersonalAuthentication(currentWiFiNet))
            {
                m_logger.LogInfo("WSOW Prereq: Current Wi-Fi Network uses Personal (non-Enterprise) Authentication Type: FALSE", LogCat.WSODIntegration);
                m_logger.InstallReportInfo("WSOWPrereqFailed=Current Wi-Fi Network uses Personal (non-Enterprise) Authentication Type: FALSE");
                return null;
            }

            m_logger.LogInfo("WSOW Prereq: Current Wi-Fi Network uses Personal (non-Enterprise) Authentication Type: True", LogCat.WSODIntegration);

            if (!CanAccessCurrentInfrastructureSettings(currentWiFiNet))
            {
                m_logger.LogInfo("WSOW Prereq: Can Access Current Infrastructure Settings: FALSE", LogCat.WSODIntegration);
                m_logger.InstallReportInfo("WSOWPrereqFailed=Can Access Current Infrastructure Settings: FALSE");
                return null;
            }

            m_logger.LogInfo("WSOW Prereq: Can Access Current Infrastructure Settings: True", LogCat.WSODIntegration);

            return currentWiFiNet;
        }

        private bool IsPersonalAuthentication(WiFiNetworkArchitecture wifiNetArch)
        {
            // We aren't supporting Enterprise at this time
            bool isPersonal = false;

            // Only these encryption types count as personal. Every other type falls through and
            // stays false.
            switch (wifiNetArch.AccessPointEncryptionType)
            {
                case WiFiEncryptionType.None:
                case WiFiEncryptionType.WEP40:
                case WiFiEncryptionType.WPA_PSK:
                case WiFiEncryptionType.CCMP:
                    isPersonal = true;
                    break;
            }

            m_logger.LogInfo("WSOW Prereq: Current Wi-Fi Network uses Personal (non-Enterprise) Authentication Type: " + isPersonal, LogCat.WSODIntegration);

            return isPersonal;
        }

        private bool Is2_4GhzNetwork(WiFiNetworkArchitecture wifiNetArch)
        {
            bool is24Ghz = (wifiNetArch.AccessPointBand == WifiBand.GHz_2_4);
            m_logger.LogInfo("WSOW Prereq: Current Wi-Fi Network is 2.4 GHz: " + is24Ghz, LogCat.WSODIntegration);

            return is24Ghz;
        }

        private bool CanAccessCurrentInfrastructureSettings(WiFiNetworkArchitecture wifiNetArch)
        {
            // An open network needs no key. Otherwise the stored password must be present so it
            // can be sent to the device.
            bool canAccessSettings = (wifiNetArch.AccessPointEncryptionType == WiFiEncryptionType.None || wifiNetArch.IsPasswordSet());
            m_logger.LogInfo("WSOW Prereq: Can access Current Infrastructure settings: " + canAccessSettings, LogCat.WSODIntegration);

            return canAccessSettings;
        }

        /// <summary>
        /// Returns the SSID when exactly one hotspot matches, and an empty string for none or
        /// several. With no match pattern it returns empty without scanning.
        /// </summary>
        private string SearchForOneMatchingWsowAp(List<ModelInfoData> models)
        {
            // First Check the RegExSTring
            if (String.IsNullOrEmpty(WsowRegExMatchString))
            {
                return string.Empty;
            }

            // Refreshes the scan first, because the OS otherwise reports cached networks.
            bool updateNetworkResults = m_wifiApi.UpdateNetworkList();
            m_logger.LogInfo("updateNetworkResults: " + updateNetworkResults, LogCat.WSODIntegration);
            List<WsowApInfo> matchingApListNew = null;
            List<string> matchingApList = null;

            if (SupportsAWCInformationElement)
            {                
                // We're looking for new old Wsow Networks, so check in a new way too.
                matchingApListNew = m_wifiApi.GetWsowAccessPointsWithInformationElements(WsowRegExMatchString, models);

                if(1 != matchingApListNew.Count)
                {
                    m_logger.LogInfo(
                        "WSOW Prereq: Not the right number of WSOW APs; wanted 1 but " + matchingApListNew.Count + " found.", 
                        LogCat.WSODIntegration);           
                    m_logger.InstallReportInfo(
                        "WSOWPrereqFailed=Not the right number of WSOW APs; wanted 1 but " + matchingApListNew.Count + " found.");                    
                    WsowApFound = null;
                    return String.Empty;
                }

                // Return the SSID to the front end.

                m_logger.LogInfo("found one WSOW AP: " + matchingApListNew[0].Ssid, LogCat.WSODIntegration);

                WsowApFound = matchingApListNew[0];

                return matchingApListNew[0].Ssid;
            }
            else
            {
                // Then check the list from the OS.
                matchingApList = m_wifiApi.GetWsowAccessPoints(WsowRegExMatchString);

                if (1 != matchingApList.Count)
                {
                    m_logger.LogInfo("WSOW Prereq: Not the right number of WSOW APs; wanted 1 but " + matchingApList.Count + " found.", LogCat.WSODIntegration);
                    m_logger.InstallReportInfo("WSOWPrereqFailed=Not the right number of WSOW APs; wanted 1 but " + matchingApList.Count + " found.");
                    WsowApFound = null;
                    return String.Empty;
                }

                m_logger.LogInfo("found one WSOW AP: " + matchingApList[0], LogCat.WSODIntegration);
                
                // The older OS-list path yields only SSIDs, so no access point details are kept.
                WsowApFound = null;
                return matchingApList[0];
            }
        }

        #endregion
    #region WSOW Engine

        /// <summary>
        /// Switches the PC to the device hotspot, sends the original network's credentials to the
        /// device, then always tries to switch back. It throws ApplicationException if the PC does
        /// not return to a non-hotspot address.
        /// </summary>
        public bool DoWirelessSetupOfWireless()
        {
            m_logger.LogInfo("Starting to Do Wsow", LogCat.WSODIntegration);

            bool success = false;

            WsowDeviceNetworkAttributes = null;

            m_progress = 2.0;
            
            // Empty here means WsowPrerequisitesMet did not succeed.
            if (String.IsNullOrEmpty(WsowApFoundSsid))
            {
                m_logger.InstallReportInfo("WSOWFailure=WsowApFoundSsid is null or empty");
                return false;
            }

            // create a bad status var
            ReturnStatusType status = ReturnStatusType.BadStatus;
                           
            // The raw profile is checked first. Without it the original network probably could not
            // be restored, so the run stops before switching.
            string originalHostWifiProfileXml = m_wifiApi.GetActiveWifiProfileRaw();
            m_progress += 2.0;

            if (String.IsNullOrEmpty(originalHostWifiProfileXml))
            {
                m_logger.LogInfo("originalProfile null or empty", LogCat.WSODIntegration);
                ProgressStatusFireEvent(true);
                m_logger.InstallReportInfo("WSOWFailure=Original Profile is null or empty");
                return false;                
            }

            ProgressStatusFireEvent(false);

            WiFiNetworkArchitecture originalHostWifiNetworkArch = m_wifiApi.GetActiveWifiProfile();
            m_progress += 2.0;
            
            if (null == originalHostWifiNetworkArch)
            {
                m_logger.LogInfo("originalArch null", LogCat.WSODIntegration);
                ProgressStatusFireEvent(true);
                m_logger.InstallReportInfo("WSOWFailure=OriginalArch is null");
                return false;                
            }

            ProgressStatusFireEvent(false);
            m_logger.LogInfo("Original Network: " + originalHostWifiNetworkArch.AccessPointSSID, LogCat.WSODIntegration);
            

            // The PC must still be on the network checked by the prerequisites. Otherwise the
            // credentials sent would not be the ones validated.
            if (originalHostWifiNetworkArch.AccessPointSSID != WsowPrereqPcWifiNetwork.AccessPointSSID)
            {
                m_logger.LogInfo(
                    String.Format(
                        "originalPCWifiArch ({0}) is different than WsowPrereqPcWifiNetwork({1})", 
                        originalHostWifiNetworkArch.AccessPointSSID,
                        WsowPrereqPcWifiNetwork.AccessPointSSID),
                    LogCat.WSODIntegration);
                m_logger.InstallReportInfo("WSOWFailure=OriginalPCWifiArch (" + 
                    originalHostWifiNetworkArch.AccessPointSSID + ") is different than WsowPrereqPcWifiNetwork( " + 
                        WsowPrereqPcWifiNetwork.AccessPointSSID + ")");
                return false;                
            }
            
            string devSetupAPProfile = m_wifiApi.GetWsowProfileTemplate(WsowApFoundSsid);
            m_progress += 2.0;
            
            if (String.IsNullOrEmpty(devSetupAPProfile))
            {
                m_logger.LogInfo("wsowAPProfile string null or empty", LogCat.WSODIntegration);
                m_logger.InstallReportInfo("WSOWFailure=WsowAPProfile string null or empty");
                ProgressStatusFireEvent(true);
                return false;
            }

            ProgressStatusFireEvent(false);
                        
            Guid activeWifiInterfaceGuid = m_wifiApi.GetSingleActiveWirelessInterfaceGuid();
            m_progress += 2.0;
            
            if (Guid.Empty == activeWifiInterfaceGuid)
            {
                m_logger.LogInfo("Guid Empty, returning " + activeWifiInterfaceGuid, LogCat.WSODIntegration);
                m_logger.InstallReportInfo("WSOWFailure=Guid Empty, returning" + activeWifiInterfaceGuid);
                ProgressStatusFireEvent(true);
                return false;
            }
            ProgressStatusFireEvent(false);
            bool isNetworkWindowEnabled = false;

            try
            {
                // The returned prior state is restored in finally.
                isNetworkWindowEnabled = m_registryManipulator.DisableNetworkTypePromptWindow();
                bool switchPCToDeviceAP = m_wifiApi.SwitchHostToWiFiNetwork(devSetupAPProfile, null);
                m_progress += 2.0;

                m_logger.LogInfo("Switch PC to WSOW AP: " + switchPCToDeviceAP, LogCat.WSODIntegration);

                if (switchPCToDeviceAP && WaitforNetworkToBeReady(activeWifiInterfaceGuid, true, WsowApFoundSsid, devSetupAPProfile))
                {
                    m_logger.LogInfo("Network is ready.", LogCat.WSODIntegration);

                    m_progress += 2.0;

                    #region Turn On the device's radio

                    // Points the data accessor at the device's hotspot address. This must happen
                    // before the radio and credential calls.
                    if (ReturnStatusType.GoodStatus != m_wirelessDataAccessor.InitializeWireless(m_magicWsowDeviceIpAddress))
                    {
                        m_logger.LogInfo("WSOW: Could not initialize wireless", LogCat.WSODIntegration);
                        m_logger.InstallReportInfo("WSOWFailure=Could not initialize wireless");

                        return false;
                    }

                    ProgressStatusFireEvent(false);

                    m_progress += 2.0;

                    if (ReturnStatusType.GoodStatus != m_wirelessDataAccessor.TurnOnRadio())
                    {
                        m_logger.LogInfo("WSOW: Could Not turn on radio", LogCat.WSODIntegration);
                        m_logger.InstallReportInfo("WSOWFailure=Could Not turn on radio");
                        return false;
                    }

                    ProgressStatusFireEvent(false);

                    #endregion

                    #region Get Device Network Attributes

                    WsowDeviceNetworkAttributes = m_wirelessDataAccessor.GetDeviceNetworkAttributes();

                    m_progress += 2.0;

                    ProgressStatusFireEvent(false);

                    #endregion 

                    #region Share Credentials with the Device

                    // The PC's own network settings, including the key, are what the device is
                    // told to join.
                    var accessPointCredentials = originalHostWifiNetworkArch;
                    m_logger.LogInfo("Sending PC credentials to device", LogCat.WSODIntegration);
                    status = m_wirelessDataAccessor.AssociateWithANetwork(accessPointCredentials);

                    if (ReturnStatusType.GoodStatus == status)
                    {
                        ProgressStatusFireEvent(false);
                        success = true;
                    }
                    else
                    {
                        m_logger.InstallReportInfo("WSOWFailure=Error sending PC credentials to device");
                        success = false;
                    }

                    #endregion
                }
            }
            catch (Exception ex)
            {
                m_logger.InstallReportInfo("WSOWFailure=Exception caught: " + ex.Message);
                m_logger.LogError("WirelessConnectEngine.DoWirelessSetupOfWireless() - caught exception: " + ex.Message, LogCat.WSODIntegration);
                m_logger.LogError(ex, LogCat.WSODIntegration);
                success = false;
            }
            finally
            {
                #region Reset Wirless Switch PC back to original AP

                // Cleared on failure so callers never see attributes from a run that did not
                // finish.
                if (!success)
                {
                    WsowDeviceNetworkAttributes = null;
                }

                // Runs on every path out of the try, including exceptions. Early returns inside
                // the try still reach this switch back.
                bool returnedToOldNetwork = m_wifiApi.SwitchHostToWiFiNetwork(null, originalHostWifiNetworkArch.AccessPointSSID);

                m_logger.LogInfo("Return PC to original NW: " + returnedToOldNetwork, LogCat.WSODIntegration);

                m_progress += 2.0;

                ProgressStatusFireEvent(false);

                bool networkReady = WaitforNetworkToBeReady(activeWifiInterfaceGuid, false, originalHostWifiNetworkArch.AccessPointSSID, null);
                m_registryManipulator.ReEnableNetowrkTypePromptWindow(isNetworkWindowEnabled);

                if (!networkReady)
                {
                    m_logger.InstallReportInfo("WSOWFailure=Network not returned to Ready");
                    // Throwing from finally replaces any exception or return value from the try.
                    throw new ApplicationException("Could not get the PC to return to the previous network. This could be bad.");
                }
                
                success &= networkReady;
                #endregion
                m_progress += 2.0;
                m_logger.LogInfo("Do Wsow Complete.", LogCat.WSODIntegration);
                ProgressStatusFireEvent(true);
            }
            m_logger.LogInfo("returning: " + success, LogCat.WSODIntegration);
            return success;
        }

        /// <summary>
        /// True when the PC's Wi‑Fi has an IPv4 address outside the device hotspot range.
        /// </summary>
        public bool IsPcReconnectedToNetwork()
        {
            Guid activeWifiInterfaceGuid = m_wifiApi.GetSingleActiveWirelessInterfaceGuid();
            IPAddress ipAddress = m_networkIpChecker.GetIPv4Address(activeWifiInterfaceGuid);

            if (null != ipAddress)
            {
                byte[] ipOctets = ipAddress.GetAddressBytes();
                if(!m_networkIpChecker.IsIpAddressBytesSubMatch(ipOctets, m_deviceApDhcpRange))
                {
                    return true;
                }
            }
            

            m_logger.LogInfo("PC is not connected to a wireless Network", LogCat.WSODIntegration);
            return false;
        }

        /// <summary>
        /// First waits up to 30 seconds for the connected state, then polls about once a second for
        /// a DHCP IPv4 address. On the device network that address must be in the hotspot range,
        /// and otherwise it must be outside it. The profile XML is passed to WaitForConnectedState,
        /// and null is passed when returning.
        /// </summary>
        private bool WaitforNetworkToBeReady(Guid primaryInterfaceGuid, bool isOnDeviceNetwork, string networkSsid, string backupNetowrkProfileXmlString)
        {
            IPAddress ipAddress = null;
            bool success = true;
            int count = 0;

            if (!m_wifiApi.WaitForConnectedState(m_secondsToWaitForConnectedState, primaryInterfaceGuid, networkSsid, backupNetowrkProfileXmlString))
            {
                m_logger.LogInfo("network was never ready. returning false", LogCat.WSODIntegration);
                return false;
            }
            
            m_logger.LogInfo("interfaceGuid" + primaryInterfaceGuid, LogCat.WSODIntegration);

            while (success)
            {
                m_progress += 1.0;
                ProgressStatusFireEvent(false);
                
                if (m_networkIpChecker.NetworkUsesIPv4AndDHCP(primaryInterfaceGuid))
                {
                    ipAddress = m_networkIpChecker.GetIPv4Address(primaryInterfaceGuid);

                    if (null != ipAddress)
                    {
                        byte[] ipOctets = ipAddress.GetAddressBytes();

                        if (isOnDeviceNetwork)
                        {
                            if (m_networkIpChecker.IsIpAddressBytesSubMatch(ipOctets, m_deviceApDhcpRange))
                            {
                                return true;
                            }
                        }
                        else
                        {
                            if (!m_networkIpChecker.IsIpAddressBytesSubMatch(ipOctets, m_deviceApDhcpRange))
                            {
                                return true;
                            }
                        }
                    }
                }

                m_logger.LogInfo("Waiting for Network: " + count, LogCat.WSODIntegration);
                //wait
                Thread.Sleep(1000);

                //increment
                count++;

                //check for timeout
                if (count > m_dhcpWaitTime)
                {
                    success = false;
                }
            }

            m_logger.LogInfo("network was never ready. returning false", LogCat.WSODIntegration);
            return false;
        }

        #endregion //WSOW Engine

        #region Device Monitoring Methods

        public List<WirelessVSACode> GetVSACodes()
        {
            return m_wirelessDataAccessor.GetVSACodes();
        }

        #endregion //Device Monitoring Methods

        #region Introspection Methods

        public WiFiNetworkArchitecture GetCurrentWiFiNetwork()
        {
            return m_wirelessDataAccessor.GetCurrentWiFiNetwork();
        }

        public WiFiNetworkArchitecture GetActiveWifiProfile()
        {
            return m_wifiApi.GetActiveWifiProfile();
        }

        public List<WiFiNetworkArchitecture> GetAllWifiProfiles()
        {
            return m_wifiApi.GetAllWifiProfiles();
        }

        #endregion //Introspection Methods

        #region Update Completion & Progress

        private bool ProgressStatusFireEvent(bool done)
        {
            StatusEventData statusData;
            // Keeps the reported step at 100 or below. The overflow is shown as 98 so it does not
            // look complete before the done event.
            if (m_progress > 100)
            {
                m_progress = 98.0;
            }
            statusData = new StatusEventData();
            statusData.EventType = StatusEventType.WirelessData;
            statusData.Text = "WsowStatus";
            statusData.CurrentStatus = ReturnStatusType.GoodStatus;
            statusData.IsCritical = false;
            statusData.PDUEngineName = StatusEventType.WirelessData.ToString();
            statusData.PDUName = String.Empty;
            statusData.Priority = 0;
            statusData.NumberOfSteps = 100;
            statusData.CurrentStep = (int)m_progress;
            FireStatusEvent("WsowStatus", statusData);
           
            // Completion is always reported as good status. Callers must use the method's return
            // value for the outcome.
            if (done)
            {
                var completionData = new CompletionEventData(StatusEventType.WirelessDataReturn, ReturnStatusType.GoodStatus);
                FireWsowCompleteEvent("WsowComplete", completionData);
            }

            return true;
        }

        #endregion //Update Completion & Progress

        #region Private Methods

        private void FireStatusEvent(string sender, StatusEventData statusData)
        {
            if (null != StatusEvent)
            {
                m_logger.LogInfo("Firing StatusEvent event, percent complete = " + statusData.CurrentStep, LogCat.Delegate);
                StatusEvent(sender, statusData);
            }

        }

        private void FireWsowCompleteEvent(string sender, CompletionEventData wsowCompleteData)
        {
            if (null != WsowComplete)
            {
                m_logger.LogInfo("Firing WsowComplete event", LogCat.Delegate);
                WsowComplete(sender, wsowCompleteData);
            }
        }
        #endregion Private Methods
    }
}
