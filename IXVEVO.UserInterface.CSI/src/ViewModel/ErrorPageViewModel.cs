/*
 * View model for the error page. It enables Cancel and sets the install phase to Error, and when
 * the page is left it clears the install manager's user errors before the base exit logic runs.
 */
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
    public class ErrorPageViewModel : CSIPageViewModelBase
    {

        public ErrorPageViewModel()
        {
            m_pageName = "ErrorPage";
            InstallPhase = InstallPhaseType.Error;
            this.HasCancelEnabled = true;
        }
        /// <summary>
        /// Returns true unconditionally, because the page has no input to check.
        /// </summary>
        internal override bool IsValid()
        {
            return true;
        }

        public override void OnPageExit()
        {
            Logger.LogVerbose("Beginning Exit Page: " + m_pageName, LogCat.UI, LogVerb.Procedure);

            // once we've exited the ErrorPage we want to clear the UserErrors
            InstallManager.ClearUserErrors();

            Logger.LogVerbose("Exiting Page: " + m_pageName, LogCat.UI, LogVerb.Procedure);
            // Base exit runs only after the user errors are cleared.
            base.OnPageExit();
        }
    }
}
