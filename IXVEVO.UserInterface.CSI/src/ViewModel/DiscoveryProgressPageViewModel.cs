/*
 * Runs the network device search page. UpdateProgress resets the progress bar and the stop button,
 * subscribes to the install manager's discovery progress events, and then starts a network
 * discovery keyed on the user's discovery selection. StopSearch hides the stop button and asks the
 * install manager to stop searching. The constructor disables Next, Back, Help and Cancel.
 */
using System;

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
    public class DiscoveryProgressPageViewModel : CSIPageViewModelBase
    {
        #region Data Members
        /// <summary>
        /// Backing field for HideStopSearchButton. StopSearch sets it true, and each UpdateProgress
        /// sets it back to false so a new search shows the button again.
        /// </summary>
        private bool m_hideStopSearchButton;
        #endregion Data Members

        #region Constructors
        public DiscoveryProgressPageViewModel()
        {
            InstallPhase = InstallPhaseType.ConnectTheDevice;
            m_pageName = "DiscoveryProgressPage";
            HasNextEnabled = false;
            HasBackEnabled = false;
            HasHelpEnabled = false;
            HasCancelEnabled = false;
            HideStopSearchButton = false;
        }
        #endregion Constructors

        #region Properties

        /// <summary>
        /// A plain property that raises no notification, so callers must raise HideStopSearchButton
        /// themselves after setting it.
        /// </summary>
        public bool HideStopSearchButton { get { return m_hideStopSearchButton; } set { m_hideStopSearchButton = value; } }
        #endregion Properties

        #region Command Methods
        /// <summary>
        /// Runs asynchronously with interaction blocked. The bar and button are reset before every
        /// search so a rerun does not show the last run's state.
        /// </summary>
        [AsyncActionAttribute(BlockInteraction = true)]
        public void UpdateProgress()
        {
            CurrentPercentage = 0;
            RaisePropertyChanged("CurrentPercentage");

            HideStopSearchButton = false;
            RaisePropertyChanged("HideStopSearchButton");

            //Subscribe before starting so we don't miss any events that are fired
            SubscribeToInstMgrDiscoveryProgressEvents();

            //Setup for invalid in case discovery type is set to something we don't recognize
            ReturnStatusType status = ReturnStatusType.Invalid;

            // Each known type passes the matching DiscoverySelection field as the search key,
            // along with the model filter; for example, an IPv6 selection sends IPv6Address with
            // DeviceDiscoveryType.IPv6.
            switch (InstallManager.DiscoverySelection.DiscoverySelectionType)
            { 
                case DeviceDiscoveryType.IPv4:
                    status = InstallManager.StartNetworkDeviceDiscovery(InstallManager.NetworkModelFilter, InstallManager.DiscoverySelection.IPv4Address, DeviceDiscoveryType.IPv4);
                    break;
                case DeviceDiscoveryType.IPv6:
                    status = InstallManager.StartNetworkDeviceDiscovery(InstallManager.NetworkModelFilter, InstallManager.DiscoverySelection.IPv6Address, DeviceDiscoveryType.IPv6);
                    break;
                case DeviceDiscoveryType.Hostname:
                    status = InstallManager.StartNetworkDeviceDiscovery(InstallManager.NetworkModelFilter, InstallManager.DiscoverySelection.HostName, DeviceDiscoveryType.Hostname);
                    break;
                case DeviceDiscoveryType.HardwareAddress:
                    status = InstallManager.StartNetworkDeviceDiscovery(InstallManager.NetworkModelFilter, InstallManager.DiscoverySelection.HardwareAddress, DeviceDiscoveryType.HardwareAddress);
                    break;
                case DeviceDiscoveryType.SNMP:
                    // SNMP takes no user-supplied key, so an empty string fills that argument.
                    status = InstallManager.StartNetworkDeviceDiscovery(InstallManager.NetworkModelFilter, string.Empty, DeviceDiscoveryType.SNMP);
                    break;
                // Any other selection type ends the action with an ApplicationException.
                default:
                    throw new ApplicationException("Invalid DiscoverySelectionType");
            }
        }

        /// <summary>
        /// Hides the stop button and notifies the view before asking the install manager to end the
        /// search.
        /// </summary>
        [AsyncActionAttribute(BlockInteraction = true)]
        public void StopSearch()
        {
            Logger.LogInfo("Start StopSearch", LogCat.UI);

            HideStopSearchButton = true;
            RaisePropertyChanged("HideStopSearchButton");
            InstallManager.StopNetworkDeviceDiscovery();
            Logger.LogInfo("End StopSearch", LogCat.UI);
        }
        #endregion Command Methods

        #region Validation
        internal override bool IsValid()
        {
            return true;
        }
        #endregion Validation
    }
}
