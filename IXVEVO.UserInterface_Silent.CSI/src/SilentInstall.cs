/*
 * Runs an install or uninstall with no user interaction, driven by command-line options read
 * through the installer parameters. Start picks uninstall, or a USB or network install whose
 * target comes from the first non-empty address option, and turns the outcome into a process
 * return code. Install runs system checks, prepare-to-install, optional network discovery, install
 * and finish in order, stopping at the first step that does not report COMPLETE. Each Run method
 * starts an asynchronous step on the install manager and polls a status field until
 * CompleteEventReceiver, attached to that step's completion event, overwrites it.
 */
using System;
using System.Collections.Generic;

using IXVEVO.CommonTools.CSI;
using IXVEVO.InstallManager.CSI;

namespace IXVEVO.UserInterface_Silent.CSI
{
   /// <summary>
   /// Implements IUserInterface without any interactive input, so every decision comes from the
   /// installer parameters.
   /// </summary>
   public class SilentInstall : IUserInterface
   {
      
      /// <summary>
      /// The collaborators are stored as given by the constructor; nothing here checks them for
      /// null, so every method assumes all three are set.
      /// </summary>
      private IInstallManager m_installManager = null;
      private ILogger m_logger = null;
      private IInstallerParams m_instalerParams = null;

      /// <summary>
      /// Each of these four fields holds one phase's latest completion status. It stays UNKNOWN
      /// until its Run method sets it to INCOMPLETE, and CompleteEventReceiver then writes the
      /// final value that the polling loop waits for.
      /// </summary>
      private ReturnStatusType m_systemCheckComplete = ReturnStatusType.UNKNOWN;
      private ReturnStatusType m_prepareToInstall = ReturnStatusType.UNKNOWN;
      private ReturnStatusType m_networkDiscoveryComplete = ReturnStatusType.UNKNOWN;
      private ReturnStatusType m_install = ReturnStatusType.UNKNOWN;
      #region Constructors

      public SilentInstall(IInstallManager installManager, ILogger logger, IInstallerParams instalerParams)
      {
         m_installManager = installManager;
         m_logger = logger;
         m_instalerParams = instalerParams;
      }
      #endregion

      #region Properties

      /// <summary>
      /// ToString is not overridden in this class, so Name is the full type name,
      /// IXVEVO.UserInterface_Silent.CSI.SilentInstall.
      /// </summary>
      public string Name
      {
         get
         {
            return this.ToString();
         }
      }

      #endregion
      #region Methods

      /// <summary>
      /// Initializes the install manager first, so later validation and phase calls run against an
      /// initialized manager. Returns TerminationRetStatus.SUCCESS only when the chosen path ends
      /// in COMPLETE, otherwise FAILURE, except that a failed address check returns 4 directly.
      /// </summary>
      public int Start()
      {
         ReturnStatusType retStatus = ReturnStatusType.INCOMPLETE;
         m_logger.LogInfo("Initializing Silent install instance", LogCat.SILENTINSTALL);
         m_installManager.Initialize();

         DeviceDiscoverySelection discoverySelection;

         // Uninstall wins over every other option. An install happens only when AcceptEULA is
         // present, and with neither option the result is FAILED.
         if (m_instalerParams.CheckOption("Uninstall"))
         {
            retStatus = Uninstall();
         }
         else if (m_instalerParams.CheckOption("AcceptEULA"))
         {
            // All four address options are read and logged, even though only one is used to pick
            // the target.
            discoverySelection = new DeviceDiscoverySelection();
            discoverySelection.IPv4Address = m_instalerParams.GetOption("IPv4");
            discoverySelection.IPv6Address = m_instalerParams.GetOption("IPv6");
            discoverySelection.HardwareAddress = m_instalerParams.GetOption("HardwareAddress");
            discoverySelection.HostName = m_instalerParams.GetOption("HostName");


            m_logger.LogInfo("IPv4: " + discoverySelection.IPv4Address + ".", LogCat.SILENTINSTALL);
            m_logger.LogInfo("IPv6: " + discoverySelection.IPv6Address + ".", LogCat.SILENTINSTALL);
            m_logger.LogInfo("HardwareAddress: " + discoverySelection.HardwareAddress + ".", LogCat.SILENTINSTALL);
            m_logger.LogInfo("HostName: " + discoverySelection.HostName + ".", LogCat.SILENTINSTALL);			
			
           
            // USB takes precedence and skips address validation. Otherwise the first non-empty
            // option in the order IPv4, IPv6, HardwareAddress, HostName is used. For example, with
            // IPv4 and IPv6 empty and HostName set to "printer1", a HOSTNAME discovery is run.
            if (m_instalerParams.CheckOption("USB"))
            {
               retStatus = Install(DeviceConnectionType.USB, discoverySelection);
            }
            //Check for valid known options, otherwise log invalid usage and fail
            else if (string.Empty != discoverySelection.IPv4Address)
            {
               //Validate set option
               if (!m_installManager.IsValidIPAddress(discoverySelection.IPv4Address))
               {
                  m_logger.LogInfo("IPv4 fail, invalid netork option set: " + discoverySelection.IPv4Address, LogCat.SILENTINSTALL);
                  // Returning here skips the "Complete:" log and the TerminationRetStatus mapping
                  // below.
                  return 4; 
               }

               // The discovery type set here is what RunDiscoverDevice switches on to choose which
               // address to pass to discovery.
               discoverySelection.DiscoverySelectionType = DeviceDiscoveryType.IPV4_ADDRESS;
               retStatus = Install(DeviceConnectionType.NETWORK, discoverySelection);
            }
            else if (string.Empty != discoverySelection.IPv6Address)
            {
               //Validate set option
               if (!m_installManager.IsValidIPv6Address(discoverySelection.IPv6Address))
               {
                  m_logger.LogInfo("IPv6 fail, invalid netork option set: " + discoverySelection.IPv6Address, LogCat.SILENTINSTALL);
                  return 4; 
               }

               discoverySelection.DiscoverySelectionType = DeviceDiscoveryType.IPV6_ADDRESS;
               retStatus = Install(DeviceConnectionType.NETWORK, discoverySelection);
            }
            else if (string.Empty != discoverySelection.HardwareAddress)
            {
               //Validate set option
               if (!m_installManager.IsValidMACAddress(discoverySelection.HardwareAddress))
               {
                  m_logger.LogInfo("HardwareAddress fail, invalid netork option set: " + discoverySelection.HardwareAddress, LogCat.SILENTINSTALL);
                  return 4; 
               }

               discoverySelection.DiscoverySelectionType = DeviceDiscoveryType.HARDWARE_ADDRESS;
               retStatus = Install(DeviceConnectionType.NETWORK, discoverySelection);
            }
            else if (string.Empty != discoverySelection.HostName)
            {
               //Validate set option
               if (!m_installManager.IsValidIPHostname(discoverySelection.HostName))
               {
                  m_logger.LogInfo("HostName fail, invalid netork option set: " + discoverySelection.HostName, LogCat.SILENTINSTALL);
                  return 4; 
               }

               discoverySelection.DiscoverySelectionType = DeviceDiscoveryType.HOSTNAME;
               retStatus = Install(DeviceConnectionType.NETWORK, discoverySelection);
            }
            else
            {
               // AcceptEULA was given but no connection option was set, so nothing is installed.
               retStatus = ReturnStatusType.FAILED;
               m_logger.LogInfo("missing connectiontype", LogCat.SILENTINSTALL);
            }
         }
         else
         {
            retStatus = ReturnStatusType.FAILED;
         }
         m_logger.LogInfo("Complete: "+retStatus, LogCat.SILENTINSTALL);
         if (retStatus == ReturnStatusType.COMPLETE)
         {
            return (int)TerminationRetStatus.SUCCESS;
         }
         else
            return (int)TerminationRetStatus.FAILURE;
      }

      /// <summary>
      /// The phases run strictly in order, and each one returns its non-COMPLETE status
      /// immediately. That status, such as FAILED, reaches Start, where anything other than
      /// COMPLETE maps to FAILURE.
      /// </summary>
      private ReturnStatusType Install(DeviceConnectionType connection, DeviceDiscoverySelection discoverySelection)
      {
         //Run System Checks
         ReturnStatusType result = RunSystemChecks();
         if (ReturnStatusType.COMPLETE != result)
         {
            m_logger.LogInfo("did not get success from SystemChecks "+result , LogCat.SILENTINSTALL);
            return result;
         }

             

         //Run Prepare to install
         result = RunPrepareToInstall();
         if (ReturnStatusType.COMPLETE != result)
         {
            m_logger.LogInfo("did not get success from PrepareToInstall " + result, LogCat.SILENTINSTALL);
            return result; 
         }
         

         // The connection type is set only after system checks and prepare-to-install have
         // succeeded.
         m_installManager.ConnectionSelection = connection;


        


         //Run Network Discovery
         if (DeviceConnectionType.NETWORK == connection)
         {
            // The selection must be on the manager before RunDiscoverDevice, which reads it back
            // from there rather than from the parameter.
            m_installManager.DiscoverySelection = discoverySelection;
            result = RunDiscoverDevice();
            if (ReturnStatusType.COMPLETE != result)
            {
               m_logger.LogInfo("could not discover device " + result, LogCat.SILENTINSTALL);
               return result; 
            }
         }
         
         

         //Run Complete Install
         result = RunInstall(m_installManager.NetworkDeviceToInstall);
         if (ReturnStatusType.COMPLETE != result)
         {
            m_logger.LogInfo("did not get success from Install " + result, LogCat.SILENTINSTALL);
            return result; 
         }


         result = RunFinishInstall();
         if (ReturnStatusType.COMPLETE != result)
         {
            m_logger.LogInfo("did not get success from FinishInstall " + result, LogCat.SILENTINSTALL);
            return result; 
         }

         return result;

      }

      private ReturnStatusType Uninstall()
      {
         m_logger.LogInfo("Starting Uninstall", LogCat.SILENTINSTALL);

         // The status from the manager's Uninstall is returned unchanged, and Start maps it to
         // SUCCESS only if it is COMPLETE.
         ReturnStatusType retStatus = m_installManager.Uninstall(false);
         return retStatus;
      }

      /// <summary>
      /// Blocks the calling thread until the system-checks completion event arrives, then returns
      /// the status that event carried.
      /// </summary>
      public ReturnStatusType RunSystemChecks()
      {
         //RUN Systemchecks

         // register Events
         //System Checks event
         m_installManager.StatusEvent += new EventHandler(StatusEventReceiver);
         // CompleteEventReceiver is shared by all phases and sorts events by their type, so only
         // the matching field changes.
         m_installManager.SystemChecksComplete += new EventHandler(CompleteEventReceiver);

         //Begin System checks
         m_systemCheckComplete = ReturnStatusType.INCOMPLETE;

         // The status is set to INCOMPLETE before this call, so a completion event raised during
         // the call is not overwritten afterwards.
         m_installManager.RunSystemChecks(true);

         // Waits one second, then polls every 500 ms with no timeout, so the loop ends only when a
         // completion event replaces INCOMPLETE.
         System.Threading.Thread.Sleep(1000);
         while (ReturnStatusType.INCOMPLETE == m_systemCheckComplete)
         {
            System.Threading.Thread.Sleep(500);
         }

         // unregistry Events
         m_installManager.StatusEvent -= new EventHandler(StatusEventReceiver);
         // Removing a newly created delegate works because delegates compare equal by target and
         // method. Detaching keeps later phases from adding a second status logger.
         m_installManager.SystemChecksComplete -= new EventHandler(CompleteEventReceiver);

         //Test for failure

         ReturnStatusType retStatus = m_systemCheckComplete;
         return retStatus;
      }

      /// <summary>
      /// Follows the same subscribe, start, poll and detach pattern as RunSystemChecks, polling
      /// every second.
      /// </summary>
      public ReturnStatusType RunPrepareToInstall()
      {
         // register Events
         //PrepareToinstall event
         m_installManager.StatusEvent += new EventHandler(StatusEventReceiver);
         m_installManager.PrepareToInstallComplete += new EventHandler(CompleteEventReceiver);

         //Begin Prepare to install
         m_prepareToInstall = ReturnStatusType.INCOMPLETE;


         // The status was reset just above, so a PREPARE_TO_INSTALL event raised during this call
         // is kept.
         m_installManager.PrepareToInstall(true);

         System.Threading.Thread.Sleep(1000);
         while (ReturnStatusType.INCOMPLETE == m_prepareToInstall)
         {
            System.Threading.Thread.Sleep(1000);
         }

         // unregistry Events
         m_installManager.StatusEvent -= new EventHandler(StatusEventReceiver);
         m_installManager.PrepareToInstallComplete -= new EventHandler(CompleteEventReceiver);


         //Test for failure

         ReturnStatusType retStatus = m_prepareToInstall;
         return retStatus;
      }

      /// <summary>
      /// Starts discovery for the address matching the manager's DiscoverySelection type, waits for
      /// its completion event, and picks the first device found.
      /// </summary>
      public ReturnStatusType RunDiscoverDevice()
      {
         // register Events
         //Network Discovery event
         m_installManager.StatusEvent += new EventHandler(StatusEventReceiver);
         m_installManager.NetworkDeviceDiscoveryComplete += new EventHandler(CompleteEventReceiver);


         //Begin Network Discovery
         m_networkDiscoveryComplete = ReturnStatusType.INCOMPLETE;
         ReturnStatusType retStatus;


         // Each case passes the manager's model filter together with the one address field that
         // matches the selection type.
         switch (m_installManager.DiscoverySelection.DiscoverySelectionType)
         {
            case DeviceDiscoveryType.IPV4_ADDRESS:
               retStatus = m_installManager.StartNetworkDeviceDiscovery(m_installManager.NetworkModelFilter, m_installManager.DiscoverySelection.IPv4Address, DeviceDiscoveryType.IPV4_ADDRESS);
               break;
            case DeviceDiscoveryType.IPV6_ADDRESS:
               retStatus = m_installManager.StartNetworkDeviceDiscovery(m_installManager.NetworkModelFilter, m_installManager.DiscoverySelection.IPv6Address, DeviceDiscoveryType.IPV6_ADDRESS);
               break;
            case DeviceDiscoveryType.HOSTNAME:
               retStatus = m_installManager.StartNetworkDeviceDiscovery(m_installManager.NetworkModelFilter, m_installManager.DiscoverySelection.HostName, DeviceDiscoveryType.HOSTNAME);
               break;
            case DeviceDiscoveryType.HARDWARE_ADDRESS:
               //Call StartNetworkDeviceDiscovery() with a MAC address to discover the device.
               retStatus = m_installManager.StartNetworkDeviceDiscovery(m_installManager.NetworkModelFilter, m_installManager.DiscoverySelection.HardwareAddress, DeviceDiscoveryType.HARDWARE_ADDRESS);
               break;
            // A selection type outside the four handled cases fails at once, before any discovery
            // starts.
            default:
               m_logger.LogError("Invalid DiscoverySelectionType", LogCat.SILENTINSTALL);
               return ReturnStatusType.FAILED;
         }


         // INCOMPLETE from the start call means discovery is running. Any other value, including
         // COMPLETE, is treated as a failure to start.
         if (ReturnStatusType.INCOMPLETE != retStatus)
         {
            m_logger.LogError("Could not start Discovery",LogCat.SILENTINSTALL);
            return ReturnStatusType.FAILED;
         }

         //wait for Discovery to complete
         System.Threading.Thread.Sleep(1000);
         while (ReturnStatusType.INCOMPLETE == m_networkDiscoveryComplete)
         {
            System.Threading.Thread.Sleep(1000);
         }

         // The device list is read only after the completion event, so it reflects the finished
         // discovery.
         List<Installer_NetworkPrinter> devices = m_installManager.GetDiscoveredNetworkDevices();

         if (devices.Count >= 1)
         {
            // When several devices answer, the first one in the list is the one installed.
            m_installManager.NetworkDeviceToInstall = devices[0];
            m_logger.LogInfo("found device: " + m_installManager.NetworkDeviceToInstall.HardwareAddress, LogCat.SILENTINSTALL);
         }
         else
         {
            m_logger.LogError("Device Not found", LogCat.SILENTINSTALL);
            return ReturnStatusType.FAILED;
         }

         // unregistry Events
         m_installManager.StatusEvent -= new EventHandler(StatusEventReceiver);
         m_installManager.NetworkDeviceDiscoveryComplete -= new EventHandler(CompleteEventReceiver);


         //Test for failure

         retStatus = m_networkDiscoveryComplete;
         return retStatus;
      }

      /// <summary>
      /// Starts the install for the given printer and polls every two seconds until the INSTALL
      /// completion event sets m_install.
      /// </summary>
      public ReturnStatusType RunInstall(Installer_NetworkPrinter networkPrinter)
      {
         // register Events
         //Install event
         m_installManager.StatusEvent += new EventHandler(StatusEventReceiver);
         m_installManager.InstallComplete += new EventHandler(CompleteEventReceiver);

         //Begin Install
         m_install = ReturnStatusType.INCOMPLETE;


         m_installManager.Install(true, networkPrinter);


         System.Threading.Thread.Sleep(1000);
         while (ReturnStatusType.INCOMPLETE == m_install)
         {
            System.Threading.Thread.Sleep(2000);
         }

         // unregistry Events
         m_installManager.StatusEvent -= new EventHandler(StatusEventReceiver);
         m_installManager.InstallComplete -= new EventHandler(CompleteEventReceiver);



         //Test for failure

         ReturnStatusType retStatus = m_install;
         return retStatus;

      }

      /// <summary>
      /// Install treats this as the final step, and it always reports COMPLETE.
      /// </summary>
      public ReturnStatusType RunFinishInstall()
      {
         return ReturnStatusType.COMPLETE;
      }

      /// <summary>
      /// The cast throws InvalidCastException if the manager raises StatusEvent with any other
      /// EventArgs type. This handler only logs the event type and current status.
      /// </summary>
      private void StatusEventReceiver(object sender, EventArgs eArgs)
      {
         StatusEventData statusEventData = (StatusEventData)eArgs;
         m_logger.LogInfo("recieved Completion Event: " + statusEventData.EventType + " Status: " + statusEventData.CurrentStatus, LogCat.SILENTINSTALL);
      }


      /// <summary>
      /// Routes each completion event to the status field that the matching Run method is polling,
      /// and that assignment is what ends its wait.
      /// </summary>
      private void CompleteEventReceiver(object sender, EventArgs eArgs)
      {
         CompletionEventData completionEventData = (CompletionEventData)eArgs;
         m_logger.LogInfo("recieved Completion Event: " + completionEventData.EventType + " Status: " + completionEventData.Status, LogCat.SILENTINSTALL);

         switch (completionEventData.EventType)
         {
            case StatusEventType.SYSTEM_CHECKS:
               m_systemCheckComplete = completionEventData.Status;
               break;
            case StatusEventType.PREPARE_TO_INSTALL:
               m_prepareToInstall = completionEventData.Status;
               break;
            case StatusEventType.NETWORK_DEVICE_DISCOVERY:
               m_networkDiscoveryComplete = completionEventData.Status;
               break;
            case StatusEventType.INSTALL:
               m_install = completionEventData.Status;
               break;
            // An unrecognized event type changes no field, so any phase waiting at that time keeps
            // polling.
            default:
               m_logger.LogError("recieved unknown Completion Event: " + completionEventData.EventType, LogCat.SILENTINSTALL);
               break;
         }
      }

      #endregion

   }
}
