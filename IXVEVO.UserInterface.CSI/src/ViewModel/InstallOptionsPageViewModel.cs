/*
 * Shows the choice between a recommended and a minimum install, and when the page is left it
 * writes the chosen feature list into InstallManager. A recommended install copies every available
 * feature. A minimum install copies only the critical ones. The two selection flags start as
 * recommended, and the two selection methods keep them mutually exclusive. The Back button is
 * relabelled and repurposed as the way forward, while Next is hidden.
 */
using System;
using System.Collections.Generic;
using IXVEVO.CommonTools.CSI;
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.UserInterface.CSI.ViewModel
{
    /// <summary>
    /// Represents the View Model for the InstallOptions page.
    /// </summary>
    public class InstallOptionsPageViewModel : CSIPageViewModelBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public InstallOptionsPageViewModel()
        {
            // The back slot is relabelled "_Continue" and given the Continue function while Next
            // is hidden, so this button is how the user moves forward from the page.
            HasBackEnabled = true;
            BackButtonText = "_Continue";
            HasCancelEnabled = true;
            InstallPhase = InstallPhaseType.PrepareToInstall;
            NextButtonFunction = ButtonFunctionType.Hidden;
            BackButtonFunction = ButtonFunctionType.Continue;
            m_pageName = "InstallOptionsPage";
        }

        /// <summary>
        /// This event is raised when the page is loaded.
        /// </summary>
        /// <param name="eventArgs">The routed event arguments</param>
        public void OnLoaded(RoutedEventArgs eventArgs)
        {
            var control = eventArgs.Source as Control;
            if (control != null)
            {

                // Focus is requested through a property-changed notification named
                // SetFocusToBackButton rather than by touching the control; any Control source
                // qualifies.
                RaisePropertyChanged("SetFocusToBackButton");

            }
            else
            {
                // A source that is not a Control, including a null Source, ends in an exception.
                throw new ApplicationException("Source of RoutedEvent is not a RichTextBox");
            }
        }

        /// <summary>
        /// The setter raises no change notification; RecommendedIsSelected and MinimumIsSelected
        /// raise it.
        /// </summary>
        public bool RecommendedSelected
        {
            get { return m_recommendedSelected; }
            set { m_recommendedSelected = value; }
        }

        public bool MinimumSelected
        {
            get { return m_minimumSelected; }
            set { m_minimumSelected = value; }
        }

        public List<CustomerVisibleFeature> Features
        {
            get
            {
                return InstallManager.InstallFeaturesAvailable;
            }
        }

        /// <summary>
        /// A new list is built on each read. If nothing is selected and the available list holds A
        /// (critical) and B (not critical), the result is [A]. If the selection holds B and C
        /// (critical), the result is [C].
        /// </summary>
        public List<CustomerVisibleFeature> MinFeatures
        {
            get
            {
                var list = new List<CustomerVisibleFeature>();
                if (InstallManager.InstallFeaturesSelected.Count == 0)
                {
                    list.Clear();
                    foreach (var item in InstallManager.InstallFeaturesAvailable)
                    {
                        CustomerVisibleFeature customerVisibleFeature = item;
                        if (customerVisibleFeature.IsCritical)
                        {
                            list.Add(customerVisibleFeature);
                        }
                    }
                }
                else
                {
                    list.Clear();
                    foreach (var item in InstallManager.InstallFeaturesSelected)
                    {
                        CustomerVisibleFeature customerVisibleFeature = item;
                        if (customerVisibleFeature.IsCritical)
                        {
                            list.Add(customerVisibleFeature);
                        }
                    }
                }
                return list;
            }
        }

        /// <summary>
        /// Handles validation of user input
        /// </summary>
        /// <returns></returns>
        internal override bool IsValid()
        {
            return true;
        }

        public override void OnPageExit()
        {
            // Clearing first keeps earlier visits from piling up entries. Because MinFeatures
            // reads InstallFeaturesSelected after this Clear, the minimum branch below always
            // takes its critical features from the available list.
            InstallManager.InstallFeaturesSelected.Clear();
            if (RecommendedSelected)
            {
                // Inserting at index 0 into the emptied list copies the features in their original
                // order.
                InstallManager.InstallFeaturesSelected.InsertRange(0, Features);
                InstallManager.IsMinimumInstall = false;
            }
            else
            {
                InstallManager.InstallFeaturesSelected.InsertRange(0, MinFeatures);
                InstallManager.IsMinimumInstall = true;
            }
            base.OnPageExit();
        }

        /// <summary>
        /// Both flags are set so they stay mutually exclusive, but only the one being turned on
        /// raises a notification.
        /// </summary>
        public void RecommendedIsSelected()
        {
            RecommendedSelected = true;
            MinimumSelected = false;
            RaisePropertyChanged("RecommendedSelected");
        }

        public void MinimumIsSelected()
        {
            RecommendedSelected = false;
            MinimumSelected = true;
            RaisePropertyChanged("MinimumSelected");
        }

        /// <summary>
        /// Recommended is the default until the user picks minimum.
        /// </summary>
        private bool m_recommendedSelected = true;
        private bool m_minimumSelected = false;
    }
}
