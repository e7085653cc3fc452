using IXVEVO.CommonTools.CSI;


namespace IXVEVO.UserInterface.CSI.ViewModel
{
    /// <summary>
    /// Represents the View Model for the More Software Options page.
    /// </summary>
    public class MoreOptionsPageViewModel : CSIPageViewModelBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public MoreOptionsPageViewModel()
        {
            HasBackEnabled = true;
            HasNavButtonsVisible = true;
            NextButtonFunction = ButtonFunctionType.Hidden;
            m_pageName = "MoreOptionsPage";
            // Marks this page as outside the install flow.
            InstallPhase = InstallPhaseType.NotInstalling;
            AllowMoveToNavigationPage = true;
        }

        /// <summary>
        /// Handles validation of user input
        /// </summary>
        /// <returns></returns>
        internal override bool IsValid()
        {
            return true;
        }
    }
}
