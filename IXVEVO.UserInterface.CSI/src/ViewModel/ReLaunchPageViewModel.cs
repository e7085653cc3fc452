using System.Windows;
using Caliburn.PresentationFramework.Actions;
using IXVEVO.CommonTools.CSI;
using IXVEVO.CommonTypes.CSI;
using IXVEVO.DeviceCommunication.CSI;
using IXVEVO.UserInterface.CSI.Localization;

namespace IXVEVO.UserInterface.CSI.ViewModel

{
    /// <summary>
    /// View Model that provides the state, and methods to manage page specific logic 
    /// and data access.
    /// </summary>
    public class ReLaunchPageViewModel : CSIPageViewModelBase
    {
        public ReLaunchPageViewModel()
            : base()
        {
            m_pageName = "ReLaunchPage";
            // Next starts disabled. Each option handler below raises EnableNext when its option is
            // picked.
            HasNextEnabled = false;
            HasCancelEnabled = true;

            this.InstallPhase = InstallPhaseType.ReLaunch;
            // This stays false until OnViewLoaded runs, so the navigation page can't be reached
            // while the view is still loading.
            this.AllowMoveToNavigationPage = false;

        }

        /// <summary>
        /// Allows moving to the navigation page once the view is loaded.
        /// </summary>

        [AsyncAction]
        public void OnViewLoaded()
        {
            this.AllowMoveToNavigationPage = true;
        }

        /// <summary>
        /// Get the value from the radio button selection of uninstall
        /// 
        /// TRY TO KEEP THIS METHOD TO A RADIO-CONTROL OR RADIO-BUTTON
        /// </summary>

        public void RadioUninstallSelected(bool uninstallSelected)
        {
            // Only a selection raises notifications, and passing false does nothing. The other
            // three handlers follow the same pattern.
            if (uninstallSelected)
            {
                RaisePropertyChanged("EnableNext");
                RaisePropertyChanged("ReLaunchUninstall");
            }

        }

        /// <summary>
        /// Get the value from the radio button selection of connect another device
        /// 
        /// TRY TO KEEP THIS METHOD TO A RADIO-CONTROL OR RADIO-BUTTON
        /// </summary>

        public void RadioConnectAnotherSelected(bool connectAnotherSelected)
        {
            if (connectAnotherSelected)
            {
                RaisePropertyChanged("EnableNext");
                RaisePropertyChanged("ReLaunchConnectAnother");
            }

        }

        /// <summary>
        /// Function for Reconfig Wireless using USB.
        /// </summary>
        /// <param name="reconfigWireless"> Reconfig Wireless checkbox </param>
        public void RadioReConfigWireless(bool reconfigWireless)
        {
            if (reconfigWireless)
            {
                this.RaisePropertyChanged("EnableNext");
                this.RaisePropertyChanged("ReLaunchReConfigWireless");
            }
        }

        /// <summary>
        /// Function for Bonus Pack
        /// </summary>
        /// <param name="bonusPackSelected">Bonus Pack Checkbox</param>
        public void RadioBonusPackSelected(bool bonusPackSelected)
        {
            if (bonusPackSelected)
            {
                RaisePropertyChanged("EnableNext");
                RaisePropertyChanged("ReLaunchBonusPack");
            }
        }

        internal override bool IsValid()
        {
            return true;
        }
    }
}
