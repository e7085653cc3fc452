using IXVEVO.CommonTypes.CSI;
using IXVEVO.CommonTools.CSI;


namespace IXVEVO.UserInterface.CSI.ViewModel
{
    /// <summary>
    /// View Model that provides the state, and methods to manage page specific logic 
    /// and data access.
    /// </summary>
    public class RebootNowPageViewModel : CSIPageViewModelBase
    {
        public RebootNowPageViewModel()
            : base()
        {
            m_pageName = "RebootNowPage";
            InstallPhase = InstallPhaseType.Complete; 
            NextButtonFunction = ButtonFunctionType.Exit;
        }


        public void RebootNow()
        {
            // from jalrevioInstallManager::Engine.cs
            const uint SecondsBeforeReboot = 20;

            ReturnStatusType retStat = InstallManager.RebootNow(SecondsBeforeReboot);
            if (retStat == ReturnStatusType.SUCCESS)
            {
                RaisePropertyChanged("RebootNow");
            }
            else
            {
                // in case of initiateShutdown failure, fall back to manual reboot
                RebootLater();
            };
        }


        public void RebootLater()
        {
            RaisePropertyChanged("RebootLater");
        }

        /// <summary>
        /// OnPageLoad
        /// 
        /// General cleanup and preparation to get the screen to load
        /// eventually like "completed" or such.
        /// </summary>
        public override void OnPageLoad()
        {
            base.OnPageLoad();
        }

        internal override bool IsValid()
        {
            return true;
        }
    }
}
