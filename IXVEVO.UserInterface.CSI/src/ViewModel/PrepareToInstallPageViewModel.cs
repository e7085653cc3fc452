using System;
using System.Windows;
using IXVEVO.UserInterface.CSI.Localization;


using IXVEVO.CommonTools.CSI;
using IXVEVO.CommonTypes.CSI;
using Caliburn.PresentationFramework.Actions;
using System.Windows.Controls;

using Microsoft.Win32;
using System.Linq;

namespace IXVEVO.UserInterface.CSI.ViewModel
{
    /// <summary>
    /// View Model that provides the state, and methods to manage page specific logic 
    /// and data access.
    /// </summary>
    public class PrepareToInstallPageViewModel : CSIPageViewModelBase
    {

        /// <summary>
        /// Constructor
        /// </summary>
        public PrepareToInstallPageViewModel()
        : base()
        {
            // With Next hidden, the page is not advanced by the user.
            InstallPhase = InstallPhaseType.PrepareToInstall;
            NextButtonFunction = ButtonFunctionType.Hidden;
            m_pageName = "PreparingToInstallPage";
        }


        /// <summary>
        /// This method is called remotely on a thread separate from the UI thread and
        /// asynchronous behavior is guaranteed by the binding at runtime.
        /// </summary>
        [AsyncAction(BlockInteraction = true)]
        public void UpdateProgress()
        {
            //call common Engine logic for this phase      
            try
            {
                // Subscribing before PrepareToInstall starts lets events raised during preparation
                // reach this page.
                SubscribeToInstMgrPrepareToInstallEvents();
                ReturnStatusType statusCode = InstallManager.PrepareToInstall(true);
            }
            catch (System.Exception ex)
            {
                // Any exception is only logged, and the returned status code is not inspected, so
                // a failure changes nothing on this page from here.
                Logger.LogError("U/I UpdateProgress Exception: " + ex.Message, LogCat.UserInterface);
            }

        }


        /// <summary>
        /// Will check the validity of this page and allow any post processing.
        /// 
        /// NOTE: This method is being obsoleted as a safe step to remove its use since
        /// it is not a part of the core technology
        /// </summary>
        /// <returns>
        /// true indicates valid page
        /// false indicates invalid page
        /// </returns>
        internal override bool IsValid()
        {
            return true;
        }
    }
}
