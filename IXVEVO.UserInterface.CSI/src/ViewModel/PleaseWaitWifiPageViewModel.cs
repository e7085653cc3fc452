using System;
using System.Collections.Generic;
using System.Windows;
using IXVEVO.UserInterface.CSI.Localization;
using Caliburn.PresentationFramework.Actions;
using System.Windows.Controls;
using System.Linq;
using System.Threading;
using IXVEVO.CommonTools.CSI;
using IXVEVO.CommonTypes.CSI;
using IXVEVO.DeviceCommunication.CSI;

namespace IXVEVO.UserInterface.CSI.ViewModel
{
    /// <summary>
    /// View Model that provides the state, and methods to manage page specific logic 
    /// and data access.
    /// </summary>
    public class PleaseWaitWifiPageViewModel : CSIPageViewModelBase
    {
        /// <summary>
        /// The association loop increments retries before testing it against this limit, so it
        /// polls up to 11 times, not 10. At the default SleepDuration that is up to 55 seconds of
        /// sleep.
        /// </summary>
        private const int MaxAssociateRetries = 10;
        /// <summary>
        /// Discovery uses the same count, up to 11 polls. A device that associates but never
        /// reports an address can keep this page open for about 55 more seconds.
        /// </summary>
        private const int MaxCheckIfConnectedRetries = 10;
        /// <summary>
        /// Each poll sleeps this long before it checks, so even a first-try success waits one full
        /// interval.
        /// </summary>
        public int SleepDuration = 5000;        //  milliseconds

        #region Constructor

        /// <summary>
        /// All navigation buttons are off, so the page is left only through the NextPage that
        /// UpdateProgress sets.
        /// </summary>
        public PleaseWaitWifiPageViewModel()
        {
            HasNextEnabled = false;
            HasBackEnabled = false;
            HasHelpEnabled = false;
            HasCancelEnabled = false;
            InstallPhase = InstallPhaseType.Install;

            m_pageName = "PleaseWaitWifiPage";
            return;
        }

        #endregion

        #region CSIPageViewModelBase Overridden Events

        private IConnectionState m_connectionState;
        public IConnectionState ConnectionState
        {
            get { return m_connectionState; }
            set { m_connectionState = value; }
        }

        /// <summary>
        /// Virtual method mapped to Binding.  The View the ViewModel is attached is loading on the screen.
        /// This event allows some initialization to happen on the page.
        /// </summary>
        public override void OnPageLoad()
        {
            // A missing InstallManager throws before base.OnPageLoad runs, which stops the load
            // instead of leaving ConnectionState null.
            if (InstallManager != null)
            {
                //
                // Set binding variables.
                //
                ConnectionState = InstallManager.ConnectionState;

            }
            else
            {
                throw new System.ApplicationException("NetworkPrintersNotFoundPageView: Install Manager not initialized");
            }

            base.OnPageLoad();

            return;

        }

        /// <summary>
        /// ttempt to associate with the usb host's selected network, and
        /// attempt to discover the IXVEVO device's associated IPv4 or IPv6 address.
        /// 
        /// Associating the wireless adapter is a necessary pre-requisite
        /// step before discovery of the "IXVEVO Printer via Wireless"
        /// </summary>
        /// <remarks>
        /// This method is called remotely on a thread separate from the UI thread and
        /// asynchronous behavior is guaranteed by the binding at runtime.
        /// </remarks>
        [AsyncAction(BlockInteraction = true)]
        public void UpdateProgress()
        {
            // Progress starts at 3 and only grows. If both loops run to the limit the total is 3 +
            // 2 + 1 + 11×3 + 11×3 = 72. If the device is already associated and found on the first
            // poll it is 3 + 2 + 3 = 8.
            CurrentPercentage = 3;
            RaisePropertyChanged("CurrentPercentage");


            int retries = 0;
            bool isDeviceAssociated;
            Installer_NetworkPrinter discoveryRecord = null;

            //  UI status:  "Attempting to configure your IXVEVO Wireless Printer..."
            InstallManager.ConnectionState.RemoveState(ConnectionStatusType.WIFI_INVALID_CREDENTIALS | ConnectionStatusType.WIFI_IP_DISCOVERY_ERROR);


            #region (1) Attempt to associate radio with AP


            try
            {
                //  remove USB from list, or force reenumeration
                InstallManager.ReLockPort();

                //
                // Step (1-A)  Associate wireless card on the computer with the selected network.  Operate on the
                // assumption the user may have been the one to manually set this up.
                //
                CurrentPercentage += 2;
                RaisePropertyChanged("CurrentPercentage");

                // When the connection state already marks the requested network as associated, the
                // association request and its polling are skipped and discovery starts at once.
                isDeviceAssociated = InstallManager.ConnectionState.CheckState(ConnectionStatusType.ASSOCIATED_WITH_THE_REQUESTED_NETWORK);

                if (!isDeviceAssociated)
                {
                    ReturnStatusType AssociationStatus = InstallManager.AssociateWithANetwork(InstallManager.SelectedWifiNetwork);

                    // Ignore the return value to our call as the only thing it really means is that we
                    // actually forwarded the call over to the DC for processing.  
                    CurrentPercentage += 1;
                    RaisePropertyChanged("CurrentPercentage");

                    #region (1-B) Check whether we're associated to any network

                    // This runs at least once. Each poll overwrites isDeviceAssociated, so only
                    // the last answer decides the branch below.
                    do
                    {
                        Thread.Sleep(SleepDuration);

                        //
                        // Step (1-B) Check whether we're associated to any network
                        //
                        isDeviceAssociated = InstallManager.IsDeviceAssociatedWithWifiNetwork;
                        Logger.LogVerbose("Device associated with wifi NW: " + isDeviceAssociated.ToString(), LogCat.DeviceComm, LogVerb.High);

                        CurrentPercentage += 3;
                        RaisePropertyChanged("CurrentPercentage");

                        retries++;

                    } while ((retries <= MaxAssociateRetries) && !isDeviceAssociated);
                }

                #endregion 
                
                if (isDeviceAssociated)
                {


                    #region (2) Request device discovery

                    //
                    // IXVEVO Device is now associated with a wireless a network. 
                    //      Now if we attempt to communicate with it over LEDM (not over USB) 
                    //      then we should be able to learn its network address 
                    //      (and we will assume it was able to get one from a dhcp server using
                    //      the credentials we provided for it)
                    //
                    retries = 0;

                    // discoveryRecord is assigned before IsDeviceOnNetwork first reads it, so the
                    // null from the declaration is never passed in.
                    do
                    {
                        Thread.Sleep(SleepDuration);


                        //
                        //  Step (2-A)  ask the device for its network address information
                        //
                        discoveryRecord = InstallManager.GetDeviceNetworkAttributes();

                        CurrentPercentage += 3;
                        RaisePropertyChanged("CurrentPercentage");

                        retries++;

                        //
                        // Keep trying until the device has a valid IP address or when we have exceeded the time limit.
                        //
                    } while ((retries <= MaxCheckIfConnectedRetries) && !IsDeviceOnNetwork(discoveryRecord));

                    #endregion

                    // This is evaluated on the last record only and repeats the address logging
                    // done inside the loop.
                    if (IsDeviceOnNetwork(discoveryRecord))
                    {
                        #region (3) IP Address Found, Set the wifi device target

                        //
                        //  Device has an IP address.  Connection to the LAN is fully successful
                        //
                        Logger.LogVerbose("via LEDM. IPv4: " + discoveryRecord.IPv4Address + " IPv6: " + discoveryRecord.IPv6Addresses, LogCat.DeviceComm, LogVerb.High);

                        InstallManager.ConnectionState.ReplaceState(ConnectionStatusType.WIFI_IP_DISCOVERY_ERROR, ConnectionStatusType.ASSOCIATED_WITH_THE_REQUESTED_NETWORK);

                        // IPv4 is preferred. A device with only a valid IPv6 address is targeted
                        // through LLMNR, but both addresses are copied either way.
                        DeviceDiscoverySelection targetDevice = new DeviceDiscoverySelection();

                        //
                        // Check if IPv4 is available
                        //
                        if (IsIPv4Available(discoveryRecord.IPv4Address))
                        {
                            targetDevice.DiscoverySelectionType = DeviceDiscoveryType.IPv4;
                        }
                        else
                        {
                            targetDevice.DiscoverySelectionType = DeviceDiscoveryType.LLMNR;
                        }

                        Logger.LogVerbose("Setting DeviceDiscoveryType to " + targetDevice.DiscoverySelectionType, LogCat.UserInterface, LogVerb.High);
                        
                        targetDevice.IPv4Address = discoveryRecord.IPv4Address;
                        targetDevice.IPv6Address = discoveryRecord.IPv6Addresses;
                        targetDevice.HardwareAddress = discoveryRecord.HardwareAddress;
                        targetDevice.HostName = discoveryRecord.HostName;
                        // This is stored before NextPage is set, so the discovery page finds the
                        // selection already in place.
                        InstallManager.DiscoverySelection = targetDevice;

                        Logger.LogVerbose("HardwareAddress for selected Device: " + InstallManager.DiscoverySelection.HardwareAddress, LogCat.UserInterface, LogVerb.High);

                        //
                        //  !! EARLY EXIT: get out of this thread, redirect to the spinning wheel
                        //
                        NextPage = "DiscoveryProgressPage";

                        #endregion
                    }
                    else
                    {
                        #region (3) IP Address NOT Found

                        Logger.LogVerbose("via LEDM: could not acquire IP address", LogCat.DeviceComm, LogVerb.High);
                        // UpdateProgress clears this flag and WIFI_INVALID_CREDENTIALS at its
                        // start, so each attempt begins without the previous failure.
                        InstallManager.ConnectionState.AddState(ConnectionStatusType.WIFI_IP_DISCOVERY_ERROR);

                        // Assumption here is that we know there will be no duplicate surveys of the network in this case.
                        NextPage = "WifiManualSSIDPage";

                        #endregion
                    }
                }
                else
                {

                    //
                    //  Error condition - could not associate
                    //

                    Logger.LogVerbose("Could not associate.", LogCat.DeviceComm, LogVerb.High);
                    InstallManager.ConnectionState.AddState(ConnectionStatusType.WIFI_INVALID_CREDENTIALS);

                    // The list is assigned to InstallManager even when it is null. A null list
                    // only skips the logging.
                    List<WirelessVSACode> vsaCodeModel = InstallManager.GetVSACodes();                   
                    InstallManager.VsaCodes = vsaCodeModel;

                    if (vsaCodeModel != null)
                    {
                        foreach (WirelessVSACode obj in vsaCodeModel)
                        {
                            Logger.LogVerbose("VSA code returned: " + obj.RuleNumber, LogCat.DeviceComm, LogVerb.High);
                        }
                    }                  
                    CurrentPercentage += 3;
                    RaisePropertyChanged("CurrentPercentage");

                    NextPage = "WifiManualSSIDPage";

                }

            }catch (ApplicationException ex)
            {
                Logger.LogError("Exception caught attempting to associate device, " + ex.Message, LogCat.DeviceComm);
                Logger.LogError(ex, LogCat.DeviceComm); 

                // Only ApplicationException leads here. Any other exception leaves UpdateProgress
                // without setting NextPage or raising WifiPreConfigComplete.
                NextPage = "ReconnectUSBPage";
            }
            #endregion
            // This is raised after NextPage is set on every handled path, including the exception
            // path above.
            RaisePropertyChanged("WifiPreConfigComplete");
        }

        /// <summary>
        /// Checks whether the device reports a valid IPv4 or IPv6 address.
        /// </summary>
        /// <param name="fromDevice">network attributes reported by the device</param>
        /// <returns>true if a valid address was found</returns>
        private bool IsDeviceOnNetwork(Installer_NetworkPrinter fromDevice)
        {
            // Check if IPv4 is available
            if (IsIPv4Available(fromDevice.IPv4Address))
            {
                Logger.LogInfo("valid IPv4 address found, returning true", LogCat.UserInterface);
                return true;
            }
            // Check if IPv6 is available
            else if (IsIPv6Available(fromDevice.IPv6Addresses))
            {
                Logger.LogInfo("valid IPv6 address found, returning true", LogCat.UserInterface);
                return true;
            }

            // This is reached only when neither address is valid. fromDevice must not be null,
            // since both checks dereference it.
            Logger.LogInfo("no valid IP address found, returning false", LogCat.UserInterface);
            return false;
        }




        #endregion

        #region Class Private methods

        /// <summary>
        /// Will check the validity of this page and allow any post processing.
        /// 
        /// NOTE: This method is being obsoleted as a safe step to remove its use since
        /// it is not a part of the core technology
        /// </summary>
        /// <returns>
        /// true indicates valid page
        /// false indicates invalid page
        /// </returns>
        internal override bool IsValid()
        {
            return true;
        }


        #endregion


    }

}
