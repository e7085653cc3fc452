using System;
using System.Windows;
using IXVEVO.UserInterface.CSI.Localization;
using IXVEVO.CommonTools.CSI;
using IXVEVO.CommonTypes.CSI;
using System.Threading;
using Microsoft.Win32;
using Caliburn.PresentationFramework.Actions;
using System.Windows.Controls;

using System.Linq;

namespace IXVEVO.UserInterface.CSI.ViewModel
{
    /// <summary>
    /// View Model that provides the state, and methods to manage page specific logic 
    /// and data access.
    /// </summary>
    public class SystemChecksPageViewModel : CSIPageViewModelBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public SystemChecksPageViewModel()
        : base()
        {
            // NotInstalling marks these checks as running before any install phase begins.
            InstallPhase = InstallPhaseType.NotInstalling;
            NextButtonFunction = ButtonFunctionType.Hidden;
            m_pageName = "SystemChecksPage";
        }

        /// <summary>
        /// This method is called remotely on a thread separate from the UI thread and
        /// asynchronous behavior is guaranteed by the binding at runtime.
        /// </summary>
        [AsyncAction(BlockInteraction = true)]
        public void UpdateProgress()
        {
            try
            {
                //If OS is Win7 or later, we will use WUDF.  
                if (IsWin7OrLater())
                {
                    // On re-launch the USB endpoints are left in place.
                    if (!InstallManager.IsReLaunch)
                    {
                        // With a Smart Install device attached, only its print endpoints are
                        // removed. Otherwise the user is asked to unplug and every USB endpoint is
                        // removed.
                        if (InstallManager.IsSmartInstallDeviceConnected(false))
                        {
                            Logger.LogVerbose("Removing SI USB Endpoints,", LogCat.UserInterface, LogVerb.High);
                            InstallManager.RemovePrintEndPointsForSmartInstall();
                        }
                        else
                        {
                            //Terminate connection to the device to enable the connect device overlay and redirect to navigation page. Not in re-launch.
                            Logger.LogVerbose("Calling RaisePropertyChanged(\"DisconnectUSBOverlay\")", LogCat.UserInterface, LogVerb.High);
                            RaisePropertyChanged("DisconnectUSBOverlay");
                            Logger.LogVerbose("Removing all USB Endpoints,", LogCat.UserInterface, LogVerb.High);
                            InstallManager.RemoveAllUSBEndPoints();
                            Logger.LogVerbose("Continuing with install with cable disconnected.", LogCat.UserInterface, LogVerb.High);

                        }
                    }
                }

                //if doing a wireless reconfigure and not in re-connect, then we have to make sure the USB is removed.  This can happen in Re-Launch.
                if (InstallManager.IsWirelessReConfig && !InstallManager.IsReConnect)
                {

                    Logger.LogVerbose("Calling RaisePropertyChanged(\"DisconnectUSBOverlay\")", LogCat.UserInterface, LogVerb.High);
                    RaisePropertyChanged("DisconnectUSBOverlay");

                    // There is no time limit here. The loop polls every 500 ms and blocks this
                    // worker thread until the cable is pulled, with the overlay raised just before
                    // prompting the user.
                    while (IsDeviceStillConnected)
                    {
                        Logger.LogVerbose("IsDeviceStillConnected=TRUE.", LogCat.UserInterface, LogVerb.High);
                        Thread.Sleep(500);          //  1/2 sec
                    }

                    Logger.LogVerbose("Removing all USB Endpoints for the current Product being installed,", LogCat.UserInterface, LogVerb.High);
                    // Endpoints and print queues are removed only once the device is gone, and PnP
                    // listening starts only after that cleanup.
                    InstallManager.RemoveAllUSBEndPoints();

                    Logger.LogVerbose("Removing all Print Queues for the current Driver being installed", LogCat.UserInterface, LogVerb.High);
                    InstallManager.UninstallPrintQueues();

                    InstallManager.ListenForPnPEvents();

                    Logger.LogVerbose("Continuing with Wireless Reconfig install with cable disconnected.", LogCat.UserInterface, LogVerb.High);

                }

                //System engine is raising platform checks events and call this base'd method
                SubscribeToInstMgrSystemChecksEvents();

                //  essential Win7/Vista/XP code execution occurs in jalrevioInstallManager::Engine
                ReturnStatusType statusCode = InstallManager.RunSystemChecks(true);


            }
            catch (System.Exception ex)
            {
                // An exception at any earlier step skips the rest, including the event
                // subscription and RunSystemChecks, and is only logged.
                Logger.LogError("U/I UpdateProgress Exception: " + ex.Message, LogCat.UserInterface);
            }

        }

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


        /// <summary>
        /// Returns true when the operating system is Windows 7 or later.
        /// </summary>
        private bool IsWin7OrLater()
        {
            bool bOSGreaterThanEqualToWin7 = false;

            Version osVersion = System.Environment.OSVersion.Version;
            // Windows 7 reports version 6.1. For example, 6.0 gives false, while 6.1 and 10.0 give
            // true.
            if (osVersion.Major > 6 || (osVersion.Major == 6 && osVersion.Minor >= 1)) //Win7 and after version of OS.
            {
                Logger.LogVerbose("Win7 Detected.", LogCat.UserInterface, LogVerb.High);
                bOSGreaterThanEqualToWin7 = true;
            }
            return bOSGreaterThanEqualToWin7;
        }


    }
}
