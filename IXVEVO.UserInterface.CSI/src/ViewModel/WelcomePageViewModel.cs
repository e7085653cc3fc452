/*
 * View model for the first page: only Next is enabled, labelled Install, and it leads to
 * AgreeToInstallPage. The page always validates, and loading re-announces EnableNext before the
 * base load logic runs.
 */
using System.Security.Principal;
using IXVEVO.CommonTools.CSI;
using IXVEVO.UserInterface.CSI.Localization;

namespace IXVEVO.UserInterface.CSI.ViewModel
{
    public class WelcomePageViewModel : CSIPageViewModelBase
    {

        public WelcomePageViewModel()
        {
            HasBackEnabled = false;
            HasCancelEnabled = false;
            HasHelpEnabled = false;
            HasNextEnabled = true;
            NextButtonOpacity = 1;
            // The underscore marks the following letter as the access key when the text is shown
            // by a WPF control that recognizes access keys.
            NextButtonText = "_Install";
            NextButtonFunction = ButtonFunctionType.Welcome;
            NavigationButtonToHighlight = "InstallSoftware";
            NextPage = "AgreeToInstallPage";
            m_pageName = "WelcomePage";
            InstallPhase = InstallPhaseType.NotInstalling;
        }

        /// <summary>
        /// Determine if page content allows it to be exited.
        /// </summary>
        /// <returns>True - Page is valid</returns>
        internal override bool IsValid()
        {
            return true;
        }

        public override void OnPageLoad()
        {
            RaisePropertyChanged("EnableNext");
            base.OnPageLoad();
        }
    }
}
