using Caliburn.Core.Metadata;
using Caliburn.PresentationFramework.Actions;
using Caliburn.PresentationFramework.ApplicationModel;
using IXVEVO.App.PostInstall.WPFUI.ViewModels.Interfaces;
using IXVEVO.CommonTools.CSI;
using IXVEVO.UserInterface.CSI.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IXVEVO.App.PostInstall.WPFUI.ViewModels
{
    /// <summary>
    /// PerRequest gives each resolve a new instance. The constructor reads the manager's launch
    /// items once, so every instance reflects the items present when it was resolved.
    /// </summary>
    [PerRequest(typeof(IPostInstallViewModel))]
    public class PostInstallViewModel : Presenter, IPostInstallViewModel
    {
        private IPostInstallManager m_postInstallManager = null;
        private IXVEVO.CommonTools.CSI.IWebLinkLauncher m_webLinkLauncher = null;
        private IXVEVO.CommonTools.CSI.ILogger m_logger = null;

        /// <summary>
        /// Used for backing the public property ButtonLaunchActionItems.
        /// </summary>
        private ListWrappingObservableCollection<List<LaunchActionItem>> m_buttonLaunchActionItems = null;

        /// <summary>
        /// Used for back the public property EPrintWebSiteLaunchChecked.
        /// </summary>
        bool m_ePrintWebSiteLaunchChecked = false;

        /// <summary>
        /// Used to back the public property EPrintWebSiteLaunchText.
        /// </summary>
        string m_ePrintWebSiteLaunchText = null;

        /// <summary>
        /// Used for back the public property WebRegLaunchChecked.
        /// </summary>
        bool m_webRegLaunchChecked = false;

        /// <summary>
        /// Used to back the public property WebRegLaunchText.
        /// </summary>
        string m_webRegLaunchText = null;

        // Stops CloseApp from being visited more than once.
        private bool m_closeAppHasBeenCalled = false;

        /// <summary>
        /// CTOR
        /// </summary>
        /// <param name="app">The post install manager implementation.</param>
        /// <param name="webLinkLauncher"></param>
        /// <param name="logger"></param>
        public PostInstallViewModel(IPostInstallManager app, IXVEVO.CommonTools.CSI.IWebLinkLauncher webLinkLauncher,
            IXVEVO.CommonTools.CSI.ILogger logger)

        {
            // UpdateLaunchActionItems below reads m_postInstallManager and logs through m_logger,
            // so both must be assigned before it runs.
            m_postInstallManager = app;
            m_webLinkLauncher = webLinkLauncher;
            m_logger = logger;

            UpdateLaunchActionItems();
        }

        /// <summary>
        /// Used to bind to the Launch Action Item Buttons.
        /// </summary>
        public ListWrappingObservableCollection<List<LaunchActionItem>> ButtonLaunchActionItems
        {
            get { return m_buttonLaunchActionItems; }
            private set { m_buttonLaunchActionItems = value; }
        }

        /// <summary>
        /// Used to bind the Web Site Launcher Buttons Container's visibility.
        /// </summary>
        public Visibility ButtonVisibility
        {
            get
            {
                Visibility visibility = Visibility.Hidden;

                // Reads the manager's collection on every get rather than the copy in
                // ButtonLaunchActionItems. Hidden, unlike Collapsed, keeps the container's layout
                // space when there are no buttons.
                if (m_postInstallManager.ButtonLaunchActionItems != null && m_postInstallManager.ButtonLaunchActionItems.Count > 0)
                {
                    visibility = Visibility.Visible;
                }

                return visibility;
            }
        }

        /// <summary>
        /// Used to bind the Checkbox grid's visibility.
        /// </summary>
        public Visibility CheckBoxVisibility
        {
            get
            {
                Visibility visibility = Visibility.Hidden;

                // The checkbox grid shows when at least one of the two web items exists. Each
                // checkbox then decides its own visibility.
                if (m_postInstallManager.EPrintWebSiteLaunchActionItem != null ||
                    m_postInstallManager.WebRegLaunchActionItem != null)
                {
                    visibility = Visibility.Visible;
                }

                return visibility;
            }
        }

        /// <summary>
        /// Used to bind the ePrint Web Site Launch checkbox.
        /// </summary>
        public Visibility EPrintWebSiteLaunchVisibility
        {
            get
            {
                Visibility visibility = Visibility.Visible;

                // Collapsed, not Hidden, so the WebReg checkbox can move up into the freed space.
                if (m_postInstallManager.EPrintWebSiteLaunchActionItem.IsNotNull() == false)
                {
                    visibility = Visibility.Collapsed;
                }

                return visibility;
            }
        }

        /// <summary>
        /// Used to bind the ePrint Web Site Launch checkbox.
        /// </summary>
        public bool EPrintWebSiteLaunchChecked
        {
            get
            {
                return m_ePrintWebSiteLaunchChecked;
            }
            // Raises no change notification. Callers that must refresh the view call
            // NotifyOfPropertyChanged themselves, as CheckBoxClicked does.
            set
            {
                m_ePrintWebSiteLaunchChecked = value;
            }
        }

        /// <summary>
        /// Used to bind the ePrint Web Site Launch checkbox text.
        /// </summary>
        public string EPrintWebSiteLaunchText
        {
            get
            {
                return m_ePrintWebSiteLaunchText;
            }
            set
            {
                m_ePrintWebSiteLaunchText = value;
            }
        }

        /// <summary>
        /// Used to bind the Web Reg Launch checkbox visibility.
        /// </summary>
        public Visibility WebRegLaunchVisibility
        {
            get
            {
                // Defaults to Collapsed. The WebReg checkbox shows only when both the WebReg item
                // and the ePrint item exist.
                Visibility visibility = Visibility.Collapsed;

                // Only show the Web Reg webbie if the ePrintWebSiteLaunchItem has been established.

                if (m_postInstallManager.WebRegLaunchActionItem.IsNotNull() == true &&
                    EPrintWebSiteLaunchVisibility == Visibility.Visible)
                {
                    visibility = Visibility.Visible;
                }

                return visibility;
            }
        }

        /// <summary>
        /// Used to bind the Web Reg Launch checkbox.
        /// </summary>
        public bool WebRegLaunchChecked
        {
            get
            {
                return m_webRegLaunchChecked;
            }
            set
            {
                m_webRegLaunchChecked = value;
            }
        }

        /// <summary>
        /// Used to bind the Web Reg Site Launch checkbox text.
        /// </summary>
        public string WebRegLaunchText
        {
            get
            {
                return m_webRegLaunchText;
            }
            set
            {
                m_webRegLaunchText = value;
            }
        }


        /// <summary>
        /// Called by the ShutdownButton
        /// </summary>
        public void CloseApp()
        {
            // A second call skips every launch below but still reaches Shutdown. For example, a
            // double click on Finish opens the sites once and shuts down twice.
            if (m_closeAppHasBeenCalled == false)
            {
                m_closeAppHasBeenCalled = true;


                try
                {
                    // If the user has opted to register go ahead with that, otherwise check to see
                    // if they have opted to view the Web Site.

                    if (WebRegLaunchChecked == true)
                    {
                        if (m_postInstallManager.WebRegLaunchActionItem.IsNotNull() == true)
                        {
                            m_postInstallManager.HandleWebRegLaunchActionItem();
                        }
                    }
                    else if (EPrintWebSiteLaunchChecked == true)
                    {
                        if (m_postInstallManager.EPrintWebSiteLaunchActionItem.IsNotNull() == true)
                        {
                            m_postInstallManager.LaunchItem(m_postInstallManager.EPrintWebSiteLaunchActionItem, true);
                        }
                    }

                    // If an Install Report Uploader execution has been requested go ahead and do this.

                    m_logger.InstallReportInfo("PostInstallManagerExit=true");
                    // The exit marker and perf trace are written before either uploader starts, so
                    // they precede those launches in the log.
                    m_logger.PerfReportTrace("Exit PostInstallManager", false);

                    // Both uploaders are optional and run only when the manager supplies an item.
                    // Their launch happens whatever the user chose in the checkboxes.
                    if (m_postInstallManager.InstallReportUploaderLaunchActionItem != null)
                    {
                        m_logger.LogVerbose("Launching " + m_postInstallManager.InstallReportUploaderLaunchActionItem.Name,
                            LogCat.Unclassified, LogVerb.Verbose);
                        m_postInstallManager.LaunchItem(m_postInstallManager.InstallReportUploaderLaunchActionItem, true);
                    }

                    //Launch PonyExpress if it exists
                    if (m_postInstallManager.PonyExpressLaunchActionItem != null)
                    {
                        m_logger.LogVerbose("Launching " + m_postInstallManager.PonyExpressLaunchActionItem.Name,
                            LogCat.Unclassified, LogVerb.Verbose);

                        m_logger.LogVerbose("CommandPath:  " + m_postInstallManager.PonyExpressLaunchActionItem.CommandPath, LogCat.Unclassified, LogVerb.Verbose);
                        m_logger.LogVerbose("CommandOptions:  " + m_postInstallManager.PonyExpressLaunchActionItem.CommandOptions, LogCat.Unclassified, LogVerb.Verbose);
                        m_postInstallManager.LaunchItem(m_postInstallManager.PonyExpressLaunchActionItem, true);
                    }
                }
                catch (Exception ex)
                {
                    m_logger.LogWarning("Exception caught during Closing operations:  " + ex.Message, LogCat.Unclassified);
                    // The exception is logged and rethrown, so on failure Shutdown below is never
                    // reached.
                    throw;
                }
            }

            m_logger.LogVerbose("Calling m_postInstallManager.Shutdown()...", LogCat.Unclassified, LogVerb.Verbose);

            // Shutdown with no NTFS checks. The installer's executing process may still be running.
            m_postInstallManager.Shutdown(); 
        }


        /// <summary>
        /// Launches the privacy statement URL in the default browser.
        /// </summary>
        [AsyncAction(BlockInteraction = true)]
        public void GoToPrivacy()
        {
            // Runs as an asynchronous action with interaction blocked until Launch returns, so
            // repeated clicks do not queue extra browser launches.
            m_logger.LogVerbose("Launching privacy web link: http://www.vendor.example/go/privacy", LogCat.Unclassified, LogVerb.Verbose);
            m_webLinkLauncher.Launch("http://www.vendor.example/go/privacy");
        }


        /// <summary>
        /// Event handler to dispatch clicking on a Button, Label, TextBlock or Border.
        /// </summary>
        /// <param name="eventArgs"></param>
        public void LaunchTheActionItem(RoutedEventArgs eventArgs)
        {
            // Every failure, including a launch error, is logged as a warning and swallowed, so
            // one bad item never takes down the screen.
            try
            {
                if (eventArgs != null)
                {
                    LaunchActionItem launchActionItem = null;

                    // Only Return and Space key presses launch an item.

                    if (eventArgs.RoutedEvent == Keyboard.KeyDownEvent)
                    {
                        KeyEventArgs keyEvent = eventArgs as KeyEventArgs;

                        if (keyEvent != null)
                        {
                            // Only a keyboard event that arrives as KeyEventArgs is filtered. Any
                            // other routed event, such as a click, falls through and launches.
                            if (keyEvent.Key != Key.Return && keyEvent.Key != Key.Space)
                            {
                                return;
                            }
                        }
                    }

                    // Matches exact runtime types only, so a control derived from Button,
                    // TextBlock, Label or Border yields no item and nothing launches.
                    if (eventArgs.Source.GetType().Equals(typeof(Button)))
                    {
                        Button buttonSource = eventArgs.Source as Button;

                        if (buttonSource != null)
                        {
                            launchActionItem = buttonSource.DataContext as LaunchActionItem;
                        }
                    }
                    else if (eventArgs.Source.GetType().Equals(typeof(TextBlock)))
                    {
                        TextBlock textBlockSource = eventArgs.Source as TextBlock;

                        if (textBlockSource != null)
                        {
                            launchActionItem = textBlockSource.DataContext as LaunchActionItem;
                        }
                    }
                    else if (eventArgs.Source.GetType().Equals(typeof(Label)))
                    {
                        Label labelSource = eventArgs.Source as Label;

                        if (labelSource != null)
                        {
                            launchActionItem = labelSource.DataContext as LaunchActionItem;
                        }
                    }
                    else if (eventArgs.Source.GetType().Equals(typeof(Border)))
                    {
                        Border borderSource = eventArgs.Source as Border;

                        if (borderSource != null)
                        {
                            launchActionItem = borderSource.DataContext as LaunchActionItem;
                        }
                    }


                    // A source whose DataContext is not a LaunchActionItem leaves this null, and
                    // the event is ignored.
                    if (launchActionItem != null)
                    {
                        m_postInstallManager.LaunchItem(launchActionItem, true);
                    }
                }
            }
            catch (Exception exception)
            {
                m_logger.LogWarning("LaunchActionItem failed due to an exception:  " + exception.Message, LogCat.PostInstallManager);
            }
        }


        /// <summary>
        /// This event sets the public property checkBox_"Name" values that are bound to the Check Box fields.
        /// </summary>
        /// <param name="eventArgs"></param>
        public void CheckBoxClicked(RoutedEventArgs eventArgs)
        {
            // A null IsChecked, the indeterminate state of a three-state box, is ignored, as is
            // any source that is not a CheckBox.
            CheckBox checkBoxSource = eventArgs.Source as CheckBox;

            if (checkBoxSource != null && checkBoxSource.IsChecked.HasValue)
            {
                m_logger.LogInfo("CheckBoxClicked ENTER", LogCat.Unclassified);


                // Cases match the x:Name values in the view. Renaming a checkbox there silently
                // stops its handling here, and other names fall through.
                switch (checkBoxSource.Name)
                {
                    case "ePrintCenterWebSiteCheckBox":
                        m_logger.LogInfo("ePrintCenterWebSiteCheckBox property value is " + EPrintWebSiteLaunchChecked.ToString(), LogCat.Unclassified);

                        if (checkBoxSource.IsChecked.Value)
                        {
                            m_logger.LogInfo("  checkBoxSource is now checked", LogCat.Unclassified);

                            EPrintWebSiteLaunchChecked = true;

                            this.NotifyOfPropertyChanged(() => EPrintWebSiteLaunchChecked);
                        }
                        else
                        {
                            m_logger.LogInfo("  checkBoxSource is now unchecked", LogCat.Unclassified);

                            // Keeps the rule that WebReg checked implies ePrint checked: clearing
                            // ePrint also clears WebReg.
                            EPrintWebSiteLaunchChecked = false;
                            WebRegLaunchChecked = false;

                            this.NotifyOfPropertyChanged(() => EPrintWebSiteLaunchChecked);
                            this.NotifyOfPropertyChanged(() => WebRegLaunchChecked);
                        }                                                

                        break;

                    case "WebRegCheckBox":

                        m_logger.LogInfo("WebRegCheckBox property value is " + WebRegLaunchChecked.ToString(), LogCat.Unclassified);

                        if (checkBoxSource.IsChecked.Value)
                        {
                            m_logger.LogInfo("  checkBoxSource is now checked", LogCat.Unclassified);

                            WebRegLaunchChecked = true;
                            // The same rule from the other side: checking WebReg forces ePrint on.
                            // Both notifications are raised because neither setter notifies.
                            EPrintWebSiteLaunchChecked = true;

                            this.NotifyOfPropertyChanged(() => EPrintWebSiteLaunchChecked);
                            this.NotifyOfPropertyChanged(() => WebRegLaunchChecked);
                        }
                        else
                        {
                            m_logger.LogInfo("  checkBoxSource is now unchecked", LogCat.Unclassified);

                            WebRegLaunchChecked = false;

                            this.NotifyOfPropertyChanged(() => WebRegLaunchChecked);
                        }
                        break; // case "WebRegCheckBox":
                }

                m_logger.LogInfo("CheckBoxClicked EXIT", LogCat.Unclassified);
            }
        }


        // =========================== Private ===========================

        /// <summary>
        /// If the Post Install Manager has been provided with lists of Launch Action Items, records the
        /// provided data here for localization and data binding purposes.
        /// </summary>
        private void UpdateLaunchActionItems()
        {
            // Setup the Button Launch Action Items:

            ButtonLaunchActionItems = new ListWrappingObservableCollection<List<LaunchActionItem>>(null);
            ButtonLaunchActionItems.Clear();

            if (m_postInstallManager.ButtonLaunchActionItems != null)
            {
                // ToList copies the manager's items, so later changes to the manager's collection
                // do not reach the bound buttons.
                ButtonLaunchActionItems.Add(m_postInstallManager.ButtonLaunchActionItems.ToList<LaunchActionItem>());

                m_logger.LogInfo("Will Display " + ButtonLaunchActionItems.Count + " Buttons on the U/I.", LogCat.Unclassified);
            }

            // Setup the ePrintWebSiteLaunchActionItem and enable corresponding U/I items:

            if (m_postInstallManager.EPrintWebSiteLaunchActionItem != null)
            {
                m_logger.LogInfo("Will Display 'Launch ePrint Web Site' checkbox.", LogCat.Unclassified);

                // By default we want to launch the web site if it is available.

                EPrintWebSiteLaunchChecked = true;
                // Raised from the constructor, before any view is bound; the bound view then reads
                // the value directly.
                this.NotifyOfPropertyChanged(() => EPrintWebSiteLaunchChecked);

                // NameLoc supplies the label for the checkbox. It is read once, so a later locale
                // switch does not change this text.
                EPrintWebSiteLaunchText = m_postInstallManager.EPrintWebSiteLaunchActionItem.NameLoc;
            }

            // Setup the WebReg U/I if web registration is supported in the current locale.

            if (m_postInstallManager.WebRegLaunchActionItem != null)
            {
                m_logger.LogInfo("Will Display 'Web Reg' checkbox.", LogCat.Unclassified);

                // By default we want to launch the WebReg web site if this option is available.

                WebRegLaunchChecked = true;
                this.NotifyOfPropertyChanged(() => WebRegLaunchChecked);

                // WebReg also defaults to checked, and CloseApp gives it precedence over the
                // ePrint site.
                WebRegLaunchText = m_postInstallManager.WebRegLaunchActionItem.NameLoc;
            }
        }
    }
}
