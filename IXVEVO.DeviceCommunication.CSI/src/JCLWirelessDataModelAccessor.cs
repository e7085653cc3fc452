/*
 * Connects a wireless setup workflow to a printer through one LEDM XML object manager, which can
 * reach the printer over USB, by host name, or from a folder of sample files. Initialize (or
 * InitializeWireless) has to run first: it picks the connection from the port string, and for USB
 * it takes an exclusive lock and rewrites the port to carry the lock key. Most query methods then
 * check the port, build an LedmIoMgmtInterface over the shared manager, and call it only when it
 * reports Supported. They convert its results into WiFiNetworkArchitecture, WirelessVSACode and
 * Installer_NetworkPrinter values. Errors in the query and setting methods are logged and rethrown
 * as an ApplicationException with a fixed message. ReleaseExclusiveLock undoes the port rewrite,
 * and ReLockPort takes the lock again with the same key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;

using ledmo = Com.HP.HPXML.DD.LEDMObjects;

using xml = Com.HP.HPXML;
using ledmcom = Com.HP.HPXML.DD.LEDMObjects;
using dd = Com.HP.HPXML.DD;
using IXVEVO.CommonTools.CSI;

namespace IXVEVO.DeviceCommunication.CSI
{
    /// <summary>
    /// Holds one LedmXmlObjectManager for its whole life. Initialize and the lock methods change
    /// where that manager points, and each later query talks to whatever address it was last given,
    /// so call order matters.
    /// </summary>
    public class JCLWirelessDataModelAccessor : IWirelessDataModel, IDataModel
    {

        /// <summary>
        /// Used when Initialize gets a null or empty port. Because it contains USB, the default
        /// port always leads into the exclusive-lock path.
        /// </summary>
        private const string DefaultUSBPortName = "USB001";
        /// <summary>
        /// Upper bound on SetExclusiveUSBLock attempts in GetExclusiveLock. With a 1000 delay after
        /// each failure, fifteen failed attempts add about 15 seconds of sleeping before the loop
        /// gives up.
        /// </summary>
        private const int MaxTriesForExclusiveAccess = 15;
        /// <summary>
        /// Passed to Thread.Sleep, so it is in milliseconds. It is slept only after a failed lock
        /// attempt, because the success path breaks out of the loop before reaching the sleep.
        /// </summary>
        private const int DelayBetweenLockTries = 1000;
        /// <summary>
        /// Logger
        /// </summary>
        protected IXVEVO.CommonTools.CSI.ILogger m_logger;
        /// <summary>
        /// className
        /// </summary>
        protected string m_className = string.Empty;
        /// <summary>
        /// port to talk to printer with
        /// </summary>
        protected string m_port = string.Empty;
        /// <summary>
        /// For Exclusive USB locks we will change the port because we don't
        /// know what the order of commands will be executed in during the 
        /// safety net thread. So, we need to change the port so we don't
        /// accidentally execute a command under the wrong exclusive lock.
        /// We will then need to back the port off after we release the lock.
        /// </summary>
        protected string m_exclusiveUSBPortBackup = string.Empty;
        /// <summary>
        /// An exclusive USB key to use USB ports and share a printer
        /// </summary>
        protected string m_exclusiveUSBKey = string.Empty;
        /// <summary>
        /// Exclusive lock duration
        /// </summary>
        protected ulong m_exclusiveUSBDuration = 180;
        /// <summary>
        /// deviceport
        /// </summary>
        protected string m_devicePort = "8080";
        /// <summary>
        /// The single manager that all LEDM traffic goes through. The constructor always assigns
        /// it, and Initialize and the lock methods reconfigure it rather than replace it, so the
        /// null checks in the query methods pass unless another member sets it to null.
        /// </summary>
        protected ledmcom.LedmXmlObjectManager m_ledmObjectManager = null;

        /// <summary>
        /// Boolean to check if we have an exclusive lock. XMLObjectManager throws an exception
        /// if we try to release an exclusive lock we don't have. This will validate that we
        /// have a lock before trying to release it.
        /// </summary>
        private bool m_exclusiveAccess = false;

        /// <summary>
        ///  Constructor
        /// </summary>
        /// <param name="logger"></param>
        public JCLWirelessDataModelAccessor(ILogger logger)
        {            
            // The logger is used at once and by every member without a null check, so a null
            // logger fails right here with a NullReferenceException.
            m_logger = logger;
            m_logger.LogInfo("Entry.", LogCat.DevCom);
            m_ledmObjectManager = new ledmcom.LedmXmlObjectManager();
            // The polling interval, timeout and logging flag are set only here. They survive every
            // later Initialize call, because Initialize changes only the connection type, address,
            // device port and test-file location.
            m_ledmObjectManager.ConnectionPollingInterval = 500;
            m_ledmObjectManager.ConnectionTimeout = 30000; //30000 ms = 30 seconds
            m_ledmObjectManager.InitiateLogging = true;
            // Holds the runtime type name, so for a derived class it holds the derived name.
            m_className = this.GetType().Name;
        }
        /// <summary>
        /// DoesDeviceHaveWireless
        /// This method interrogates LEDM and returns a boolean.  If the device does have wireless capabilities,
        /// the method returns true; otherwise, it returns false.  This method also returns false if XML parse
        /// errors exist--indicating a communication issue.
        /// This is a read-only property.
        /// </summary>
        /// <value>bool</value>
        public bool DoesDeviceHaveWireless
        {
            get
            {
                // Starts false, and only a supported mapper can turn it true. An unsupported
                // mapper therefore reads the same as a device without wireless.
                bool isWirelessSupported = false;
                try
                {
                    m_logger.LogInfo("Entering DoesDeviceHaveWireless.", LogCat.JCL);
                    // verify target port is set
                    CheckIfPortDefined();

                    // A fresh mapper is built over the shared manager on each read, and no answer
                    // is kept in this class between calls.
                    if (null != m_ledmObjectManager)
                    {
                        m_logger.LogInfo("DoesDeviceHaveWireless: Object Manager is instantiated", LogCat.JCL);
                       ledmo.LEDMMapperObjects.LedmIoMgmtInterface mapper = new ledmo.LEDMMapperObjects.LedmIoMgmtInterface(m_ledmObjectManager);

                        if (null != mapper)
                        {
                            m_logger.LogInfo("DoesDeviceHaveWireless: LEDM interface is instantiated", LogCat.JCL);
                            // When Supported is false the wireless question is never asked, but
                            // the device response line below is still logged because it sits
                            // outside this test.
                            if (mapper.Supported)
                            {
                                isWirelessSupported = mapper.GetIsWirelessSupported();
                                m_logger.LogInfo("DoesDeviceHaveWireless results = " + isWirelessSupported, LogCat.JCL);
                            }
                            // Logged right after the query so the log pairs the result with the
                            // manager's response code and message at that moment.
                            m_logger.LogInfo("Device Response =  " + m_ledmObjectManager.CurrentResponseCode + " " + m_ledmObjectManager.CurrentResponseCodeMessage, LogCat.JCL);
                        }
                    }
                    m_logger.LogInfo("Exiting DoesDeviceHaveWireless with result = " + isWirelessSupported.ToString() + ".", LogCat.JCL);
                    return isWirelessSupported;
                }
                catch (Exception Ex)
                {
                    m_logger.LogError("Exception caught:  " + Ex.Message, LogCat.JCL);
                    m_logger.LogError("Determining if device has wireless", LogCat.JCL);
                    // The original exception goes only to the log, by its message, and is not
                    // attached as an inner exception. Callers see just this fixed text, and the
                    // other query methods follow the same pattern.
                    throw new ApplicationException("Unable to determine if device has wireless.");
                }
            }
        }

        /// <summary>
        ///IsEthernetCableConnected
        ///This method interrogates LEDM and returns a boolean.  If the device has an ethernet cable connected,
        ///the method returns true; otherwise, it returns false.  If the device returns true, you cannot setup
        ///wireless because the ethernet takes priority.  This method also returns false if XML parse
        ///errors exist--indicating a communication issue.
        ///This is a read-only property.
        /// </summary>
        public bool IsEthernetCableConnected
        {
            get
            {
                // Stays false unless a supported mapper reports a connected cable.
                bool isEthernetCableConnected = false;
                try
                {
                    m_logger.LogInfo("Entering IsEthernetCableConnected.", LogCat.JCL);

                    // verify target port is set
                    CheckIfPortDefined();

                    if (null != m_ledmObjectManager)
                    {
                        ledmo.LEDMMapperObjects.LedmIoMgmtInterface mapper = new ledmo.LEDMMapperObjects.LedmIoMgmtInterface(m_ledmObjectManager);

                        if (null != mapper)
                        {
                            if (mapper.Supported)
                            {
                                isEthernetCableConnected = mapper.GetIsEthernetCableConnected();

                                // Unlike DoesDeviceHaveWireless, the device response is logged
                                // only on the supported path, so an unsupported mapper leaves no
                                // response line in the log.
                                m_logger.LogInfo("Device Response =  " + m_ledmObjectManager.CurrentResponseCode + " " + m_ledmObjectManager.CurrentResponseCodeMessage, LogCat.JCL);
                            }
                        }
                    }
                    m_logger.LogInfo("Exiting IsEthernetCableConnected with result = " + isEthernetCableConnected.ToString() + ".", LogCat.JCL);
                    return isEthernetCableConnected;
                }
                catch (Exception Ex)
                {
                    m_logger.LogError("Exception caught:  " + Ex.Message, LogCat.JCL);
                    m_logger.LogError("Determining if Ethernet is connected.", LogCat.JCL);
                    throw new ApplicationException("Unable to determine if Ethernet is connected.");
                }
            }
        }

        /// <summary>
        /// IsDeviceAssociatedWithANetwork
        /// This method interrogates LEDM and returns a boolean. If the device is associated with a network, 
        /// the method returns true; otherwise, it returns false.  This method also returns false if XML parse
        /// errors exist--indicating a communication issue.
        /// This is a read-only property.
        /// </summary>
        public bool IsDeviceAssociatedWithANetwork
        {
            get
            {
                // Follows the same flow as IsEthernetCableConnected. GetCurrentWiFiNetwork makes
                // this same mapper call before it asks for the network details.
                bool isDeviceAssociatedWithAWiFiNetwork = false;
                try
                {

                    m_logger.LogInfo("Entering IsDeviceAssociatedWithANetwork.", LogCat.JCL);
                    // verify target port is set
                    CheckIfPortDefined();

                    if (null != m_ledmObjectManager)
                    {
                        ledmo.LEDMMapperObjects.LedmIoMgmtInterface mapper = new ledmo.LEDMMapperObjects.LedmIoMgmtInterface(m_ledmObjectManager);

                        if (null != mapper)
                        {
                            if (mapper.Supported)
                            {
                                isDeviceAssociatedWithAWiFiNetwork = mapper.GetIsDeviceAssociatedWithANetwork();

                                m_logger.LogInfo("Device Response =  " + m_ledmObjectManager.CurrentResponseCode + " " + m_ledmObjectManager.CurrentResponseCodeMessage, LogCat.JCL);
                            }
                        }
                    }
                    m_logger.LogInfo("Exiting IsDeviceAssociatedWithANetwork with result = " + isDeviceAssociatedWithAWiFiNetwork.ToString() + ".", LogCat.JCL);
                    return isDeviceAssociatedWithAWiFiNetwork;
                }
                catch (Exception Ex)
                {
                    m_logger.LogError("Exception caught:  " + Ex.Message, LogCat.JCL);
                    m_logger.LogError("Determining if device is associated with a network.", LogCat.JCL);
                    throw new ApplicationException("Unable to determine if device is associated with a network.");
                }
            }
        }        

        /// <summary>
        ///ReleaseExclusiveLock()
        ///Release the exclusive lock (full duration) on this device on the specified port
        ///Other programs will no longer have exclusive access
        /// </summary>
        public void ReleaseExclusiveLock()
        {
            m_logger.LogInfo("JCLWirelessDataModelAccessor ReleaseExclusiveLock called.", LogCat.JCL);
            // The flag keeps the manager from being asked to release a lock this instance does not
            // hold. When the flag is false nothing happens, and that includes the case where
            // GetExclusiveLock ran out of tries.
            if (m_exclusiveAccess)
            {
                m_logger.LogInfo("Calling ReleaseExclusiveUSBBlock.", LogCat.JCL);
                m_logger.LogInfo("Port: " + m_exclusiveUSBPortBackup, LogCat.JCL);
                m_logger.LogInfo("Key: " + m_exclusiveUSBKey, LogCat.JCL);
                // The lock is released against the saved plain port name, not the bracketed
                // m_port. m_port returns to the plain port name once the release succeeds.
                bool lockReleased = m_ledmObjectManager.ReleaseExclusiveUSBLock(m_exclusiveUSBPortBackup, m_exclusiveUSBKey);
                // Only a successful release restores the plain port. On failure, m_port keeps its
                // bracketed form and m_exclusiveAccess stays true, so a later call tries the
                // release again.
                if (lockReleased)
                {
                    m_logger.LogInfo("Exclusive USB lock released.", LogCat.JCL);
                    // m_exclusiveUSBPortBackup and m_exclusiveUSBKey are left set, so a later
                    // ReLockPort addresses the same plain port and reuses the same key.
                    m_port = m_exclusiveUSBPortBackup;
                    m_ledmObjectManager.DeviceAddress = m_port;
                    m_exclusiveAccess = false;
                }
                else
                {
                    m_logger.LogInfo("Exclusive USB lock failed. Lock not released.", LogCat.JCL);
                }
            }
        }  

       
        /// <summary>
        /// GetCurrentWiFiNetwork
        ///
        /// Gets the access point network details.
        /// </summary>
        /// <returns></returns>        
        public WiFiNetworkArchitecture GetCurrentWiFiNetwork()
        {
            // Returns null in three cases: the mapper is not Supported, the device is not
            // associated, or the device gives no current network structure.
            WiFiNetworkArchitecture WiFiNetwork = null;
            try
            {
                m_logger.LogInfo("Entering GetCurrentWiFiNetwork.", LogCat.JCL);

                // verify target port is set
                CheckIfPortDefined();

                if (null != m_ledmObjectManager)
                {
                    ledmo.LEDMMapperObjects.LedmIoMgmtInterface mapper = new ledmo.LEDMMapperObjects.LedmIoMgmtInterface(m_ledmObjectManager);
                    if (null != mapper)
                    {
                        if (mapper.Supported)
                        {
                            m_logger.LogInfo("Checking if device is associated with a network.", LogCat.JCL);
                            // Association is checked first, so the current network details are
                            // requested only from a device that reports being associated.
                            bool isDeviceAssociatedWithAWiFiNetwork = mapper.GetIsDeviceAssociatedWithANetwork();
                            if (isDeviceAssociatedWithAWiFiNetwork)
                            {
                                m_logger.LogInfo("Device is indeed associated with a network.", LogCat.JCL);
                                m_logger.LogInfo("Getting current WiFiNetwork structure.", LogCat.JCL);
                                ledmo.IOMgmt.WifiNetwork currentWifiNetwork = mapper.GetCurrentWiFiNetwork();
                                if (null != currentWifiNetwork)
                                {
                                    m_logger.LogInfo("Valid WiFiNetwork structure found.", LogCat.JCL);
                                }
                                else 
                                {
                                    m_logger.LogInfo("WiFiNetwork structure is null.", LogCat.JCL);
                                }
                                // Mapped even when null, because MapWiFiNetworkStructure turns a
                                // null input into a null result.
                                WiFiNetwork = MapWiFiNetworkStructure(currentWifiNetwork);
                            }
                        }
                    }
                }
                m_logger.LogInfo("Exiting GetCurrentWiFiNetwork.", LogCat.JCL);
                return WiFiNetwork;
            }
            catch (Exception Ex)
            {
                m_logger.LogError("Exception caught:  " + Ex.Message, LogCat.JCL);
                m_logger.LogError("Obtaining current WiFiNetwork structure.", LogCat.JCL);
                throw new ApplicationException("Unable to obtain current WiFiNetwork structure.");
            }
        }
        /// <summary>
        /// TurnOnRadio
        /// This method interrogates LEDM and turns on the radio.  If the process is successful,
        /// the method returns  "success"; otherwise, it returns an appropriate error.  
        /// This method also returns  if XML parse
        /// errors exist--indicating a communication issue.
        /// </summary>
        public ReturnStatusType TurnOnRadio()
        {
            // Stays NotCompleted unless a supported mapper reports that the radio was switched on.
            // Success and NotCompleted are the only values this method returns; errors leave as
            // exceptions.
            ReturnStatusType retVal = ReturnStatusType.NotCompleted;
            try
            {
                m_logger.LogInfo("Entering TurnOnRadio.", LogCat.JCL);
                // verify target port is set
                CheckIfPortDefined();

                if (null != m_ledmObjectManager)
                {
                    ledmo.LEDMMapperObjects.LedmIoMgmtInterface mapper = new ledmo.LEDMMapperObjects.LedmIoMgmtInterface(m_ledmObjectManager);
                    if (null != mapper)
                    {
                        if (mapper.Supported)
                        {
                            // The device response is logged before the result is tested, so a
                            // failed switch still records the response code.
                            bool returnValue = mapper.SetWifiAdapterRadioOn();

                            m_logger.LogInfo("Device Response =  " + m_ledmObjectManager.CurrentResponseCode + " " + m_ledmObjectManager.CurrentResponseCodeMessage, LogCat.JCL);

                            if (returnValue)
                            {
                                retVal = ReturnStatusType.Success;
                            }
                        }
                    }
                }
                m_logger.LogInfo("Exiting TurnOnRadio", LogCat.JCL);
                return retVal;
            }
            catch (Exception Ex)
            {
                m_logger.LogError("Exception caught:  " + Ex.Message, LogCat.JCL);
                m_logger.LogError("Exception turning on the radio.", LogCat.JCL);
                throw new ApplicationException("Unable to turn on radio.");
            }
        }

        /// <summary>
        /// InitiateUndirectedScan
        /// This method interrogates LEDM to get a listing of networks in range of the device.  It is recommended
        /// that the operator allow some time to pass between radio startup and call to InitiateUndirectedScan, as 
        /// the radio must finish scanning prior to returning the available networks (typically).
        ///
        /// If the method is successful, it returns a List of WiFiNetworkArchitecture structures.
        /// </summary>
        public List<WiFiNetworkArchitecture> InitiateUndirectedScan()
        {
            try
            {
                m_logger.LogInfo("Entering InitiateUndirectedScan.", LogCat.JCL);
                // Created before any device call, so the method returns an empty list rather than
                // null when the mapper is unsupported or the device lists no networks.
                List<WiFiNetworkArchitecture> localListingOfWirelessNetworks = new List<WiFiNetworkArchitecture>();
                // verify target port is set
                CheckIfPortDefined();

                if (null != m_ledmObjectManager)
                {
                    ledmo.LEDMMapperObjects.LedmIoMgmtInterface mapper = new ledmo.LEDMMapperObjects.LedmIoMgmtInterface(m_ledmObjectManager);
                    if (null != mapper)
                    {
                        if (mapper.Supported)
                        {
                            m_logger.LogInfo("Getting Wifi Networks.", LogCat.JCL);
                            ledmo.IOMgmt.WifiNetworks wirelessNetworks = mapper.GetWifiNetworks();
                            m_logger.LogInfo("Device Response =  " + m_ledmObjectManager.CurrentResponseCode + " " + m_ledmObjectManager.CurrentResponseCodeMessage, LogCat.JCL);

                            if (null != wirelessNetworks)
                            {
                                // A null WifiNetwork array and an empty one both count as no
                                // networks and log the same message.
                                if ((null != wirelessNetworks.WifiNetwork) && (wirelessNetworks.WifiNetwork.Length > 0))
                                {
                                    for (int networkIndex = 0; networkIndex < wirelessNetworks.WifiNetwork.Length; networkIndex++)
                                    {
                                        WiFiNetworkArchitecture item = null;

                                        m_logger.LogInfo("Mapping WiFiNetwork structure for network " + networkIndex, LogCat.JCL);
                                        // Null entries in the device array map to null and are
                                        // skipped. The result can therefore be shorter than the
                                        // array, but it keeps the array's order.
                                        item = MapWiFiNetworkStructure(wirelessNetworks.WifiNetwork[networkIndex]);
                                        if (null != item)
                                        {
                                            localListingOfWirelessNetworks.Add(item);
                                        }                                        
                                    }
                                }
                                else
                                {
                                    m_logger.LogInfo("No wifi networks returned by device", LogCat.JCL);
                                }
                            }
                            else
                            {
                                m_logger.LogInfo("No wifi networks returned by device", LogCat.JCL);
                            }
                        }
                    }
                }
                m_logger.LogInfo("Exiting InitiateUndirectedScan", LogCat.JCL);
                return localListingOfWirelessNetworks;
            }
            catch (Exception Ex)
            {
                m_logger.LogError("Exception caught:  " + Ex.Message, LogCat.JCL);
                m_logger.LogError("Trying to initiate an undirected scan.", LogCat.JCL);
                throw new ApplicationException("Unable to initiate an undirected scan.");
            }
        }
        /// <summary>
        /// InitiateDirectedScan
        /// This method interrogates LEDM to get a listing of networks in range of the device with the supplied SSID.  
        /// It is recommended that the operator allow some time to pass between radio startup and call to InitiateDirectedScan, as 
        /// the radio must finish scanning prior to returning the specific available network (typically).
        /// If the method is successful, it returns a List of WiFiNetworkArchitecture structures.
        /// </summary>
        /// <param name="SSID">String</param>
        /// <returns>List<WiFiNetworkArchitecture></returns>
        public List<WiFiNetworkArchitecture> InitiateDirectedScan(string SSID)
        {
            try
            {
                m_logger.LogInfo("Entering InitiateDirectedScan.", LogCat.JCL);
                // Same shape as InitiateUndirectedScan, except the SSID is handed to
                // GetWifiNetworksSSID as given, including a null or empty value.
                List<WiFiNetworkArchitecture> localListingOfWirelessNetworks = new List<WiFiNetworkArchitecture>();

                if (null != m_ledmObjectManager)
                {
                    ledmo.LEDMMapperObjects.LedmIoMgmtInterface mapper = new ledmo.LEDMMapperObjects.LedmIoMgmtInterface(m_ledmObjectManager);
                    if (null != mapper)
                    {
                        if (mapper.Supported)
                        {
                            ledmo.IOMgmt.WifiNetworks wirelessNetworks = mapper.GetWifiNetworksSSID(SSID);

                            m_logger.LogInfo("Device Response =  " + m_ledmObjectManager.CurrentResponseCode + " " + m_ledmObjectManager.CurrentResponseCodeMessage, LogCat.JCL);

                            if (null != wirelessNetworks)
                            {
                                // As in the undirected scan, a null or empty array yields an empty
                                // list.
                                if ((null != wirelessNetworks.WifiNetwork) && (wirelessNetworks.WifiNetwork.Length > 0))
                                {
                                    for (int networkIndex = 0; networkIndex < wirelessNetworks.WifiNetwork.Length; networkIndex++)
                                    {
                                        WiFiNetworkArchitecture item = null;
                                        m_logger.LogInfo("Mapping WiFiNetwork structure for network " + networkIndex, LogCat.JCL);
                                        // Each entry goes through the same mapping as the
                                        // undirected scan, so compatibility and encryption are
                                        // judged the same way for both scans.
                                        item = MapWiFiNetworkStructure(wirelessNetworks.WifiNetwork[networkIndex]);
                                        if (null != item)
                                        {
                                            localListingOfWirelessNetworks.Add(item);
                                        }
                                    }
                                }
                                else
                                {
                                    m_logger.LogInfo("No wifi networks returned by device", LogCat.JCL);
                                }
                            }
                            else
                            {
                                m_logger.LogInfo("No wifi networks returned by device", LogCat.JCL);
                            }
                        }
                    }
                }
                m_logger.LogInfo("Exiting InitiateDirectedScan", LogCat.JCL);
                return localListingOfWirelessNetworks;
            }
            catch (Exception Ex)
            {
                m_logger.LogError("Exception caught:  " + Ex.Message, LogCat.JCL);
                m_logger.LogError("Trying to initiate a directed scan.", LogCat.JCL);
                throw new ApplicationException("Unable to initiate a directed scan.");
            }
        }

        /// <summary>
        /// GetDeviceNetworkAttributes
        /// This method interrogates the device and will get the device IPAddress, HardwareAddress and HostName.  
        /// This will be used to get the nonwireless network attributes since we will lose our USB connection
        /// once the device associates with a network.
        /// This method will throw an exception if not successful.
        /// </summary>
        public IXVEVO.CommonTools.CSI.Installer_NetworkPrinter GetDeviceNetworkAttributes()
        {
            // Created before the try so that a result object exists even when no configuration
            // comes back. Any field not assigned below keeps the default of
            // Installer_NetworkPrinter.
            IXVEVO.CommonTools.CSI.Installer_NetworkPrinter retValue = new IXVEVO.CommonTools.CSI.Installer_NetworkPrinter();

            try
            {

                m_logger.LogInfo("Entering GetDeviceNetworkAttributes.", LogCat.JCL);

                CheckIfPortDefined();

                if (null != m_ledmObjectManager)
                {
                    ArrayList objs = new ArrayList();
                    // Only the dynamic IO configuration object is requested. The returned
                    // Hashtable is then read under the same name.
                    objs.Add("hpLedmIoConfigDyn");
                    Hashtable LEDMObjects = m_ledmObjectManager.GetMultipleTreeObjects(objs);
                    m_logger.LogInfo("Device Response =  " + m_ledmObjectManager.CurrentResponseCode + " " + m_ledmObjectManager.CurrentResponseCodeMessage, LogCat.JCL);
                    // A Hashtable returns null for a missing key, and casting null succeeds, so a
                    // missing object leaves ipConfiguration null and skips all assignments. A null
                    // table or an object of another type throws and ends in the
                    // ApplicationException below.
                    ledmo.hpLedmIoConfigDyn ipConfiguration = (ledmo.hpLedmIoConfigDyn)LEDMObjects["hpLedmIoConfigDyn"];

                    if (null != ipConfiguration)
                    {
                        // Each address is copied only when its protocol is reported enabled. For
                        // example, with IPv4 disabled, IPv4Address keeps its default.
                        if (ipConfiguration.Ipv4Enabled) retValue.IPv4Address = ipConfiguration.Ipv4Address;
                        if (ipConfiguration.Ipv6Enabled) retValue.IPv6Addresses = ipConfiguration.Ipv6PreferredIpAddress;
                        // Reset to empty first, so the hardware address is empty rather than a
                        // type default when the mapper is not Supported.
                        retValue.HardwareAddress = string.Empty;
                        ledmo.LEDMMapperObjects.LedmIoMgmtInterface mapper = new ledmo.LEDMMapperObjects.LedmIoMgmtInterface(m_ledmObjectManager);
                        if (null != mapper)
                        {
                            if (mapper.Supported)
                            {
                                // The hardware address comes from the mapper's Wi-Fi query, while
                                // the IP addresses and host name come from the IO configuration
                                // object.
                                retValue.HardwareAddress = mapper.GetCurrentWiFiHardwareAddress();
                            }
                        }
                        // The host name is copied whatever the enabled flags say.
                        retValue.HostName = ipConfiguration.CurrentHostname;
                    }
                }

                m_logger.LogInfo("IPv4Address = " + retValue.IPv4Address, LogCat.JCL);
                m_logger.LogInfo("IPv6Addresses = " + retValue.IPv6Addresses, LogCat.JCL);
                m_logger.LogInfo("HardwareAddress = " + retValue.HardwareAddress, LogCat.JCL);
                m_logger.LogInfo("HostName = " + retValue.HostName, LogCat.JCL);

                m_logger.LogInfo("Exiting GetDeviceNetworkAttributes", LogCat.JCL);

                return retValue;

            }
            catch (Exception Ex)
            {
                m_logger.LogError("Exception caught:  " + Ex.Message, LogCat.JCL);
                m_logger.LogError("Trying to get device IP address.", LogCat.JCL);
                throw new ApplicationException("Unable to get device IP address.");
            }
        }

        /// <summary>
        /// AssociateWithANetwork
        /// This method takes a WifiAccessPoint and associates to it.
        /// If the method is successful, it returns a ReturnStatusType "Success"; otherwise, the method
        /// returns an appropriate error.
        /// </summary>
        /// <param name="accessPointCredentials"></param>
        /// <returns>ReturnStatusType</returns>
        public ReturnStatusType AssociateWithANetwork(WiFiNetworkArchitecture accessPointCredentials)
        {
            // Defaults to NONE, and the switch below overwrites it for every application
            // encryption value.
            dd.DDWifi.EncryptionType currentEncryptionType = dd.DDWifi.EncryptionType.NONE; 
            try
            {
                m_logger.LogInfo("Entering AssociateWithANetwork.", LogCat.JCL);

                // Stays false when the mapper is not Supported, which makes the method return
                // NotCompleted without sending an association request.
                bool associationInitiated = false;

                // verify target port is set
                CheckIfPortDefined();

                if (null != m_ledmObjectManager)
                {
                    ledmo.LEDMMapperObjects.LedmIoMgmtInterface mapper = new ledmo.LEDMMapperObjects.LedmIoMgmtInterface(m_ledmObjectManager);
                    if (null != mapper)
                    {
                        if (mapper.Supported)
                        {
                            // A null accessPointCredentials throws here, and the catch turns that
                            // into the fixed ApplicationException.
                            m_logger.LogInfo("SSID equals " + accessPointCredentials.AccessPointSSID, LogCat.JCL);
                            // Translates the application's encryption enum into the LEDM enum,
                            // case by case.
                            switch(accessPointCredentials.AccessPointEncryptionType)
                            {                               
                                case WiFiEncryptionType.none:
                                    currentEncryptionType = dd.DDWifi.EncryptionType.NONE;                                    
                                    m_logger.LogInfo("WiFi Encryption NONE.", LogCat.JCL);
                                    break;

                                case WiFiEncryptionType.WEP:                                    
                                    currentEncryptionType = dd.DDWifi.EncryptionType.WEP;                                    
                                    m_logger.LogInfo("WiFi Encryption WEP.", LogCat.JCL);
                                    break;

                                case WiFiEncryptionType.WPA_Enterprise:                                    
                                    currentEncryptionType = dd.DDWifi.EncryptionType.WPAENTERPRISE;                                    
                                    m_logger.LogInfo("WiFi Encryption WPA ENTERPRISE.", LogCat.JCL);
                                    break;

                                case WiFiEncryptionType.WPA_PSK:                                    
                                    currentEncryptionType = dd.DDWifi.EncryptionType.WPAPSK;                                   
                                    m_logger.LogInfo("WiFi Encryption WPA_PSK.", LogCat.JCL);                                    
                                    break;

                                case WiFiEncryptionType.WPA2_PSK:                                    
                                    currentEncryptionType = dd.DDWifi.EncryptionType.WPA2PSK;                                    
                                    m_logger.LogInfo("WiFi Encryption WPA2_PSK.", LogCat.JCL);
                                    break;

                                case WiFiEncryptionType.WPA2_Enterprise:                                    
                                    currentEncryptionType = dd.DDWifi.EncryptionType.WPA2ENTERPRISE;                                    
                                    m_logger.LogInfo("WiFi Encryption WPA2 Enterprise.", LogCat.JCL);                                    
                                    break;
                                // Unknown and any unlisted value are both sent to the device as
                                // encryption type NONE.
                                case WiFiEncryptionType.Unknown:                                    
                                    currentEncryptionType = dd.DDWifi.EncryptionType.NONE;                                    
                                    m_logger.LogInfo("WiFi Encryption UNKNOWN.", LogCat.JCL);                                    
                                    break;

                                default:                                    
                                    currentEncryptionType = dd.DDWifi.EncryptionType.NONE;                                   
                                    m_logger.LogInfo("WiFi Encryption DEFAULT.", LogCat.JCL);                                    
                                    break;
                            }

                            // The LEDM request carries the password both as a string and as bytes.
                            // Both are copied as given, with no check that either is set or that
                            // they agree.
                            ledmo.LEDMMapperObjects.LedmWiFiNetworkArchitecture accessPointLEDM = new dd.LEDMObjects.LEDMMapperObjects.LedmWiFiNetworkArchitecture();
                            accessPointLEDM.AccessPointSSID = accessPointCredentials.AccessPointSSID;
                            accessPointLEDM.AccessPointEncryptionType = currentEncryptionType;
                            accessPointLEDM.AccessPointPassPhrase = accessPointCredentials.AccessPointPassword;
                            accessPointLEDM.AccessPointPassPhraseBytes = accessPointCredentials.AccessPointPasswordBytes;
                            // The method returns as soon as SetWifiNetworkAssociation answers. It
                            // makes no later check through IsDeviceAssociatedWithANetwork, so true
                            // maps to Success and false to NotCompleted.
                            associationInitiated = mapper.SetWifiNetworkAssociation(accessPointLEDM);
                            m_logger.LogInfo("Device Response =  " + m_ledmObjectManager.CurrentResponseCode + " " + m_ledmObjectManager.CurrentResponseCodeMessage, LogCat.JCL);
                        }
                    }
                }
                m_logger.LogInfo("Exiting AssociateWithANetwork with result = " + associationInitiated.ToString(), LogCat.JCL);

                if (associationInitiated)
                {
                    return ReturnStatusType.Success;
                }
                else
                {
                    return ReturnStatusType.NotCompleted;
                }
            }
            catch (Exception Ex)
            {
                m_logger.LogError("Exception caught:  " + Ex.Message, LogCat.JCL);
                m_logger.LogError("Trying to associate with a network.", LogCat.JCL);
                throw new ApplicationException("Unable to associate with a network.");
            }
        }

        /// <summary>
        /// GetVSACodes
        /// This method interrogates LEDM to get the Validity Service Agent Errors from the device.  
        /// If the method is successful, it returns a List of WirelessVSACode structures that represent the VSA codes associated with the
        /// current wireless configuration.  This is used to set-up the various aspects of the wireless solution.
        /// </summary>
        public List<WirelessVSACode> GetVSACodes()
        {
            try
            {
                m_logger.LogInfo("Entering GetVSACodes.", LogCat.JCL);
                // Returns an empty list when the mapper is unsupported or the device gives no
                // codes.
                List<WirelessVSACode> localListOfWirelessVSACodes = new List<WirelessVSACode>();
                // verify target port is set
                CheckIfPortDefined();

                if (null != m_ledmObjectManager)
                {
                    ledmo.LEDMMapperObjects.LedmIoMgmtInterface mapper = new ledmo.LEDMMapperObjects.LedmIoMgmtInterface(m_ledmObjectManager);
                    if (null != mapper)
                    {
                        if (mapper.Supported)
                        {
                            ledmo.IOMgmt.VsaCodes vsaCodes = mapper.GetVSAErrorCodes();

                            m_logger.LogInfo("Device Response =  " + m_ledmObjectManager.CurrentResponseCode + " " + m_ledmObjectManager.CurrentResponseCodeMessage, LogCat.JCL);

                            // Both the container and its VsaCode array must be present. An empty
                            // array simply yields an empty list.
                            if ((null != vsaCodes) && (null != vsaCodes.VsaCode))
                            {
                                for (int eachVSACode = 0; eachVSACode < vsaCodes.VsaCode.Length; eachVSACode++)
                                {
                                    WirelessVSACode localCode = new WirelessVSACode();
                                    // Each code has its own try, so a code whose rule number fails
                                    // to convert is logged and dropped while the remaining codes
                                    // are still processed.
                                    try
                                    {
                                        // If this conversion throws, the Add below is skipped, so
                                        // that code is missing from the result while the loop
                                        // continues.
                                        localCode.RuleNumber = Convert.ToInt32(vsaCodes.VsaCode[eachVSACode].RuleNumber);
                                        m_logger.LogInfo("VSA rule number: " + localCode.RuleNumber, LogCat.JCL);
                                        // Severities map one to one by name, and any other value
                                        // becomes VSASeverity.Unknown rather than an error.
                                        switch (vsaCodes.VsaCode[eachVSACode].Severity)
                                        {
                                            case dd.Severity.Debug:
                                                localCode.Severity = VSASeverity.Debug;
                                                m_logger.LogInfo("VSA severity code equals debug.", LogCat.JCL);
                                                break;
                                            case dd.Severity.Error:
                                                localCode.Severity = VSASeverity.Error;
                                                m_logger.LogInfo("VSA severity code equals error.", LogCat.JCL);
                                                break;
                                            case dd.Severity.Fatal:
                                                localCode.Severity = VSASeverity.Fatal;
                                                m_logger.LogInfo("VSA severity code equals fatal.", LogCat.JCL);
                                                break;
                                            case dd.Severity.Info:
                                                localCode.Severity = VSASeverity.Info;
                                                m_logger.LogInfo("VSA severity code equals info.", LogCat.JCL);
                                                break;
                                            case dd.Severity.StrictWarning:
                                                localCode.Severity = VSASeverity.StrictWarning;
                                                m_logger.LogInfo("VSA severity code equals strict warning.", LogCat.JCL);
                                                break;
                                            case dd.Severity.Warning:
                                                localCode.Severity = VSASeverity.Warning;
                                                m_logger.LogInfo("VSA severity code equals warning.", LogCat.JCL);
                                                break;
                                            default:
                                                localCode.Severity = VSASeverity.Unknown;
                                                m_logger.LogInfo("VSA severity code unknown.", LogCat.JCL);
                                                break;
                                        }

                                        // Reached only after both the rule number and the severity
                                        // are set, so no partly filled code is added.
                                        localListOfWirelessVSACodes.Add(localCode);
                                    }
                                    catch (Exception Ex)
                                    {
                                        m_logger.LogError("Exception caught:  " + Ex.Message, LogCat.JCL);
                                        m_logger.LogError(Ex, LogCat.JCL);
                                        m_logger.LogError("Trying to get VSA code rule number.", LogCat.JCL);
                                    }
                                }
                            }
                            else
                            {
                                m_logger.LogInfo("Device VSA codes are null.", LogCat.JCL);
                            }
                        }
                    }
                }
                m_logger.LogInfo("Exiting GetVSACodes.", LogCat.JCL);
                return localListOfWirelessVSACodes;
            }
            catch (Exception Ex)
            {
                // This catch logs under LogCat.Wireless, while the rest of the method logs under
                // LogCat.JCL.
                m_logger.LogError("Exception caught:  " + Ex.Message, LogCat.Wireless);
                m_logger.LogError(Ex, LogCat.Wireless);
                m_logger.LogError("Trying to get VSA codes.", LogCat.Wireless);
                throw new ApplicationException("Unable to get VSA codes.");
            }
        }

        /// <summary>
        /// Initializes the object.  Accepts a port value as defined by XJL.
        /// If the port value is null/empty, the default USB port is used.
        /// </summary>
        /// <param name="Port">String</param>
        /// <returns>ReturnStatusType</returns>
        public ReturnStatusType InitializeWireless(string Port)
        {
            // Only forwards to Initialize, so both entry points set up the connection the same
            // way, USB lock included.
            return Initialize(Port);
           
        }

        /// <summary>
        /// ReLockPort
        /// This function calls get exclusive lock to re-lock the port the printer is on.
        /// </summary>
        public ReturnStatusType ReLockPort()
        {
            // Success is returned once GetExclusiveLock ends, whatever the outcome of its retries.
            // The lock state lives only in m_exclusiveAccess.
            GetExclusiveLock();                          
            return ReturnStatusType.Success;
        }

        /// <summary>
        /// GetExclusiveLock
        /// </summary>
        private void GetExclusiveLock()
        {                       
            m_logger.LogInfo("USB path being followed.", LogCat.JCL);
            
            
            // The key is generated once per instance and then kept. Every later lock and release,
            // including those through ReLockPort, uses the same GUID text.
            if (string.IsNullOrEmpty(m_exclusiveUSBKey))
            {
                Guid g = Guid.NewGuid();
                m_exclusiveUSBKey = g.ToString();
            }
                       
            // On every call the manager is switched to USB, and its device port and test-file
            // location are cleared. The lock request therefore always goes over USB, even if the
            // instance last pointed elsewhere.
            m_ledmObjectManager.DeviceConnectionType = xml.XmlObjectManager.ConnectionType.USBPORT;
            // The plain port is used for the lock request. On the first call the backup is empty
            // and m_port holds, for example, USB001. On a relock, m_port holds USB001[k], so the
            // saved backup USB001 is used instead.
            m_ledmObjectManager.DeviceAddress = m_exclusiveUSBPortBackup == string.Empty ? m_port : m_exclusiveUSBPortBackup;
            m_ledmObjectManager.DevicePort = string.Empty;                    
            m_ledmObjectManager.TestFileLocation = string.Empty;   


            int tryCount = 0;
            // Tries up to MaxTriesForExclusiveAccess times, and tryCount grows only on failure.
            // When every try fails, the loop simply ends without throwing.
            while (MaxTriesForExclusiveAccess > tryCount)
            {
                // Overwritten by each attempt, so after the last failure it ends false and
                // ReleaseExclusiveLock will skip the release.
                m_exclusiveAccess = m_ledmObjectManager.SetExclusiveUSBLock(m_exclusiveUSBKey, m_exclusiveUSBDuration);

                if (m_exclusiveAccess)
                {
                    // We will change the port name temporarily to ensure we don't mix commands under the wrong exclusive lock
                    m_logger.LogInfo("Exclusive USB Lock received.", LogCat.JCL);
                    m_logger.LogInfo("Exclusive USB Key: " + m_exclusiveUSBKey, LogCat.JCL);

                    // The backup is written only on the first successful lock and is never cleared
                    // in this class. This keeps relocks from nesting the key: USB001 with key k
                    // gives USB001[k], and a second lock rebuilds USB001[k] from the backup
                    // instead of USB001[k][k].
                    if (m_exclusiveUSBPortBackup == string.Empty)
                    {
                        m_exclusiveUSBPortBackup = m_port; // Store the original port
                    }
                    m_port = string.Format("{0}[{1}]", m_exclusiveUSBPortBackup, m_exclusiveUSBKey);
                    // From here on, every request goes to the bracketed address, which carries the
                    // lock key next to the port name.
                    m_ledmObjectManager.DeviceAddress = m_port;
                    m_logger.LogInfo("Exclusive USB Port: " + m_port, LogCat.JCL);
                    break; // We got our exclusive lock, so let's break out                    
                }
                else
                {
                    m_logger.LogInfo("Exclusive USB Lock not received.", LogCat.JCL);
                    m_logger.LogInfo("Try: " + tryCount, LogCat.JCL);
                    
                    tryCount++;                    
                }

                // Reached only after a failed attempt, since a successful one breaks out first.
                Thread.Sleep(DelayBetweenLockTries);               
            }                        
        }   

        /// <summary>
        /// Allows this command to be called out of context so we don't have to keep rebuilding commands
        /// </summary>
        /// <param name="port">The port we are talking out of</param>
        public ReturnStatusType Initialize(string port)
        {
            m_logger.LogInfo(string.Format("Entering Initialize. Port {0}.", port), LogCat.JCL);

            // A null or empty port becomes USB001. That is logged as an error, and then the USB
            // lock path runs as for any other USB port.
            if (string.IsNullOrEmpty(port))
            {
                port = DefaultUSBPortName;
                m_logger.LogError(string.Format("Port is uninitialized. Defaulting to {0}", port), LogCat.JCL);
            }

            // Set before branching, so CheckIfPortDefined passes afterwards in every branch. The
            // USB branch may then replace it with the bracketed form.
            m_port = port;

            // Tested first and case-sensitively, so a port name that contains both HPDebugFile and
            // USB is treated as test files.
            if (m_port.Contains("HPDebugFile"))
            {
                // A relative path, resolved against the process's current directory. Without that
                // folder, Initialize throws a plain Exception, not an ApplicationException.
                if (Directory.Exists("sample_tickets"))
                {
                    m_ledmObjectManager.DeviceConnectionType = xml.XmlObjectManager.ConnectionType.TESTFILE;
                    // In test-file mode the address and device port are cleared, and the manager
                    // reads from the folder named below instead.
                    m_ledmObjectManager.DeviceAddress = string.Empty;
                    m_ledmObjectManager.DevicePort = string.Empty;
                    m_ledmObjectManager.TestFileLocation = "sample_tickets";
                }
                else
                {
                    m_logger.LogError("DataAccessor Initialize Failed.", LogCat.JCL);
                    throw new Exception("DataAccessor Not Initialized.  Port Value Must Be A Valid String.");
                }
            }
            else if (m_port.ToUpperInvariant().Contains("USB"))
            {
                // Matched in any letter case, such as usb002 or Usb001, because the port is
                // upper-cased only for this test. m_port itself keeps its original casing.
                GetExclusiveLock();
            }
            else
            {
                m_logger.LogInfo("Network path being followed.", LogCat.JCL);
                // Any port that is neither a test-file marker nor a USB name is used as a host
                // name, and the device port is set here on every such call.
                m_ledmObjectManager.DeviceConnectionType = xml.XmlObjectManager.ConnectionType.HOSTNAME;
                m_ledmObjectManager.DeviceAddress = m_port;
                m_ledmObjectManager.DevicePort = "8080";
                m_ledmObjectManager.TestFileLocation = string.Empty;
            }
            m_logger.LogInfo("Exiting Initialize.", LogCat.JCL);
            // Success is returned from all three branches, including a USB setup whose lock
            // attempts all failed.
            return ReturnStatusType.Success;
        }        

        #region Private Methods


        /// <summary>
        /// Checks to ensure the port has been defined before attempting to talk to the device.
        /// </summary>
        private void CheckIfPortDefined()
        {
           
            // Initialize always stores a non-empty port, so within this class the check fails only
            // before Initialize has run. Even then, TESTFILE mode is let through.
            if (string.IsNullOrEmpty(m_port))
            {
                if (m_ledmObjectManager.DeviceConnectionType != xml.XmlObjectManager.ConnectionType.TESTFILE)
                {
                    m_logger.LogError("Device port not defined.", LogCat.JCL);
                    throw new ApplicationException("Device port undefined.");
                }
            }

            // Logs the port in its current form, so under a USB lock the log shows the bracketed
            // address with the key.
            m_logger.LogInfo("CheckIfPortDefined port: " + m_port, LogCat.JCL);            
        }

        /// <summary>
        /// Converts one LEDM network into the application type, or returns null for null input,
        /// which is how callers drop such entries. Only the first element of EncryptionType is
        /// read, so an empty array throws an IndexOutOfRangeException that is not caught here and
        /// reaches the caller's catch.
        /// </summary>
        private WiFiNetworkArchitecture MapWiFiNetworkStructure(dd.LEDMObjects.IOMgmt.WifiNetwork currentNetwork)
        {
            WiFiNetworkArchitecture wirelessNetwork = null;
            m_logger.LogInfo("Entering MapWiFiNetworkStructure.", LogCat.JCL);
            if (null != currentNetwork)
            {
                // Built with the shared logger, so the new object logs to the same place as this
                // accessor.
                wirelessNetwork = new WiFiNetworkArchitecture(m_logger);
                wirelessNetwork.AccessPointBSSID = currentNetwork.BSSID;
                m_logger.LogInfo("BSSID = " + wirelessNetwork.AccessPointBSSID, LogCat.JCL);
                // For a network that lists several encryption types, only the first one decides
                // the mapping below.
                switch (currentNetwork.EncryptionType[0])
                {
                    case dd.DDWifi.EncryptionType.NONE:
                        wirelessNetwork.AccessPointEncryptionType = WiFiEncryptionType.none;
                        m_logger.LogInfo("Encryption type = none", LogCat.JCL);                        
                        break;

                    case dd.DDWifi.EncryptionType.WEP:
                        wirelessNetwork.AccessPointEncryptionType = WiFiEncryptionType.WEP;
                        m_logger.LogInfo("Encryption type = WEP", LogCat.JCL);                        
                        break;

                    case dd.DDWifi.EncryptionType.WPAENTERPRISE:
                        wirelessNetwork.AccessPointEncryptionType = WiFiEncryptionType.WPA_Enterprise;
                        m_logger.LogInfo("Encryption type = WPA Enterprise", LogCat.JCL);                        
                        break;

                    case dd.DDWifi.EncryptionType.WPAPSK:
                        wirelessNetwork.AccessPointEncryptionType = WiFiEncryptionType.WPA_PSK;
                        m_logger.LogInfo("Encryption type = WPA PSK", LogCat.JCL);                        
                        break;

                    case dd.DDWifi.EncryptionType.WPA2PSK:
                        wirelessNetwork.AccessPointEncryptionType = WiFiEncryptionType.WPA2_PSK;
                        m_logger.LogInfo("Encryption type = WPA2_PSK", LogCat.JCL);                        
                        break;

                    case dd.DDWifi.EncryptionType.WPA2ENTERPRISE:
                        wirelessNetwork.AccessPointEncryptionType = WiFiEncryptionType.WPA2_Enterprise;
                        m_logger.LogInfo("Encryption type = WPA2 Enterprise", LogCat.JCL);                        
                        break;
                    // Any LEDM encryption type without a case here becomes Unknown. That value is
                    // not in the UnSupported override further down.
                    default:
                        wirelessNetwork.AccessPointEncryptionType = WiFiEncryptionType.Unknown;
                        m_logger.LogInfo("Encryption type = Unknown", LogCat.JCL);                        
                        break;
                }
                try
                {
                    // A failed conversion is logged and stored as 0 instead of discarding the
                    // network. A null SignalInfo also throws inside this try and likewise gives 0.
                    wirelessNetwork.AccessPointSignalStrength = Convert.ToInt32(currentNetwork.SignalInfo.SignalStrength);
                    m_logger.LogInfo("Signal Strength = " + wirelessNetwork.AccessPointSignalStrength, LogCat.JCL);                                        
                }
                catch(Exception Ex)
                {
                    wirelessNetwork.AccessPointSignalStrength = 0;
                    m_logger.LogError("Exception caught:  " + Ex.Message, LogCat.JCL);
                    m_logger.LogError("Trying to get access point signal strength.", LogCat.JCL);
                }
                // The SSID arrives as bytes and is decoded as UTF-8, so invalid sequences become
                // replacement characters. A null byte array throws, and that is not caught here.
                wirelessNetwork.AccessPointSSID = Encoding.UTF8.GetString(currentNetwork.SSID);
                m_logger.LogInfo("SSID = " + wirelessNetwork.AccessPointSSID, LogCat.JCL);

                // The device's compatibility value counts only when it is marked as specified. An
                // unspecified value is treated as Supported.
                if (currentNetwork.CompatibilitySpecified)
                {
                    if (currentNetwork.Compatibility.Equals(dd.DDWifi.Compatibility.Unknown))
                    {
                        wirelessNetwork.AccessPointCompatibility = WiFiCompatibility.UnSupported;                        
                        m_logger.LogInfo("Access Point Compatibility = Unsupported", LogCat.JCL);
                    }
                    else
                    {
                        wirelessNetwork.AccessPointCompatibility = WiFiCompatibility.Supported;
                        m_logger.LogInfo("Access Point Compatibility = Supported", LogCat.JCL);
                    }
                }
                else
                {
                    wirelessNetwork.AccessPointCompatibility = WiFiCompatibility.Supported;
                    m_logger.LogInfo("Access Point Compatibility = Supported (not specified)", LogCat.JCL);
                }

                // Runs last and overrides the device's compatibility value: open and enterprise
                // networks always end UnSupported, so only WEP, WPA PSK, WPA2 PSK and Unknown
                // encryption can end Supported. For example, a WPA2 Enterprise network reported as
                // compatible is first set to Supported and then changed here to UnSupported.
                if ((wirelessNetwork.AccessPointEncryptionType == WiFiEncryptionType.none) ||
                    (wirelessNetwork.AccessPointEncryptionType == WiFiEncryptionType.WPA_Enterprise) ||
                    (wirelessNetwork.AccessPointEncryptionType == WiFiEncryptionType.WPA2_Enterprise))
                {
                    wirelessNetwork.AccessPointCompatibility = WiFiCompatibility.UnSupported;
                    m_logger.LogInfo(wirelessNetwork.AccessPointEncryptionType +
                                     " network type, changing Access Point Compatibility = Unsupported",
                                     LogCat.JCL);
                }
            }
            m_logger.LogInfo("Exiting MapWiFiNetworkStructure.", LogCat.JCL);
            return wirelessNetwork;
        }

        #endregion
    }
}
