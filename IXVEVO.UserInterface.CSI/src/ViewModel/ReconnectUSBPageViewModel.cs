using IXVEVO.CommonTypes.CSI;


namespace IXVEVO.UserInterface.CSI.ViewModel
{
    /// <summary>
    /// View Model that provides the state, and methods to manage page specific logic 
    /// and data access.
    /// </summary>
    public class ReconnectUSBPageViewModel : CSIPageViewModelBase
    {
        public ReconnectUSBPageViewModel()
            : base()
        {

            // Next, Back and Cancel are on and Help is off, so the user can retry after
            // reconnecting the cable.
            HasNextEnabled = true;
            HasBackEnabled = true;
            HasHelpEnabled = false;
            HasCancelEnabled = true;
            InstallPhase = InstallPhaseType.Install;

            m_pageName = "ReconnectUSBPage";
        }


        /// <summary>
        /// Back always returns to ConnectionChoicePage, whichever page led here.
        /// </summary>
        public void PreviousPageOverride()
        {
            // Go back to connection choice page
            PreviousPage = "ConnectionChoicePage";
        }


        internal override bool IsValid()
        {
            return true;
        }




    }
}
