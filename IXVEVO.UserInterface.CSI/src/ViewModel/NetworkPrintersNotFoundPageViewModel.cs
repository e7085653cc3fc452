/*
 * Backs the page shown when no network printer was found. Next is disabled, and the page offers
 * Back, Cancel, Help, a new search and a switch to USB setup. Loading copies InstallManager's
 * connection state and fails with an exception when there is no manager. PreviousPageOverride
 * returns to PleaseWaitPage only for a wireless setup that has already been switched to USB; every
 * other case returns to ConnectionChoicePage.
 */
using System;
using IXVEVO.CommonTools.CSI;
using IXVEVO.CommonTypes.CSI;

namespace IXVEVO.UserInterface.CSI.ViewModel
{
    /// <summary>
    /// Represents the View Model for the Printer Not Found page.
    /// </summary>
    public class NetworkPrintersNotFoundPageViewModel : CSIPageViewModelBase
    {
        /// <summary>
        /// Instance of ConnectionState state machine
        /// </summary>
        public IConnectionState ConnectionState { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public NetworkPrintersNotFoundPageViewModel()
        {
            HasBackEnabled = true;
            HasCancelEnabled = true;
            HasHelpEnabled = true;
            // Next stays off because there is no printer to carry forward.
            HasNextEnabled = false;
            InstallPhase = InstallPhaseType.ConnectTheDevice;
            m_pageName = "NetworkPrintersNotFoundPage";
            HelpContent = "WiredHelp";
        }

        /// <summary>
        /// This sets the switch-to-USB state and adds USBSW_DISCONNECTED, in the same order as the
        /// printers-found page.
        /// </summary>
        public void SwitchToUSBSOW()
        {
            InstallManager.ConnectionState.SetState(ConnectionStatusType.CS_SC_SWITCH_TO_USBSW);
            InstallManager.ConnectionState.AddState(ConnectionStatusType.CS_SC_USBSW_DISCONNECTED);
        }

        /// <summary>
        /// Invoked to configure view model for display
        /// </summary>
        public override void OnPageLoad()
        {
            if (InstallManager != null)
            {
                ConnectionState = InstallManager.ConnectionState;
                Logger.LogVerbose("ConnectionState = " + ConnectionState, LogCat.UserInterfaceModel, LogVerb.Result);
            }
            else
                throw new ApplicationException("NetworkPrintersNotFoundPageView: Install Manager not initialized");


            base.OnPageLoad();
        }

        /// <summary>
        /// Example: a NetworkWireless selection with CS_SC_SWITCH_TO_USBSW set goes back to
        /// PleaseWaitPage. Wireless without that state, or a wired setup, goes back to
        /// ConnectionChoicePage.
        /// </summary>
        public void PreviousPageOverride()
        {
            if (InstallManager.ConnectionSelection == DeviceConnectionType.NetworkWireless)
            {
                if (InstallManager.ConnectionState.CheckState(ConnectionStatusType.CS_SC_SWITCH_TO_USBSW))
                {
                    PreviousPage = "PleaseWaitPage";
                }
                else
                {
                    PreviousPage = "ConnectionChoicePage";
                }
            }
            else
            {
                PreviousPage = "ConnectionChoicePage";
            }
        }

        public void SearchAgain()
        {
            // Only a SearchAgain notification is raised; the view side handles it.
            RaisePropertyChanged("SearchAgain");
        }

        /// <summary>
        /// Handles validation of user input
        /// </summary>
        /// <returns></returns>
        internal override bool IsValid()
        {
            // There is no input to check, so the page always reports valid.
            return true;
        }
    }
}
