/*
 * Wraps an injected SDI SDK interface to discover network printers, read their addresses and
 * prepare an IP print port, turning each SDK return code into a bool or ReturnStatusType and
 * logging every call. Discovery runs asynchronously: StartDeviceDiscovery hands
 * callbackStatusFireEvent to the SDK, which stores progress in m_percentComplete and raises
 * StatusEvent, and at 100 also NetworkDeviceDiscoveryComplete. IsDeviceDiscoveryDone and
 * StopDeviceDiscovery read and write that same field. After discovery, GetDiscoveredDevices reads
 * each device by SDK index and filters it against the model list saved at start, and
 * BuildIPPrintPath uses a device's index to fill m_printerPort. SearchForMatchingDevice chains
 * start, wait, read and compare, matching by IPv4 address or MAC.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using IXVEVO.CommonTools.CSI;

namespace IXVEVO.ConnectManager.CSI
{
    /// <summary>
    /// Holds state that spans calls: the saved model filter, the discovery percentage, the reusable
    /// progress event object and the printer port built for the selected device.
    /// </summary>
    public class NetworkConnectEngine : INetworkConnectEngine
    {
        readonly ILogger m_logger;
        readonly ISdiSdk m_sdiSdk;
        readonly IServiceManipulator m_serviceManipulator;

        /// <summary>
        /// Built once in the constructor and passed to every discovery call, so each discovery
        /// reports progress through callbackStatusFireEvent; the field keeps the delegate
        /// referenced for the engine's lifetime.
        /// </summary>
        private Callback m_callbackStatus;

        /// <summary>
        /// Null until BuildIPPrintPath succeeds or a caller uses the CurrentPrinterPort setter;
        /// BuildIPPrintPath then reuses the same object and overwrites its fields.
        /// </summary>
        Installer_NetworkPrinterPort m_printerPort;
        /// <summary>
        /// -1 means no discovery has started; StartDeviceDiscovery sets 0, the SDK callback sets 0
        /// to 100, and StopDeviceDiscovery forces 100.
        /// </summary>
        private int m_percentComplete;
        /// <summary>
        /// Pipe-separated model names from the last StartDeviceDiscovery; GetDiscoveredDevices
        /// treats an empty value as no filter.
        /// </summary>
        private string m_modelList;
        /// <summary>
        /// Created on the first progress callback and reused for all later ones, so StatusEvent
        /// handlers receive the same object each time with only CurrentStep changed.
        /// </summary>
        StatusEventData m_sed;
        /// <summary>
        /// Progress shown while SearchForMatchingDevice waits; reset to 0 at the start of each
        /// search, raised by 0.5 per second of waiting and capped at 99.
        /// </summary>
        private double m_wsowProgress;

        /// <summary>
        /// Event: the status event
        /// </summary>
        public event System.EventHandler StatusEvent;

        /// <summary>
        /// Event: to be raised when the device discovery is complete
        /// </summary>
        public event System.EventHandler NetworkDeviceDiscoveryComplete;



        public NetworkConnectEngine(ILogger logger, ISdiSdk sdisdk, IServiceManipulator serviceManipulator)
        {
            m_logger = logger;
            m_sdiSdk = sdisdk;
            m_serviceManipulator = serviceManipulator;
            m_modelList = string.Empty;
            // Starting at -1 makes DeviceDiscoveryPercentComplete report 0 and
            // IsDeviceDiscoveryDone report false before any discovery.
            m_percentComplete = -1;
            m_printerPort = null;
            m_sed = null;

            m_callbackStatus = new Callback(callbackStatusFireEvent);
            m_logger.LogInfo("Constructor called", LogCat.Network);

        }

        /// <summary>
        /// Check if Windows Firewall is on or off
        /// </summary>
        /// <returns>true or false, where true indicates Windows Firewall is on, and false indicates it is off</returns>
        public bool IsFireWallEnabled
        {
            get
            {
                // Only SdiSdkReturnCode.Success counts as enabled; any other code gives false, and
                // an exception also gives false after logging.
                SdiSdkReturnCode sdiReturnCode;
                try
                {
                    sdiReturnCode = m_sdiSdk.FirewallIsEnabled();
                }
                catch (Exception ex)
                {
                    m_logger.LogError("Error on SDI_FirewallIsEnabled(): " + ex.Message, LogCat.Network);
                    return false;   // assume no firewall
                }

                if (sdiReturnCode == SdiSdkReturnCode.Success)
                {
                    m_logger.LogInfo("Windows firewall enabled.", LogCat.Network);
                    return true;
                }

                m_logger.LogInfo("Windows firewall not enabled.", LogCat.Network);
                return false;
            }
        }


        /// <summary>
        /// Check if IPv4 is available
        /// </summary>
        /// <returns>IPv4 is available or not</returns>       
        public bool IsIPv4Available
        {
            get
            {
                // Success maps to true; every other return code, and any exception, maps to false.
                SdiSdkReturnCode sdiReturnCode;
                try
                {
                    sdiReturnCode = m_sdiSdk.IsIPAvailable();
                }
                catch (Exception ex)
                {
                    m_logger.LogError("Error on SDI_isIPAvailable(): " + ex.Message, LogCat.Network);
                    return false;
                }

                if (sdiReturnCode == SdiSdkReturnCode.Success)
                {
                    m_logger.LogInfo("IPv4 available.", LogCat.Network);
                    return true;
                }

                m_logger.LogInfo("IPv4 not available.", LogCat.Network);
                return false;
            }
        }

        /// <summary>
        /// Check if IPv6 is available
        /// </summary>
        /// <returns>IPv6 is available or not</returns>       
        public bool IsIPv6Available
        {
            get
            {
                // Same mapping as IsIPv4Available: only Success gives true, an exception gives
                // false.
                SdiSdkReturnCode sdiReturnCode;
                try
                {
                    sdiReturnCode = m_sdiSdk.IsIPv6Available();
                }
                catch (Exception ex)
                {
                    m_logger.LogError("Error on SDI_isIPv6Available(): " + ex.Message, LogCat.Network);
                    return false;
                }

                if (sdiReturnCode == SdiSdkReturnCode.Success)
                {
                    m_logger.LogInfo("IPv6 available.", LogCat.Network);
                    return true;
                }

                m_logger.LogInfo("IPv6 not available.", LogCat.Network);
                return false;
            }
        }

        /// <summary>
        /// Check if the device discovery is done
        /// </summary>
        /// <returns>done or not</returns>
        public bool IsDeviceDiscoveryDone
        {
            get 
            {
                // True only at exactly 100, which the callback reaches by clamping larger values
                // and StopDeviceDiscovery reaches by forcing it; WaitForDeviceDiscoveryToComplete
                // loops on this property.
                m_logger.LogInfo("IsDeviceDiscoveryDone called, percent complete = " + m_percentComplete.ToString(), LogCat.Network);
                if (m_percentComplete == 100)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        
        public int DeviceDiscoveryPercentComplete
        {
            get
            {
                m_logger.LogInfo("DeviceDiscoveryPercentComplete called, percent complete = " + m_percentComplete.ToString(), LogCat.Network);
                // Hides the initial -1 so callers only ever see 0 to 100.
                if (m_percentComplete < 0)
                {
                    return 0;

                }
                return m_percentComplete;

            }
        }

        /// <summary>
        /// Indicate the current printer
        /// </summary>
        /// <returns>NetworkPrinterPort</returns>
        public Installer_NetworkPrinterPort CurrentPrinterPort
        {
            get
            {
                // Only logs before returning; the result is null until a port has been built or
                // set.
                m_logger.LogInfo("CurrentPrinterPort called.", LogCat.Network);
                if (m_printerPort == null)
                {
                    m_logger.LogInfo("printer port not set yet", LogCat.Network);
                }
                else
                {
                    m_logger.LogInfo("printer = " + m_printerPort.HostNameOrIPAddress + ", port = " + m_printerPort.PortName, LogCat.Network);
                }
                return m_printerPort;
            }

            set { m_printerPort = value; }

        }


        /// <summary>
        /// Starts the SDI SDK call logging
        /// </summary>
        /// <param name="loggingLevel">The risk level (high, medium, low, or verbose) to include in the log</param>
        /// <returns>Status enumeration, indicating success, corresponding to ReturnStatusType.Successful, or failure</returns>
        public ReturnStatusType SdiSdkSetLoggingLevel(SdiSdkLoggingLevel loggingLevel)
        {
            m_logger.LogInfo("SdiSdkSetLoggingLevel called.", LogCat.Network);
            SdiSdkReturnCode sdiReturnCode;
            try
            {
                // An exception and a non-success code both map to Failure here, unlike Startup and
                // Shutdown.
                sdiReturnCode = m_sdiSdk.SetLoggingLevel(loggingLevel);
            }
            catch (Exception ex)
            {
                m_logger.LogError("Error on SDI_setLoggingLevel(): " + ex.Message, LogCat.Network);
                return ReturnStatusType.Failure;
            }
            if (sdiReturnCode == SdiSdkReturnCode.Success)
            {
                m_logger.LogInfo("SDI SDK setLoggingLevel succeeded.", LogCat.Network);
                return ReturnStatusType.Successful;
            }
            else
            {
                m_logger.LogInfo("SDI_setLoggingLevel call failed, return code = " + sdiReturnCode.ToString(), LogCat.Network);
                return ReturnStatusType.Failure;
            }
            

        }

        /// <summary>
        /// Starts the SDI SDK
        /// </summary>
        /// <returns>ReturnStatusType.Successful, or failure</returns>
        public ReturnStatusType SdiSdkStartup(bool openFwApplicationException)
        {

            m_logger.LogInfo("SdiSdkStartup called.", LogCat.Network);
            SdiSdkReturnCode sdiReturnCode;
            try
            {
                // An exception maps to FinishedFailError while a non-success code maps to Failure,
                // so callers can tell a thrown call from a refused one.
                sdiReturnCode = m_sdiSdk.Startup(openFwApplicationException);
            }
            catch (Exception ex)
            {
                m_logger.LogError("Error on SDI_startup(): " + ex.Message, LogCat.Network);
                return ReturnStatusType.FinishedFailError;
            }
            if (sdiReturnCode == SdiSdkReturnCode.Success)
            {
                m_logger.LogInfo("SDI SDK startup succeeded.", LogCat.Network);
                return ReturnStatusType.Successful;
            }
            else
            {
                m_logger.LogInfo("SDI_startup call failed, return code = " + sdiReturnCode.ToString(), LogCat.Network);
                return ReturnStatusType.Failure;
            }
            

        }

        /// <summary>
        /// Shuts down the SDI SDK
        /// </summary>
        /// <returns>ReturnStatusType.Successful, or failure</returns>
        public ReturnStatusType SdiSdkShutdown(bool closeFwApplicationException)
        {
            m_logger.LogInfo("SdiSdkShutdown called.", LogCat.Network);
            SdiSdkReturnCode sdiReturnCode;
            try
            {
                // Same split as SdiSdkStartup: exception gives FinishedFailError, non-success code
                // gives Failure.
                sdiReturnCode = m_sdiSdk.Shutdown(closeFwApplicationException);
            }
            catch (Exception ex)
            {
                m_logger.LogError("Error on SDI_shutdown(): " + ex.Message, LogCat.Network);
                return ReturnStatusType.FinishedFailError;
            }
            if (sdiReturnCode == SdiSdkReturnCode.Success)
            {
                m_logger.LogInfo("SDI SDK shutdown succeeded.", LogCat.Network);
                return ReturnStatusType.Successful;
            }
            else
            {
                m_logger.LogInfo("SDI_shutdown call failed, return code = " + sdiReturnCode.ToString(), LogCat.Network);
                return ReturnStatusType.Failure;
            }

        }

        /// <summary>
        /// Starts the device discovery
        /// </summary>
        /// <param name="searchString">printer model list</param>
        /// <returns>ReturnStatusType</returns>
        /// ReturnStatusType.Started if the device discovery is successful
        /// ReturnStatusType.FinishedFailError if the device discovery fails
        public ReturnStatusType StartDeviceDiscovery(string searchString, string inputString, DeviceDiscoveryType discoveryType)
        {
            m_logger.LogInfo("Network device discovery called.", LogCat.Network);
            m_logger.LogInfo("  searchString = " + searchString, LogCat.Network);
            m_logger.LogInfo("  inputString = " + inputString, LogCat.Network);
            m_logger.LogInfo("  discoveryType = " + discoveryType, LogCat.Network);
            // GetDiscoveredDevices later splits this value on '|' to filter results, so it must
            // use that separator.
            m_modelList = searchString; // The m_modelList string is also the exact same thing as the searchString parameter
            // Resetting to 0 keeps IsDeviceDiscoveryDone false until the SDK callback reports 100;
            // on the failure returns below it stays 0.
            m_percentComplete = 0;


            SdiSdkReturnCode sdiReturnCode;
            try
            {
                // TypeIP, TypeSmart and IPv6Address all go through DiscoverIP with inputString;
                // TypeAll ignores inputString; any other value returns FinishedFailError without
                // calling the SDK.
                switch (discoveryType)
                {
                    case DeviceDiscoveryType.TypeIP:
                    case DeviceDiscoveryType.TypeSmart:
                    case DeviceDiscoveryType.IPv6Address:
                        sdiReturnCode = m_sdiSdk.DiscoverIP(inputString, null, m_callbackStatus, IntPtr.Zero);
                        
                        break;
                    case DeviceDiscoveryType.TypeHostName:
                        sdiReturnCode = m_sdiSdk.DiscoverHostName(inputString, null, m_callbackStatus, IntPtr.Zero);
                        
                        break;
                    case DeviceDiscoveryType.TypeMAC:
                        sdiReturnCode = m_sdiSdk.DiscoverMAC(inputString, null, m_callbackStatus, IntPtr.Zero);
                        
                        break;
                    case DeviceDiscoveryType.TypeAll:
                        // The four numeric arguments are handed to the SDK as they are.
                        sdiReturnCode = m_sdiSdk.StartDiscoveringDevices(null, m_callbackStatus, IntPtr.Zero, 1, 7, 4, 32);
                        
                        break;
                    default:
                        m_logger.LogInfo("Network device discovery failed, bad discovery type.", LogCat.Network);
                        return ReturnStatusType.FinishedFailError;
                }
            }
            catch (Exception ex)
            {
                m_logger.LogError("Error on SDI discovery: " + ex.Message, LogCat.Network);
                return ReturnStatusType.FinishedFailError;
            }


            // Success only means the search has begun; results come later through the callback, so
            // callers must wait for completion before reading devices.
            if (sdiReturnCode == SdiSdkReturnCode.Success)
            {
                    m_logger.LogInfo("Network device discovery started successfully.", LogCat.Network);
                    m_logger.LogInfo("Returning: Started", LogCat.Network);
                    return ReturnStatusType.Started;

            }
            else if (sdiReturnCode == SdiSdkReturnCode.GeneralError)
            {
                //
                // Sometimes this call to sdiSdk.DiscoverIP() or sdiSdk.StartDiscoveringDevices() 
                // will return this 'General Error' the first time it gets called.
                // 
                m_logger.LogInfo("Network device discovery returned 'General Error' - return code = " + sdiReturnCode, LogCat.Network);
                // This branch returns Failure and raises no completion event, so a caller waiting
                // on NetworkDeviceDiscoveryComplete hears nothing; SearchForMatchingDevice just
                // tries again on its next loop.
                return ReturnStatusType.Failure;


            }
            else
            {
                // Of the failure paths, only this one raises NetworkDeviceDiscoveryComplete; the
                // exception path and the bad-type path return without any event.
                m_logger.LogInfo("Network device discovery failed, return code = " + sdiReturnCode, LogCat.Network);

                // we need to notify install manager that the discovery process is done since SDI SDK callback was not called
                CompletionEventData cEvtData = new CompletionEventData(StatusEventType.Network, ReturnStatusType.FinishedFailError);
                FireNetworkDeviceDiscoveryCompleteEvent("NetworkDeviceDiscoveryComplete", cEvtData);

                m_logger.LogInfo("Returning: FinishedFailError", LogCat.Network);
                return ReturnStatusType.FinishedFailError;


            }
        }




        /// <summary>
        /// Stops the device discovery 
        /// </summary>
        /// <returns>true for done, and false in case of failure</returns>
        /// call Thread.Sleep between intervals.  Max out at 10 * 500 msec = 5 seconds delay
        /// ReturnStatusType.Successful if the call succeeds, ReturnStatusType.FinishedFailError otherwise.
        public ReturnStatusType StopDeviceDiscovery()
        {
            // Waits in 500 ms steps only while progress is between 0 and 7, at most 10 times. For
            // example, progress stuck at 3 gives 10 sleeps, about 5 seconds; progress at -1 or at
            // 8 and above gives no wait at all.
            int numLoopsTotal = 0;
            while (((numLoopsTotal < 10) && (m_percentComplete >= 0) && (m_percentComplete < 8)))
            {
                m_logger.LogInfo("Sleeping, percent complete = " + m_percentComplete, LogCat.Network);
                System.Threading.Thread.Sleep(500);
                numLoopsTotal++;
            }

            // 100% now, the callback doesn't matter - cancel everything, no matter what was found so far...
            m_percentComplete = 100;

            // Progress was just forced to 100, so IsDeviceDiscoveryDone is now true and any
            // waiting loop ends, even if the SDK stop call below throws or fails.
            SdiSdkReturnCode sdiReturnCode;
            try
            {
                m_logger.LogInfo("Calling SDI_stopDiscoveryingDevices()", LogCat.Network);
                sdiReturnCode = m_sdiSdk.StopDiscoveringDevices();
            }
            catch (Exception ex)
            {
                m_logger.LogError("Error on SDI_stopDiscoveringDevices(): " + ex.Message, LogCat.Network);
                return ReturnStatusType.FinishedFailError;
            }
            
            m_logger.LogInfo("SDI_stopDiscoveryingDevices() returned " + sdiReturnCode, LogCat.Network);

            // Special requirement:  If no discovery in progress, we still want to return success
            if ((sdiReturnCode != SdiSdkReturnCode.Success) && (sdiReturnCode != SdiSdkReturnCode.NoDiscoveryInProgress))
            {
                // Any other code, including a general failure, maps to FinishedFailError; an
                // exception above returns the same value.
                return ReturnStatusType.FinishedFailError;
            }
            return ReturnStatusType.Successful;

        }


        /// <summary>
        /// Gets the list of the discovered network devices
        /// </summary>
        /// <returns>List of the discovered network printers</returns>
        public List<Installer_NetworkPrinter> GetDiscoveredDevices()
        {
            m_logger.LogInfo("Called.", LogCat.Network);

            // Convert the list of model names into a list            
            char[] MyChar = { '|' };
            // RemoveEmptyEntries makes "A||B|" give two names and an empty m_modelList give an
            // empty array, which later means every device is kept.
            string[] modelList = m_modelList.Split(MyChar, StringSplitOptions.RemoveEmptyEntries);

            // 50 is only the starting capacity; the list grows past it if more devices match.
            List<Installer_NetworkPrinter> foundPrinterList = new List<Installer_NetworkPrinter>(50);

            int numDiscovered = 0;
            SdiSdkReturnCode sdiReturnCode;
            
            try
            {
                // If this call throws or returns anything but Success, the empty list is returned,
                // so callers cannot tell an error from a search that found nothing.
                sdiReturnCode = m_sdiSdk.GetNumDiscoveredDevices(out numDiscovered);
            }
            catch (Exception ex)
            {
                m_logger.LogError("Error on SDI_getNumDiscoveredDevices(): " + ex.Message, LogCat.Network);
                return foundPrinterList;


            }
            if (sdiReturnCode != SdiSdkReturnCode.Success)
            {
                m_logger.LogInfo("Returning, discovery found no devices.", LogCat.Network);
                return foundPrinterList; //none found or there was an error...
            }


            if (modelList.Length > 0)
            {
                m_logger.LogInfo("Filtering for the following " + modelList.Length + " models: ", LogCat.Network);
                foreach (String modelName in modelList)
                {
                    m_logger.LogInfo("   " + modelName, LogCat.Network);
                }
            }

            m_logger.LogInfo("Filtering through " + numDiscovered.ToString() + " devices.", LogCat.Network);
            // One 500-character buffer is shared by every SDK read below; each read overwrites it,
            // so its text is copied with ToString right after the call that filled it.
            uint uBufSize = 500;
            System.Text.StringBuilder buffer = new System.Text.StringBuilder((int)uBufSize);

            int numAddedPrinters = 0;
            // Indexes 0 to numDiscovered-1 are the SDK's own device indexes; the same index is
            // stored in Index for later calls.
            for (int j = 0; j < numDiscovered; j++)
            {
                
                Installer_NetworkPrinter foundPrinter = new Installer_NetworkPrinter();

                uint pdSizeCopied;
                 // build up the list of discovered printers
                try
                {
                    // A device whose model name cannot be read is skipped, but an exception stops
                    // the loop and returns only the devices gathered so far.
                    sdiReturnCode = m_sdiSdk.GetModelName(j, buffer, uBufSize, out pdSizeCopied);
                }
                catch (Exception ex)
                {
                    m_logger.LogError("Error on SDI_getModelName(): " + ex.Message, LogCat.Network);
                    return foundPrinterList;


                }
                if (sdiReturnCode == SdiSdkReturnCode.Success)
                {
                    foundPrinter.ModelName = buffer.ToString();
                    m_logger.LogVerbose("Found Printer ModelName = " + foundPrinter.ModelName, LogCat.Network, LogVerb.ExhaustiveDebuggingInformation);                    
                }
                else
                {
                    continue;
                }

                // Discard all printers that are not on the printer list...
                Boolean addPrinter = false;
                // The match uses String.Equals, so it is exact and case-sensitive: "ModelX" does
                // not match "modelx".
                if (modelList.Length > 0)
                {
                    foreach (String modelName in modelList)
                    {
                        if (foundPrinter.ModelName.Equals(modelName))
                        {
                            m_logger.LogInfo("Match found:  " + modelName, LogCat.Network);
                            addPrinter = true;
                            break;
                        }
                    }
                }
                else
                {
                    // If we didn't pass a non-zero modelList count, we add all the devices...
                    addPrinter = true;

                }
                
                
                
                if (addPrinter)
                {
                    // BuildIPPrintPath, GetIPv6Addresses and
                    // RetrieveDomainNameFromDiscoveredDevice pass this index back to the SDK to
                    // refer to this device.
                    foundPrinter.Index = j;


                    // Also test all of the address parameters, if there are any that don't work, chuck this printer...
                    try
                    {
                        // For MAC, host name and IPv4 alike, a non-success code drops just this
                        // device through continue, while an exception ends the whole scan and
                        // returns the partial list.
                        sdiReturnCode = m_sdiSdk.GetMACAddress(j, buffer, uBufSize, out pdSizeCopied);
                    }
                    catch (Exception ex)
                    {
                        m_logger.LogError("Error on SDI_getMACAddress(): " + ex.Message, LogCat.Network);
                        return foundPrinterList; 

                    }
                    if (sdiReturnCode == SdiSdkReturnCode.Success)
                    {
                        foundPrinter.HardwareAddress = buffer.ToString();
                    }
                    else
                    {
                        continue;
                    }

                    try
                    {
                        sdiReturnCode = m_sdiSdk.GetHostName(j, buffer, uBufSize, out pdSizeCopied);
                    }
                    catch (Exception ex)
                    {
                        m_logger.LogError("Error on SDI_getHostName(): " + ex.Message, LogCat.Network);
                        return foundPrinterList; 

                    }
                    if (sdiReturnCode == SdiSdkReturnCode.Success)
                    {
                        foundPrinter.HostName = buffer.ToString();
                    }
                    else
                    {
                        continue;
                    }


                    try
                    {
                        sdiReturnCode = m_sdiSdk.GetIPAddress(j, buffer, uBufSize, out pdSizeCopied);
                    }
                    catch (Exception ex)
                    {
                        m_logger.LogError("Error on SDI_getIPAddress(): " + ex.Message, LogCat.Network);
                        return foundPrinterList;


                    }
                    if (sdiReturnCode == SdiSdkReturnCode.Success)
                    {
                        // SDI would return ipv4 address to be "0.0.0.0" if an ipv6-only printer is found, in order to keep the tool works correctly, so replace it with "IPv6"
                        if(buffer.ToString()=="0.0.0.0")
                        {
                            foundPrinter.IPv4Address="IPv6";
                        }
                        else
                        {
                            foundPrinter.IPv4Address = buffer.ToString();
                        }          
                    }
                    else
                    {
                        continue;
                    }

                    try
                    {
                        uint dwNumIPs;
                        // Here the IPv6 return code is not tested; the count alone decides whether
                        // the buffer text and count are stored.
                        sdiReturnCode = m_sdiSdk.GetIPv6Addresses(j, buffer, uBufSize, out dwNumIPs, out pdSizeCopied);

                        if (dwNumIPs > 0)
                        {
                            if (null != buffer)
                            {
                                foundPrinter.IPv6Addresses = buffer.ToString();
                                foundPrinter.numIPv6Addresses = dwNumIPs;
                            }
                            //If there is no ipv4 setting found previously,then let's show "IPv6" for the ip address
                            if(this.IsIPv4Available==false)
                            {
                                // IsIPv4Available asks the SDK again and logs for every such
                                // device; when it reports false, the address becomes "IPv6" even
                                // if a real IPv4 was read above.
                                foundPrinter.IPv4Address = "IPv6";
                            }
                                
                        }
                    }
                    catch (Exception ex)
                    {
                        // An exception while reading IPv6 data also ends the scan, returning the
                        // devices already added.
                        m_logger.LogError("Error on SDI_getIPv6Addresses(): " + ex.Message, LogCat.Network);
                        return foundPrinterList; 
                    }
                    

             

                    // Only devices that passed the model filter and all four address reads reach
                    // this point.
                    foundPrinterList.Add(foundPrinter);
                    numAddedPrinters++;
                } // end if we printer is compatible...

            }

            m_logger.LogInfo("GetDiscoveredDevices completed, found " + numAddedPrinters.ToString() + " devices.", LogCat.Network);

            return foundPrinterList;

        }



        /// <summary>
        /// Get the IPv6 address
        /// </summary>
        /// <param name="networkDevice">networkPrinter object</param>
        /// <returns>status, indicates success or failure</returns>
        public ReturnStatusType GetIPv6Addresses(Installer_NetworkPrinter networkDevice)
        {
            m_logger.LogInfo("GetIPv6Addresses called.", LogCat.Network);
            // Uses a 1000-character buffer, twice the size used for the other address reads.
            uint uBufSize = 1000;
            System.Text.StringBuilder buffer = new System.Text.StringBuilder((int)uBufSize);
            uint numBytes, numIPAddrs;            
            try
            {
                // Only an exception counts as failure here; the SDK return code is not checked, so
                // the buffer text and count are copied into the device either way.
                SdiSdkReturnCode sdiReturnCode = m_sdiSdk.GetIPv6Addresses(networkDevice.Index, buffer, uBufSize, out numIPAddrs, out numBytes);
            }
            catch (Exception ex)
            {
                m_logger.LogError("Error on GetIPv6Addresses(): " + ex.Message, LogCat.Network);
                return ReturnStatusType.FinishedFailError;
            }

            networkDevice.IPv6Addresses = buffer.ToString();
            // Writes straight into the caller's object, so the change is visible through every
            // reference to that device.
            networkDevice.numIPv6Addresses = numIPAddrs;

            return ReturnStatusType.Successful;

        }


        /// <summary>
        /// Checks if an IP address is valid
        /// </summary>
        /// <param name="ipAddress">an IP address</param> 
        /// <returns>true if valid, false otherwise</returns>
        public Boolean IsValidIPAddress(string ipAddress)
        {
            // Starting from Failure makes an exception in the SDK call yield false after logging.
            SdiSdkReturnCode sdiReturnCode = SdiSdkReturnCode.Failure;
            try
            {
                m_logger.LogInfo("Calling SDI_isValidIPAddress()", LogCat.Network);
                sdiReturnCode = m_sdiSdk.IsValidIPAddress(ipAddress);
            }
            catch (Exception ex)
            {
                m_logger.LogError("Error on SDI_isValidIPAddress(): " + ex.Message, LogCat.Network);

            }

            if (sdiReturnCode == SdiSdkReturnCode.Success)
            {
                return true;
            }
            else
            {
                return false;
            }


        }
        
        /// <summary>
        /// Checks if an IPv6 address is valid
        /// </summary>
        /// <param name="ipv6Address">an IPv6 address</param> 
        /// <returns>true if valid, false otherwise</returns>
        public Boolean IsValidIPv6Address(string ipv6Address)
        {
            // Starting from Failure makes an exception yield false, as in IsValidIPAddress.
            SdiSdkReturnCode sdiReturnCode = SdiSdkReturnCode.Failure;
            try
            {
                m_logger.LogInfo("Calling SDI_isValidIPv6Address()", LogCat.Network);
                sdiReturnCode = m_sdiSdk.IsValidIPv6Address(ipv6Address);
            }
            catch (Exception ex)
            {
                m_logger.LogError("Error on SDI_isValidIPv6Address(): " + ex.Message, LogCat.Network);

            }

            if (sdiReturnCode == SdiSdkReturnCode.Success)
            {
                return true;
            }
            else
            {
                return false;
            }
        }


        /// <summary>
        /// Checks if an IP hostname is valid
        /// </summary>
        /// <param name="hostname">an IP hostname</param> 
        /// <returns>true if valid, false otherwise</returns>
        public Boolean IsValidIPHostname(string hostname)
        {
            // Starting from Failure makes an exception yield false.
            SdiSdkReturnCode sdiReturnCode = SdiSdkReturnCode.Failure;
            try
            {
                m_logger.LogInfo("Calling SDI_isValidIPHostname()", LogCat.Network);
                sdiReturnCode = m_sdiSdk.IsValidIPHostname(hostname);
            }
            catch (Exception ex)
            {
                m_logger.LogError("Error on SDI_isValidIPHostname(): " + ex.Message, LogCat.Network);

            }

            if (sdiReturnCode == SdiSdkReturnCode.Success)
            {
                return true;
            }
            else
            {
                return false;
            }


        }


        /// <summary>
        /// Checks if an MAC hardware address is valid
        /// </summary>
        /// <param name="macAddress">an MAC hardware address</param> 
        /// <returns>true if valid, false otherwise</returns>
        public Boolean IsValidMACAddress(string macAddress)
        {
            // Starting from Failure makes an exception yield false.
            SdiSdkReturnCode sdiReturnCode = SdiSdkReturnCode.Failure;
            try
            {
                m_logger.LogInfo("Calling SDI_isValidMACAddress()", LogCat.Network);
                sdiReturnCode = m_sdiSdk.IsValidMACAddress(macAddress);
            }
            catch (Exception ex)
            {
                m_logger.LogError("Error on SDI_isValidMACAddress(): " + ex.Message, LogCat.Network);

            }

            if (sdiReturnCode == SdiSdkReturnCode.Success)
            {
                return true;
            }
            else
            {
                return false;
            }
        }


        /// <summary>
        /// Resolves the argument with Dns.GetHostEntry and returns the first listed address that
        /// IsValidIPAddress accepts, or an empty string if none does.
        /// </summary>
        public string GetIPV4FromIPv6(string ipv6Address)
        {
            string ipv4Address=string.Empty;
            // Exceptions from the DNS lookup are not caught here and reach the caller.
            IPHostEntry hostEntry = Dns.GetHostEntry(ipv6Address);
            foreach (IPAddress address in hostEntry.AddressList)
            {
            // Each candidate goes through the SDK check, which logs once per address tried.
            if (IsValidIPAddress(address.ToString()) == true)
            {
                ipv4Address = address.ToString(); 
                break;     
            } 

            }
            return ipv4Address;


        }


        /// <summary>
        /// retrieves the domain name from the discovered device
        /// This method uses the sdk's id to retrieve this device's domain name
        /// </summary>
        /// <param name="discoveredDevice">This MUST be a fully-copied object from the list that was retrieved from calling GetDiscoveredDevices in order for this candidate to work correctly!</param>  
        /// <returns>Installer_NetworkPrinter object - the fully valid object with the DomainName filled in</returns>
        public Installer_NetworkPrinter RetrieveDomainNameFromDiscoveredDevice(Installer_NetworkPrinter discoveredDevice)
        {
            m_logger.LogInfo("Entry...", LogCat.Network);

            // Reads the domain name in two calls: the first passes a null buffer only to learn the
            // required size in pdSizeCopied, the second reads into a buffer of that size.
            uint uBufSize = 500;
            
            uint pdSizeCopied = 0;

           
            m_logger.LogInfo("Calling sdisdk.GetIPv4DomainName() (1st call):" +
                "  index = " + discoveredDevice.Index +
                ", psIPv4DomainName = null" +
                ", dBufSize = " + uBufSize +
                ", out pdSizeCopied = <uninitialized>", LogCat.Install);

            // Starting from Failure means an exception in the first call skips the second call and
            // falls through to the empty-name result.
            SdiSdkReturnCode sdiReturnCode = SdiSdkReturnCode.Failure;
            try
            {
                sdiReturnCode = m_sdiSdk.GetIPv4DomainName(discoveredDevice.Index, null, uBufSize, out pdSizeCopied);
            }
            catch (Exception ex)
            {
                m_logger.LogError("Error on first call to GetIPv4DomainName(): " + ex.Message, LogCat.Network);
            }

            // NotEnoughCharSpace is expected from the size query and still carries the size. For
            // example, a reported 24 gives a 24-character builder and a second call with buffer
            // size 24.
            if ((sdiReturnCode == SdiSdkReturnCode.Success) || (sdiReturnCode == SdiSdkReturnCode.NotEnoughCharSpace))
            {
                // now create the fully defined buffer and read the actual data back
                uBufSize = pdSizeCopied;
                System.Text.StringBuilder psIPv4DomainName = new System.Text.StringBuilder((int)pdSizeCopied);

                m_logger.LogInfo("Calling sdisdk.GetIPv4DomainName() (2nd call):" +
                    "  index = " + discoveredDevice.Index +
                    ", psIPv4DomainName = new StringBuilder(" + pdSizeCopied + ")" +
                    ", dBufSize = " + uBufSize +
                    ", out pdSizeCopied = " + pdSizeCopied, LogCat.Install);

                // An exception here leaves the first call's code in sdiReturnCode; the name is
                // kept only if that code is Success, which would store an empty builder's text.
                try
                {
                    sdiReturnCode = m_sdiSdk.GetIPv4DomainName(discoveredDevice.Index, psIPv4DomainName, uBufSize, out pdSizeCopied);
                }
                catch (Exception ex)
                {
                    m_logger.LogError("Error on second call to GetIPv4DomainName(): " + ex.Message, LogCat.Network);
                }

                if (sdiReturnCode.Equals(SdiSdkReturnCode.Success))
                {
                    discoveredDevice.DomainName = psIPv4DomainName.ToString();
                    m_logger.LogInfo("  DomainName retrieved = " + discoveredDevice.DomainName, LogCat.Network);
                    
                    // Notice this is the ONLY place in the code where the successful return result is returned...  if failure occurs, empty string returned below)
                    return discoveredDevice;
                }

            }

            m_logger.LogInfo("  DomainName not retrieved.  result = " + sdiReturnCode, LogCat.Network);
            // Every failure path ends here with DomainName set to empty; the same object the
            // caller passed in is returned, changed in place.
            discoveredDevice.DomainName = string.Empty;
            return discoveredDevice;
        }


        /// <summary>
        /// Builds the IP print path from the current network printer
        /// </summary>
        /// <returns>Status, enumeration corresponding to ReturnStatusType</returns>
        /// call this after discovery and selecting the next printer for configuration and before manually configuring and installing
        /// this method does a couple of things:
        /// 1. gets the recommended port name from SDI SDK
        /// 2. sets the hostname/IP address and the port name in the printerPort data structure
        public ReturnStatusType BuildIPPrintPath(Installer_NetworkPrinter networkDevice)
        {
            m_logger.LogInfo("BuildIPPrintPath called.", LogCat.Network);

            // One 500-character size is used for every buffer in this method; buffer holds the
            // recommended port name until it is copied into PortName.
            uint underlyingBufferSize = 500;
            System.Text.StringBuilder buffer = new System.Text.StringBuilder((int)underlyingBufferSize);

            uint size;
            SdiSdkReturnCode sdiReturnCode;
            // The Windows print spooler must be running before the SDK port work; the two numbers
            // are passed to MakeSureServiceIsRunning as they are.
            bool startServiceStatus = m_serviceManipulator.MakeSureServiceIsRunning("Spooler", 30, 10);
            if (!startServiceStatus)
            {
                m_logger.LogError("Spooler stopped, and can't be restarted.", LogCat.Network);
                return ReturnStatusType.FinishedFailError;
            }
            


            try
            {
                // Both an exception and a non-success code stop the method here with
                // FinishedFailError, before any print path is built.
                sdiReturnCode = m_sdiSdk.RecommendPortName(networkDevice.Index, buffer, underlyingBufferSize, out size);
            }
            catch (Exception ex)
            {
                m_logger.LogError("Error on SDI_recommendPortName(): " + ex.Message, LogCat.Network);
                return ReturnStatusType.FinishedFailError;
            }
            if (sdiReturnCode != SdiSdkReturnCode.Success)
            {
                m_logger.LogError("SDI_recommendPortName failed, return code = " + sdiReturnCode.ToString(), LogCat.Network);
                return ReturnStatusType.FinishedFailError;
            }

            try
            {
                System.Text.StringBuilder ipAddress = new System.Text.StringBuilder((int)underlyingBufferSize);
                System.Text.StringBuilder hostName = new System.Text.StringBuilder((int)underlyingBufferSize);
				// These reads only feed the log; each one overwrites sdiReturnCode, and only the
				// BuildIPPrintPath result below, as the last assignment, decides success.
				sdiReturnCode = m_sdiSdk.GetIPAddress(networkDevice.Index, ipAddress, underlyingBufferSize, out size);
				m_logger.LogInfo("GetIPAddress called, return code = " + sdiReturnCode.ToString() + ", IP Address = " + ipAddress.ToString(), LogCat.Network);
				sdiReturnCode = m_sdiSdk.GetHostName(networkDevice.Index, hostName, underlyingBufferSize, out size);
				m_logger.LogInfo("GetHostName called, return code = " + sdiReturnCode.ToString() + ", Hostname = " + hostName.ToString(), LogCat.Network);

				sdiReturnCode = m_sdiSdk.IsIPAvailable();
				m_logger.LogInfo("IsIPAvailable() called, return code = " + sdiReturnCode.ToString(), LogCat.Network);
				sdiReturnCode = m_sdiSdk.IsIPv6Available();
				m_logger.LogInfo("IsIPv6Available() called, return code = " + sdiReturnCode.ToString(), LogCat.Network);

				m_logger.LogInfo("Index = " + networkDevice.Index, LogCat.Network);
				m_logger.LogInfo("Portname = \"" + buffer.ToString() + "\"", LogCat.Network);
				// Passes the recommended port name from the first SDK call together with the
				// device index.
				sdiReturnCode = m_sdiSdk.BuildIPPrintPath(networkDevice.Index, buffer.ToString());
            }
            catch (Exception ex)
            {
                m_logger.LogError("Error on SDI_buildIPPrintPath(): " + ex.Message, LogCat.Network);
                return ReturnStatusType.FinishedFailError;
            }
            if (sdiReturnCode == SdiSdkReturnCode.Success)
            {
                // Created once and then reused, so a second successful call overwrites the host
                // and port of the first.
                if (m_printerPort == null)
                {
                    m_printerPort = new Installer_NetworkPrinterPort();
                }

                
                // Fetches the IPv4 address only when the device has none yet; the return code of
                // this read is not checked.
                if (networkDevice.IPv4Address == null)
                {
                    System.Text.StringBuilder ipAddress = new System.Text.StringBuilder((int)underlyingBufferSize);
                    try
                    {
                        sdiReturnCode = m_sdiSdk.GetIPAddress(networkDevice.Index, ipAddress, underlyingBufferSize, out size);
                    }
                    catch (Exception ex)
                    {
                        m_logger.LogError("Error on SDI_getIPAddress(): " + ex.Message, LogCat.Network);
                        return ReturnStatusType.FinishedFailError;
                    }

                    
                    networkDevice.IPv4Address = ipAddress.ToString();                    
                }

                if ((networkDevice.IPv4Address.ToString() != string.Empty) && (networkDevice.IPv4Address.ToString() != "IPv6"))
                {
                    // Reads the host name only when the device has none yet, again without
                    // checking the return code.
                    if (networkDevice.HostName == null)
                    {
                        System.Text.StringBuilder hostName = new System.Text.StringBuilder((int)underlyingBufferSize);
                        try
                        {
                            sdiReturnCode = m_sdiSdk.GetHostName(networkDevice.Index, hostName, underlyingBufferSize, out size);
                        }
                        catch (Exception ex)
                        {
                            m_logger.LogError("Error on SDI_getHostName(): " + ex.Message, LogCat.Network);
                            return ReturnStatusType.FinishedFailError;
                        }
                        networkDevice.HostName = hostName.ToString();
                                                
                    } 

                    //IPv4 Hostname takes precedence
                    m_printerPort.HostNameOrIPAddress = networkDevice.HostName;
                }
                else
                {
                    m_printerPort.HostNameOrIPAddress = networkDevice.IPv4Address;
                }


                // The port name is the one from RecommendPortName at the start of this call.
                m_printerPort.PortName = buffer.ToString();


                m_logger.LogInfo("BuildIPPrintPath succeeded.", LogCat.Network);
                return ReturnStatusType.Successful;

                
            }
            else
            {
                // Failure from the SDK print-path call leaves m_printerPort unchanged and reports
                // FinishedFailError.
                m_logger.LogInfo("SDI_buildIPPrintPath failed, return code = " + sdiReturnCode.ToString(), LogCat.Network);
                return ReturnStatusType.FinishedFailError;
            }

        }



        																							   
		public Installer_NetworkPrinter SearchForMatchingDevice(int numberOfRetries, Installer_NetworkPrinter networkDevice, string searchString, WsowApInfo wsowApFound)
		{
            // A MAC address is required because the final search matches on it; without one the
            // method returns null without searching.
            if (string.IsNullOrEmpty(networkDevice.HardwareAddress))
			{
				return null;
			}
			string tgtMac = networkDevice.HardwareAddress.ToLowerInvariant();
			string tgtHostname = networkDevice.HostName;
		    // Reset once per search, not per attempt, so shown progress keeps climbing across
		    // retries.
		    m_wsowProgress = 0;

			// Wsow progress indicator needs to be reset.

            m_logger.LogInfo("Starting search for device: " + searchString, LogCat.Application);
		    // With access-point info, up to numberOfRetries targeted IP searches run first,
		    // matching on StaIpV4Address; if none matches, the full MAC search below still runs.
		    // Zero or negative retries skip both loops and return null.
		    if (wsowApFound != null)
		    {
                // Device was found via Mac Address Discovery use IP search first to find device for Wsow so config http server can be found for pnp config.

		        for (int i = 0; i < numberOfRetries; i++)
		        {
					m_logger.LogInfo("Starting search (" + i + ") for all devices. ", LogCat.Application);
		            // An attempt that does not return Started is skipped at once, without waiting
		            // or reading devices.
		            if (ReturnStatusType.Started == StartDeviceDiscovery(searchString, wsowApFound.StaIpV4Address, DeviceDiscoveryType.TypeIP))
		            {
		                // Blocks until IsDeviceDiscoveryDone turns true; this wait has no timeout
		                // of its own.
		                WaitForDeviceDiscoveryToComplete();
		                List<Installer_NetworkPrinter> foundDevices = GetDiscoveredDevices();
                        m_logger.LogInfo("found " + foundDevices.Count + " devices", LogCat.Application);
		                foreach (Installer_NetworkPrinter foundHw in foundDevices)
		                {
                            m_logger.LogInfo("IPv4 address found: " + wsowApFound.StaIpV4Address, LogCat.Application);
		                    // Plain string equality, so an address the scan replaced with "IPv6"
		                    // never matches here.
		                    if (foundHw.IPv4Address == wsowApFound.StaIpV4Address)
		                    {
                                m_logger.LogInfo("Found Matching Device at " + foundHw.IPv4Address, LogCat.Application);
		                        return foundHw;
		                    }
		                }
		            }
		        }
		    }

			for (int i = 0; i < numberOfRetries; i++)
			{
				m_logger.LogInfo("Starting search (" + i + ") for all devices. ", LogCat.Application);
				// Full-network search; the empty inputString is ignored for TypeAll.
				if (ReturnStatusType.Started == StartDeviceDiscovery(searchString, string.Empty, DeviceDiscoveryType.TypeAll))
				{
					WaitForDeviceDiscoveryToComplete();
					List<Installer_NetworkPrinter> foundDevices = GetDiscoveredDevices();
					m_logger.LogInfo("found " + foundDevices.Count + " devices", LogCat.Application);
					foreach (Installer_NetworkPrinter foundHw in foundDevices)
					{
						m_logger.LogInfo("HW address found: " + foundHw.HardwareAddress, LogCat.Application);
						// Both sides are lowercased, so the MAC match ignores case;
						// GetDiscoveredDevices only returns devices whose MAC read succeeded, so
						// HardwareAddress is set.
						if ((foundHw.HardwareAddress.ToLowerInvariant() == tgtMac))
						{
                             m_logger.LogInfo("Found Matching Device at " + foundHw.IPv4Address, LogCat.Application);
							return foundHw;
						}
					}
				}
			}
		    // Reached when every attempt failed to start or found no match.
		    return null;
		}

		/// <summary>
		/// Waits for device discovery to complete
		/// </summary>       
		private void WaitForDeviceDiscoveryToComplete()
		{
            // Polls once a second and adds 0.5 each time. For example, 10 seconds of waiting shows
            // step 5, and 198 seconds reach the 99 cap.
            while (IsDeviceDiscoveryDone == false)
			{
				   m_wsowProgress += .5;
				  ProgressStatusFireEvent();
				   System.Threading.Thread.Sleep(1000);
             
			}
		}

		private void ProgressStatusFireEvent()
		{
		    // The cap is written back into m_wsowProgress, so once it reaches 99 it stays there
		    // until the next search resets it.
		    if (m_wsowProgress > 99)
		    {
		        m_wsowProgress = 99;
		    }
			// Unlike the discovery callback, this builds a new event object for every report.
			StatusEventData sed = new StatusEventData();
			sed.EventType = StatusEventType.WsowSearchStatus;
			sed.Text = "WsowSearchStatus";
			sed.CurrentStatus = ReturnStatusType.Successful;
			sed.IsCritical = false;
			sed.PDUEngineName = StatusEventType.Network.ToString();
			sed.PDUName = string.Empty;
			sed.Priority = 0;
			sed.NumberOfSteps = 100;
			// The cast truncates, so 2.5 is reported as step 2.
			sed.CurrentStep = (int)m_wsowProgress;
			FireStatusEvent("WsowSearchStatus", sed);
		}

        /// <summary>
        /// this method is called by the SDI SDK 
        /// progress is usually 0-100, 100 being the best progress indicator for when the device discovery is complete
        /// </summary>
        /// <param name="progress">likely between 0-100, if this is set to 100 - its over, so we need to notify the installer that it is done</param>
        /// <param name="pPrivateData">not used</param>
        /// <param name="done">we ignore this return code from SDI SDK - all it does is indicate if it cancelled, but SDI SDK tells us it isn't done when stopDiscovery was explicitly called...</param>
        /// <returns>always true</returns>

        private bool callbackStatusFireEvent(UInt32 progress, IntPtr pPrivateData, bool done)
        {
            // Values above 100 are clamped, so IsDeviceDiscoveryDone, which tests for exactly 100,
            // still sees completion.
            if (progress > 100)
            {
                progress = 100;
            }

            // Built on the first callback only; later callbacks change just CurrentStep on the
            // same object.
            if (m_sed == null)
            {
                m_sed = new StatusEventData();
                m_sed.EventType = StatusEventType.Network;
                m_sed.Text = "NetworkDeviceDiscoveryStatus";
                m_sed.CurrentStatus = ReturnStatusType.Successful;
                m_sed.IsCritical = false;
                m_sed.PDUEngineName = StatusEventType.Network.ToString();
                m_sed.PDUName = string.Empty;
                m_sed.Priority = 0;
                m_sed.NumberOfSteps = 100; //we report the progress as a percentage, so 0-100
            }

            // The field shared with IsDeviceDiscoveryDone, DeviceDiscoveryPercentComplete and
            // StopDeviceDiscovery.
            m_percentComplete = (int)progress;

            m_sed.CurrentStep = m_percentComplete;

            FireStatusEvent("NetworkDeviceDiscoveryStatus", m_sed);

            // The completion event fires every time 100 is reported, so a repeated 100 from the
            // SDK raises it again.
            if (progress == 100)
            {
                CompletionEventData cEvtData = new CompletionEventData(StatusEventType.Network, ReturnStatusType.Successful);

                FireNetworkDeviceDiscoveryCompleteEvent("NetworkDeviceDiscoveryComplete", cEvtData);


            }

            return true;
        }






        #region Event handling

        /// <summary>
        /// Fires the event to inform that the device discovery is complete
        /// </summary>
        /// <param name="sender">sender of the event</param>
        /// <param name="networkDeviceDiscoveryData">completion data</param>
        private void FireNetworkDeviceDiscoveryCompleteEvent(string sender, CompletionEventData networkDeviceDiscoveryData)
        {

            // With no subscribers nothing happens; otherwise handlers run synchronously on
            // whatever thread invoked this method, with the event name string as sender.
            if (NetworkDeviceDiscoveryComplete != null)
            {
                m_logger.LogInfo("Firing NetworkDeviceDiscoveryComplete event", LogCat.Installation);
                NetworkDeviceDiscoveryComplete(sender, networkDeviceDiscoveryData);

            }

        }

        
        private void FireStatusEvent(string sender, StatusEventData statusData)
        {
            // Same pattern as the completion event: nothing without subscribers, otherwise
            // synchronous handlers receiving the name string as sender.
            if (StatusEvent != null)
            {
                m_logger.LogInfo("Firing StatusEvent event, percent complete = " + statusData.CurrentStep.ToString(), LogCat.Installation);
                StatusEvent(sender, statusData);
            }
        }
        #endregion
    }
}
