using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows;
using System.Windows.Controls;
using System.IO.Packaging;
using System.Windows.Markup;
using System.Windows.Documents;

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
    /// <summary>
    /// AgreeToInstallPageViewModel derives from CSIPageViewModelBase.  It implements its own
    /// IsValid() and Features, and handles the install option check boxes.
    /// Overrides OnPageLoad(), OnPageExit()  in order to save data off to
    /// InstallManager.
    /// </summary>
    public class AgreeToInstallPageViewModel : CSIPageViewModelBase
    {
        #region Data Members

        /// <summary>
        /// These are working copies taken from InstallManager on each page load. They go back to
        /// InstallManager only in ChangeInstallOptions and OnPageExit.
        /// </summary>
        private List<CustomerVisibleFeature> m_InstallFeaturesAvailable;
        private List<CustomerVisibleFeature> m_InstallFeaturesSelected;
        
        #endregion


        #region Constructors
        public AgreeToInstallPageViewModel()
        {
            #region Initial State and InstallManager Information
            //Initial State is lots of buttons are disabled.
            this.HasBackEnabled = false;
            this.HasCancelEnabled = false;
            this.HasHelpEnabled = false;
            this.HasNextEnabled = false;
            this.NextButtonText = "_Next";
            this.NavigationButtonToHighlight = "InstallSoftware";
            m_pageName = "AgreeToInstallPage";
            this.InstallPhase = InstallPhaseType.NotInstalling;
            this.EnableChangingInstallOptions = false;
            this.AllComponentsCritical = false;
            this.AllowMoveToNavigationPage = true;
            #endregion
        }
        #endregion
    
        #region Properties
        /// <summary>
        /// Called from the UI, return a CustomerVisibleFeature list from InstallManager.  Puts the 
        /// CustomerVisibleFeatures at the top of the list where IsCritical is true.
        /// </summary>
        public List<CustomerVisibleFeature> Features
        {
            // This getter reorders InstallManager's own list in place every time it is read. Each
            // critical feature is moved to index 0, so critical features end up at the top in
            // reverse of their found order. For example, with critical A and C in [A, B, C], the
            // result is [C, A, B].
            get
            {
                //I want the features that are critical at the top of the list so they're marked as critical.
                List<CustomerVisibleFeature> cfsCritical = this.InstallManager.InstallFeaturesAvailable.FindAll(
                    delegate(CustomerVisibleFeature p1)
                    {
                        return p1.IsCritical;
                    }
                    );

                //Move the critical ones to the top of the list
                foreach (CustomerVisibleFeature cf in cfsCritical)
                {
                    this.InstallManager.InstallFeaturesAvailable.Remove(cf);
                    this.InstallManager.InstallFeaturesAvailable.Insert(0, cf);
                }

                //Return the list
                List<CustomerVisibleFeature> returnCfs = this.InstallManager.InstallFeaturesAvailable;
                return returnCfs;
            }
        }

        /// <summary>
        /// Property Accessor for InstallManager.IsForcedMinimumInstall
        /// </summary>
        public bool IsForcedMinimumInstall
        {
            get
            {
                if (this.InstallManager != null)
                {
                    return this.InstallManager.IsForcedMinimumInstall;
                }
                else
                {
                    // in case there is no InstallManager
                    return false;
                }
            }
        }
        #endregion Properties

        #region CommandMethods
        public void ChangeInstallOptions()
        {
            // Turning the options panel off resets the selection to every available feature and
            // drops any individual checkbox changes.
            if (this.EnableChangingInstallOptions)
            {
                this.EnableChangingInstallOptions = false;
                this.InstallManager.InstallFeaturesSelected = m_InstallFeaturesAvailable;
                RaisePropertyChanged("EnableChangingInstallOptions");
            }
            else
            {
                this.EnableChangingInstallOptions = true;
                RaisePropertyChanged("EnableChangingInstallOptions");
            }
        }

        private void GatherInstallManagerData()
        {
            // instantiated here.
            m_InstallFeaturesAvailable = new List<CustomerVisibleFeature>();
            m_InstallFeaturesSelected = new List<CustomerVisibleFeature>();

            m_InstallFeaturesAvailable.InsertRange(0, this.InstallManager.InstallFeaturesAvailable);
            m_InstallFeaturesSelected.InsertRange(0, this.InstallManager.InstallFeaturesSelected);

            // see if there are any components that are non-critical in the Available components
            if (m_InstallFeaturesAvailable.Any(ifa => ifa.IsCritical == false))
            {
                Logger.LogVerbose("There are non-critical components so display install options", LogCat.UI, LogVerb.Procedure);
                this.AllComponentsCritical = false;
                RaisePropertyChanged("AllComponentsCritical");
            }
            else
            {
                Logger.LogVerbose("There are no non-critical components so do not display install options", LogCat.UI, LogVerb.Procedure);
                this.AllComponentsCritical = true;
                RaisePropertyChanged("AllComponentsCritical");
            }
        }

        /// <summary>
        /// The checkbox Tag must hold the feature Name. IsChecked is cast to bool, so a three-state
        /// checkbox left in the null state would throw here.
        /// </summary>
        public void CheckBoxClicked(RoutedEventArgs eventArgs)
        {
            //get the CheckBox that just got clicked and noe whether it is checked or not.
            CheckBox cb = (CheckBox)eventArgs.Source;

            //if IsChecked is false say, 1st time user does something that the default install
            //doesn't check for default then we add it, doesn't exist in list by definition.
            bool isChecked = (bool)cb.IsChecked;

            //get the Tag property from the Check and we key off of that.
            string TagToSearch = (string)cb.Tag;

            if (isChecked)
            {
                AddOperationToExecuteList(TagToSearch);
            }
            else
            {
                RemoveOperationToExecuteList(TagToSearch);
            }
        }

        /// <summary>
        /// The selected list gets a clone, so later changes to the available entry do not change
        /// the selection. The name check stops the same feature being added twice.
        /// </summary>
        private void AddOperationToExecuteList(string name)
        {
            bool bFound;
            foreach (CustomerVisibleFeature cvf in m_InstallFeaturesAvailable)
            {
                if (cvf.Name.Equals(name))
                {
                    cvf.IsSelected = true;
                    bFound = false;
                    // see if the cvf is already in Selected
                    foreach (CustomerVisibleFeature cfSelected in m_InstallFeaturesSelected)
                    {
                        if (cfSelected.Name.Equals(name))
                        {
                            bFound = true;
                            break;
                        }
                    }
                    if (!bFound)
                    {
                        CustomerVisibleFeature clone = cvf.Clone();
                        m_InstallFeaturesSelected.Add(clone);
                    }
                    break;
                }
            }
        }
        /// <summary>
        /// A name that is not present in either list is ignored. Only the first match is removed
        /// from the selected list.
        /// </summary>
        private void RemoveOperationToExecuteList(string name)
        {
            foreach (CustomerVisibleFeature cvf in m_InstallFeaturesAvailable)
            {
                if (cvf.Name.Equals(name))
                {
                    cvf.IsSelected = false;
                    break;
                }
            }
            foreach (CustomerVisibleFeature cvf in m_InstallFeaturesSelected)
            {
                if (cvf.Name.Equals(name))
                {
                    m_InstallFeaturesSelected.Remove(cvf);
                    break;
                }
            }
        }
        #endregion

        #region Validation
        internal override bool IsValid()
        {
            return true;
        }
        #endregion

        #region OverridesOfCSIPageViewModel
        /// <summary>
        /// Options are collapsed before the features are gathered, so every visit starts from the
        /// default full selection.
        /// </summary>
        public override void OnPageLoad()
        {
            RaisePropertyChanged("DisableNext");

            EnableChangingInstallOptions = false;
            RaisePropertyChanged("EnableChangingInstallOptions");

            base.OnPageLoad();

            //Gather the features from the InstallManager in preparation to go to the install step
            GatherInstallManagerData();
        }

        public override void OnPageExit()
        {
            Logger.LogVerbose("Beginning Exit Page: " + m_pageName, LogCat.UI, LogVerb.Procedure);

            // With options closed, all available features are installed and any checkbox edits are
            // ignored.
            if (EnableChangingInstallOptions)
            {
                this.InstallManager.InstallFeaturesSelected = m_InstallFeaturesSelected;
            }
            else
            {
                this.InstallManager.InstallFeaturesSelected = m_InstallFeaturesAvailable;
            }

            // if the user doesn't want to install anything then we go straight to the Finish Page.
            if (this.InstallManager.InstallFeaturesSelected.Count == 0)
            {
                NextPage = "InstallCompletePage";
            }

            EnableChangingInstallOptions = false;
            RaisePropertyChanged("EnableChangingInstallOptions");

            Logger.LogVerbose("Exiting Page: " + m_pageName, LogCat.UI, LogVerb.Procedure);
            base.OnPageExit();
        }
        #endregion
    }

    /// <summary>
    /// A class to return a list of executable that can be checked on the FIUI to be
    /// executed by the user.  Use this class so we can rename checkboxes and indicate
    /// what is to be critical.
    /// </summary>
    public class ExecutableCheckBox
    {
        #region DerivedMembers
        private string name;
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        private string localizedName;
        public string LocalizedName
        {
            get
            {
                return localizedName;
            }
            set
            {
                localizedName = value;
            }
        }
        
        private bool isCustomerVisible;
        public bool IsCustomerVisible
        {
            get
            {
                return isCustomerVisible;
            }
            set
            {
                isCustomerVisible = value;
            }
        }

        private bool isCritical;
        public bool IsCritical
        {
            get
            {
                return isCritical;
            }
            set
            {
                isCritical = value;
            }
        }

        private bool isExecutedByDefault;
        public bool IsExecutedByDefault
        {
            get
            {
                return isExecutedByDefault;
            }
            set
            {
                isExecutedByDefault = value;
            }
        }
        #endregion
    }
}
