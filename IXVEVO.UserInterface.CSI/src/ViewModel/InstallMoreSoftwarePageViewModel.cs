using IXVEVO.CommonTools.CSI;


namespace IXVEVO.UserInterface.CSI.ViewModel
{
    /// <summary>
    /// Represents the View Model for Install More Software page.
    /// </summary>
    public class InstallMoreSoftwarePageViewModel : CSIPageViewModelBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public InstallMoreSoftwarePageViewModel()
        {
            // This is the last page: Next is relabelled and acts as Exit.
            HasNextEnabled = true;
            NextButtonText = "_Exit";
            NextButtonFunction = ButtonFunctionType.Exit;
            m_pageName = "InstallMoreSoftwarePage";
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
