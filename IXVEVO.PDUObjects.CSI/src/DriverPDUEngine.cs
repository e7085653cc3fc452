using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Schema;

// CSI Tool class library assemblies
using IXVEVO.CommonTools.CSI;
using IXVEVO.InstallConfig.CSI;

namespace IXVEVO.PDUObjects.CSI
{
    /// <summary>
    /// Driver PDU Engine provides all the methods required to install drivers that can
    /// have all the following components that are common to most printer types (exceptions
    /// and non-conventional printers not supported): Print Driver, Print Port, Print Queue,
    /// Scan Driver, TWAIN Driver, WIA Driver and SANE Driver.  This engine also provides
    /// all the auxiliary methods necessary to install these drivers, such as file-copying,
    /// adding, deleting ports, changing print attributes, etc.  The engine essentially
    /// fetches commands from lists of DIFx, PrintUI, custom extensions (plug-ins), finds
    /// the appropriate handler for each of these commands, then passes the command on to
    /// the handlers for execution.  
    /// </summary>
    public class DriverPDUEngine : InstallPDUEngine
    {
        /// <summary>
        /// Class-wide member variables
        /// </summary>
        #region ClassMembers
        private readonly IDifxHandler m_difxHandler;
        private readonly IPrintUIDLLCommand m_printUIDLLCommand;
        private readonly INetScanInstallHandler m_netScanInstallHandler;
        private readonly INetPrintInstallHandler m_netPrintInstallHandler;
        private readonly ISystemPrinterProperties m_systemPrinterProperties;
        private readonly IPortManipulator m_portManipulator;
        private readonly IInstallData m_installData;

        private string m_printDriverName;
        private string m_printerFriendlyName;
        private string m_scanDriverName;
        private string m_installDriverInfFileName;
        private List<string> m_preloadDriverInfFileNames;
        private List<string> m_uninstallDriverInfFileNames;
        private bool m_isRebootNeeded;
        #endregion ClassMembers

        #region Constructor
        /// <summary>
        /// The constructor builds the DriverPDUEngine object, which inherits from PDUEngine,
        /// and passes all its parent's required parameters.
        /// </summary>
        /// <param name="logger">The logger object for which all messages will go to.</param>
        /// <param name="difxHandler">The DIFX Handler object which will process DIFX commands.</param>
        /// <param name="printUIDLLCommand">The PringUI DLL Handler which will process PrintUI commands.</param>
        /// <param name="installerConfig">The installer Config object which contains all parsed install.xml information.</param>
        /// <param name="pduProvider">The PDU Provider which supplies this engine's PDU list to be processed.</param>
        /// <param name="serviceManipulator">The Servivce Manipulator which handles service queires, start, stop and restart.</param>
        /// <param name="netScanInstallHandler">The NetScan Install handler which handles NetScan commands.</param>
        /// <param name="netPrintInstallHandler">The NetPrint Install handler which handles NetPrint commands.</param>
        /// <param name="systemPrinterProperties">The System Printer Properties object which gets and sets properties of the installed print queues.</param>
        /// <param name="portManipulator">The Port Manipulator object used to add and delete printer ports.</param>
        /// <param name="installData">The Install Data object which allows reading and writing of data to be saved to a registry-based file</param>
        public DriverPDUEngine(ILogger logger, IDifxHandler difxHandler, IPrintUIDLLCommand printUIDLLCommand,
            IInstallerConfig installerConfig, IPDUProvider pduProvider, IServiceManipulator serviceManipulator,
            INetScanInstallHandler netScanInstallHandler, INetPrintInstallHandler netPrintInstallHandler,
            ISystemPrinterProperties systemPrinterProperties, IPortManipulator portManipulator, IInstallData installData) :
            base(logger, installerConfig, pduProvider, serviceManipulator)
        {
            m_logger.LogInfo("Constructor called.", LogCat.SETUP);
            m_difxHandler = difxHandler;
            m_printUIDLLCommand = printUIDLLCommand;
            m_netScanInstallHandler = netScanInstallHandler;
            m_netPrintInstallHandler = netPrintInstallHandler;
            m_systemPrinterProperties = systemPrinterProperties;
            m_portManipulator = portManipulator;
            m_installData = installData;
        }
        #endregion Constructor

        #region Public Methods
        #region ImplementationOfPDUEngineAbstractClass
        /// <summary>
        /// This property provides the container used to create the network printer port, which provides
        /// the port connection between the computer and the printer.  
        /// </summary>
        public override Installer_NetworkPrinterPort PrinterPort { get; set; }

        /// <summary>
        /// This property provides the container used to create the network printer, which provides
        /// the IP Address and Port Number of the printer to be installed.
        /// </summary>
        public override Installer_NetworkPrinter NetworkPrinter { get; set; }

        /// <summary>
        /// This property provides a container used to store the type of
        /// communication to be established.  This can be network, usb,
        /// parallel, or none (reconnect only, or in the case of a reinstall).
        /// </summary>
        public override DeviceConnectionType ConnectionType { get; set; }

        /// <summary>
        /// This property contains the number of steps required for PrepareToInstall.
        /// </summary>
        public override int NumStepsPrepareToInstall
        {
            get 
            {
                // This is recomputed from the PDU list on every read, so the value follows changes
                // to the list.
                return GetPrepareToInstallSteps();
            }
        }

        /// <summary>
        /// This property contains the number of steps required to Install.
        /// </summary>
        public override int NumStepsInstall 
        {
            get
            {
                return GetInstallSteps();
            }
        }

        /// <summary>
        /// This property contains the number of steps required to Cleanup.
        /// </summary>
        public override int NumStepsCleanup 
        {
            get 
            {
                return GetCleanupSteps();
            }
        }

        /// <summary>
        /// This property contains the number of steps required to Uninstall.
        /// </summary>
        public override int NumStepsUninstall
        {
            get
            {
                return GetUninstallSteps();
            }
        }

        /// <summary>
        /// This property indicates that a Reboot is requested by one or more 
        /// Post-Install or Uninstall actions.
        /// </summary>
        public override bool IsRebootNeeded { get { return m_isRebootNeeded; } }

        /// <summary>
        /// This property indicates whether Install will attempt to establish a
        /// communciation link with the printer, or simply attempt to connect to
        /// whatever printer may already be there.
        /// </summary>
        public override bool IsReConnect { get; set; }

        /// <summary>
        /// This property indicates that a wireless reconfiguration will be performed.
        /// </summary>
        public override bool IsWirelessReConfig { get; set; }
	
        /// <summary>
        /// This property indicates that the Hardware-First flow has been selected,
        /// and appropriate actions will be taken as a result.
        /// </summary>
        public override bool IsHWFirst { get; set; }

        /// <summary>
        /// This property indicates that the Hardware-First flow has beel selected,
        /// and that it has been determined thay either USB, Network or both may be
        /// present on the system.  Only relevant if system has both a USB-connected
        /// device and a network-connected device.
        /// </summary>
        public override bool IsNetworkHWFirst { get; set; }

        /// <summary>
        /// This property indicates that the Hardware-First flow has been selected,
        /// and that no network devices were detected, but the user has opted to try
        /// to find a network device in any case.  Used to distinguish between the
        /// Network case where a device was found, and the Network case where no
        /// device was found.
        /// </summary>
        public override bool IsNetworkHWFirstDeviceNotFound { get; set; } 
	
        /// <summary>
        /// This provides the print driver name, for integrations that need to get that quantity
        /// for reference when adding components.
        /// </summary>
        public override string PrintDriverModelName
        {
            get
            {
                // The name is cached on first use. After that, later changes to the PDU list are
                // not seen unless another method overwrites the member.
                if (string.IsNullOrEmpty(m_printDriverName))
                {
                    // Always takes the LAST non-null, non-empty model name
                    foreach (PrintDriverPDU pdPDU in PDUList)
                    {
                        if (!(string.IsNullOrEmpty(pdPDU.PrintDriverModelName)))
                        {
                            m_printDriverName = pdPDU.PrintDriverModelName;
                        }
                    }
                }

                return m_printDriverName;
            }
        }

        /// <summary>
        /// This property contains the USB port name of the printer, written by
        /// the USB engine in the case that the spooler is not provided by LEDM,
        /// but the system spooler, instead.  Not needed for printers that describe
        /// the spooler to use in their install.xml file.  Only needed in some special
        /// cases involving a printer that does not indicate that LEDM is providing
        /// the spooler, such as the /JULIET/ printer, for example.  Needed when using
        /// W4W printers that only have native LEDM support to install the exe support.
        /// </summary>
        public override string USBPortName { get; set; }

        /// <summary>
        /// The property contains the communication type that the output parameters
        /// reflect.  This is necessary to cope with printers that allow direct connect
        /// and network connect at the same time, and have output parameters defined for
        /// both.  This will allow a subsequent install to find the printer in the case 
        /// that the connection was changed.
        /// </summary>
        public override DeviceConnectionType CurrentConnection { get; set; }

        /// <summary>
        /// This property provides access to the device data generated by Printer Discovery,
        /// such that subsequent handlers can make use of the data.
        /// </summary>
        public override DeviceQueryData DeviceData { get { return null; } }

        /// <summary>
        /// This event fires at various interesting points during install, to support use
        /// of UI features.
        /// </summary>
        public override event EventHandler StatusEvent;
        #endregion ImplementationOfPDUEngineAbstractClass

        /// <summary>
        /// This method performs the actions defined in the PDU xml file that execute prior
        /// to any components being installed in the PDU file.  This is generally used for
        /// operations such as pre-loading drivers into the driver store, and other required
        /// operations that occur prior to the main install body.  The engine calls all 
        /// properly-defined PDU PrepapreToInstall actions.
        /// </summary>
        /// <returns>Returns various error codes that indicate Success, Error, Critical failure, and so on.</returns>
        public override ReturnStatusType PrepareToInstall()
        {
            m_logger.LogInfo("Entry.", LogCat.SETUP);
            // Starts as PROMPT_IF_NO_ERROR. It becomes SUCCESS only once an action succeeds or is
            // skipped, so a PDU list with no PrepareToInstall actions at all returns
            // PROMPT_IF_NO_ERROR.
            ReturnStatusType returnValue = ReturnStatusType.PROMPT_IF_NO_ERROR;

            try
            {
                if (PDUList != null)
                {
                    // Upon PrepareToInstall, we need to make sure the Spooler is up and running.
                    // 30 tries, 10 seconds each, equals 5 minutes!.
                    if (m_serviceManipulator.MakeSureServiceIsRunning("Spooler", 30, 10))
                    {
                        // Each list item is cast to PrintDriverPDU. Any other PDU type throws, the
                        // outer catch turns that into GENERAL_ERROR, and the remaining PDUs are
                        // not processed.
                        foreach (PrintDriverPDU pdPDU in PDUList)
                        {
                            // First order of business:  Pick up PDU Info, because we need to make it 
                            // available to the handlers that get called by processing the actions.
                            // NOTE:  This requires multiple families to each have their own driver
                            // install engines, such that the PDU Info object is isolated from the
                            // other families.
                            if (pdPDU.PreloadDriverInfFileNames != null)
                            {
                                if (pdPDU.PreloadDriverInfFileNames.Count > 0)
                                {
                                    // Only a non-empty list replaces the member, so the last PDU
                                    // with preload INFs decides what DriverPackagePreInstall sees
                                    // for every PDU.
                                    m_preloadDriverInfFileNames = pdPDU.PreloadDriverInfFileNames;
                                }
                            }

                            // LIMITATION:  Multiple INF files cannot be called during print driver
                            // install, otherwise, a port will be created for both INF files (resulting in
                            // a total of three ports created - the DIFx port, because the printer's INF file
                            // demands one, and the two ports created separately by the driver INF files.)
                            if (pdPDU.InstallDriverInfFileName != null)
                            {
                                // A null InstallDriverInfFileName keeps the value from an earlier
                                // PDU. UpdatePrintDriverMembers, by contrast, resets it to null.
                                m_installDriverInfFileName = pdPDU.InstallDriverInfFileName;
                            }
                            
                            if (pdPDU.PrepareToInstallActions != null)
                            {
                                int actionCount = pdPDU.PrepareToInstallActions.Count;

                                if (actionCount > 0)
                                {
                                    // Add uninstall actions for cleanup here
                                    AddUninstallActionsForCleanup(pdPDU);

                                    m_logger.LogInfo("Processing PrepareToInstall actions for PDU: " + pdPDU.PDUName, LogCat.SETUP);

                                    // Event Status: Internal Use
                                    StatusEventData sed = new StatusEventData(StatusEventType.PrepareToInstall, 
                                        string.Empty, ReturnStatusType.NOT_STARTED, false, PDUEngineName, pdPDU.PDUName, 0, 0, actionCount);

                                    foreach (PDUEngineActionItem action in pdPDU.PrepareToInstallActions)
                                    {
                                        if (ShouldActionBeProcessed(action))
                                        {
                                            LogInstallReportStep("PrepareToInstall", pdPDU.PDUName, action.ActionType);

                                            ReturnStatusType processActionReturnValue = ProcessAction(action, sed, pdPDU.PDUDataPath, pdPDU.InstallDriverInfFileName);

                                            // Statuses other than SUCCESS and GENERAL_ERROR leave
                                            // returnValue as it was and do not stop the loop.
                                            if (processActionReturnValue.Equals(ReturnStatusType.SUCCESS))
                                            {
                                                returnValue = processActionReturnValue;
                                            }
                                            else if (processActionReturnValue.Equals(ReturnStatusType.GENERAL_ERROR))
                                            {
                                                m_logger.LogInfo("Error detected while processing PrepareToInstall actions for PDU: " + pdPDU.PDUName, LogCat.SETUP);
                                                returnValue = processActionReturnValue;
                                                // GENERAL_ERROR stops this PDU's actions, and the
                                                // check after the loop also stops all remaining
                                                // PDUs.
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            // A skipped action counts as success, so it can
                                            // overwrite an earlier non-error status.
                                            returnValue = ReturnStatusType.SUCCESS;
                                        }
                                    }

                                    if (returnValue.Equals(ReturnStatusType.GENERAL_ERROR))
                                    {
                                        m_logger.LogInfo("Ending PrepareToInstall processing due to error", LogCat.SETUP);
                                        break;
                                    }
                                    else
                                    {
                                        m_logger.LogInfo("Done processing PrepareToInstall actions for PDU: " + pdPDU.PDUName, LogCat.SETUP);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        m_logger.LogError("Unable to Start up the Spooler, which is required for print drivers to be installed.", LogCat.SETUP);
                        returnValue = ReturnStatusType.GENERAL_ERROR;
                    }
                }
                else
                {
                    m_logger.LogWarning("PDUList for this engine is empty.  Nothing to do.", LogCat.SETUP);
                }
            }
            catch (Exception exc)
            {
                m_logger.LogError("Exception caught during 'PrepareToInstall' for engine = " + PDUEngineName + ":  " + exc.Message, LogCat.SETUP);
                returnValue = ReturnStatusType.GENERAL_ERROR;
            }

            m_logger.LogInfo("Returning: " + returnValue, LogCat.SETUP);
            return returnValue;
        }

        /// <summary>
        /// This method performs the bulk of the installation process, calling any and all
        /// handlers according to the flow it finds in the PDU xml file.  This method calls
        /// only the properly-defined install actions.
        /// </summary>
        /// <param name="printerPort">Information that defines the printer port.</param>
        /// <param name="criticalInstall">
        /// Flags that indiciate whether the install should proceed, regardless of earlier
        /// errors (criticalInstall = false), or that it should abandon the attempt if a 
        /// preceeding stage failed (criticalInstall = true).
        /// </param>
        /// <returns>Returns various error codes that indicate Success, Error, Critical failure, and so on.</returns>
        public override ReturnStatusType Install(Installer_NetworkPrinterPort printerPort, bool criticalInstall)
        {
            m_logger.LogInfo("Entry.  criticalInstall = " + criticalInstall, LogCat.SETUP);
            // A null PDUList, or no selected PDU of the requested criticality, returns SUCCESS
            // without doing anything.
            ReturnStatusType returnValue = ReturnStatusType.SUCCESS;
            try
            {
                if (PDUList != null)
                {
                    // Upon install, the Spooler must be available, or many commands will cause the
                    // Spooler to throw unknown exceptions like "Access is Denied", which isn't useful.
                    if (m_serviceManipulator.MakeSureServiceIsRunning("Spooler", 30, 10))
                    {
                        foreach (PrintDriverPDU pdPDU in PDUList)
                        {
                            if (pdPDU.IsSelected)
                            {
                                // Install is called once per criticality. Each call handles only
                                // the PDUs whose IsCritical equals criticalInstall.
                                if (pdPDU.IsCritical.Equals(criticalInstall))
                                {
                                    // Must run before the actions, because the handlers read the
                                    // driver names, the INF name and PrinterPort from the members
                                    // that this call sets.
                                    UpdatePrintDriverMembers(pdPDU, printerPort);

                                    // We process regardless IF this is a printer or scanner product
                                    // Make sure the products install exactly what they need
                                    // If there's nothing to process, then our return will be fine

                                    if (pdPDU.InstallActions != null)
                                    {
                                        int actionCount = pdPDU.InstallActions.Count;

                                        if (actionCount > 0)
                                        {
                                            m_logger.LogInfo("Processing Install actions for PDU: " + pdPDU.PDUName, LogCat.SETUP);

                                            // Add uninstall actions for cleanup here
                                            AddUninstallActionsForCleanup(pdPDU);

                                            // Event Status: Internal Use
                                            StatusEventData sed = new StatusEventData(StatusEventType.Install, string.Empty,
                                                ReturnStatusType.NOT_STARTED, false, PDUEngineName, pdPDU.PDUName, 0, 0, actionCount);

                                            foreach (PDUEngineActionItem action in pdPDU.InstallActions)
                                            {
                                                if (ShouldActionBeProcessed(action))
                                                {
                                                    LogInstallReportStep("Install", pdPDU.PDUName, action.ActionType);

                                                    ReturnStatusType processActionReturnValue = ProcessAction(action, sed, pdPDU.PDUDataPath, pdPDU.InstallDriverInfFileName);

                                                    if (processActionReturnValue.Equals(ReturnStatusType.SUCCESS))
                                                    {
                                                        returnValue = processActionReturnValue;
                                                    }
                                                    else if (processActionReturnValue.Equals(ReturnStatusType.GENERAL_ERROR))
                                                    {
                                                        m_logger.LogInfo("Error detected while processing Install actions for PDU: " + pdPDU.PDUName, LogCat.SETUP);
                                                        returnValue = processActionReturnValue;
                                                        break;
                                                    }
                                                }
                                                else
                                                {
                                                    returnValue = ReturnStatusType.SUCCESS;
                                                }
                                            }

                                            if (returnValue.Equals(ReturnStatusType.GENERAL_ERROR))
                                            {
                                                m_logger.LogInfo("Ending Install processing due to error", LogCat.SETUP);
                                                break;
                                            }
                                            else
                                            {
                                                // A PDU is recorded as installed when it ended
                                                // without GENERAL_ERROR. Other non-success statuses
                                                // still count as installed.
                                                InstalledPDUs.Add(pdPDU.PDUName);
                                                m_logger.LogInfo("Done processing Install actions for PDU: " + pdPDU.PDUName, LogCat.SETUP);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        m_logger.LogError("Unable to Start up the Spooler, which is required for print drivers to be installed.", LogCat.SETUP);
                        returnValue = ReturnStatusType.GENERAL_ERROR;
                    }
                }
            }
            catch (Exception exc)
            {
                m_logger.LogError("Exception caught during 'Install' for engine = " + PDUEngineName + ":  " + exc.Message, LogCat.SETUP);
                returnValue = ReturnStatusType.GENERAL_ERROR;
            }

            m_logger.LogInfo("Returning (criticalInstall = " + criticalInstall + "): " + returnValue, LogCat.SETUP);
            return returnValue;
        }


        /// <summary>
        /// These methods perform the actions defined in the PDU xml file that execute after all PDU
        /// components have been installed in the PDU file.  This is generally used for
        /// operations such as configuring drivers according to the printer's capabilities,
        /// and other required operations that occur after the main install body.  The engine
        /// calls all properly-defined PDU PostInstall actions.
        /// </summary>
        /// <returns>Returns various error codes that indicate Success, Error, Critical failure, and so on.</returns>
        public override ReturnStatusType PostInstall()
        {
            m_logger.LogInfo("Entry.", LogCat.SETUP);
            ReturnStatusType returnValue = ReturnStatusType.SUCCESS;
            bool nonSuccessObserved = false;

            // PostInstall has no outer try, so an exception from the Spooler check leaves this
            // method. Only exceptions thrown while processing an action are caught, one action at
            // a time, so the remaining actions still run.
            if (PDUList != null)
            {
                // Upon PostInstall, the Spooler must be available, or many commands used in PostInstall
                // will cause the Spooler to throw unknown exceptions like "Access is Denied", which isn't useful.
                if (m_serviceManipulator.MakeSureServiceIsRunning("Spooler", 30, 10))
                {
                    foreach (PrintDriverPDU pdPDU in PDUList)
                    {
                        if (pdPDU.IsSelected)
                        {
                            // Passing null keeps whatever PrinterPort Install or the fixed-port
                            // path left in place.
                            UpdatePrintDriverMembers(pdPDU, null);

                            if (pdPDU.PostInstallActions != null)
                            {
                                if (pdPDU.PostInstallActions.Count > 0)
                                {
                                    m_logger.LogInfo("Processing PostInstall actions for PDU: " + pdPDU.PDUName, LogCat.SETUP);

                                    // Event Status: for investigation by Status Event Enthusiasts
                                    StatusEventData sed = new StatusEventData(StatusEventType.PostInstall, string.Empty,
                                        ReturnStatusType.NOT_STARTED, false, PDUEngineName, pdPDU.PDUName, 0, 0, pdPDU.PostInstallActions.Count);

                                    foreach (PDUEngineActionItem action in pdPDU.PostInstallActions)
                                    {
                                        // The try is per action, so one failing action does not
                                        // stop the rest of this PDU or the other PDUs.
                                        try
                                        {
                                            if (ShouldActionBeProcessed(action))
                                            {
                                                ReturnStatusType processActionReturnValue = ProcessAction(action, sed, pdPDU.PDUDataPath, pdPDU.InstallDriverInfFileName);

                                                if (!processActionReturnValue.Equals(ReturnStatusType.SUCCESS))
                                                {
                                                    m_logger.LogInfo("Non-success observed processing post install action:  " + action.ActionType + ", returned: " + processActionReturnValue, LogCat.SETUP);
                                                    nonSuccessObserved = true;
                                                }
                                            }
                                        }
                                        catch (Exception exc)
                                        {
                                            m_logger.LogError("Exception caught during 'PostInstall' for engine = " + PDUEngineName + ":  " + exc.Message, LogCat.SETUP);
                                            returnValue = ReturnStatusType.GENERAL_ERROR;
                                            nonSuccessObserved = true;
                                        }
                                    }

                                    m_logger.LogInfo("Done processing PostInstall actions for PDU: " + pdPDU.PDUName, LogCat.SETUP);
                                }
                            }
                        }
                    }
                }
                else
                {
                    m_logger.LogError("Unable to Start up the Spooler, which is required for most PostInstall operations.", LogCat.SETUP);
                    returnValue = ReturnStatusType.GENERAL_ERROR;
                }
            }

            // Any non-success action overrides the result with PROMPT_IF_NO_ERROR, even when an
            // action exception had set GENERAL_ERROR. A Spooler failure with no actions run keeps
            // GENERAL_ERROR.
            if (nonSuccessObserved)
            {
                returnValue = ReturnStatusType.PROMPT_IF_NO_ERROR;
            }

            m_logger.LogInfo("Returning: " + returnValue, LogCat.SETUP);
            return returnValue;
        }

        /// <summary>
        /// This method performs the actions defined in the PDU xml file that execute after all PDU
        /// components have been installed in the PDU file, as well as PostInstall.  This is generally used for
        /// operations such as cleaning up registry keys and reg values, as well as any other required
        /// operations that occur after the main install body.  The engine
        /// calls all properly-defined PDU Cleanup actions.
        /// </summary>
        /// <returns>Returns various error codes that indicate Success, Error, Critical failure, and so on.</returns>
        public override ReturnStatusType Cleanup()
        {
            m_logger.LogInfo("Entry.", LogCat.SETUP);
            ReturnStatusType returnValue = ReturnStatusType.SUCCESS;
            bool nonSuccessObserved = false;

            try
            {
                if (PDUList != null)
                {
                    // Cleanup continues even if the Spooler cannot be started.
                    if (!m_serviceManipulator.MakeSureServiceIsRunning("Spooler", 30, 10))
                    {
                        m_logger.LogInfo("Spooler is stopped, and won't start up.  Continuing Cleanup anyway.", LogCat.SETUP);
                    }
                    foreach (PrintDriverPDU pdPDU in PDUList)
                    {
                        // First order of business:  Pick up PDU Info, because we need to make it 
                        // available to the handlers that get called by processing the actions.
                        // NOTE:  This requires multiple families to each have their own driver
                        // install engines, such that the PDU Info object is isolated from the
                        // other families.
                        if (pdPDU.PreloadDriverInfFileNames != null)
                        {
                            if (pdPDU.PreloadDriverInfFileNames.Count > 0)
                            {
                                m_preloadDriverInfFileNames = pdPDU.PreloadDriverInfFileNames;
                            }
                        }

                        if (pdPDU.UninstallDriverInfFileNames != null)
                        {
                            if (pdPDU.UninstallDriverInfFileNames.Count > 0)
                            {
                                // The uninstall INF list is set here, before the actions run,
                                // because DriverPackageUninstall reads only the member.
                                m_uninstallDriverInfFileNames = pdPDU.UninstallDriverInfFileNames;
                            }
                        }

                        // Update the local member variable for print driver name, regardless
                        if (!(string.IsNullOrEmpty(pdPDU.PrintDriverModelName)))
                        {
                            m_printDriverName = pdPDU.PrintDriverModelName;
                        }

                        // Update the local member variable for scan driver name, regardless
                        if (!(string.IsNullOrEmpty(pdPDU.ScanDriverModelName)))
                        {
                            m_scanDriverName = pdPDU.ScanDriverModelName;
                        }

                        if (pdPDU.CleanupActions != null)
                        {
                            int actionCount = pdPDU.CleanupActions.Count;

                            if (actionCount > 0)
                            {
                                m_logger.LogInfo("Processing Cleanup actions for PDU: " + pdPDU.PDUName, LogCat.SETUP);

                                // Event Status: for investigation by Status Event Enthusiasts
                                StatusEventData sed = new StatusEventData(StatusEventType.Cleanup, string.Empty,
                                    ReturnStatusType.NOT_STARTED, false, PDUEngineName, pdPDU.PDUName, 0, 0, actionCount);

                                foreach (PDUEngineActionItem action in pdPDU.CleanupActions)
                                {                                    
                                        // Cleanup runs every action, with no
                                        // ShouldActionBeProcessed filter and no stop on error.
                                        ReturnStatusType processActionReturnValue = ProcessAction(action, sed, pdPDU.PDUDataPath, pdPDU.InstallDriverInfFileName);

                                        if (!processActionReturnValue.Equals(ReturnStatusType.SUCCESS))
                                        {
                                            m_logger.LogInfo("Non-success observed processing cleanup action:  " + action.ActionType + ", returned: " + processActionReturnValue, LogCat.SETUP);
                                            nonSuccessObserved = true;
                                        }
                                    
                                }

                                m_logger.LogInfo("Done processing Cleanup actions for PDU: " + pdPDU.PDUName, LogCat.SETUP);
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                m_logger.LogError("Exception caught during 'Cleanup' for engine = " + PDUEngineName + ":  " + exc.Message, LogCat.SETUP);
                returnValue = ReturnStatusType.GENERAL_ERROR;
            }

            // As in PostInstall, a non-success action replaces a GENERAL_ERROR set by a later
            // exception with PROMPT_IF_NO_ERROR.
            if (nonSuccessObserved)
            {
                returnValue = ReturnStatusType.PROMPT_IF_NO_ERROR;
            }

            m_logger.LogInfo("Returning: " + returnValue, LogCat.SETUP);
            return returnValue;
        }

        /// <summary>
        /// This method performs the actions defined in the PDU xml file that execute for
        /// uninstall.  The engine
        /// calls all properly-defined PDU Uninstall actions.
        /// </summary>
        /// <returns>Returns various error codes that indicate Success, Error, Critical failure, and so on.</returns>
        public override ReturnStatusType Uninstall()
        {
            m_logger.LogInfo("Entry.", LogCat.SETUP);
            ReturnStatusType returnValue = ReturnStatusType.SUCCESS;
            bool nonSuccessObserved = false;

            try
            {
                if (PDUList != null)
                {
                    // Uninstall continues even if the Spooler cannot be started.
                    if (!m_serviceManipulator.MakeSureServiceIsRunning("Spooler", 30, 10))
                    {
                        m_logger.LogInfo("Spooler is stopped, and won't start up.  Continuing Uninstall anyway.", LogCat.SETUP);
                    }
                    foreach (PrintDriverPDU pdPDU in PDUList)
                    {
                        // First order of business:  Pick up PDU Info, because we need to make it 
                        // available to the handlers that get called by processing the actions.
                        // NOTE:  This requires multiple families to each have their own driver
                        // install engines, such that the PDU Info object is isolated from the
                        // other families.
                        if (pdPDU.PreloadDriverInfFileNames != null)
                        {
                            if (pdPDU.PreloadDriverInfFileNames.Count > 0)
                            {
                                m_preloadDriverInfFileNames = pdPDU.PreloadDriverInfFileNames;
                            }
                        }

                        if (pdPDU.UninstallDriverInfFileNames != null)
                        {
                            if (pdPDU.UninstallDriverInfFileNames.Count > 0)
                            {
                                // The last PDU with a non-empty uninstall list decides which INFs
                                // DIFx removes.
                                m_uninstallDriverInfFileNames = pdPDU.UninstallDriverInfFileNames;
                            }
                        }

                        // Update the local member variable for print driver name, regardless
                        if (!(string.IsNullOrEmpty(pdPDU.PrintDriverModelName)))
                        {
                            m_printDriverName = pdPDU.PrintDriverModelName;
                        }

                        // Update the local member variable for scan driver name, regardless
                        if (!(string.IsNullOrEmpty(pdPDU.ScanDriverModelName)))
                        {
                            m_scanDriverName = pdPDU.ScanDriverModelName;
                        }

                        if (pdPDU.UninstallActions != null)
                        {
                            int actionCount = pdPDU.UninstallActions.Count;

                            if (actionCount > 0)
                            {
                                m_logger.LogInfo("Processing Uninstall actions for PDU: " + pdPDU.PDUName, LogCat.SETUP);

                                // Event Status: for investigation by Status Event Enthusiasts
                                StatusEventData sed = new StatusEventData(StatusEventType.Uninstall, string.Empty,
                                    ReturnStatusType.NOT_STARTED, false, PDUEngineName, pdPDU.PDUName, 0, 0, actionCount);

                                foreach (PDUEngineActionItem action in pdPDU.UninstallActions)
                                {
                                    // Every uninstall action runs, with no ShouldActionBeProcessed
                                    // filter and no early stop, so one failure does not block the
                                    // remaining removals.
                                    ReturnStatusType processActionReturnValue = ProcessAction(action, sed, pdPDU.PDUDataPath, pdPDU.InstallDriverInfFileName);

                                    if (!processActionReturnValue.Equals(ReturnStatusType.SUCCESS))
                                    {
                                        m_logger.LogInfo("Non-success observed processing uninstall action:  " + action.ActionType + ", returned: " + processActionReturnValue, LogCat.SETUP);
                                        nonSuccessObserved = true;
                                    }
                                }

                                m_logger.LogInfo("Done processing Uninstall actions for PDU: " + pdPDU.PDUName, LogCat.SETUP);
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                m_logger.LogError("Exception caught during 'Uninstall' for engine = " + PDUEngineName + ":  " + exc.Message, LogCat.SETUP);
                returnValue = ReturnStatusType.GENERAL_ERROR;
            }

            // A non-success action replaces even a GENERAL_ERROR set by the outer catch with
            // PROMPT_IF_NO_ERROR.
            if (nonSuccessObserved)
            {
                returnValue = ReturnStatusType.PROMPT_IF_NO_ERROR;
            }

            m_logger.LogInfo("Returning: " + returnValue, LogCat.SETUP);
            return returnValue;
        }

        /// <summary>
        /// This method is used to perform any final operations that must occur after all components have been
        /// installed, any Post-Install and any Cleanup actions have been called, prior to exit.
        /// Simply returns success for this engine 
        /// </summary>
        /// <returns>Returns various error codes that indicate Success, Error, Critical failure, and so on.</returns>
        public override ReturnStatusType EvaluateSystemChecks()
        {
            // This engine has no system checks, so it always returns SUCCESS.
            return ReturnStatusType.SUCCESS;
        }

        /// <summary>
        /// This method performs the uninstall of the USB SOW printer 
        /// 
        ///  Note: SOW printers are not the print portion of SOW4W printers. SOW printers are stand-alone and are only
        ///  directly connected (currently), and normally only have their LEDM natively-
        /// supplied spooler available.
        /// 
        /// </summary>
        /// <param name="printDriverModelName">The model name of the print driver to delete</param>
        /// <param name="portName">The port name of print driver that is used to delete the print drivers</param>
        /// <returns>Returns various error codes that indicate Success, Error, Critical failure, and so on.</returns>
        public override ReturnStatusType UninstallUSBSOWPrinter(string printDriverModelName, string portName)
        {
            m_logger.LogInfo("Deleting: " + printDriverModelName + " " + portName, LogCat.SETUP);
            // Removes the queue for this model on the given port through PrintUI. The PDU list is
            // not consulted.
            return m_printUIDLLCommand.DeletePrintInstance(printDriverModelName, portName);
        }

        /// <summary>
        /// This method performs the uninstall of the print queues with the passed printer model
        /// </summary>
        /// <param name="printDriverModelName">The Model of the the driver that is used to delete the print drivers</param>
        /// <returns>Returns various error codes that indicate Success, Error, Critical failure, and so on.</returns>
        public override ReturnStatusType UninstallPrintQueues(string printDriverModelName)
        {
            m_logger.LogInfo("Deleting: " + printDriverModelName + " ", LogCat.SETUP);
            // Removes every queue that uses this model name.
            return m_printUIDLLCommand.DeletePrintDriverInstances(printDriverModelName);
        }
        #endregion Public Methods

        #region Private Methods
        /// <summary>
        /// This method updates the class-wide member variables such that the member variables can
        /// be used as the target for any PrintUI, NetPrint, NetScan or DIFx commands that may
        /// make use of those member variables.
        /// </summary>
        /// <param name="pdPDU">Contains the Print Driver PDU whose member variables take priority.</param>
        /// <param name="printerPort">The printer port to use, or null to keep the current one.</param>
        private void UpdatePrintDriverMembers(PrintDriverPDU pdPDU, Installer_NetworkPrinterPort printerPort)
        {
            m_logger.LogInfo("Entry:  PDU: " + pdPDU.PDUName, LogCat.SETUP);

            // Update the local member variable for print driver name, regardless
            if (!(string.IsNullOrEmpty(pdPDU.PrintDriverModelName)))
            {
                m_printDriverName = pdPDU.PrintDriverModelName;
            }

            // Update the local member variable for scan driver name, regardless
            if (!(string.IsNullOrEmpty(pdPDU.ScanDriverModelName)))
            {
                m_scanDriverName = pdPDU.ScanDriverModelName;
            }

            if (pdPDU.PreloadDriverInfFileNames != null)
            {
                if (pdPDU.PreloadDriverInfFileNames.Count > 0)
                {
                    m_preloadDriverInfFileNames = pdPDU.PreloadDriverInfFileNames;
                }
            }

            if (pdPDU.InstallDriverInfFileName != null)
            {
                m_logger.LogInfo("InstallDriverInfFileName set for this PDU: " + pdPDU.InstallDriverInfFileName, LogCat.SETUP);
                m_installDriverInfFileName = pdPDU.InstallDriverInfFileName;
            }
            else
            {
                // Unlike the other members, the install INF name is reset when the PDU has none.
                // This keeps one PDU's INF from being used to install another PDU's printer.
                m_installDriverInfFileName = null;
            }

            // A null port leaves the current PrinterPort untouched and does not clear it.
            if (printerPort != null)
            {
                m_logger.LogInfo("PrinterPort set for this PDU.  Name = : " + printerPort.PortName, LogCat.SETUP);
                this.PrinterPort = printerPort;
            }
        }
        
        /// <summary>
        /// This method is used to tally the number of steps in PrepareToInstall, for purposes of 
        /// providing detail to the Progress Bar
        /// </summary>
        /// <returns>Number of steps required to perform PrepareToInstall</returns>
        private int GetPrepareToInstallSteps()
        {
            int tmpNumSteps = 0;

            if (PDUList != null)
            {
                foreach (PrintDriverPDU pdPDU in PDUList)
                {
                    if (pdPDU.PrepareToInstallActions != null)
                    {
                        // Preload INFs are counted only for PDUs that also have a PrepareToInstall
                        // action list. For example, 3 actions and 2 INFs give 5 steps, one per
                        // action and one per preload event.
                        tmpNumSteps = tmpNumSteps + pdPDU.PrepareToInstallActions.Count;

                        if (pdPDU.PreloadDriverInfFileNames != null)
                        {
                            tmpNumSteps = tmpNumSteps + pdPDU.PreloadDriverInfFileNames.Count;
                        }
                    }
                }
            }            

            return tmpNumSteps;
        }

        /// <summary>
        /// This method counts the number of Install steps
        /// </summary>
        /// <returns>Number of steps required to perform install</returns>
        private int GetInstallSteps()
        {
            int tmpNumSteps = 0;

            if (PDUList != null)
            {
                foreach (PrintDriverPDU pdPDU in PDUList)
                {
                    if (pdPDU.InstallActions != null)
                    {
                        tmpNumSteps = tmpNumSteps + pdPDU.InstallActions.Count;
                    }
                }
            }
            return tmpNumSteps;
        }

        /// <summary>
        /// This method counts the number of Cleanup steps
        /// </summary>
        /// <returns>Number of steps required to perform cleanup</returns>
        private int GetCleanupSteps()
        {
            int tmpNumSteps = 0;

            if (PDUList != null)
            {
                foreach (PrintDriverPDU pdPDU in PDUList)
                {
                    if (pdPDU.CleanupActions != null)
                    {
                        tmpNumSteps = tmpNumSteps + pdPDU.CleanupActions.Count;
                    }
                }
            }
            return tmpNumSteps;
        }


        /// <summary>
        /// This method counts the number of Uninstall steps
        /// </summary>
        /// <returns>Number of steps required to perform Uninstall</returns>
        private int GetUninstallSteps()
        {
            int tmpNumSteps = 0;

            if (PDUList != null)
            {
                foreach (PrintDriverPDU pdPDU in PDUList)
                {
                    if (pdPDU.UninstallActions != null)
                    {
                        tmpNumSteps = tmpNumSteps + pdPDU.UninstallActions.Count;
                    }
                }
            }
            return tmpNumSteps;
        }

        /// <summary>
        /// This method processes the action, calls any required handlers, and contains
        /// the bulk of the required logic to process DIFx, PrintUI, NetPrint, NetScan and
        /// Service commands.
        /// </summary>
        /// <param name="action">The action to be processed</param>
        /// <param name="sed">Contains the Status Event Data object to populate</param>
        /// <param name="pduDataPath">The path to the PDU</param>
        /// <param name="driverINFFileName">The name (including path) to the driver INF file</param>
        /// <returns></returns>
        private ReturnStatusType ProcessAction(PDUEngineActionItem action, StatusEventData sed, string pduDataPath,
            string driverINFFileName)
        {
            // By spec: Increment the step prior to calling the executable
            if (sed != null)
            {
                // Event Status: Internally driven - will go to Status Event Enthusiasts
                sed.CurrentStep = sed.CurrentStep + 1;
                sed.Text = action.ToString();
                sed.CurrentStatus = ReturnStatusType.PENDING_USER_INTERACTION;
                // Two events fire per action: a PENDING_USER_INTERACTION one before the handler
                // and one with the result after it. The same sed object is reused and mutated
                // across calls.
                FireStatusEvent(this.PDUEngineName, sed);
            }
  
            ReturnStatusType returnValue;
            switch (action.ActionType)
            {
                case PDUEngineActionType.DIFx:
                    m_logger.LogInfo("DIFx action received.", LogCat.SETUP);
                    returnValue = HandleDIFXAction(action.DIFxCommand);
                    break;
                case PDUEngineActionType.PrintUI:
                    m_logger.LogInfo("PrintUI action received. PrintUI Command = " +
                        action.PrintUICommand, LogCat.SETUP);
                    returnValue = HandlePrintUIAction(action.PrintUICommand, action.PrintUIPrinterPortName);
                    break;
                case PDUEngineActionType.NetScan:
                    
                    m_logger.LogInfo("NetScan action received.", LogCat.SETUP);
                    returnValue = HandleNetScanAction(action.NetScanCommand, action.NetScanPlugIn, pduDataPath, driverINFFileName);
                    break;
                case PDUEngineActionType.NetPrint:
                    m_logger.LogInfo("NetPrint action received.", LogCat.SETUP);
                    returnValue = HandleNetPrintAction(action.NetPrintCommand, action.NetPrintPlugIn, pduDataPath, driverINFFileName);
                    break;
                case PDUEngineActionType.Service:
                    m_logger.LogInfo("Service action received.", LogCat.SETUP);
                    returnValue = HandleServiceAction(action.ServiceName, action.ServiceCommand);
                    break;
                case PDUEngineActionType.Test:
                    m_logger.LogInfo("Test action received.", LogCat.SETUP);
                    returnValue = HandleTestAction(action.TestCommand);
                    break;
                default:
                    m_logger.LogWarning("Unsupported ActionType received: " + action.ActionType + " No action taken.", LogCat.SETUP);
                    // PROMPT_IF_NO_ERROR is neither SUCCESS nor GENERAL_ERROR, so in
                    // PrepareToInstall and Install an unknown action type neither stops the loop
                    // nor changes the result.
                    returnValue = ReturnStatusType.PROMPT_IF_NO_ERROR;
                    break;
            }

            if (sed != null)
            {
                // Event Status: Internally driven - will go to Status Event Enthusiasts
                sed.CurrentStatus = returnValue;
                FireStatusEvent(this.PDUEngineName, sed);
            }

            return returnValue;
        }

        /// <summary>
        /// This method handles DIFx commands: NOP, DriverPackagePreInstall and DriverPackageUninstall.
        /// Any other command is ignored.
        /// </summary>
        /// <param name="command">The DIFx command received.</param>
        /// <returns></returns>
        private ReturnStatusType HandleDIFXAction(string command)
        {
            m_logger.LogInfo("DIFx Command: " + command, LogCat.SETUP);
            ReturnStatusType returnValue;

            try
            {
                // A null command throws here. The catch turns that into PROMPT_IF_NO_ERROR instead
                // of a failure.
                switch (command.ToUpperInvariant())
                {
                    case "NOP":
                        m_logger.LogInfo("NOP DIFx command received.  No action taken.", LogCat.SETUP);
                        returnValue = ReturnStatusType.SUCCESS;
                        break;
                    case "DRIVERPACKAGEPREINSTALL":
                        returnValue = DriverPackagePreInstall();
                        break;
                    case "DRIVERPACKAGEUNINSTALL":
                        returnValue = DriverPackageUninstall();
                        break;
                    default:
                        m_logger.LogInfo("Unsupported DIFx command.  No action taken.", LogCat.SETUP);
                        // Unknown DIFx commands report SUCCESS. Unknown NetScan and NetPrint
                        // commands report GENERAL_ERROR.
                        returnValue = ReturnStatusType.SUCCESS;
                        break;
                }
            }
            catch (Exception exc)
            {
                m_logger.LogWarning("Exception caught (No action taken): " + exc.Message, LogCat.SETUP);
                m_logger.LogWarning(exc, LogCat.SETUP);
                // Exceptions here give PROMPT_IF_NO_ERROR, so they never stop the install loops.
                returnValue = ReturnStatusType.PROMPT_IF_NO_ERROR;
            }

            m_logger.LogInfo("Returning: " + returnValue, LogCat.SETUP);
            return returnValue;
        }

        /// <summary>
        /// This method handles raw PrintUI commands, as well as the special commands to
        /// install a printer to a port, delete print driver instances, remove the printer driver,
        /// set the default printer and print a Windows test page.
        /// </summary>
        /// <param name="command">PrintUI command: Can be one of following: NOP, InstallPrinterToPort,
        /// DeletePrintDriverInstance, RemovePrinterDriver, SetDefaultPrinter, PrintWindowsTestPage, or a 
        /// complete command for raw deligation to PrintUI.</param>
        /// <param name="fixedPrinterPortName">Port command: The port name to fix the print queue on,
        /// if one is given.</param>
        /// <returns></returns>
        private ReturnStatusType HandlePrintUIAction(string command, string fixedPrinterPortName)
        {

            m_logger.LogInfo("PrintUI Command: " + command, LogCat.SETUP);
            ReturnStatusType returnValue;
            try
            {
                switch (command.ToUpperInvariant())
                {
                    case "NOP":
                        m_logger.LogInfo("NOP PrintUI command received.  No action taken.", LogCat.SETUP);
                        returnValue = ReturnStatusType.SUCCESS;
                        break;
                    case "INSTALLPRINTERTOPORT":
                        // Only versions 6.2 and 6.3 skip the PrintUI install and report SUCCESS.
                        // Any other major version, higher ones included, takes the PrintUI path.
                        if ((Environment.OSVersion.Version.Major == 6)&&
                            (Environment.OSVersion.Version.Minor >= 2))
                        {
                            // On Windows 6.2 and 6.3 the printer is not installed to a port here.
                            returnValue = ReturnStatusType.SUCCESS;
                        }
                        else
                        {
                            returnValue = PrintUIInstallPrinterToPort(fixedPrinterPortName);
                        }

                        break;
                    case "DELETEPRINTDRIVERINSTANCE":
                        returnValue = PrintUIDeletePrintDriverInstance();
                        break;
                    case "REMOVEPRINTERDRIVER":
                        returnValue = PrintUIRemovePrinterDriver();
                        // Ports are removed whatever the driver removal returned. The port outcome
                        // is only logged and never changes returnValue.
                        RemovePrinterPorts();
                        break;
                    case "SETDEFAULTPRINTER":
                        returnValue = PrintUISetDefaultPrinter();
                        break;
                    case "PRINTWINDOWSTESTPAGE":
                        returnValue = PrintUIPrintWindowsTestPage();
                        break;
                    default:
                        // The command isn't one of our special mnemonics, so we
                        // Send it through, verbatim - the caller will have to supply the
                        // entire command, which will be a complete PrintUI instance.
                        m_logger.LogInfo("Raw PrintUI command: " + command, LogCat.SETUP);
                        // Anything that is not one of the mnemonics is passed to PrintUI verbatim,
                        // so misspelled mnemonics also go through as raw commands.
                        returnValue = PrintUIRawCommand(command);
                        break;
                }
            }
            catch (Exception exc)
            {
                m_logger.LogWarning("Exception caught (No action taken): " + exc.Message, LogCat.SETUP);
                m_logger.LogWarning(exc, LogCat.SETUP);
                returnValue = ReturnStatusType.PROMPT_IF_NO_ERROR;
            }

            m_logger.LogInfo("Returning: " + returnValue, LogCat.SETUP);
            return returnValue;
        }

        /// <summary>
        /// This method handles commands that specifically address items of 
        /// functionality - install or uninstall network scan.
        /// </summary>
        /// <param name="command">NetScan command, one of: NOP, InstallNetworkScan, UninstallNetworkScan.</param>
        /// <param name="plugIn">The NetScan plug-in to use.</param>
        /// <param name="path">Path to the PDU.</param>
        /// <param name="driverInfFileName">Filename and path to the driver file.</param>
        /// <returns>SUCCESS for NOP, the handler's result otherwise, GENERAL_ERROR for unsupported commands.</returns>
        private ReturnStatusType HandleNetScanAction(string command, string plugIn, string path, string driverInfFileName)
        {
            m_logger.LogInfo("NetScan Command: " + command, LogCat.SETUP);
            ReturnStatusType returnValue;
            try
            {
                switch (command.ToUpperInvariant())
                {
                    case "NOP":
                        m_logger.LogInfo("NOP NetScan command received.  No action taken.", LogCat.SETUP);
                        returnValue = ReturnStatusType.SUCCESS;
                        break;
                    case "INSTALLNETWORKSCAN":
                        returnValue = NetScanInstallNetworkScan(plugIn, path, driverInfFileName);
                        break;
                    case "UNINSTALLNETWORKSCAN":
                        returnValue = NetScanUninstallNetworkScan();
                        break;
                    default:
                        m_logger.LogInfo("Unsupported NetScan command: " + command, LogCat.SETUP);
                        // Unlike DIFx, an unknown NetScan command fails and stops the
                        // PrepareToInstall or Install loop.
                        returnValue = ReturnStatusType.GENERAL_ERROR;
                        break;
                }
            }
            catch (Exception exc)
            {
                // NetScan and NetPrint exceptions give GENERAL_ERROR, which stops the install
                // loops, unlike DIFx and PrintUI exceptions.
                m_logger.LogError("Exception caught: " + exc.Message, LogCat.SETUP);
                returnValue = ReturnStatusType.GENERAL_ERROR;
            }

            m_logger.LogInfo("Returning: " + returnValue, LogCat.SETUP);
            return returnValue;
        }

        /// <summary>
        /// This method handles commands that specifically address items of 
        /// functionality - install network print.
        /// </summary>
        /// <param name="command">NetPrint command, one of: NOP, InstallNetworkPrint.</param>
        /// <param name="plugIn">The NetPrint plug-in to use.</param>
        /// <param name="path">Path to the PDU.</param>
        /// <param name="driverInfFileName">Filename and path to the driver file.</param>
        /// <returns>Presently NOP is supported as SUCCESS at this level.  Be sure to review
        /// support of NOP at the Plug-in if relying on this method to provide the return value.</returns>
        private ReturnStatusType HandleNetPrintAction(string command, string plugIn, string path, string driverInfFileName)
        {
            m_logger.LogInfo("NetPrint Command: " + command, LogCat.SETUP);
            ReturnStatusType returnValue;
            try
            {
                switch (command.ToUpperInvariant())
                {
                    case "NOP":
                        m_logger.LogInfo("NOP NetPrint command received.  No action taken.", LogCat.SETUP);
                        returnValue = ReturnStatusType.SUCCESS;
                        break;
                    case "INSTALLNETWORKPRINT":
                        returnValue = NetPrintInstallNetworkPrint(plugIn, path, driverInfFileName);
                        break;
                    default:
                        m_logger.LogInfo("Unsupported NetPrint command: " + command, LogCat.SETUP);
                        returnValue = ReturnStatusType.GENERAL_ERROR;
                        break;
                }
            }
            catch (Exception exc)
            {
                m_logger.LogError("Exception caught: " + exc.Message, LogCat.SETUP);
                returnValue = ReturnStatusType.GENERAL_ERROR;
            }

            m_logger.LogInfo("Returning: " + returnValue, LogCat.SETUP);
            return returnValue;
        }

        /// <summary>
        /// This method performs the actual driver preload operation.
        /// </summary>
        /// <returns></returns>
        private ReturnStatusType DriverPackagePreInstall()
        {
            m_logger.LogInfo("Entry.", LogCat.SETUP);
            // Starts as GENERAL_ERROR, so a null or empty preload list also returns GENERAL_ERROR,
            // even though only an error is logged for it.
            ReturnStatusType returnValue = ReturnStatusType.GENERAL_ERROR;

            if (m_preloadDriverInfFileNames != null)
            {
                try
                {
                    m_logger.LogInfo("Preload Driver INF file list count = " + m_preloadDriverInfFileNames.Count, LogCat.SETUP);

                    if (m_preloadDriverInfFileNames.Count == 0)
                    {
                        m_logger.LogError("Command Received to pre-install driver INF files, but no INF files were listed.", LogCat.SETUP);
                    }
                    else
                    {
                        // fileCounter counts every INF tried, so the step number of each success
                        // event matches that INF's place in the list.
                        int fileCounter = 0;
                        foreach (string infFile in m_preloadDriverInfFileNames)
                        {
                            m_logger.LogInfo("   INF File: " + infFile, LogCat.SETUP);
                            fileCounter += 1;

                            bool isPrinterDriver = true;

                            // Prevents us from trying to install third-party PDUs
                            // with this engine.
                            if (null != m_installDriverInfFileName)
                            {
                                 // The match is a substring test, so a preload entry such as
                                 // "drivers\x64\abc.inf" counts as the printer driver when the
                                 // install INF name is "abc.inf". When no install INF name is set,
                                 // every preload entry is passed as a printer driver.
                                 isPrinterDriver = infFile.Contains(m_installDriverInfFileName);
                            }
                            m_logger.LogInfo("Tested infFile. name:                       " + infFile, LogCat.SETUP);
                            m_logger.LogInfo("Tested infFile. m_installDriverInfFileName: " + m_installDriverInfFileName, LogCat.SETUP);
                            m_logger.LogInfo("Tested infFile. isPrinterDriver: " + isPrinterDriver, LogCat.SETUP);

                            returnValue = m_difxHandler.DriverPackagePreInstall(infFile, isPrinterDriver);

                            if (returnValue.Equals(ReturnStatusType.SUCCESS))
                            {
                                // SUCCESS:
                                // Event Status: for investigation by Status Event Enthusiasts
                                StatusEventData sed = new StatusEventData();
                                sed.EventType = StatusEventType.PrepareToInstall;
                                sed.Text = "DriverPackagePreInstall " + infFile;
                                sed.CurrentStep = fileCounter;
                                // The total is the preload list size, so these events count INFs,
                                // not PDU actions.
                                sed.NumberOfSteps = m_preloadDriverInfFileNames.Count;
                                sed.CurrentStatus = returnValue;
                                FireStatusEvent(this.PDUEngineName, sed);
                            }
                            else
                            {
                                // FAILURE Reported must stop processing if any file in the list
                                // of files that was supposed to be installed, does not install!
                                // Otherwise, we will attempt to add a partially- or un-installed driver,
                                // which will cause generalized print spooler service exceptions.
                                break;
                            }
                        }                        
                    }
                }
                catch (Exception exc)
                {
                    m_logger.LogError(exc, LogCat.SETUP);
                    returnValue = ReturnStatusType.GENERAL_ERROR;
                }
            }
            else
            {
                m_logger.LogError("Command Received to pre-install driver INF files, but the file list was null.", LogCat.SETUP);
            }

            m_logger.LogInfo("Returning " + returnValue, LogCat.SETUP);
            return returnValue;
        }

        /// <summary>
        /// This method performs the actual driver uninstall operation.
        /// </summary>
        /// <returns></returns>
        private ReturnStatusType DriverPackageUninstall()
        {
            m_logger.LogInfo("Entry.", LogCat.SETUP);
            ReturnStatusType returnValue = ReturnStatusType.GENERAL_ERROR;

            if (m_uninstallDriverInfFileNames != null)
            {
                try
                {
                    m_logger.LogInfo("Uninstall Driver INF file list count = " + m_uninstallDriverInfFileNames.Count, LogCat.SETUP);
                    m_logger.LogInfo("Note:  Uninstall is NOT using the same list if INF files that was pre-loaded.", LogCat.SETUP);
                    // Uses the uninstall INF list, which may differ from the preload list. All
                    // entries are passed to DIFx in a single call.
                    if (m_uninstallDriverInfFileNames.Count > 0)
                    {
                        foreach (string infFile in m_uninstallDriverInfFileNames)
                        {
                            m_logger.LogInfo("   INF File: " + infFile, LogCat.SETUP);
                        }

                        m_logger.LogInfo("Starting Uninstall...", LogCat.SETUP);
                        returnValue = m_difxHandler.DriverPackageUninstall(m_uninstallDriverInfFileNames);
                    }
                    else
                    {
                        m_logger.LogError("Command Received to Uninstall driver package, but no INF files were listed.", LogCat.SETUP);
                    }
                }
                catch (Exception exc)
                {
                    // returnValue stays GENERAL_ERROR after an exception.
                    m_logger.LogError(exc, LogCat.SETUP);
                }
            }
            else
            {
                m_logger.LogError("Command Received to Uninstall driver package, but the file list was null.", LogCat.SETUP);
            }

            m_logger.LogInfo("Returning " + returnValue, LogCat.SETUP);
            return returnValue;
        }

        /// <summary>
        /// This method performs the actual PrintUI InstallPrinterToPort operation.
        /// </summary>
        /// <param name="fixedPrinterPortName">Optional port name to use for the install</param>
        /// <returns></returns>
        private ReturnStatusType PrintUIInstallPrinterToPort(string fixedPrinterPortName)
        {
            ReturnStatusType returnValue = ReturnStatusType.GENERAL_ERROR;

            // The model name and the driver name passed to PrintUI are both m_printDriverName.
            String printDriverModelName = m_printDriverName;
            String printDriverName = m_printDriverName;
            String installDriverInfFileName = m_installDriverInfFileName;

            if (!string.IsNullOrEmpty(m_printDriverName))
            {
                if (m_installDriverInfFileName != null)
                {
                    // A fixed port from the action takes priority over PrinterPort.
                    if (!string.IsNullOrEmpty(fixedPrinterPortName))
                    {
                        // We know statically where to install, because product has told
                        // us they've "hard-wired" the port.  In this mode, one printer
                        // is always installed on one port, and no other port is used
                        // for install.
                        m_logger.LogInfo("Installing print driver to (fixed) printer port: " + fixedPrinterPortName, LogCat.SETUP);
                        returnValue = m_printUIDLLCommand.InstallPrinterToPort(printDriverModelName,
                            printDriverName, fixedPrinterPortName, installDriverInfFileName);

                        // Special case: this is as good a time as any to save the current
                        // port name away in the PrinterPort object, so that other
                        // methods that may need the PrinterPort object in order to
                        // perform cleanup or other activities, according to the engine's
                        // own standards, have the PrinterPort object with which to
                        // correctly perform the XML-defined other methods.

                        if (returnValue.Equals(ReturnStatusType.SUCCESS))
                        {
                            // Only on success is the fixed port stored in PrinterPort. This lets
                            // later actions, such as setting the default printer or printing a
                            // test page, find the queue.
                            if (PrinterPort.IsNull())
                            {
                                m_logger.LogInfo("Creating local PrinterPort object for the fixed printer port case.", LogCat.SETUP);
                                PrinterPort = new Installer_NetworkPrinterPort();
                            }
                            PrinterPort.PortName = fixedPrinterPortName;

                            // They also might need the printer's friendly name.
                            this.PrinterFriendlyName = m_printDriverName;
                        }
                    }
                    else if (PrinterPort != null)
                    {
                        // This is the normal way that the engine should find the printer port;
                        // Most products will want to calculate the port name from the information available,
                        // providing their own policies regarding what to do in the case that the ports are
                        // maxed out if more than one printer is detected in the middle of an install.
                        if (PrinterPort.PortName != null)
                        {
                            m_logger.LogInfo("Installing print driver to (created) printer port: " + PrinterPort.PortName, LogCat.SETUP);
                            returnValue = m_printUIDLLCommand.InstallPrinterToPort(printDriverModelName,
                                printDriverName, PrinterPort.PortName, installDriverInfFileName);
                        }
                        else
                        {
                            // PrinterPort exists but has no name. returnValue stays GENERAL_ERROR.
                            m_logger.LogError("InstallPrinterToPort failed.  Printer Port Name is null.", LogCat.SETUP);
                        }
                    }
                    else
                    {
                        // This could be the proper return value in the case of direct-connect,
                        // where no port needs to be written, and the PrinterPort object is
                        // likely null, pending further device enumerating.
                        m_logger.LogError("Nothing to do.  Printer Port is null.  This is probably a direct connect situation.", LogCat.SETUP);
                        // No port means there is nothing to install to, and this counts as
                        // SUCCESS.
                        returnValue = ReturnStatusType.SUCCESS;
                    }
                }
                else
                {
                    m_logger.LogError("InstallPrinterToPort failed.  installDriverInfFileName is null.", LogCat.SETUP);
                }
            }
            else
            {
                m_logger.LogError("InstallPrinterToPort failed.  Driver Model Name is null.", LogCat.SETUP);
            }

            m_logger.LogInfo("Returning " + returnValue, LogCat.SETUP);
            return returnValue;
        }

        /// <summary>
        /// This method performs the actual PrintUI DeletePrintDriver operation.
        /// </summary>
        /// <returns></returns>
        private ReturnStatusType PrintUIDeletePrintDriverInstance()
        {
            ReturnStatusType returnValue = ReturnStatusType.GENERAL_ERROR;

            if (!string.IsNullOrEmpty(m_printDriverName))
            {
                // Planning for SOW4W+ generation of printers, where there can be more than
                // one (PrintUI) instance of the print driver installed to spoolrs
                returnValue = m_printUIDLLCommand.DeletePrintDriverInstances(m_printDriverName);
            }
            else
            {
                m_logger.LogError("RemovePrinterDriver failed.  Driver Model Name is null.", LogCat.SETUP);
            }

            m_logger.LogInfo("Returning " + returnValue, LogCat.SETUP);
            return returnValue;
        }

        /// <summary>
        /// This method is used to remove the printer ports.  PrintUI will rollup all the print queues and 
        /// print drivers with the same name, however we can only call PrintUI once and it might only rollup 
        /// a fraction of ports.  Therefore we will need to call LocalPort Delete port for every port being installed 
        /// </summary>
        private void RemovePrinterPorts()
        {
            // We need other methods like Uninstall to know the PrinterPort structure, such that
            // the PrinterPort information can be used by other methods defined in the engine
            // Certain public methods don't provide the PrinterPort information through a generalized
            // interface, so we have to make it available to the engine through an alternate
            // means.  We use the Registry.

            if (m_installData.SetupReadData(m_installData.InstallDataFileName))
            {
                List<string> portList = m_installData.GetAllPrinterPortNames();

                // If nothing is in the list, nothing gets deleted.
                if (portList.IsNotNull() && portList.Count > 0)
                {
                    foreach (string port in portList)
                    {
                        // Without this call, we end up with left over ports
                        m_logger.LogInfo("Calling DeletePort for: " + port, LogCat.SETUP);
                        // Each port is tried even when an earlier one fails, and failures are only
                        // logged.
                        if (!m_portManipulator.DeletePort(port))
                        {
                            m_logger.LogWarning("DeletePort failed for: " + port, LogCat.SETUP);
                        }
                        else
                        {
                            m_logger.LogInfo("DeletePort succeeded for: " + port, LogCat.SETUP);
                        }
                    }
                }
            }
            else
            {
                m_logger.LogInfo("SetupReadData() returned false.", LogCat.SETUP);
            }
        }


        /// <summary>
        /// This method performs the actual PrintUI RemovePrinterDriver operation.
        /// </summary>
        /// <returns></returns>
        private ReturnStatusType PrintUIRemovePrinterDriver()
        {
            ReturnStatusType returnValue;
            int removePrinterDriverReturnValue = 0;

            // It's only meaningful to remove the driver if the driver name is set.
            if (!string.IsNullOrEmpty(m_printDriverName))
            {
                removePrinterDriverReturnValue = m_printUIDLLCommand.RemovePrinterDriver(m_printDriverName);
            }
            else
            {
                m_logger.LogError("RemovePrinterDriver failed.  Driver Model Name is null.", LogCat.SETUP);
                return ReturnStatusType.GENERAL_ERROR;
            }

            // The code treats both 0 and 1797 as a successful removal. Any other code except 3001
            // fails at once.
            switch (removePrinterDriverReturnValue)
            {
                case PrintUIDLLErrorCodes.ERROR_SUCCESS:
                case PrintUIDLLErrorCodes.ERROR_UNKNOWN_PRINTER_DRIVER:
                    m_logger.LogInfo("Successfully removed print driver.", LogCat.SETUP);
                    returnValue = ReturnStatusType.SUCCESS;
                    break;

                // For 3001 there is exactly one retry: wait 5 seconds, restart the Spooler (30
                // tries, 20 seconds each), then remove the driver again. A second 3001 or any
                // other code gives GENERAL_ERROR.
                case PrintUIDLLErrorCodes.ERROR_PRINTER_DRIVER_IN_USE:
                    System.Threading.Thread.Sleep(5000);
                    
                    m_logger.LogInfo("Going to restart the spooler and try to delete driver again....", LogCat.SETUP);
                    // Try to restart the spooler and delete the driver again
                    if (m_serviceManipulator.RestartService("Spooler", 30, 20))
                    {
                        m_logger.LogInfo("Just restarted the spooler.", LogCat.SETUP);
                        removePrinterDriverReturnValue = m_printUIDLLCommand.RemovePrinterDriver(m_printDriverName);
                        
                        switch (removePrinterDriverReturnValue)
                        {
                            case PrintUIDLLErrorCodes.ERROR_SUCCESS:
                            case PrintUIDLLErrorCodes.ERROR_UNKNOWN_PRINTER_DRIVER:
                                m_logger.LogInfo("Successfully removed print driver.", LogCat.SETUP);
                                returnValue = ReturnStatusType.SUCCESS;
                                break;

                            case PrintUIDLLErrorCodes.ERROR_PRINTER_DRIVER_IN_USE:
                                m_logger.LogError("Still unable to delete the driver b/c it is still in use.", LogCat.SETUP);
                                returnValue = ReturnStatusType.GENERAL_ERROR;
                                break;

                            default:
                                m_logger.LogError("Unable to delete the driver on second try.", LogCat.SETUP);
                                returnValue = ReturnStatusType.GENERAL_ERROR;
                                break;
                        }
                    }
                    else
                    {
                        m_logger.LogError("Unable to restart the spooler, so still unable to delete driver.", LogCat.SETUP);
                        returnValue = ReturnStatusType.GENERAL_ERROR;
                    }

                    break;
                    
                default:
                    m_logger.LogError("Unable to delete the driver for an unknown reason.", LogCat.SETUP);
                    returnValue = ReturnStatusType.GENERAL_ERROR;
                    break;
            }
                        
            m_logger.LogInfo("Returning " + returnValue, LogCat.SETUP);
            return returnValue;
        }

        /// <summary>
        /// This method performs the set default printer operation to the first friendly name it finds
        /// for printers using this print driver model name.
        /// </summary>
        /// <returns></returns>
        private ReturnStatusType PrintUISetDefaultPrinter()
        {
            m_logger.LogInfo("Entering ", LogCat.SETUP);
            ReturnStatusType returnValue = ReturnStatusType.GENERAL_ERROR;

            string tmpCurrentPortName;
            // Specifically, in the direct connect case, we would be using the USB Port Name,
            // and not the Printer Port Name, which will be null or empty.
            if (CurrentConnection.Equals(DeviceConnectionType.USB))
            {
                tmpCurrentPortName = USBPortName;
            }
            else
            {
                // In this branch PrinterPort is read without a null check, unlike
                // GetCurrentPrintPortName.
                tmpCurrentPortName = PrinterPort.PortName;
            }

            List<String> printerList = m_systemPrinterProperties.GetPrinterInstancesByPort(m_printDriverName, 
                tmpCurrentPortName);

            if (printerList.Count == 0)
            {
                m_logger.LogInfo("No printer friendly names available.  Returning " + returnValue, LogCat.SETUP);
                return returnValue;
            }

            if (!string.IsNullOrEmpty(printerList[0]))
            {
                // When several queues match the driver and port, the first one returned becomes
                // the default.
                returnValue = m_printUIDLLCommand.SetDefaultPrinter(printerList[0]);
            }
            else
            {
                m_logger.LogError("SetDefaultPrinter failed.  Printer Name is null.", LogCat.SETUP);
            }


            m_logger.LogInfo("Returning " + returnValue, LogCat.SETUP);
            return returnValue;
        }

        /// <summary>
        /// This method gets the current print port name - first the USB Port Name, if it's a direct
        /// or hardware-first case, and the printer port name, otherwise.
        /// </summary>
        /// <returns>The name of the current print port.</returns>
        private string GetCurrentPrintPortName()
        {
            // The USB port is chosen only by CurrentConnection. A null PrinterPort gives a null
            // port name.
            if (CurrentConnection.Equals(DeviceConnectionType.USB))
            {
                return USBPortName;
            }
            else
            {
                if (PrinterPort != null)
                {
                    return PrinterPort.PortName;
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// This method gets the current printer friendly name - the full name (not the model name - the
        /// full name) of the printer install.  For printers that have just one queue, the friendly name
        /// may be the same as the print driver name.
        /// </summary>
        /// <returns>The full name of the printer, as provided by the printing subsystem (not the SNMP).</returns>
        private string GetPrinterFriendlyName(string printDriverModelName, string printPortName)
        {
            List<String> printerList = m_systemPrinterProperties.GetPrinterInstancesByPort(
                printDriverModelName, printPortName);

            // Both an empty list and an empty first entry give null, which callers treat as not
            // found.
            if (printerList.Count == 0 || string.IsNullOrEmpty(printerList[0]))
            {
                return null;
            }
            
            return printerList[0];
        }

        /// <summary>
        /// This method performs the print windows test page operation to the first friendly name it 
        /// finds for printers using this print driver model name.
        /// </summary>
        /// <returns></returns>
        private ReturnStatusType PrintUIPrintWindowsTestPage()
        {
            m_logger.LogInfo("Entering ", LogCat.SETUP);
            ReturnStatusType returnValue = ReturnStatusType.GENERAL_ERROR;

            string printerFriendlyName = GetPrinterFriendlyName(m_printDriverName, GetCurrentPrintPortName());

            // A null name fails before PrintUI is called.
            if (printerFriendlyName == null)
            {
                m_logger.LogError("PrintWindowsTestPage failed.  Printer Name is null.", LogCat.SETUP);
                return ReturnStatusType.GENERAL_ERROR;
            }

            returnValue = m_printUIDLLCommand.PrintWindowsTestPage(printerFriendlyName);

            m_logger.LogInfo("Returning " + returnValue, LogCat.SETUP);
            return returnValue;
        }

        /// <summary>
        /// This method performs the raw PrintUI command given as input
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        private ReturnStatusType PrintUIRawCommand(string command)
        {
            ReturnStatusType returnValue = ReturnStatusType.GENERAL_ERROR;

            // A null command fails without calling PrintUI.
            if (command != null)
            {
                returnValue = m_printUIDLLCommand.RunCommand(command);
            }
            else
            {
                m_logger.LogError("PrintUIRawCommand failed.  command is null.", LogCat.SETUP);
            }

            m_logger.LogInfo("Returning " + returnValue, LogCat.SETUP);
            return returnValue;
        }

        /// <summary>
        /// This method performs the NetScan Install Network Scan
        /// </summary>
        /// <returns></returns>
        private ReturnStatusType NetScanInstallNetworkScan(string plugIn, string path, string driverInfFileName)
        {
            // The NetworkPrinter and model list are passed to the plug-in as they are.
            ReturnStatusType returnValue = m_netScanInstallHandler.Install(
                path,
                plugIn,
                driverInfFileName,
                this.NetworkPrinter, m_installerConfig.ProductInfo.Models);

            // Check for the warning that comes back from NetScan stub (telling Hardware First
            // to invoke UI and prompt about needing to reboot the system)
            if (returnValue.Equals(ReturnStatusType.PROMPT_IF_NO_ERROR))
            {
                m_logger.LogInfo("Warning returned from NetScan plug in.  This indicates Reboot is required.", LogCat.SETUP);
                
                // Stubs, which are OK, report warnings to Engine.  Engine confirms SUCCESS at this point,
                // but knows the system must Reboot.
                m_isRebootNeeded = true;
                returnValue = ReturnStatusType.SUCCESS;
                m_logger.LogInfo("IsRebootNeeded set to true.  Returing Success.", LogCat.SETUP);
            }
            
            m_logger.LogInfo("Returning " + returnValue, LogCat.SETUP);
            return returnValue;
        }

        /// <summary>
        /// This method performs the NetScan Uninstall Network Scan
        /// </summary>
        /// <returns>Always returns GENERAL_ERROR; network scan uninstall is not supported.</returns>
        private ReturnStatusType NetScanUninstallNetworkScan()
        {
            // This always fails, so an UninstallNetworkScan action always reports GENERAL_ERROR.
            ReturnStatusType returnValue = ReturnStatusType.GENERAL_ERROR;
            m_logger.LogInfo("Returning " + returnValue, LogCat.SETUP);
            return returnValue;
        }

        /// <summary>
        /// This method performs the NetPrint Install Network Print
        /// </summary>
        /// <returns></returns>
        private ReturnStatusType NetPrintInstallNetworkPrint(string plugIn, string path, string driverInfFileName)
        {
            ReturnStatusType returnValue = m_netPrintInstallHandler.Install(
                path,
                plugIn,
                driverInfFileName,
                this.NetworkPrinter, m_installerConfig.ProductInfo.Models,
                PrinterPort.PortName, m_printDriverName);

            m_logger.LogInfo("Returning " + returnValue, LogCat.SETUP);
            return returnValue;
        }

        /// <summary>
        /// This method fires the StatusEvent, if anyone is listening.
        /// </summary>
        /// <param name="sender">Identifies the PDU Engine firing the event.</param>
        /// <param name="statusData">The StatusEventData structure that details progress.</param>
        private void FireStatusEvent(string sender, StatusEventData statusData)
        {
            // The event fires only when a subscriber exists. StatusEvent is raised from the
            // calling thread.
            if (StatusEvent != null)
            {
                StatusEvent(sender, statusData);
            }
        }

        #region IDriverEngineInformation Implementation
        /// <summary>
        /// This member provides access to the printer friendly name, which is supplied by
        /// Windows in a printer property call, so that managers of this class that may need
        /// the value can each get the value from one place (this object) without redundancy.
        /// The value is looked up once and then kept for the rest of the lifetime of the object.
        /// </summary>
        public override string PrinterFriendlyName
        {
            get
            {
                // Once a non-null name is cached, it is never looked up again for this object,
                // even if the port changes.
                if (m_printerFriendlyName == null)
                {
                    this.m_printerFriendlyName = GetPrinterFriendlyName(m_printDriverName, GetCurrentPrintPortName());
                }

                return m_printerFriendlyName;
            }

            set
            {
                // Assigning starts the same lookup as the getter when nothing is cached. The
                // assigned value itself is not stored.
                if (m_printerFriendlyName == null)
                {
                    this.m_printerFriendlyName = GetPrinterFriendlyName(m_printDriverName, GetCurrentPrintPortName());
                }
            }
        }
        #endregion IDriverEngineInformation Implementation
        #endregion Private Methods
    }
}
