/*
 * View model for the internet connection settings page: it enables Back, marks the InstallSoftware
 * navigation button for highlighting, names the page, and always passes validation, leaving load
 * and exit to the base class.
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
    public class InternetConnectionSettingsPageViewModel : CSIPageViewModelBase
    {
        public InternetConnectionSettingsPageViewModel()
        {
            this.HasBackEnabled = true;
            this.NavigationButtonToHighlight = "InstallSoftware";
            m_pageName = "InternetConnectionSettingsPage";
        }

        #region Validation
        internal override bool IsValid()
        {
            return true;
        }
        #endregion
    }
}
