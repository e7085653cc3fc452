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
    /// Finish page. It lets the user choose post-install options and hands the selection to
    /// InstallManager on exit.
    /// </summary>
    public class InstallCompletePageViewModel : CSIPageViewModelBase
    {
        #region Constructors
        public InstallCompletePageViewModel()
        {
            HasNextEnabled = true;
            NextButtonText = "_Finish";
            NextButtonFunction = ButtonFunctionType.Finish;
            BackButtonFunction = ButtonFunctionType.Hidden;
            InstallPhase = InstallPhaseType.Complete;

            m_pageName = "InstallCompletePage";
        }
        #endregion

        #region Validation
        internal override bool IsValid()
        {
            return true;
        }
        #endregion

        #region Properties
        private List<CustomerVisibleFeature> postInstallFeaturesAvailable;
        public List<CustomerVisibleFeature> PostInstallFeaturesAvailable
        {
            get { return postInstallFeaturesAvailable; }
            private set { postInstallFeaturesAvailable = value; }
        }

        private List<CustomerVisibleFeature> postInstallFeaturesSelected;
        public List<CustomerVisibleFeature> PostInstallFeaturesSelected
        {
            get { return postInstallFeaturesSelected; }
            private set { postInstallFeaturesSelected = value; }
        }

        public Visibility PostInstallOptionsVisibility
        { 
            get
            {
                // When the USB connection was skipped, the options are hidden even if features
                // exist. GatherInstallManagerData leaves the lists empty in that case as well.
                if (IsSkipConnectUSBSelected)
                {
                    //we are skipping the USB connection so do not show post install options choices
                    return Visibility.Hidden;

                }
                else
                {
                    // A null list still shows the box. Only a list that exists and is empty hides
                    // it.
                    if (PostInstallFeaturesAvailable.IsNotNull())
                    {
                        //Only display the Post Install options box if there are available post install options
                        if (PostInstallFeaturesAvailable.Count.Equals(0))
                        {
                            return Visibility.Hidden;
                        }
                    }
                    return Visibility.Visible;
                }
            }
        }

        public string FinishScreenCommentString
        {
            get
            {
                return this.InstallManager.ProductInfo.FinishScreenCommentString;
            }
        }

        public bool RunPIM
        {
            get
            {
                return this.InstallManager.ProductInfo.SupportsPostInstallManager;
            }
        }
        #endregion Properties

        #region OverridesOfCSIPageViewModel
        public override void OnPageLoad()
        {
            base.OnPageLoad();
            // The lists are rebuilt after the base load on every visit, which discards any earlier
            // checkbox changes.
            GatherInstallManagerData();
        }

        public override void OnPageExit()
        {
            Logger.LogVerbose("Beginning Exit Page: " + m_pageName, LogCat.UI, LogVerb.Procedure);

            RaisePropertyChanged("DisableNext");

            // save off the selected post install features to the InstallManager
            this.InstallManager.PostInstallFeaturesSelected = PostInstallFeaturesSelected;

            Logger.LogVerbose("Exiting Page: " + m_pageName, LogCat.UI, LogVerb.Procedure);
            base.OnPageExit();
        }
        #endregion

        #region CommandMethods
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

        private void GatherInstallManagerData()
        {
            //Instantiate both lists and charge them
            PostInstallFeaturesAvailable = new List<CustomerVisibleFeature>();
            PostInstallFeaturesSelected = new List<CustomerVisibleFeature>();

            if ( !IsSkipConnectUSBSelected)
            {
                PostInstallFeaturesAvailable.InsertRange(0, this.InstallManager.PostInstallFeaturesAvailable);
                PostInstallFeaturesSelected.InsertRange(0, this.InstallManager.PostInstallFeaturesSelected);
            }

            Logger.LogVerbose("Is WirelessReConfig: " + InstallManager.IsWirelessReConfig, LogCat.UI, LogVerb.Procedure);

            // In wireless reconfiguration, both lists are cut down to features visible on
            // reconfig. A default selection that has no visible counterpart is dropped, so the
            // selected list never holds anything the available list lacks.
            if (InstallManager.IsWirelessReConfig)
            {
                List<CustomerVisibleFeature> cvfListVisibleOnReconfig = new List<CustomerVisibleFeature>();
                List<CustomerVisibleFeature> cvfListSelected = new List<CustomerVisibleFeature>();

                foreach (CustomerVisibleFeature cvfAvailable in PostInstallFeaturesAvailable)
                {
                    if (cvfAvailable.IsVisibleOnReconfig)
                    {
                        //We clone these, in case it is selected, so that if they are deselected, we don't lose the
                        //main CustomerVisibleFeature data (name, local name, etc.)
                        CustomerVisibleFeature cvAvailableOnReconfigClone = cvfAvailable.Clone();
                        cvfListVisibleOnReconfig.Add(cvAvailableOnReconfigClone);

                        //Parse through the CVFSelected list and look for the corresponding value
                        //We add this section in the double loop in case we have a corner case where one of the
                        //  Default PostInstall options isn't available in a reconfig mode--an unlikely case, but
                        //  possible since the PostInstall defaults aren't guaranteed.
                        foreach (CustomerVisibleFeature cvfSelected in PostInstallFeaturesSelected)
                        {
                            //If we have the corresponding option, add that Cloned object to our new list 
                            if (cvAvailableOnReconfigClone.Name == cvfSelected.Name)
                            {
                                CustomerVisibleFeature cvSelectedCloned = cvfSelected.Clone();
                                cvfListSelected.Add(cvSelectedCloned);
                            }
                        }
                    }
                }
                //Restrict the list down to only the values visible on reconfigure
                PostInstallFeaturesAvailable = cvfListVisibleOnReconfig;
                PostInstallFeaturesSelected = cvfListSelected;
            }
        }

        /// <summary>
        /// The selected list gets a clone, so later changes to the available entry do not change
        /// the selection. The name check stops the same feature being added twice.
        /// </summary>
        private void AddOperationToExecuteList(string name)
        {
            bool bFound;
            foreach (CustomerVisibleFeature cvf in PostInstallFeaturesAvailable)
            {
                if (cvf.Name.Equals(name))
                {
                    cvf.IsSelected = true;
                    bFound = false;
                    // see if the cvf is already in Selected
                    foreach (CustomerVisibleFeature cfSelected in PostInstallFeaturesSelected)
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
                        PostInstallFeaturesSelected.Add(clone);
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
            foreach (CustomerVisibleFeature cvf in PostInstallFeaturesAvailable)
            {
                if (cvf.Name.Equals(name))
                {
                    cvf.IsSelected = false;
                    break;
                }
            }
            foreach (CustomerVisibleFeature cvf in PostInstallFeaturesSelected)
            {
                if (cvf.Name.Equals(name))
                {
                    PostInstallFeaturesSelected.Remove(cvf);
                    break;
                }
            }
        }
        #endregion


    }
}
