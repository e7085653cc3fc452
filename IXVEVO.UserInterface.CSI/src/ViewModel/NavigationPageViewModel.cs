using System;
using System.Windows.Controls;
using System.Windows;
using IXVEVO.CommonTools.CSI;

namespace IXVEVO.UserInterface.CSI.ViewModel
{
    /// <summary>
    /// Represents the View Model for the Navigation page.
    /// </summary>
    public class NavigationPageViewModel : CSIPageViewModelBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public NavigationPageViewModel()
        {
            HasBackEnabled = true;
            HasNavButtonsVisible = true;
            NextButtonFunction = ButtonFunctionType.Hidden;
            m_pageName = "NavigationPage";
        }

        /// <summary>
        /// This event is raised when a LaunchItem is selected.
        /// </summary>
        /// <param name="eventArgs">The routed event arguments</param>
        public void LaunchItemSelected(RoutedEventArgs eventArgs)
        {
            try
            {
                if (eventArgs == null) throw new ApplicationException("ListBox or eventArgs is null");
                var listBox = eventArgs.Source as ListBox;
                if (listBox != null)
                {
                    if (listBox.HasItems)
                    {
                        // Uses the ListBox's current item, not its SelectedItem, so it follows
                        // currency.
                        CurrentNavigationPage = listBox.Items.CurrentItem as NavigationPageItem;
                        
                    }
                }
                else
                {
                    throw new ApplicationException("Source of RoutedEvent is not a Control");
                }
            }
            catch (Exception exception)
            {
                Logger.LogError(exception, LogCat.UserInterfaceModel);
                // Every failure, including the argument checks above, is logged and then rethrown
                // with only the message, so the original stack trace is lost.
                throw new ApplicationException("LaunchItemSelected failed with: " + exception.Message);
            }
        }

        /// <summary>
        /// Invoked to configure view model for display
        /// </summary>
        public override void OnPageLoad()
        {
            // A documentation-only install has nothing to go back to, so this page turns into the
            // finishing page.
            if (InstallManager.IsDocumentationOnlyInstall)
            {
                HasBackEnabled = false;
                HasNextEnabled = true;
                NextButtonFunction = ButtonFunctionType.Finish;
            }

            RaisePropertyChanged("NavigationPageLaunchItems");
            RaisePropertyChanged("NavigationPageViewModelLoaded");

            // The notifications are raised before the base load runs.
            base.OnPageLoad();
        }

        /// <summary>
        /// Invoked to perform clean up before changing pages
        /// </summary>
        public override void OnPageExit()
        {
            Logger.LogVerbose("Beginning Exit Page: " + m_pageName, LogCat.UserInterfaceModel, LogVerb.Result);

            // Tells the view to reset its navigation items before the page changes.
            RaisePropertyChanged("ResetNavigationPages");

            Logger.LogVerbose("Exiting Page: " + m_pageName, LogCat.UserInterfaceModel, LogVerb.Result);
            base.OnPageExit();
        }
        /// <summary>
        /// Handles validation of user input
        /// </summary>
        /// <returns></returns>
        internal override bool IsValid()
        {
            return true;
        }
    }
}
