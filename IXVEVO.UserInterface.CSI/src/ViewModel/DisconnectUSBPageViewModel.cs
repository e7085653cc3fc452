using System.Windows;
using System.Windows.Controls;
using System.IO.Packaging;
using System.Windows.Markup;

using Caliburn.PresentationFramework.ApplicationModel;
using Caliburn.PresentationFramework;
using Caliburn.PresentationFramework.Actions;
using Caliburn.PresentationFramework.Screens;

using CommonServiceLocator;

using IXVEVO.CommonTools.CSI;
using IXVEVO.CommonTypes.CSI;
using IXVEVO.InstallManager.CSI;

namespace IXVEVO.UserInterface.CSI.ViewModel
{
    /// <summary>
    /// Wizard page shown while the USB cable is being removed. All navigation buttons are disabled,
    /// so the page is left only through the device-removal handling that runs after the user
    /// confirms.
    /// </summary>
    public class DisconnectUSBPageViewModel : CSIPageViewModelBase
    {
        #region Data Members
        private bool m_cableDisconnected;
        #endregion Data Members

        #region Constructors
        public DisconnectUSBPageViewModel()
        {
            this.HasNextEnabled = false;
            this.HasBackEnabled = false;
            this.HasHelpEnabled = false;
            this.HasCancelEnabled = false;
            this.InstallPhase = InstallPhaseType.ConnectTheDevice;
            this.DeviceDisconnected = false;
            this.m_pageName = "DisconnectUSBPage";
        }
        #endregion Constructors

        #region Properties
        /// <summary>
        /// Cleared on every page load so a second visit to this page does not start out already
        /// marked as disconnected.
        /// </summary>
        public bool CableDisconnected { get { return m_cableDisconnected; } set { m_cableDisconnected = value; } }
        #endregion Properties

        #region Command Methods
        [AsyncActionAttribute(BlockInteraction = true)]
        public void UserIndicatedUSBDisconnected()
        {
            // Which removal runs depends on how the device was connected. A USB SoW connection and
            // any other connection each need their own printer removal.
            if (InstallManager.ConnectionState.CheckState(ConnectionStatusType.UsbSoWConnected))
            {
                //We connected with USB SoW so we need to remove the printer
                RemoveUSBSSOWPrinter();
            }
            else
            {
                //We connected with SI so remove the printer
                RemoveSmartInstallPrinter();
            }
        }

        public bool IsUSBSOWDeviceConnected
        {
            get
            {
                return InstallManager.ConnectionState.CheckState(ConnectionStatusType.UsbSoWConnected);
            }
        }
        #endregion Command Methods

        #region Overridden Methods
        /// <summary>
        /// The AttemptingToDisconnect state is set before the PnP subscription, so any disconnect
        /// event that arrives is handled as part of this page.
        /// </summary>
        public override void OnPageLoad()
        {
            // Set the state machine flag so we know we are trying to disconnect
            InstallManager.ConnectionState.AddState(ConnectionStatusType.AttemptingToDisconnect);

            //Reset this variable as it's now reusable
            CableDisconnected = false;

            Logger.LogVerbose("Inside of DisconnectUSBVM, OnPageLoad()  Subscribing to PnPDisconnectEvents()", LogCat.UI, LogVerb.Procedure);
            SubscribeToPnPDisconnectEvents();
            base.OnPageLoad();
        }

        /// <summary>
        /// Both connection states are removed on exit, so a later page does not treat plug-and-play
        /// events as a deliberate disconnect.
        /// </summary>
        public override void OnPageExit()
        {
            // That state machine state is no longer needed as we are not handling Physically disconnecting cable
            InstallManager.ConnectionState.RemoveState(ConnectionStatusType.AttemptingToDisconnect);

            // Remove state once transitioning off of this page, as we don't need that state anymore
            InstallManager.ConnectionState.RemoveState(ConnectionStatusType.USBDisconnectPageDisplayed);
            base.OnPageExit();
        }
        #endregion Overridden Methods

        #region Validation
        internal override bool IsValid()
        {
            return true;
        }
        #endregion Validation
    }
}
