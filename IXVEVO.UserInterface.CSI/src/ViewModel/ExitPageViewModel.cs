/*
 * View model for the final exit page. On load it calls PostInstall(true) only when the install is
 * complete and neither a cancel nor a reboot is pending. If post-install is then still unfinished,
 * it subscribes to post-install events to wait; otherwise it raises NoActionExit to tell the view
 * nothing more is needed. Base load logic runs last in every case.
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
    public class ExitPageViewModel : CSIPageViewModelBase
    {
        public ExitPageViewModel()
        {
            m_pageName = "ExitPage";
            InstallPhase = InstallPhaseType.Exit;
            
            //We've completed the installation here. 
            NextButtonFunction = ButtonFunctionType.Hidden;
        }

        public override void OnPageLoad()
        {
            Logger.LogVerbose("Beginning Load Page: " + m_pageName, LogCat.UI, LogVerb.Procedure);
            // For example, a finished install with no cancel and no reboot takes this branch,
            // while a pending reboot skips PostInstall and exits with no action.
            if (!IsCancelInstall && this.InstallManager.IsInstallComplete && !IsRebootNeeded)
            {
                Logger.LogVerbose("We're exiting normally and not cancelling or rebooting", LogCat.UI, LogVerb.Procedure);
                this.InstallManager.PostInstall(true);
                // IsInstallComplete is already true here, so only the post-install completion flag
                // decides whether to wait.
                if(!this.InstallManager.IsPostInstallComplete &&
                 this.InstallManager.IsInstallComplete)
                { 
                    Logger.LogVerbose("PostInstall is not complete so subscribe to the events to wait for them to finish", LogCat.UI, LogVerb.Procedure);
                    //Subscribe to the PostInstall events and wait
                    SubscribeToPostInstallEvents();
                    
                }
                else
                {
                    Logger.LogVerbose("We're exiting normally", LogCat.UI, LogVerb.Procedure);
                    //Else notify that we're exiting with no further action.
                    RaisePropertyChanged("NoActionExit");
                }

            }
            else
            {
                Logger.LogVerbose("We're exiting normally", LogCat.UI, LogVerb.Procedure);
                //Else notify that we're exiting with no further action.
                RaisePropertyChanged("NoActionExit");
            }

            Logger.LogVerbose("Exiting Load Page: " + m_pageName, LogCat.UI, LogVerb.Procedure);
            base.OnPageLoad();
        }

        #region VALIDATION
        internal override bool IsValid()
        {
            return true;
        }
        #endregion VALIDATION

    }
}
