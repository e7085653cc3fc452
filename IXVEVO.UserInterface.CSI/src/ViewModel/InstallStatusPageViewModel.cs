/*
 * View model for the install status page: it sets the install phase to Install through the base
 * property, enables Next, names the page, and reports itself valid in every case, with no load or
 * exit overrides.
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
    public class InstallStatusPageViewModel : CSIPageViewModelBase
    {
        public InstallStatusPageViewModel()
        {
            base.InstallPhase = InstallPhaseType.Install;
            this.HasNextEnabled = true;
            this.m_pageName = "InstallStatusPage";
        }
        
        #region Validation
        internal override bool IsValid()
        {
            return true;
        }
        #endregion
    }
}
