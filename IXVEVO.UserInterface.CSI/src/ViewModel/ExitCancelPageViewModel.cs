/*
 * View model for the page shown when exiting after a cancel. It sets the install phase to Exit and
 * hides the Next button, and on load it raises DisableNext for the view between two log entries
 * and then runs the base load logic.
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
    public class ExitCancelPageViewModel : CSIPageViewModelBase
    {
        public ExitCancelPageViewModel()
        {
            m_pageName = "ExitCancelPage";
            InstallPhase = InstallPhaseType.Exit;

            NextButtonFunction = ButtonFunctionType.Hidden;           
        }

        public override void OnPageLoad()
        {
            Logger.LogVerbose("Beginning Load Page: " + m_pageName, LogCat.UI, LogVerb.Procedure);

            // Tells the view to re-read DisableNext when the page loads.
            RaisePropertyChanged("DisableNext");

            Logger.LogVerbose("Exiting Load Page: " + m_pageName, LogCat.UI, LogVerb.Procedure);
            base.OnPageLoad();
        }

        #region VALIDATION
        /// <summary>
        /// Always true, because the page has nothing to validate.
        /// </summary>
        internal override bool IsValid()
        {
            return true;
        }
        #endregion VALIDATION

    }
}
