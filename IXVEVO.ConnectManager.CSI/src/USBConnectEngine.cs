using System;
using System.Linq;
using System.Management;
using System.Text.RegularExpressions;
using System.Threading;
using System.Collections.Generic;
using IXVEVO.CommonTools.CSI;
using IXVEVO.InstallConfig.CSI;
namespace IXVEVO.ConnectManager.CSI
{
    public class USBConnectEngine : IUSBConnectEngine
    {
        #region Constants

        private const string Dot4PrtPrefix = @"DOT4PRT\";
        private const string UsbPrintPrefix = @"USBPRINT\";
        private const string CompositeUsbDeviceNamePrefix = "USB";
        private const string Dot4UsbDeviceNamePrefix = "DOT4";
        private const string m_smartInstallCDRomPnPID = "CDROM&VEN_HP&PROD_SMART_INSTALL";
        private const string m_notRootVidPidMatch = @"VID_....&PID_....&";
        /// <summary>
        /// Four characters follow VID_ and PID_ in this pattern, and it must be followed by an
        /// ampersand, so IDs ending at the PID do not match.
        /// </summary>
        private const int m_waitCycleTimeMSec   = 500;  // How long to wait before checking to see if the finish event
                                                        // has fired.  After each check, we will then poll to see if
                                                        // PnP has indicated that antying is finished.
        private const int m_numWaitCyclesToPoll = 20;   // How many wait cycles to go through before polling to see if
                                                        // the printer instance has been created.
        #endregion
        #region Member Variables

        private readonly ILogger m_logger;
        private readonly IUserErrors m_userErrors;
        private readonly IInstallerConfig m_installerConfig;
        private readonly ISystemPrinterProperties m_systemPrinterProperties;
        private readonly IRegistryMarshaller m_registryMarshaller;
      private List<string> m_deviceIDList = new List<string>();
        private List<string> m_devNodeListAtStart = null; // keep track of instanceIDs for RecBusEnumerator's identified at start so we do not count them
        private List<string> m_ourGoodDevNodes = null;    // list of DevNodes we have to be good
        private List<string> m_ourBadDevNodes = null;     // list of DevNodes with bad configCode - maybe they will go away
        private List<string> m_usbPnPDeviceID = new List<string>();
        private ManagementEventWatcher m_USBPluginWatcher = null;
        private EventWaitHandle m_stopEvent = null;
        private readonly object m_stopEventLock = new object(); // the wait thread closes m_stopEvent while others may set it
        private bool m_listeningForPnPStart = false;
        private bool m_listeningForPnPComplete = false;
        private bool m_pnpDidNotComplete = false;
        private bool m_checkingDevNodes = false;          // a flag for safety to limit to running one thread
        private bool m_keepWaiting = true;
        private bool m_firstDevNodeCheck = true;
        /// <summary>
        /// Starting as true puts CheckDevNodes into the shared VID/PID path, which matches models
        /// by ParbID in hardware IDs.
        /// </summary>
        private bool m_dupVIDinModels = true;  // assume that the have some models with duplicate VID's, so handle this case.
        private List<string> m_insertedDevice = new List<string>(); // to prevent plugin events from happening multiple times 
        private string m_foundParbID = string.Empty;  // to keep track of the model we find by ParbID so we can get the correct VidPidID
        private string m_ourDevice = string.Empty;  // to fine-tune our device count, such that when complete, we have found our device and all listed devNodes so we can stop PnP
        private int m_ourDevicesDevNodes = 0;       // count the number of dev nodes matching ours - when this equals the number of devNodes for our device, then we can stop PnP
        private int m_ourDevicesDevNodesMax = 0;    // count the number of dev nodes for our device - we would only expect one - but the RecBusEnumerator messes that up sometimes
        private int m_percentOfThreadTimeoutToWait = 60; // The timeout used in this thread is set by the thread that invokes this library
        private bool m_firstCycleAfterWaitTime = true;
        private Thread m_listenForPnPConnectCompleteThread = null;
        private Thread m_waitForFinishEventThread = null;
        private System.Threading.Timer m_threadWatchDogTimer = null;
        private int m_numWaitCyclesAfterPnPComplete = 0;
        private DateTime m_startCheckingForDeviceInstanceTime;
        private int m_initialNumPrinterInstances = 0;
        private int m_numWaitCyclesbeforeUninstallIfPnPIsRunning = 8; //just increases timeout
        #endregion
        #region Constructor

        public USBConnectEngine(ILogger             logger,
                                IUserErrors         userErrors,
                                IInstallerConfig  installerConfig,
                                ISystemPrinterProperties systemPrinterProperties,
                                IRegistryMarshaller      registryMarshaller)
        {
            m_logger                = logger;
            m_userErrors            = userErrors;
            m_installerConfig       = installerConfig;
            m_systemPrinterProperties = systemPrinterProperties;
            m_registryMarshaller = registryMarshaller;
            CurrentPrinterPortName = string.Empty;

            ResetMemberVariables();
            m_logger.LogInfo("Constructor called.", LogCat.USB);
        }
        #endregion
        #region Properties

        public string CurrentPrinterPortName { get; set; }
        public int ThreadTimeoutSeconds { get; set; }
        private string PrintDriverName { get; set; }

        #endregion


        public ReturnStatusType SuppressPnP()
      {
         return ReturnStatusType.FinishedSuccess;
      }
      public  ReturnStatusType UnsuppressPnP()
      {
         return ReturnStatusType.FinishedSuccess;
      }
      #region Public Functions

      public ReturnStatusType ListenForPnPEvents()
        {
            m_logger.LogInfo("Entry... ", LogCat.USB);

            // create these objects here since they might be referenced elsewhere
            // before they need to be used.
            m_listenForPnPConnectCompleteThread = new Thread(ThreadedListenForPnPConnectComplete);
            m_waitForFinishEventThread          = new Thread(ThreadedWaitForFinishEvent);
            m_logger.LogInfo("Thread objects created.", LogCat.USB);

            // create but do not enable the thread watch dog timer yet
            m_threadWatchDogTimer = new Timer(
                                            new TimerCallback(AbortThreadOnTimeout),
                                            null,
                                            System.Threading.Timeout.Infinite,
                                            System.Threading.Timeout.Infinite);
            m_logger.LogInfo("PnP Thread watch dog timer object created.", LogCat.USB);

            // Get the current number of printer instances so we can later check to see if it has increased.
            PrintDriverName = GetPrinterDriverName();
            if (string.IsNullOrEmpty(PrintDriverName) == false)
            {
                List<string> printerInstances = m_systemPrinterProperties.GetPrinterInstances(PrintDriverName);
                if (printerInstances.IsNotNull())
                {
                    // The baseline count lets DidPrinterInstanceGetCreated treat only an increase
                    // as a new printer.
                    m_initialNumPrinterInstances = printerInstances.Count;
                }
            }
          
            m_logger.LogInfo("Currently there are " +
                            m_initialNumPrinterInstances +
                            " printer instances associated with PrintDriverName = " +
                            PrintDriverName +
                            ".", LogCat.USB);

            ReturnStatusType returnValue = ListenForPnPConnectDisconnect();
            if (returnValue == ReturnStatusType.FinishedSuccess)
            {
                returnValue = ListenForPnPConnectComplete();
            }

            return returnValue;
        } // ListenForPnPEvents
        public ReturnStatusType StopListeningForPnPEvents()
        {
            m_logger.LogInfo("Entry... ", LogCat.USB);

            ReturnStatusType returnValue = StopListeningForPnPConnectComplete();
            if (returnValue == ReturnStatusType.FinishedSuccess)
            {
                returnValue = StopListeningForPnPConnectDisconnect();
            }
            StopThreadWatchDogTimer();
            // The session's flags, lists and counters are reset for the next ListenForPnPEvents.
            ResetMemberVariables();

            return returnValue;
        } // StopListeningForPnPEvents

        public ReturnStatusType ListenForPnPConnectDisconnect()
        {
            ReturnStatusType returnValue = ReturnStatusType.FinishedSuccess;
            if (m_listeningForPnPStart == false)
            {
                m_listeningForPnPStart = true;
                try
                {
                    WqlEventQuery query         = new WqlEventQuery();
                    query.EventClassName        = @"__InstanceOperationEvent";
                    // WMI polls for these events every three seconds, so plug and unplug notices
                    // can lag by that long.
                    query.WithinInterval        = new TimeSpan(0,0,3);
                    query.Condition             = @"TargetInstance ISA 'Win32_USBControllerDevice' ";
                    m_logger.LogInfo("Setting up and Starting the USBPluginWatcher event watcher.", LogCat.USB);
                    m_USBPluginWatcher         = new ManagementEventWatcher(query);

                    m_USBPluginWatcher.EventArrived += UsbEventArrived;
                    m_USBPluginWatcher.Start();
                }
                catch (Exception ex)
                {
                    // Explicitly stop listening for a PnP connect/disconnect, since we
                    // failed partially through this function. 
                    StopListeningForPnPConnectDisconnect();

                    m_logger.LogError("Exception encountered during ListenForPnPConnectDisconnect():  " +
                                      ex.Message,
                                      LogCat.USB);

                    // SetError() not being used since we don't know what specifically caused the problem.
                    returnValue = ReturnStatusType.FinishedFailError;
                }
            }
            m_logger.LogInfo("Returning: " + returnValue, LogCat.USB);
            return returnValue;
        } // ListenForPnPConnectDisconnect
        public ReturnStatusType StopListeningForPnPConnectDisconnect()
        {
            ReturnStatusType returnValue = ReturnStatusType.FinishedSuccess;
            if (m_listeningForPnPStart == true)
            {
                m_listeningForPnPStart = false;
                if (m_USBPluginWatcher != null)
                {
                   try
                    {
                        m_logger.LogInfo("Stopping and Disposing the USBPluginWatcher event watcher.", LogCat.USB);
                        m_USBPluginWatcher.EventArrived -= UsbEventArrived; // release any listeners
                        m_USBPluginWatcher.Stop();
                        m_USBPluginWatcher.Dispose();
                        
                    }
                    catch (Exception ex)
                    {
                        m_logger.LogError("Exception encountered during StopListeningForPnPConnectDisconnect():  " +
                                          ex.Message,
                                          LogCat.USB);

                        // SetError() not being used since we don't know what specifically caused the problem.
                        returnValue = ReturnStatusType.FinishedFailError;
                    }
                }
            }
            m_logger.LogInfo("Returning: " + returnValue, LogCat.USB);
            return returnValue;
        } // StopListeningForPnPConnectDisconnect

        /// <summary>
        /// Starts a thread that monitors the device manager and wait till our device is fully ready.
        /// As each device node is certified, it fires the StatusEvent event.
        /// When it is entirely finished, it fires the PnPConnectComplete event.
        /// </summary>
        public ReturnStatusType ListenForPnPConnectComplete()
        {
            ReturnStatusType returnValue = ReturnStatusType.FinishedSuccess;
            if (m_listeningForPnPComplete == false)
            {
                m_listeningForPnPComplete = true;
                if (m_installerConfig.ProductInfo.Models != null && m_installerConfig.ProductInfo.Models.Count > 0)
                {
                    if (m_stopEvent == null)
                    {
                        m_stopEvent = new EventWaitHandle(false, EventResetMode.ManualReset);
                    }
                    m_logger.LogInfo("Starting new thread for ThreadedListenForPnPConnectComplete()", LogCat.USB);
                    // Both thread objects are made in ListenForPnPEvents; a Thread cannot be
                    // started twice, so calling this again without a new ListenForPnPEvents fails.
                    m_listenForPnPConnectCompleteThread.Start();
                }
                else
                {
                    m_logger.LogError("No models or models not initialized in ListenForPnPConnectComplete().", LogCat.USB);
                    returnValue = ReturnStatusType.FinishedFailError;
                }
            }
            m_logger.LogInfo("Returning: " + returnValue, LogCat.USB);
            return returnValue;
        }
        public ReturnStatusType StopListeningForPnPConnectComplete()
        {
            ReturnStatusType returnValue = ReturnStatusType.FinishedSuccess;
            if (m_listeningForPnPComplete == true)
            {
                m_listeningForPnPComplete = false;
                lock (m_stopEventLock)
                if (m_stopEvent.IsNotNull())
                {
                    returnValue = ReturnStatusType.FinishedSuccess;

                    if (m_stopEvent.Set() == true)
                    {
                        m_logger.LogInfo("Stop event set in StopListeningForPnPConnectComplete().", LogCat.USB);
                        m_pnpDidNotComplete = true;
                    }
                    else
                    {
                        m_logger.LogError("Failed to set the stop event in StopListeningForPnPConnectComplete().", LogCat.USB);
                        returnValue = ReturnStatusType.FinishedFailError;
                    }
                }
                else
                {
                    m_logger.LogInfo("Stop event object is null.  Nothing to do.", LogCat.USB);
                }
            }
            m_logger.LogInfo("Returning: " + returnValue, LogCat.USB);
            return returnValue;

        } // StopListeningForPnPConnectComplete

        public bool IsSupportedDeviceConnectedOnUSB()
        {
            m_logger.LogInfo("Checking to see if a device has been removed", LogCat.USB);
            const int MAX_TRIES = 4;

            int tries = 0; // keep trying to query for the device, because sometimes its going to be already installed, sometimes not.
            while (tries < MAX_TRIES)
            {
                try
                {
                    using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_PnPEntity"))
                    {
                        foreach (ManagementObject queryObj in searcher.Get())
                        {
                            queryObj.Get();
                            if (queryObj.Properties.Count != 0)
                            {
                                if (DeviceMatchesModel(queryObj.Properties))
                                {
                                    LogDeviceInfo(queryObj);
                                    return true;
                                }
                            }
                        }
                        return false;  // when no exceptions arise
                    }
                }
                catch (Exception exception)
                {
                    m_logger.LogError(exception, LogCat.USB);
                    // The attempt counter is only advanced on an exception; a completed
                    // enumeration returns immediately, so at most four failed WMI queries are made
                    // before giving up with false.
                    m_logger.LogError("caught error on try " + tries + "of " + MAX_TRIES, LogCat.USB);
                    tries++;
                }
            }
            m_logger.LogError("we were not able to successfully determine if a device matches. returning false", LogCat.USB);
            return false;

        }

        public ReturnStatusType RemoveAllUSBEndPoints()
        {
            List<string> modelsToRemove = new List<string>();
            string prefix = m_installerConfig.ProductInfo.USBBusEnum;

            foreach (ModelInfoData model in m_installerConfig.ProductInfo.Models)
            {
                // The ParbID entry is prefixed with the bus enumerator name and a double
                // backslash, and both entries are made into substring regexes matched against
                // lower-cased hardware IDs.
                AddUniqueModel(modelsToRemove, prefix + @"\\" + model.ParbID);
                AddUniqueModel(modelsToRemove, model.UsbID);
            }

            List<Regex> modelsToRemoveRegex = new List<Regex>();
            modelsToRemove.ForEach(modelString => modelsToRemoveRegex.Add(GetRegexSubStringMatch(modelString)));

            return RemoveRegexListEndpoints(modelsToRemoveRegex);
        }

        private ReturnStatusType RemoveRegexListEndpoints(List<Regex> modelsToRemove)
        {
            // Removal waits for the PnP threads so devices are not removed from under a running
            // install; the wait gives up after 9 cycles of 500 ms, about 4.5 seconds.
            WaitForPnPThread();
            int returnValue = 0;

            using (var deviceObject = new DeviceObject(m_logger))
            {
                modelsToRemove.ForEach(
                    m =>
                    {
                        // Each regex gives its count of failed removals, and 1000 or more for an
                        // exception; any non-zero total is reported as failure.
                        returnValue += RemoveStack(deviceObject, m, 4);
                    });
            }
            m_logger.LogInfo("Finished attempting to remove listed USB EndPoints based on Regular Expression. Return value = " + returnValue, LogCat.USB);

            if (returnValue == 0)
            {
                return ReturnStatusType.FinishedSuccess;
            }
            else
            {
                m_logger.LogInfo(returnValue + " not = to 0, so returning FinishedFailError", LogCat.USB);
                return ReturnStatusType.FinishedFailError;
            }
        }

        public ReturnStatusType RemovePrintEndPointsForSmartInstall()
        {
            List<string> modelsToRemove = new List<string>();
            List<string> modelsToRemoveRegex = new List<string>();
            List<Regex> modelsToRemoveRegexModelString = new List<Regex>();

            foreach (ModelInfoData model in m_installerConfig.ProductInfo.Models)
            {
                AddUniqueModel(modelsToRemove, model.ParbID);
                AddUniqueModel(modelsToRemoveRegex, model.UsbID);
            }

            modelsToRemove.ForEach(modelString => modelsToRemoveRegexModelString.Add(GetRegexSubStringMatch(modelString)));
            // UsbID patterns must be followed by an interface suffix such as mi_00, so only
            // interface nodes are removed and not the composite parent.
            modelsToRemoveRegex.ForEach(modelString => modelsToRemoveRegexModelString.Add(GetNonSmartInstallSubStringMatch(modelString)));
            modelsToRemoveRegexModelString.ForEach(modelRegex => m_logger.LogInfo("added Regex model to the list: " + modelRegex, LogCat.USB));
            
            ReturnStatusType returnValue = RemoveRegexListEndpoints(modelsToRemoveRegexModelString);
            return returnValue;
        }
        private Regex GetNonSmartInstallSubStringMatch(string modelString)
        {
            // Model strings are put into the pattern without escaping, so characters such as & or
            // . in them act as regex syntax.
            return new Regex(@".*" + modelString.ToLowerInvariant() + @".*mi_\d\d");
        }
        private Regex GetRegexSubStringMatch(string modelString)
        {
            return new Regex(@".*" + modelString.ToLowerInvariant() + @".*");
        }

        private void AddUniqueModel(List<string> modelsToRemove, string modelToAdd)
        {
            if (modelsToRemove.Contains(modelToAdd) == false)
            {
                modelsToRemove.Add(modelToAdd);
            }
        }

        public ReturnStatusType RemoveUsbSowIo()
        {
            // wait for the PnP thread to finish so that we don't remove the 
            // devices from under PnP
            WaitForPnPThread();
            return RemoveUSBSOWStack(2);
        }
        public void Cancel()
        {   // If we abort and remove EndPoint(s), we will get a pnpDisconnect event
            m_logger.LogInfo("Entry.", LogCat.USB);
            AbortThreads();
            StopListeningForPnPEvents();
        }

        #endregion
        #region Events

        public event EventHandler PnPConnectStart;
        public event EventHandler PnPConnectComplete;
        public event EventHandler StatusEvent;
        public event EventHandler PnPDisconnect;

        #endregion
        #region Event Properties

        private bool IsPnPStarted { get; set; }
        private bool IsPnPCompleted { get; set; }

        #endregion
        #region Event Functions

        private void FirePnPConnectStartEvent(string sender, CompletionEventData pnpConnectStartData)
        {
            if (PnPConnectStart != null)
            {
                // Start is fired once per session; later plug-in events for other nodes only log
                // and do not restart the watchdog.
                if (IsPnPStarted == false)
                {
                    m_logger.LogInfo("Firing PnPConnectStart event", LogCat.Event);
                    PnPConnectStart(sender, pnpConnectStartData);
                    StartThreadWatchDogTimer();
                    IsPnPStarted = true;
                }
            }
            else
            {
                m_logger.LogInfo("Attempted to Fire PnPConnectStart event, but Nobody's subscribed to this event.", LogCat.Event);
            }
        }
        private void FirePnPConnectCompleteEvent(string sender, CompletionEventData pnpConnectCompleteData)
        {
            if (PnPConnectComplete != null)
            {
                m_logger.LogInfo("Firing PnPConnectComplete event", LogCat.Event);
                // The completed flag is set before subscribers run so a disconnect raised during
                // their handling is not treated as a mid-PnP cable failure.
                IsPnPCompleted = true;
                PnPConnectComplete(sender, pnpConnectCompleteData);
                StopThreadWatchDogTimer();
            }
            else
            {
                m_logger.LogInfo("Attempted to Fire PnPConnectComplete event, but Nobody's subscribed to this event.", LogCat.Event);
            }
        }
        private void FireStatusEvent(string sender, StatusEventData statusData)
        {
            if (StatusEvent != null)
            {
                m_logger.LogInfo("Firing Status event", LogCat.Event);
                StatusEvent(sender, statusData);
            }
            else
            {
                m_logger.LogInfo("Attempted to Fire StatusEvent, but Nobody's subscribed to this event.", LogCat.Event);
            }
        }
        private void FirePnPDisconnectEvent(string sender, CompletionEventData pnpDisconnectData, bool isAbortRequested)
        {
            // Only a disconnect after start and before completion counts as a cable failure; it
            // turns the event status into a failure and aborts the threads before listeners are
            // told.
            if (IsPnPStarted && !IsPnPCompleted && isAbortRequested)
            {
                pnpDisconnectData.Status = ReturnStatusType.FinishedFailError;             
                AbortThreadOnDisconnect();
            }
            if (PnPDisconnect != null)
            {
                m_logger.LogInfo("Firing PnPDisconnect event. isAbortRequested = " + isAbortRequested, LogCat.Event);
                PnPDisconnect(sender, pnpDisconnectData);
            }
            else
            {
                m_logger.LogInfo("Attempted to Fire PnPDisconnect event, but Nobody's subscribed to this event.", LogCat.Event);
            }
        }

        #endregion
        #region Private Functions

        private void WaitForPnPThread()
        {
            m_logger.LogInfo("Checking if PnPThread is still running", LogCat.USB);
            int count = 0;
            if(m_waitForFinishEventThread.IsNull() || m_listenForPnPConnectCompleteThread.IsNull())
            {
                m_logger.LogInfo("one of these threads is null, returning", LogCat.USB);
                return;
            }
            while (m_waitForFinishEventThread.IsAlive || m_listenForPnPConnectCompleteThread.IsAlive)
            {
                m_logger.LogInfo("Waiting for PnPThread: count= " + count, LogCat.USB);
                Thread.Sleep(m_waitCycleTimeMSec);
                count++;
                // Nine 500 ms cycles at most, after which the caller continues even if the threads
                // are still running.
                if (count > m_numWaitCyclesbeforeUninstallIfPnPIsRunning) // no return value yet
                {
                    m_logger.LogInfo("Done waiting for PnPThread: count= " + count, LogCat.USB);
                    break;
                }
            }
            m_logger.LogInfo("Finished waiting for PnPThread: count= " + count, LogCat.USB);
        }

        private bool DeviceMatchesModel(PropertyDataCollection propertyDataCollection)
        {
            string deviceID = propertyDataCollection["DeviceID"].Value.ToString();
            // Only IDs starting with USB or DOT4 are compared with the models; all others never
            // match.
            if (deviceID.StartsWith(CompositeUsbDeviceNamePrefix, StringComparison.InvariantCultureIgnoreCase) ||
                deviceID.StartsWith(Dot4UsbDeviceNamePrefix, StringComparison.InvariantCultureIgnoreCase))
            {
                List<string> portionOfPropertyDataForMatch = new List<string>();
                // Hardware IDs are only added from major version 6 on; earlier systems match on
                // PNPDeviceID and DeviceID alone.
                if (Environment.OSVersion.Version.Major >= 6)
                {
                    string[] deviceHardwareIDs = propertyDataCollection["HardwareID"].Value as string[];
                    if (deviceHardwareIDs != null)
                    {
                        portionOfPropertyDataForMatch.AddRange(deviceHardwareIDs.ToList());
                    }
                }
                m_logger.LogInfo("Gathering PNPDeviceID to add to list ", LogCat.USB);
                portionOfPropertyDataForMatch.Add(propertyDataCollection["PNPDeviceID"].Value.ToString());
                m_logger.LogInfo("Gathering DeviceID to add to list ", LogCat.USB);
                portionOfPropertyDataForMatch.Add(deviceID);
                m_logger.LogInfo("checking Devices " + portionOfPropertyDataForMatch.Count(), LogCat.USB);
                foreach (string id in portionOfPropertyDataForMatch)
                {
                    // Any model whose ParbID or UsbID appears in any gathered ID, ignoring case,
                    // counts as a match.
                    if (m_installerConfig.ProductInfo.Models.Any(m => StringExtensions.ContainsIgnoreCase(id, m.ParbID) || StringExtensions.ContainsIgnoreCase(id, m.UsbID)))
                    {
                        m_logger.LogInfo("A matching Device was plugged in, returning true: " + id, LogCat.USB);
                        return true;
                    }
                }
            }
            return false;
        }
        private void SetCurrentPrinterPortName(string deviceID)
        {
            string portName = ReadPortNameFromRegistry(deviceID);
            // The device ID is parsed only for USBPRINT IDs and only when the registry gives no
            // port name; the name is left unchanged when both fail.
            if (portName == null && deviceID.StartsWith(UsbPrintPrefix, StringComparison.InvariantCultureIgnoreCase))
            {
                portName = ReadPortNameFromDeviceId(deviceID);
            }
            if (portName == null)
            {
                m_logger.LogError("PrinterPortName could not be set.", LogCat.USB);
            }
            else
            {
                CurrentPrinterPortName = portName;
                m_logger.LogInfo("PrinterPortName set to: " + CurrentPrinterPortName, LogCat.USB);
            }
        }

      
        private void WriteDeviceInfo(PropertyData prop)
        {
            try
            {
                string propName = prop.Name;
                if (prop.IsArray) //applies to string[] props
                {
                    string[] propArray = (string[])prop.Value;
                    for (int x = 0; x < propArray.Length; x++)
                    {
                        // Logging problems such as a null value or a non-string array are
                        // swallowed so one bad property does not stop the dump.
                        string pArStr = (string)propArray[x];
                        m_logger.LogInfo(propName + " - " + pArStr, LogCat.USB);
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(prop.Value.ToString()))
                    {
                        m_logger.LogInfo(propName + " - " + prop.Value, LogCat.USB);
                    }
                }
            }
            catch (Exception)
            {
                
            }
        }
        private void LogDeviceInfo(ManagementObject mgtObject)
        {
            foreach (PropertyData prop in mgtObject.Properties)
            {
                WriteDeviceInfo(prop);
            }
        }
        private void UsbEventArrived(object sender, EventArrivedEventArgs eventArgs)
        {
            try
            {
                ManagementBaseObject mbo = (ManagementBaseObject)eventArgs.NewEvent["TargetInstance"];

                ManagementBaseObject showEvent = eventArgs.NewEvent;
                m_logger.LogInfo("USBEventArrived " + showEvent.ClassPath.ClassName, LogCat.USB);
                // The Dependent reference of the USB controller association names the device
                // entity whose properties are read below.
                using (ManagementObject mgtObject = new ManagementObject(mbo["Dependent"].ToString()))
                {
                    if (showEvent.ClassPath.ClassName == "__InstanceCreationEvent")
                    {
                        // Without Get the object has only its path; an empty property set after
                        // Get means the device is already gone.
                        mgtObject.Get(); //required to get the further details
                        if (mgtObject.Properties.Count == 0)
                        {
                            m_logger.LogInfo("No further device properties, device removed? ", LogCat.USB);
                            m_logger.LogWarning("Device removed - not handling this event", LogCat.USB);
                            return;
                        }
                        m_logger.LogInfo("Handling InstanceCreationEvent. mgtObject.Path.Path: " + mgtObject.Path.Path, LogCat.USB);

                        string deviceIDProperty = mgtObject.Properties["DeviceID"].Value.ToString();
                        m_logger.LogInfo("deviceIDProperty = " + deviceIDProperty, LogCat.USB);
                        LogDeviceInfo(mgtObject);

                        if (m_installerConfig == null || m_installerConfig.ProductInfo == null)
                        {
                            m_logger.LogInfo("InstallConfig or ProductInfo is null", LogCat.USB);
                            return;
                        }

                        // USBPRINT\ROOT_HUB30\4&1CB211FA&0&1
                        bool isUsbPrintDeviceOnXp = false;
                        // Below major version 6 only a product regex against the device ID decides
                        // whether this is our print device, in addition to the model match.
                        if (Environment.OSVersion.Version.Major < 6)
                        {
                            if (m_installerConfig.ProductInfo.XpUsbDeviceIdRegex.IsMatch(deviceIDProperty))
                            {
                                m_logger.LogInfo("setting isUsbPrintDeviceOnXp to true, propertyValue is USBPrint & OSVersion < 6: " + deviceIDProperty, LogCat.USB);
                                isUsbPrintDeviceOnXp = true;
                            }
                        }

                        if (isUsbPrintDeviceOnXp || DeviceMatchesModel(mgtObject.Properties))
                        {
                            m_logger.LogInfo("Checking to see if deviceIDProperty starts with recognized prefix.", LogCat.USB);
                            m_logger.LogInfo("  - deviceIDProperty = " + deviceIDProperty, LogCat.USB);
                            m_logger.LogInfo("  - Dot4PrtPrefix    = " + Dot4PrtPrefix, LogCat.USB);
                            m_logger.LogInfo("  - UsbPrintPrefix   = " + UsbPrintPrefix, LogCat.USB);
                            if (deviceIDProperty.StartsWith(Dot4PrtPrefix, StringComparison.InvariantCultureIgnoreCase) ||
                                deviceIDProperty.StartsWith(UsbPrintPrefix, StringComparison.InvariantCultureIgnoreCase))
                            {
                                SetCurrentPrinterPortName(deviceIDProperty);
                            }

                            // in start event - do not fire start event if already seen this endpoint.   (re-enumeration can cause this to happen)
                            if (m_insertedDevice.Any(id => mgtObject.Path.Path == id))
                            {
                                m_logger.LogInfo(deviceIDProperty + " was connected, but we have already seen this endpoint PnP, so not Firing PnPConnectStart Event.", LogCat.USB);
                            }
                            else
                            {
                                // bypass providing this device to the list when SI supported and the hardware does not match the regex that matches the keyboard root node VIDPID
                                if (m_installerConfig.ProductInfo.SupportsSmartInstall && !Regex.Match(deviceIDProperty, m_notRootVidPidMatch).Success)
                                {
                                    // do not handle this event. we do not use the keyboard to print. and we would end up uninstalling our drivers when keyboard is removed.
                                    m_logger.LogInfo("SI supported and root node connected, so not adding to usbPnPDeviceID list: " + deviceIDProperty, LogCat.USB);

                                }
                                else
                                {
                                    m_logger.LogInfo("Adding to usb  PnPDeviceID list: " + deviceIDProperty, LogCat.USB);
                                    // Stored in lower case because removal and re-enumeration
                                    // compare against lower-cased device instance IDs.
                                    m_usbPnPDeviceID.Add(deviceIDProperty.ToLowerInvariant());
                                    m_insertedDevice.Add(mgtObject.Path.Path);
                                }

                                // fire the start event even if regex endpoint, so that it has a chance to increment the devNodeCount
                                CompletionEventData pnpCEventData = new CompletionEventData(StatusEventType.Connect,
                                    ReturnStatusType.FinishedSuccess);
                                FirePnPConnectStartEvent("PnPConnectStart", pnpCEventData);

                                m_logger.LogInfo(deviceIDProperty + " was connected. PnPConnectStart event was fired.", LogCat.USB);
                            }
                        }
                    }
                    else if (showEvent.ClassPath.ClassName == "__InstanceDeletionEvent")
                    {
                        m_logger.LogInfo("Handling InstanceDeletionEvent", LogCat.USB);

                        // Only paths recorded at plug-in lead to an aborting disconnect; other
                        // removals are either reported as Smart Install disconnects without an
                        // abort or ignored.
                        if (m_insertedDevice.Any(id => mgtObject.Path.Path == id))
                        {
                            m_logger.LogInfo(mgtObject.Path.Path + " was was unplugged. PnPDisconnect will be fired for ", LogCat.USB);
                            CompletionEventData pnpCEventData = new CompletionEventData(StatusEventType.Disconnect, ReturnStatusType.FinishedSuccess);
                            FirePnPDisconnectEvent("PnPDisconnect", pnpCEventData, true);
                            m_logger.LogInfo(mgtObject.Path.Path + " was was unplugged. PnPDisconnect event was fired.", LogCat.USB);
                        }
                        else
                        {
                            // this is a pnpDisconnect event that we don't want to stop PnP on - maybe it was a
                            //    device node that mapped to another ID that we care about -and was removed when we
                            //    removed the endPoint device for re-enumeration
                            if ((m_installerConfig != null && m_installerConfig.ProductInfo != null && m_installerConfig.ProductInfo.SupportsSmartInstall
                                && m_installerConfig.ProductInfo.Models.Any(m => StringExtensions.ContainsIgnoreCase(mgtObject.Path.Path, m.ParbID) || StringExtensions.ContainsIgnoreCase(mgtObject.Path.Path, m.UsbID))
                                && !Regex.Match(mgtObject.Path.Path, m_notRootVidPidMatch).Success)
                                || StringExtensions.ContainsIgnoreCase(mgtObject.Path.Path, m_smartInstallCDRomPnPID))
                            {
                                // notify the code that this is a smart install disconnect (the keyboard root node or the Cdrom), but we do not want to stop PnP in this mode
                                CompletionEventData pnpCEventDataSI = new CompletionEventData(StatusEventType.Disconnect, ReturnStatusType.FinishedSuccess);
                                pnpCEventDataSI.CompletionEventMessage = "SmartInstall";
                                FirePnPDisconnectEvent("PnPDisconnect", pnpCEventDataSI, false);
                                m_logger.LogInfo(mgtObject.Path.Path + " was was unplugged. SmartInstallDisconnect event was fired for SmartInstall flow." , LogCat.USB);
                            }
                            else
                            {
                                m_logger.LogInfo(mgtObject.Path.Path + " was was unplugged. This is not our device, Not firing PnPDisconnect event.", LogCat.USB);

                            }
                        }
                    }
                    else
                    {
                        m_logger.LogInfo("Saw an unexpected USBEvent: " + showEvent.ClassPath.ClassName, LogCat.USB);
                    }
                    m_logger.LogInfo("----------END DEV NODE----------", LogCat.USB);
                }
                m_logger.LogInfo("USBEventExited", LogCat.USB);
            }
            catch (Exception ex)
            {
                m_logger.LogError("Caught exception in UsbEventArrived", LogCat.USB);
                m_logger.LogError(ex, LogCat.USB);
                // Rethrowing sends the error back into the WMI event delivery after it has been
                // logged.
                throw;
            }
        }

        private string ReadPortNameFromRegistry(string deviceID)
        {
            string downLevelPrintingLocation = @"System\CurrentControlSet\Enum\" +
                                               deviceID +
                                               @"\Device Parameters";
            string portName = null;
            try
            {
                bool success = m_registryMarshaller.OpenHKEY(RegistryMarshaller.Hive.HKEY_LOCAL_MACHINE, downLevelPrintingLocation,false);
                if (!success)
                {
                    m_logger.LogError(String.Format("Registry OpenHKEY failure on location {0}", downLevelPrintingLocation), LogCat.USB);
                    return null;
                }
                   portName = m_registryMarshaller.GetValueString("PortName");
                   // An empty PortName value is treated like a missing one; the key is closed in
                   // finally on every path.
                   if (string.IsNullOrEmpty(portName))
                   {
                       m_logger.LogError(
                           String.Format("PortName key not found in registry location {0}",
                                         downLevelPrintingLocation), LogCat.USB);
                       return null;
                   }
            }
            catch (Exception ex)
            {
                m_logger.LogError(String.Format("Registry location {0} could not be opened for reading.",
                                                downLevelPrintingLocation), LogCat.USB);
                m_logger.LogError(ex, LogCat.USB);
                return null;
            }
            finally
            {
                m_registryMarshaller.CloseHKEY();
            }
            return portName;
        }

        private string ReadPortNameFromDeviceId(string deviceId)
        {
            // USB\VID_03F0&PID_C411&REV_0001&MI_00\7&E618003&0&0000
            int index = deviceId.LastIndexOf('&');
            m_logger.LogInfo("Attempting to read port name from event path: " + deviceId, LogCat.USB);
            if (index >= 0)
            {
                // The port name is the text after the last ampersand, accepted only if it contains
                // USB.
                string portName = deviceId.Substring(index + 1);
                if (portName.ContainsCaseInsensitive(CompositeUsbDeviceNamePrefix))
                {
                    m_logger.LogInfo("Port name found: " + portName, LogCat.USB);
                    return portName;
                }
            }
            m_logger.LogError("Unable to retrieve port name.", LogCat.USB);
            return null;
        }

        private ReturnStatusType RemoveUSBSOWStack(int retriesRemaining)
        {
            ReturnStatusType returnValue;
            ReturnStatusType returnValueGood = ReturnStatusType.FinishedNoAction;

            m_usbPnPDeviceID.ForEach(usbpnp => m_logger.LogInfo("devicestoremove: " + usbpnp,
                                                                LogCat.USB));
            
            using (DeviceObject deviceObject = new DeviceObject(m_logger))
            {
                try
                {
                    if (deviceObject.GetDevices(false))
                    {
                        foreach (SP_DEVINFO_DATA device in deviceObject.Devices)
                        {
                            Func<string, bool> containsDevIdInLowerCase = null;
                            string devId = deviceObject.GetDeviceID(device).ToLowerInvariant();
                            if (devId != String.Empty)
                            {
                                // Matching uses substring containment, so each tracked lower-case
                                // ID also matches any instance ID that includes it.
                                if (m_usbPnPDeviceID.Any(containsDevIdInLowerCase ?? (containsDevIdInLowerCase = usbpnp => devId.Contains(usbpnp))))
                                {
                                    m_logger.LogInfo("Matching Device Instance ID: " + devId, LogCat.USB);
                                    string propId = deviceObject.GetProperty(device).ToLowerInvariant();
                                    m_logger.LogInfo("HardwareID: " + propId, LogCat.USB);
                                    m_logger.LogInfo("ClassGuid: " + device.ClassGuid, LogCat.USB);
                                    m_logger.LogInfo("DevInst?: " + device.DevInst, LogCat.USB);
                                    m_logger.LogInfo("cbSize: " + device.cbSize, LogCat.USB);

                                    if (deviceObject.RemoveDevice(device) == false)
                                    {
                                        m_logger.LogInfo("Failed to removed the Device: " + devId, LogCat.USB);
                                    }
                                    else
                                    {
                                        m_logger.LogInfo("Successfully removed : " + devId, LogCat.USB);
                                        // The result is FinishedNoAction unless at least one
                                        // device was removed; failed removals alone do not make it
                                        // a failure.
                                        returnValueGood = ReturnStatusType.FinishedSuccess;
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception exception)
                {
                    m_logger.LogError(exception, LogCat.USB);
                    if (retriesRemaining > 0)
                    {
                        m_logger.LogInfo("Exception caught, retrying to RemoveUSBSOWStack " + retriesRemaining, LogCat.USB);
                        // An exception restarts the whole scan, so RemoveUsbSowIo makes at most
                        // three attempts.
                        return RemoveUSBSOWStack(retriesRemaining - 1);
                    }
                    else
                    {
                        m_logger.LogInfo("Exception caught, could not successfully RemoveUSBSOWStack. Returning FinishedFailError", LogCat.USB);
                        return ReturnStatusType.FinishedFailError;
                    }
                }
            }
            m_logger.LogInfo("Finished attempting to remove all USB EndPoints. Return value = " + returnValueGood, LogCat.USB);
            returnValue = returnValueGood;
            return returnValue;
        }

        private int RemoveStack(IDeviceObject deviceObject, Regex hwIDRegex, int numberOfRetriesRemaining)
        {
            m_logger.LogInfo("removing " + hwIDRegex + ", numberOfRetriesRemaining " + numberOfRetriesRemaining, LogCat.USB);

            int returnValueBad = 0;
            bool removedAtLeastOne = false;

            try
            {
                if (deviceObject.GetDevices(false))
                {
                    foreach (SP_DEVINFO_DATA device in deviceObject.Devices)
                    {
                        string propId = deviceObject.GetProperty(device);
                        if (propId != String.Empty)
                        {
                            if (hwIDRegex.IsMatch(propId.ToLowerInvariant()))
                            {
                                m_logger.LogInfo("removing hwIDRegex match: " + hwIDRegex, LogCat.USB);
                                m_logger.LogInfo("propID: " + propId, LogCat.USB);

                                if (deviceObject.RemoveDevice(device) == false)
                                {
                                    m_logger.LogInfo("Failed to removed the Device: " + hwIDRegex, LogCat.USB);
                                    returnValueBad++;
                                }
                                else
                                {
                                    m_logger.LogInfo("Successfully removed : " + hwIDRegex, LogCat.USB);
                                    removedAtLeastOne = true;
                                }
                            }
                        }
                    }
                    numberOfRetriesRemaining--;
                }
            }
            catch (Exception exception)
            {
                m_logger.LogError(exception, LogCat.USB);
                // The 1000 offset tells an exception apart from plain failed removals in the
                // summed result.
                return 1000 + returnValueBad;
            }

            //
            // remove all endpoints ,while any were not removed on the last try...
            // 
            if (removedAtLeastOne && numberOfRetriesRemaining > 0)
            {
                m_logger.LogInfo("numberOfRetriesRemaining " + numberOfRetriesRemaining, LogCat.USB);
                return RemoveStack(deviceObject, hwIDRegex, numberOfRetriesRemaining);
            }

            return returnValueBad;
        }

        private void ThreadedListenForPnPConnectComplete()
        {
            m_logger.LogInfo("Entry...", LogCat.USB);
            m_logger.LogInfo("Running on a new thread", LogCat.USB);
            m_waitForFinishEventThread.Start();

            using (DeviceObject deviceObject = new DeviceObject(m_logger))
            {
                // Before we set the event to fire when device node processing is complete,
                // was the node already started?  If we don't check, then we could be waiting
                // for an event that already happened and would never see because the endpoint
                // was up and running, so we check for it and if found, set the event.
                CheckDevNodes(deviceObject);

                m_logger.LogInfo("Start waiting for Plug-and-Play to complete.", LogCat.USB);
                while (m_keepWaiting)
                {
                    // Join with a timeout sets the loop's pace at 500 ms and lets it end as soon
                    // as the wait thread has seen the finish or stop event.
                    m_waitForFinishEventThread.Join(m_waitCycleTimeMSec);
                    if (!m_waitForFinishEventThread.IsAlive)
                    {
                        m_logger.LogInfo("m_waitForFinishEventThread is not alive.  Breaking out of wait loop.", LogCat.USB);
                        break;
                    }

                    // While PnP is busy the device nodes are checked again; once it is idle, the
                    // printer instance check is only used if a plug-in start event was seen.
                    if (deviceObject.PnPIsRunning() != false)
                    {
                        CheckDevNodes(deviceObject);
                    }
                    else
                    {
                        // If PnP is not running and there was a pnpPnPStart event, then we need to check
                        // if the printer instance was really created.
                        if (IsPnPStarted)
                        {
                            SetStopEventIfPrinterFound();
                        }
                    }
                }
            }
            // The stop path sets m_pnpDidNotComplete, so a stop requested by the caller ends the
            // loop without firing completion.
            if (m_pnpDidNotComplete == false)
            {
                CompletionEventData pnpCEventData = new CompletionEventData(StatusEventType.Complete, ReturnStatusType.FinishedSuccess);
                m_logger.LogInfo("Calling FirePnPComplete.", LogCat.USB);
                FirePnPConnectCompleteEvent("PnPConnectComplete", pnpCEventData);
            }
            else
            {
                m_logger.LogInfo("m_pnpDidNotComplete is set to true.  Doing nothing...", LogCat.USB);
            }
            m_logger.LogInfo("Exit.  ThreadedListenForPnPConnectComplete thread is ending.", LogCat.USB);
        }

        private void ThreadedWaitForFinishEvent()
        {
            m_logger.LogInfo("Entry...", LogCat.USB);
            m_logger.LogInfo("Running on a new thread", LogCat.USB);

            //if the platform is Vista or up, the Finish Event has to be marked to Global namespace for User to read/write/wait on event from the profile used
            string kernelObjFinishEventName = m_installerConfig.ProductInfo.CoInstallerFinishEventName;   
            if (Environment.OSVersion.Version.Major >= 6)
            {
                // From major version 6 on, the event name is given the Global prefix so it names
                // the same kernel event from other sessions.
                kernelObjFinishEventName = @"Global\" + kernelObjFinishEventName;
            }
          
            m_logger.LogInfo("Creating a new finishEvent: " + kernelObjFinishEventName, LogCat.USB);
            // Opening a named event with this constructor creates it if it does not exist, so the
            // wait can begin before the co-installer signals it.
            EventWaitHandle finishEvent = new EventWaitHandle(false, EventResetMode.ManualReset, kernelObjFinishEventName);

            try
            {
                WaitHandle[] waitFinishOrAbortEvent = new WaitHandle[2];
                waitFinishOrAbortEvent[0] = finishEvent;
                waitFinishOrAbortEvent[1] = m_stopEvent;

                m_logger.LogInfo("Waiting for either the finish event or the stop event to occur:", LogCat.USB);
                // WaitAny has no timeout here; only the finish event, the stop event or a thread
                // abort ends this wait.
                WaitHandle.WaitAny(waitFinishOrAbortEvent);
                m_logger.LogInfo("We received the Finish Event or Stop Event.", LogCat.USB);
            }
            catch (UnauthorizedAccessException ex)
            {
                m_logger.LogWarning("UnauthorizedAccessException: exception caught.  We are continuing..." + ex.Message, LogCat.USB);
                m_logger.LogWarning("Message: " + ex.Message, LogCat.USB);
                m_logger.LogWarning("Source: " + ex.Source, LogCat.USB);
                m_logger.LogWarning(ex.StackTrace, LogCat.USB);
            }

            // Stop being able to use the handle.
            // Setting it to null under the lock tells those that would set it that the wait is
            // over.
            lock (m_stopEventLock)
            {
                m_stopEvent.Reset();
                m_stopEvent.Close();
                m_stopEvent = null;
            }

            finishEvent.Reset();
            finishEvent.Close();
            m_logger.LogInfo("We have closed both the Finish Event and the Stop Event.", LogCat.USB);
            m_logger.LogInfo("Exit.  ThreadedWaitForFinishEvent thread is ending.", LogCat.USB);
        }

        private void CheckDevNodes(IDeviceObject deviceObject)
        {
           
            // This flag prevents the method running again while a check is in progress; it is a
            // plain bool, not a lock.
            if (m_checkingDevNodes)
            {
                return;
            }

            m_checkingDevNodes = true;
            // The first call fills the device snapshot; passing true is what makes later calls see
            // the same list and properties.
            deviceObject.GetDevices(true);    // Pull in the file that contains device properties.
            // getdevices on the first time will create a copy of the information for this moment in m_devices inside DeviceObject

            if (m_devNodeListAtStart == null)
            {
                m_devNodeListAtStart = new List<string>();
            }

            if (m_firstDevNodeCheck == true)
            {
                // First time through here we need to build a List of IDs we care about.

                // if we already have multiple models read in with the same VidPid (this is usually the case for MIO Configs)
                // then we need to set a static variable to do extra checking - since it is possible our model has devNodes that fail
                // it is also possible that a memory stick or usb device at factory may have the same Vid Pid as our MIO
                // do no add device's to our uninstall list that match the same Vid Pid - only the RecBusEnumerator ParbId - unless dupVIDinModels is true
                bool firstPid = m_dupVIDinModels; // the first may have hardware - so build pnpinfo - for the others - just search the hardware property
                foreach (ModelInfoData model in m_installerConfig.ProductInfo.Models)
                {
                    if (model.ParbID != String.Empty)
                    {
                        m_deviceIDList.Add(model.ParbID);
                    }
                    if (model.UsbID != String.Empty)
                    {
                        if (!m_dupVIDinModels)
                        {
                            // then this is probably a single model - we will get all information from these same devNodes
                            m_deviceIDList.Add(model.UsbID);
                        }
                        else
                        {
                            // for MIO - we will work harder to determine if this device is our device - and if so which one
                            if (firstPid)
                            {
                                // we will match to this Vid Pid, but add the code that looks in the pnpinfo to make sure that this is our device
                                m_deviceIDList.Add(model.UsbID);
                                firstPid = false;
                            }
                        }
                    }
                }
                // keep a list of all dev nodes at the start so that when we check we can remove them from consideration in our device count
                foreach (SP_DEVINFO_DATA device in deviceObject.Devices)
                {
                    FindDevMatch(deviceObject, device);
                }
                m_firstDevNodeCheck = false;
            }

            // This second loop also runs on the first call, after the flag has been cleared, so
            // matching can start straight away against the same snapshot.
            foreach (SP_DEVINFO_DATA device in deviceObject.Devices)
            {
                FindDevMatch(deviceObject, device);
            }
            m_checkingDevNodes = false;
        }


        private void FindDevMatch(IDeviceObject deviceObject, SP_DEVINFO_DATA device)
        {

            // When the maximum is still zero, the number of nodes for the model is unknown, so the
            // check never short-circuits and every node keeps being examined.
            if ((m_ourDevicesDevNodesMax > 0) && (m_ourDevicesDevNodes == m_ourDevicesDevNodesMax))
            {
                return;
            }

            string devIDProperty = deviceObject.GetDeviceID(device);
            string propIDProperty = deviceObject.GetProperty(device);
            //
            // For starters, do not uninstall when something else is changing our devnode values - any devNode found at start is possibly of interest
            // to some other thread so we will not uninstall them.
            //
            if (!m_firstDevNodeCheck && (m_devNodeListAtStart.Count > 0))
            {
                foreach (string devNode in m_devNodeListAtStart)
                {
                    if (StringExtensions.ContainsIgnoreCase(devIDProperty, devNode))
                    {
                        // not our device, or device of interest - do not act, do not count
                        return;
                    }
                }
            }

            foreach (string devnode in m_deviceIDList)
            {
                

                // On the first pass, matches are only recorded as pre-existing nodes; identifying
                // our device starts on the following passes.
                if (m_firstDevNodeCheck)
                {
                    if (StringExtensions.ContainsIgnoreCase(devIDProperty, devnode) || StringExtensions.ContainsIgnoreCase(propIDProperty, devnode))
                    {
                       
                        m_devNodeListAtStart.Add(devIDProperty);
                        break; // out of for loop - we've already found a match here - no point in looking for other matches
                    }
                    continue;
                }

                // skip the first check, but look at all devices thereafter
                string oneDevField = '\\' + devnode + '\\';
                if (m_ourDevice == String.Empty && (StringExtensions.ContainsIgnoreCase(devIDProperty, oneDevField) || (m_dupVIDinModels && StringExtensions.ContainsIgnoreCase(propIDProperty, devnode))))
                {
                    // When multiple models have the same VID_PID, then it is possible that the printer is not the first model tested - and could even be a second printer
                    m_ourDevice = devnode;
                    bool foundThePrinter = false;
                    foreach (ModelInfoData model in m_installerConfig.ProductInfo.Models)
                    {
                        bool foundThisPrinter = false;
                        if (!m_dupVIDinModels)
                        {
                            if (model.UsbID != String.Empty)
                            {
                               
                                foundThisPrinter = StringExtensions.ContainsIgnoreCase(m_ourDevice, model.UsbID);
                            }
                        }
                        else
                        {
                            // if we have multiple models with matching VidPid - we have to just add the ParbId - which will get ALL the RecBusEnum devNodes
                            // - we then have to chase down the PNP properties time and again - at least until the dev Nodes are hidden.
                            if (model.ParbID != String.Empty)
                            {

                                foundThisPrinter = StringExtensions.ContainsIgnoreCase(propIDProperty, model.ParbID);
                            }
                            // found the printer, this was part of a set of keys and we found the ParbID part of the key
                            // but we add the VidPid to our uninstall list
                            if (foundThisPrinter && model.UsbID != String.Empty)
                            {

                                // With shared VID/PID models, the matching model's UsbID replaces
                                // the device marker, so later nodes are matched by that ID as well
                                // as by m_foundParbID.
                                m_ourDevice = model.UsbID;
                            }
                        }
                        if (foundThisPrinter)
                        {
                            // we have found our device -whose values should be in this model

                            if (m_keepWaiting && (model.NumDevNodes > 0)) m_ourDevicesDevNodesMax = model.NumDevNodes;

                            m_foundParbID = model.ParbID;
                         
                            foundThePrinter = true;
                            break;
                        }
                    }
                    // if we did not find the printer, then we have to keep looking
                    if (!foundThePrinter)
                    {
                        // so that we do not match to the first matchable one - prematurely
                        m_ourDevice = String.Empty;
                    }
                    break; // out of foreach loop for deviceIDList - we have already told PnP to keep waiting if this is our device
                }

            } // for each deviceIDList
            if (m_ourDevice != String.Empty && ((StringExtensions.ContainsIgnoreCase(propIDProperty, m_ourDevice)) || StringExtensions.ContainsIgnoreCase(propIDProperty, m_foundParbID)))
            {
                // verify that configCode bits are cleared for this device
                GetOurDeviceDevNodeCount(device, deviceObject, devIDProperty);
            }


        }

        private void GetOurDeviceDevNodeCount(SP_DEVINFO_DATA device, IDeviceObject deviceObject, string deviceID)
        {
            if (m_ourBadDevNodes == null)
            {
                m_ourBadDevNodes = new List<string>();
            }

            if (m_ourGoodDevNodes == null)
            {
                m_ourGoodDevNodes = new List<string>();
            }

            bool match = false;
            bool haskey = deviceObject.GetPropertyConfig(device);

            string s;
            if (haskey)
            {
                foreach (string item in m_ourBadDevNodes)  // this is needed in case we have already found the node
                {
                    s = item;
                    if (StringExtensions.ContainsIgnoreCase(s, deviceID))
                    {
                        match = true;
                    }
                }
                if (!match)
                {
                    // if not found already add
                    m_ourBadDevNodes.Add(deviceID);
                }
                // keep in the list until we get lucky - we don't have enough knowledge to just spit out these device nodes for an uninstall
                // there is a number that depends on this - and even this number can vary on the device connected via USB2
            }
            else
            {
                foreach (string item in m_ourGoodDevNodes)  // this is needed in case we have already found the node
                {
                    s = item;
                    if (StringExtensions.ContainsIgnoreCase(s, deviceID))
                    {
                        match = true;
                    }
                }
                if (!match)
                {
                    // if not found already add even if is in bad list!
                    m_ourBadDevNodes.Remove(deviceID);
                    m_ourGoodDevNodes.Add(deviceID);
                    // This count is compared with m_ourDevicesDevNodesMax in FindDevMatch; once
                    // they are equal and the maximum is above zero, further matching is skipped.
                    m_ourDevicesDevNodes++;

                    // The status total is one more than the model's node count; with NumDevNodes
                    // of 3 the events report progress out of 4, and no status is fired once the
                    // count reaches that total.
                    int addAbit = m_ourDevicesDevNodesMax + 1; // will always have one associated with our main install entry
                    if (m_ourDevicesDevNodes < addAbit)
                    {
                        StatusEventData statusData = new StatusEventData(StatusEventType.Complete, "PnP Status...", ReturnStatusType.FinishedSuccess, true, "USBConnectEngine", string.Empty, 1, m_ourDevicesDevNodes, addAbit);
                        FireStatusEvent("USBConnectEngine", statusData);
                    }
                }   // if not already a good device
            } // if device has code - then it has code and is waiting for us to determine if we are good or bad

        }

        private void StartThreadWatchDogTimer()
        {
            m_logger.LogInfo("PnP Thread watch dog timer started for PnP threads.", LogCat.USB);
            // default is 20 minutes
            int timeOut = 1200000;
            // ThreadTimeoutSeconds is an int, so the null check is always true and only zero leads
            // to the 1,200,000 ms default of 20 minutes; 90 seconds gives 90,000 ms.
            if (ThreadTimeoutSeconds.IsNotNull() && !ThreadTimeoutSeconds.Equals(0))
            {
                m_logger.LogInfo("PnP Thread watch dog timeout set for " + ThreadTimeoutSeconds + " seconds.", LogCat.USB);
                timeOut = ThreadTimeoutSeconds * 1000;
            }
            // A period of -1 makes this a single firing; the timer only starts when the first
            // connect start event is fired.
            if (m_threadWatchDogTimer.Change(timeOut, -1))
            {
                m_logger.LogInfo("PnP Thread watch dog timer started with time out set for " + timeOut + " milliseconds.", LogCat.USB);
            }
            else
            {
                m_logger.LogInfo("Unable to start PnP Thread watch dog timer.", LogCat.USB);
            }
        }
        private void AbortThreadOnTimeout(Object data)
        {
            m_logger.LogError("Thread time out error.", LogCat.USB);

            m_userErrors.SetError(UserError.ThreadTimeout, "strRebootAndRestart");
            m_logger.InstallReportError(UserError.ThreadTimeout + " : USBConnectEngine.AbortThreadOnTimeout()");
            CompletionEventData pnpCEventData = new CompletionEventData(StatusEventType.Complete, ReturnStatusType.FinishedFailError);
            // The failure completion is fired before the threads are aborted so listeners learn of
            // the timeout even if the abort ends work in progress.
            FirePnPConnectCompleteEvent("PnPConnectComplete", pnpCEventData);
            AbortThreads();
        }

        private void AbortThreadOnDisconnect()
        {
            m_logger.LogError("Cable disconnect during PnP.", LogCat.USB);
            m_userErrors.SetError(UserError.CableDisconnect);
            m_logger.InstallReportError(UserError.CableDisconnect + " : USBConnectEngine.AbortThreadOnDisconnect()");
            AbortThreads();
        }
        private void AbortThreads()
        {
            m_logger.LogWarning("Issuing Abort command to threads...", LogCat.USB);
            if (m_listenForPnPConnectCompleteThread.IsNotNull())
            {
                // The listener thread is only aborted if it has not stopped, but the wait thread
                // is aborted whenever its object exists.
                if (m_listenForPnPConnectCompleteThread.ThreadState.Equals(ThreadState.Stopped) == false)
                {
                    m_listenForPnPConnectCompleteThread.Abort();
                }
                if (m_waitForFinishEventThread.IsNotNull())
                {
                    m_waitForFinishEventThread.Abort();
                }
            }
            StopThreadWatchDogTimer();
            m_logger.LogInfo("Finished issuing Abort command to thread.  Exception messages may be logged...", LogCat.USB);
        }
        private void StopThreadWatchDogTimer()
        {
            if (m_threadWatchDogTimer.IsNotNull())
            {
                m_logger.LogInfo("PnP Thread watch dog timer stopped and disposed of.", LogCat.USB);
                // The timer is disposed rather than paused, so a stopped engine needs
                // ListenForPnPEvents to make a new timer before it can time out again.
                m_threadWatchDogTimer.Dispose();
            }
        }

        private void ResetMemberVariables()
        {
            m_pnpDidNotComplete = false;
            IsPnPStarted = false;
            IsPnPCompleted = false;
            m_insertedDevice.Clear();
            // The device nodes, counters and first-check flags of a session start afresh, so the
            // next ListenForPnPEvents finds its device again. New lists are assigned rather than
            // cleared, as a listener thread still ending may be reading the old ones.
            m_firstDevNodeCheck = true;
            m_firstCycleAfterWaitTime = true;
            m_deviceIDList = new List<string>();
            m_devNodeListAtStart = new List<string>();
            m_ourGoodDevNodes = new List<string>();
            m_ourBadDevNodes = new List<string>();
            m_ourDevice = string.Empty;
            m_foundParbID = string.Empty;
            m_ourDevicesDevNodes = 0;
            m_ourDevicesDevNodesMax = 0;
            m_numWaitCyclesAfterPnPComplete = 0;
        }
        private void SetStopEventIfPrinterFound()
        {
            uint waitTimeSeconds = 0;

            // Wait till threadTimeout.
            if ((Environment.OSVersion.Version.Major == 6) && (Environment.OSVersion.Version.Minor >= 2))
            {
                // For Windows 8, we are seeing that this timeout needs only be as long as 30 seconds
                // to be effective.
                waitTimeSeconds = 30;
                m_logger.LogInfo("waitTimeSeconds = " + waitTimeSeconds, LogCat.USB);
            }
            else
            {
                // Example: with an install thread timeout of 300 seconds and 60 percent, the wait
                // is 300 * 60 / 100 = 180 seconds; integer division truncates, so 1 second gives
                // 0.
                waitTimeSeconds = (uint) ((m_installerConfig.InstallationInfo.ThreadTimeoutSeconds*m_percentOfThreadTimeoutToWait)/100);
            }
            if (m_numWaitCyclesAfterPnPComplete.Equals(0))
            {
                m_logger.LogInfo("We need to wait a while before starting to check to see if the Printer Instance got created.", LogCat.USB);
                m_logger.LogInfo("  Wait time = " + waitTimeSeconds + " seconds.", LogCat.USB);
                // The deadline is fixed only on the first cycle after PnP stops running, because
                // the counter is zero only then and is reset only when listening stops; later
                // cycles compare against the same deadline instead of pushing it forward.
                m_startCheckingForDeviceInstanceTime = DateTime.Now.AddSeconds(waitTimeSeconds);
                m_logger.LogInfo("  Polling for printer instance will start after: " + m_startCheckingForDeviceInstanceTime, LogCat.USB);
            }
            m_numWaitCyclesAfterPnPComplete++;

            // Wait the thread timeout before finding out we've timed out.
            if ((DateTime.Now.CompareTo(m_startCheckingForDeviceInstanceTime) >= 0))
            {
                if (m_firstCycleAfterWaitTime == true)
                {
                    m_logger.LogInfo("Finish event has not been receveived after waiting " + waitTimeSeconds + " seconds.", LogCat.USB);
                    m_logger.LogInfo("  Start polling to see if the printer instance has been created.", LogCat.USB);
                    m_firstCycleAfterWaitTime = false;
                }

                // Polling happens every m_numWaitCyclesToPoll cycles of the caller's loop; with
                // 500 ms cycles and 20 cycles per poll, the printer check and re-enumeration run
                // roughly every ten seconds once the deadline has passed.
                if ((m_numWaitCyclesAfterPnPComplete % m_numWaitCyclesToPoll).Equals(0))
                {
                    if (DidPrinterInstanceGetCreated())
                    {
                        m_logger.LogInfo("Setting the Stop event, since the Printer Instance got created.", LogCat.USB);
                        // Setting the stop event lets the wait thread exit, which in turn ends the
                        // listening loop; m_pnpDidNotComplete stays false on this path, so
                        // completion is still fired. A finish event may have ended the wait
                        // thread, which closes the stop event, so it is set only if still open.
                        lock (m_stopEventLock)
                        {
                            m_stopEvent?.Set();
                        }
                    }
                    // Re-enumeration is attempted on every poll cycle, including one where the
                    // printer was just found.
                    m_logger.LogInfo("There must be an issue, so try forcing PnP re-enumeration....", LogCat.USB);
                    bool reenumerateSuccess = ForceReenumerate();
                    m_logger.LogInfo("Results after forcing re-enumeration are: " + reenumerateSuccess, LogCat.USB);
                }
            }
        }

        private string GetPrinterDriverName()
        {
            // Find a PDU item in the install config and get the PrintDriverModelName
            // from its InstallablePDUElements.

            if (m_installerConfig.PDUItems.IsNotNull())
            {
                foreach (PDUItem printDUItem in m_installerConfig.PDUItems)
                {
                    if (printDUItem.PDUElements.IsNotNull())
                    {
                        InstallablePDUElements installablePDUElements = (InstallablePDUElements)printDUItem.PDUElements;
                        if (string.IsNullOrEmpty(installablePDUElements.PrintDriverModelName) == false)
                        {

                            return installablePDUElements.PrintDriverModelName;

                        }
                    }
                }
            }
            return string.Empty;
        }

        private bool DidPrinterInstanceGetCreated()
        {
            bool returnValue = false;
            m_logger.LogInfo("Checking for a new printer instance for  PrintDriverName = " + PrintDriverName, LogCat.USB);
            if (string.IsNullOrEmpty(PrintDriverName) == false)
            {
                // Without a known port name the check always returns false, since the port is
                // needed for the second check.
                if (string.IsNullOrEmpty(CurrentPrinterPortName) == false)
                {
                    // do not check if address is mapped correctly
                    // this could give us a true that isn't true because our printer could have been
                    // unplugged before it was fully assigned an address.  if its unmapped, we'll try to map it
                    // during addPortEx and if it fails again we will rollback
                    if (m_systemPrinterProperties.GetPrinterInstances(PrintDriverName).Count > m_initialNumPrinterInstances)
                    {
                        m_logger.LogInfo("  New printer instance detected.", LogCat.USB);
                        List<string> printerInstances = m_systemPrinterProperties.GetPrinterInstancesByPort(PrintDriverName, CurrentPrinterPortName);
                        if (printerInstances.IsNotNull())
                        {
                            if (printerInstances.Count > 0)
                            {
                                m_logger.LogInfo("  Passed secondary check of Printer instance connected to port: " + CurrentPrinterPortName, LogCat.USB);
                                returnValue = true;
                            }
                            else
                            {
                                m_logger.LogInfo("  Failed secondary check of Printer instance connected to port: " + CurrentPrinterPortName, LogCat.USB);
                            }
                        }
                    }
                    else
                    {
                        m_logger.LogInfo("  Printer instance not detected.", LogCat.USB);
                    }
                }
            }
            m_logger.LogInfo("Returning: " + returnValue, LogCat.USB);
            return returnValue;
        }

        private bool ForceReenumerate()
        {
            bool returnValue = false;
            m_logger.LogInfo("Attempting to re-enumerate USB devices....", LogCat.USB);
            m_usbPnPDeviceID.ForEach(usbpnp => m_logger.LogInfo("PnP device: " + usbpnp, LogCat.USB));
            using (DeviceObject deviceObject = new DeviceObject(m_logger))
            {
                try
                {
                    if (deviceObject.GetDevices(false))
                    {
                        foreach (SP_DEVINFO_DATA device in deviceObject.Devices)
                        {
                            Func<string, bool> containsDevIdInLowerCase = null;
                            string devId = deviceObject.GetDeviceID(device).ToLowerInvariant();
                            if (devId != String.Empty)
                            {
                                if (m_usbPnPDeviceID.Any(containsDevIdInLowerCase ?? (containsDevIdInLowerCase = usbpnp => devId.Contains(usbpnp))))                                   
                                {
                                    m_logger.LogInfo("Matching Device Instance ID: " + devId, LogCat.USB);
                                    m_logger.LogInfo("DevInst handle: " + device.DevInst, LogCat.USB);

                                    // Re-enumeration is asked for each node whose ID contains a
                                    // tracked plug-in ID; true means at least one node succeeded.
                                    if (deviceObject.ForceReenumerate(device.DevInst) == false)
                                    {
                                        m_logger.LogInfo("Failed to re-enumerate the Device: " + devId, LogCat.USB);
                                    }
                                    else
                                    {
                                        m_logger.LogInfo("Successfully re-enumerated : " + devId, LogCat.USB);
                                        returnValue = true;
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception exception)
                {
                    m_logger.LogError(exception, LogCat.USB);
                    m_logger.LogError("Exception caught, could not successfully re-enumerate USB devices.", LogCat.USB);
                }
            }
            m_logger.LogInfo("Finished attempting to re-enumerate USB devices. Return value = " + returnValue, LogCat.USB);
            return returnValue;
        }
        #endregion
    }
}
