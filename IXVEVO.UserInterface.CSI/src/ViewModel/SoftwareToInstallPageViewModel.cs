using System.Windows;
using IXVEVO.UserInterface.CSI.Localization;

using System.Collections.Generic;

using IXVEVO.CommonTools.CSI;
using IXVEVO.CommonTypes.CSI;
using Caliburn.PresentationFramework.Actions;
using System.Windows.Controls;

using Microsoft.Win32;

namespace IXVEVO.UserInterface.CSI.ViewModel
{
    /// <summary>
    /// View Model that provides the state, and methods to manage page specific logic 
    /// and data access.
    /// </summary>
    public class SoftwareToInstallPageViewModel : CSIPageViewModelBase
    {

        /// <summary>
        /// Constructor
        /// </summary>
        public SoftwareToInstallPageViewModel()
        : base()
        {
            HasCancelEnabled = true;
            HasNextEnabled = true;
            // Runs in the PrepareToInstall phase, alongside the page that shows preparation
            // progress.
            InstallPhase = InstallPhaseType.PrepareToInstall;
            m_pageName = "SoftwareToInstallPage";
        }

        /// <summary>
        /// Property to bind the List of features to the view's ListBox
        /// </summary>
        /// <returns> CustomerVisibleFeature object</returns>
        public List<CustomerVisibleFeature> Features
        {
            get
            {
                return InstallManager.InstallFeaturesSelected;
            }
        }

        /// <summary>
        /// Returs whether this is a customized version of the CSI installer with no hardware.
        /// </summary>
        public bool IsForcedMinimumInstall
        { 
            get
            {
                // This returns false when InstallManager is not yet set, so the binding can be
                // read early. Features has no such guard.
                return InstallManager == null ? false : InstallManager.IsForcedMinimumInstall;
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

        /// <summary>
        /// Allow any post processing such as updating the SoftwareToInstall features to install or not.
        /// </summary>
        public override void OnPageExit()
        {
            // The bound list is written back before the base exit logic runs, so later phases see
            // the user's feature choices.
            InstallManager.InstallFeaturesSelected = this.Features;
            base.OnPageExit();
        }
    }
}
