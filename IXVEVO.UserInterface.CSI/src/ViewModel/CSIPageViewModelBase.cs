/*
 * Provides the shared view-model behaviour for the installer's wizard pages. It holds
 * navigation-button state and flags for the install and device connection. It opens links and
 * action items through IProcessStart and reacts to InstallManager progress events. A page
 * subscribes to one phase's status and completion events: status events update CurrentPercentage,
 * and completion events first unsubscribe that phase, then choose the next page, retry network
 * discovery or raise a user error or warning. Results reach the view as PropertyChanged
 * notifications, many under signal names with no matching property here. InstallManager, Logger
 * and ProcessStart must be assigned before these members run.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using IXVEVO.CommonTools.CSI;
using IXVEVO.CommonTypes.CSI;
using IXVEVO.InstallManager.CSI;
using System.ComponentModel;
using System.Linq.Expressions;
using CommonServiceLocator;

namespace IXVEVO.UserInterface.CSI.ViewModel
{
    /// <summary>
    /// Base class for all HPBC pages.
    /// </summary>
    public abstract class CSIPageViewModelBase : INotifyPropertyChanged, ICSIPageViewModelBase
    {

        #region Fields

        /// <summary>
        /// Starts as an empty lambda so RaisePropertyChanged can invoke it without a null check.
        /// Subscribers are combined onto it by the PropertyChanged accessors, and removing other
        /// handlers leaves this one in place.
        /// </summary>
        private PropertyChangedEventHandler _PropertyChangedEventHandler = (Object e, PropertyChangedEventArgs o) => { };
        /// <summary>
        /// Collaborators supplied from outside through the IoC properties below. Nothing in this
        /// class creates them, so they are null until assigned, and members that use them fail
        /// until then.
        /// </summary>
        private IInstallManager installManager;
        private ILogger logger;
        private IInstallOptions installOptions;
        private IServiceLocator serviceLocator;
        private IProcessStart processStart;

        /// <summary>
        /// Returned by PageName. It is protected so a derived page can give its own name, and
        /// OnInstMgr_CompleteEvent compares it with "ConnectionChoicePage" to choose how a USB
        /// plug-in is handled.
        /// </summary>
        protected String m_pageName = "BaseClassPage";
        private String helpContent;
        private String nextPage;
        private String previousPage;
        private Boolean isCurrentPage;
        private Int32 currentPercentage;
        private NavigationPageItem currentNavigationPage;

        /// <summary>
        /// Install and connection flags read and written by pages and by the completion handlers.
        /// Their properties do not raise PropertyChanged, so the view learns of a change only when
        /// code raises the name itself, as the PnP handling does for DeviceConnectionDetected.
        /// </summary>
        private bool isSkipConnectUSBSelected;
        private bool isDeviceStillConnected;
        private bool isUninstall;
        private bool isUninstalling;
        private bool forcedUninstall;
        private bool isReLaunch;
        private bool isReconfigWireless;
        private bool isConnectAnother;
        private bool isErrorUserWarning;
        private bool isCancelInstall;
        private bool isRebootNeeded;
        private bool enableChangingInstallOptions;
        private bool allComponentsCritical;
        private ListWrappingObservableCollection<List<LaunchActionItem>> navigationPageLaunchItems;

        /// <summary>
        /// Backing state for the four wizard buttons: whether each is enabled, its caption and the
        /// ButtonFunctionType it performs. The constructor gives them their starting values.
        /// </summary>
        private bool HasNextFlag;
        private bool HasBackFlag;
        private bool HasCancelFlag;
        private bool HasHelpFlag;
        private string NextButtonContent;
        private string BackButtonContent;
        private string CancelButtonContent;
        private string HelpButtonContent;
        private float NextButtonOpacityValue;
        private ButtonFunctionType NextButtonFunc;
        private ButtonFunctionType BackButtonFunc;
        private ButtonFunctionType CancelButtonFunc;
        private ButtonFunctionType HelpButtonFunc;
        private bool isWizardFlowPageValue;
        private bool navigationButtonsVisible;
        private string navigationButtonToHighlight;
        private InstallPhaseType installPhase;
        private bool deviceConnectionDetected;
        private bool deviceConnectionCompleteSuccess;
        private bool deviceConnectionFailure;
        private bool deviceDisconnected;
        private bool showConnectionFlow;
        private bool showUSBOnlyFlow;
        private bool allowMoveToNavigationPage;

        /// <summary>
        /// counter used just for some runtime debugging
        /// </summary>
        private int eventCount = 0;      

        #endregion

        /// <summary>
        /// Starts every page with no neighbouring pages and all four buttons disabled with their
        /// default captions and functions. Navigation buttons are hidden, no install is running and
        /// no user warning is set. The underscore in each caption marks the WPF access key, so
        /// _Next answers to Alt+N.
        /// </summary>
        public CSIPageViewModelBase()
        {
            this.PreviousPage = null;
            this.NextPage = null;
            this.HasNextEnabled = false;
            this.NextButtonText = "_Next";
            this.NextButtonFunction = ButtonFunctionType.Next;
            this.HasBackEnabled = false;
            this.BackButtonText = "_Back";
            this.BackButtonFunction = ButtonFunctionType.Back;
            this.HasCancelEnabled = false;
            this.CancelButtonText = "_Cancel";
            this.CancelButtonFunction = ButtonFunctionType.Cancel;
            this.HasHelpEnabled = false;
            this.HelpButtonText = "_Help";
            this.HelpButtonFunction = ButtonFunctionType.Help;
            this.HasNavButtonsVisible = false;
            this.InstallPhase = InstallPhaseType.NotInstalling;
            this.IsErrorUserWarning = false;
        }

        /// <summary>
        /// Opens the given address with the shell.
        /// </summary>
        /// <param name="uri"></param>
        public void GoToWebSite(String uri)
        {
            // An empty or null address is turned into an exception inside the try, so it ends as a
            // logged error and no process is started.
            try
            {
                if (!string.IsNullOrEmpty(uri))
                {
                    String fileName = String.Empty;
                    ProcessStart.Setup(uri, fileName);
                }
                else
                {
                    throw new System.Exception("GoToWebSite: Invalid URI");
                }

                ProcessStart.PSI.WindowStyle = ProcessWindowStyle.Normal;
                ProcessStart.PSI.CreateNoWindow = false;
                // UseShellExecute lets the operating system open the address with whatever handler
                // is registered for it, such as the default browser for an http link. Shell
                // execution also requires the standard streams not to be redirected, hence the two
                // false settings below.
                ProcessStart.PSI.UseShellExecute = true;
                ProcessStart.PSI.RedirectStandardError = false;
                ProcessStart.PSI.RedirectStandardOutput = false;

                ProcessStart.Start();
            }
            catch (Exception exception)
            {
                // Every failure, including an invalid address, is logged and swallowed, so the
                // caller gets no sign that nothing was opened.
                Logger.LogError(exception, LogCat.UI);
            }
        }

        /// <summary>
        /// Launches the action item bound to the control that raised the event.
        /// </summary>
        /// <param name="eventArgs"></param>
        public void LaunchActionItem(RoutedEventArgs eventArgs)
        {
            // Failures below, including a null Source or an error from ProcessStart, end in the
            // catch as a logged warning rather than propagating to the view.
            try
            {
                if (eventArgs != null)
                {
                    LaunchActionItem launchActionItem = null;
                    // Mouse-style events pass straight through. For KeyDown, only Return and Space
                    // activate the item, so Tab or an arrow key returns without logging anything.
                    if (eventArgs.RoutedEvent == Keyboard.KeyDownEvent)
                    {
                        KeyEventArgs keyEvents = eventArgs as KeyEventArgs;
                        if (keyEvents != null)
                        {
                            if (!((keyEvents.Key == Key.Return) || (keyEvents.Key == Key.Space)))
                            {
                                // Invalid keyboard key, not Enter or Space.  Don't do anything with this action.
                                return;
                            }
                        }
                    }

                    // Now we know this is a valid mouse click or keyboard key.
                    if (eventArgs.Source.GetType().Equals(typeof(TextBlock)) == true)
                    {
                        // The element type is compared exactly with GetType, so an element of a
                        // class derived from TextBlock, Label or Border matches none of these
                        // branches and leads to the null-item warning. The matched element's
                        // DataContext must itself be a LaunchActionItem.
                        TextBlock textBlock = eventArgs.Source as TextBlock;
                        if (textBlock != null)
                        {
                            launchActionItem = textBlock.DataContext as LaunchActionItem;
                        }
                    }
                    else if (eventArgs.Source.GetType().Equals(typeof(Label)) == true)
                    {
                        Label label = eventArgs.Source as Label;
                        if (label != null)
                        {
                            launchActionItem = label.DataContext as LaunchActionItem;
                        }
                    }
                    else if (eventArgs.Source.GetType().Equals(typeof(Border)) == true)
                    {
                        Border border = eventArgs.Source as Border;
                        if (border != null)
                        {
                            launchActionItem = border.DataContext as LaunchActionItem;
                        }
                    }

                    if (launchActionItem != null)
                    {
                        String actionData = null;

                        // Picks the target to open: the URL for FileNavigation and the FileName
                        // for LaunchFile. LaunchProcess and any other type leave actionData null,
                        // so the command fields are used instead.
                        switch (launchActionItem.ActionType)
                        {
                            case LaunchActionItemType.FileNavigation:
                                actionData = launchActionItem.URL;
                                break;
                            case LaunchActionItemType.LaunchFile:
                                actionData = launchActionItem.FileName;
                                break;
                            case LaunchActionItemType.LaunchProcess:
                                /* Nothing to do.  The command is used later on. */
                                break;
                            default:
                                /* Nothing to do. Invalid processing type. */
                                break;
                        }

                        // The two-argument setup is used only when actionData passes IsNotNull.
                        // Otherwise the item's CommandPath, Command and CommandOptions describe
                        // the process, which is the path LaunchProcess items take.
                        if (actionData.IsNotNull() == true)
                        {
                            String arglst = String.Empty;
                            ProcessStart.Setup(actionData, arglst);
                        }
                        else
                        {
                            // Assume this is an application to launch.
                            ProcessStart.Setup(launchActionItem.CommandPath, launchActionItem.Command, launchActionItem.CommandOptions);
                        }

                        // Same start settings as GoToWebSite: a normal visible window opened
                        // through the shell with no stream redirection.
                        ProcessStart.PSI.WindowStyle = ProcessWindowStyle.Normal;
                        ProcessStart.PSI.CreateNoWindow = false;
                        ProcessStart.PSI.UseShellExecute = true;
                        ProcessStart.PSI.RedirectStandardError = false;
                        ProcessStart.PSI.RedirectStandardOutput = false;

                        ProcessStart.Start();
                    }
                    else
                    {
                        // Reached when Source is not one of the three handled element types or its
                        // DataContext is not a LaunchActionItem. The actual type is logged so the
                        // element can be identified.
                        Logger.LogWarning($"launchActionItem is null.  Unsupported eventArgs.Source.GetType(): {eventArgs.Source.GetType()}", LogCat.UI);
                    }
                }
                else
                {
                    Logger.LogWarning("eventArgs is null", LogCat.UI);
                }
            }
            catch (Exception e)
            {
                Logger.LogWarning("LaunchActionItem failed due to an exception:  " + e.Message, LogCat.UI);
            }
        }
        #region IoC properties
        /// <summary>
        /// Dependencies set by whoever builds the page. The getters return the stored reference as
        /// is and do not resolve anything from ServiceLocator themselves.
        /// </summary>
        public IInstallManager InstallManager
        {
            get { return this.installManager; }
            set { this.installManager = value; }
        }
        public ILogger Logger
        {
            get
            {
                return this.logger;
            }
            set
            {
                this.logger = value;
            }
        }
        public IInstallOptions InstallOptions
        {
            get
            {
                return this.installOptions;
            }
            set
            {
                this.installOptions = value;
            }
        }
        public IServiceLocator ServiceLocator
        {
            get
            {
                return this.serviceLocator;
            }
            set
            {
                serviceLocator = value;
            }
        }
        public IProcessStart ProcessStart
        {
            get
            {
                return this.processStart;
            }
            set
            {
                this.processStart = value;
            }
        }

        #endregion

        #region Public Interface

        /// <summary>
        /// Indicates if the page has all the required data to be displayed.
        /// </summary>
        internal abstract Boolean IsValid();

        /// <summary>
        /// Virtual so a derived page can report a name without using m_pageName. The name appears
        /// in the page-enter and page-exit log lines and selects the ConnectionChoicePage behaviour
        /// on USB plug-in.
        /// </summary>
        public virtual string PageName
        {
            get { return m_pageName; }
        }

        public virtual String HelpContent
        {
            get { return helpContent; }
            set { helpContent = value; }
        }

        public String NextPage
        {
            get { return nextPage; }
            set { nextPage = value; }
        }

        public String PreviousPage
        {
            get { return previousPage; }
            set { previousPage = value; }
        }

        /// <summary>
        /// The only setter in this group that raises PropertyChanged, and it raises only when the
        /// value changes, so setting true twice notifies once.
        /// </summary>
        public Boolean IsCurrentPage
        {
            get { return isCurrentPage; }
            set { if (value != isCurrentPage) { isCurrentPage = value; this.RaisePropertyChanged("IsCurrentPage"); } }
        }
        /// <summary>
        /// Plain storage with no notification. The event handlers set it and then raise
        /// "CurrentPercentage" themselves; a value set without that raise is read by bindings only
        /// on a later notification.
        /// </summary>
        public Int32 CurrentPercentage
        {
            get { return (currentPercentage); }
            set { currentPercentage = value; }
        }
        public NavigationPageItem CurrentNavigationPage
        {
            get { return currentNavigationPage; }
            set { currentNavigationPage = value; }
        }

        public bool IsSkipConnectUSBSelected { get { return isSkipConnectUSBSelected; } set { isSkipConnectUSBSelected = value; } }
        public bool IsDeviceStillConnected { get { return isDeviceStillConnected; } set { isDeviceStillConnected = value; } }
        public bool IsUninstall { get { return isUninstall; } set { isUninstall = value; } }
        public bool IsUninstalling { get { return isUninstalling; } set { isUninstalling = value; } }

        public bool ForcedUninstall { get { return forcedUninstall; } set { forcedUninstall = value; } }
        public bool IsReLaunch { get { return isReLaunch; } set { isReLaunch = value; } }
        public bool IsReconfigWireless { get { return isReconfigWireless; } set { isReconfigWireless = value; } }
        public bool IsConnectAnother { get { return isConnectAnother; } set { isConnectAnother = value; } }
        public bool IsErrorUserWarning { get { return isErrorUserWarning; } set { isErrorUserWarning = value; } }
        public bool IsCancelInstall { get { return isCancelInstall; } set { isCancelInstall = value; } }
        public bool IsRebootNeeded { get { return isRebootNeeded; } set { isRebootNeeded = value; } }
        /// <summary>
        /// Read live from InstallManager on every get rather than stored. UpdateCompletionEventInfo
        /// raises this name after an uninstall finishes without a user error, so bindings read it
        /// again.
        /// </summary>
        public bool IsUninstallComplete
        {
            get
            {
                return InstallManager.IsUninstallComplete;
            }
        }
        public bool EnableChangingInstallOptions { get { return enableChangingInstallOptions; } set { enableChangingInstallOptions = value; } }
        public bool AllComponentsCritical { get { return allComponentsCritical; } set { allComponentsCritical = value; } }
        public ListWrappingObservableCollection<List<LaunchActionItem>> NavigationPageLaunchItems
        {
            get
            {
                return navigationPageLaunchItems;
            }
            set
            {
                navigationPageLaunchItems = value;
            }
        }
        /// <summary>
        /// Both user-error properties query InstallManager on each read. The list and title shown
        /// are whatever InstallManager holds at that moment, for example the
        /// StartDeviceDiscoveryError set after a failed discovery.
        /// </summary>
        public List<String> UserErrors
        {
            get
            {
                return InstallManager.GetUserErrors();
            }
        }
        public String UserErrorTitle
        {
            get
            {
                return InstallManager.GetUserErrorTitle();
            }
        }

        /// <summary>
        /// Button state consumed by the view. None of these setters notify, so a change made after
        /// the view has read them is seen only if the property name is raised.
        /// </summary>
        public bool HasNextEnabled { get { return HasNextFlag; } set { HasNextFlag = value; } }
        public String NextButtonText { get { return NextButtonContent; } set { NextButtonContent = value; } }
        public float NextButtonOpacity { get { return NextButtonOpacityValue; } set { NextButtonOpacityValue = value; } }
        public ButtonFunctionType NextButtonFunction { get { return NextButtonFunc; } set { NextButtonFunc = value; } }
        public bool HasBackEnabled { get { return HasBackFlag; } set { HasBackFlag = value; } }
        public String BackButtonText { get { return BackButtonContent; } set { BackButtonContent = value; } }
        public ButtonFunctionType BackButtonFunction { get { return BackButtonFunc; } set { BackButtonFunc = value; } }
        public bool HasCancelEnabled { get { return HasCancelFlag; } set { HasCancelFlag = value; } }
        public String CancelButtonText { get { return CancelButtonContent; } set { CancelButtonContent = value; } }
        public ButtonFunctionType CancelButtonFunction { get { return CancelButtonFunc; } set { CancelButtonFunc = value; } }
        public bool HasHelpEnabled { get { return HasHelpFlag; } set { HasHelpFlag = value; } }
        public String HelpButtonText { get { return HelpButtonContent; } set { HelpButtonContent = value; } }
        public ButtonFunctionType HelpButtonFunction { get { return HelpButtonFunc; } set { HelpButtonFunc = value; } }
        public bool IsWizardFlowPage { get { return isWizardFlowPageValue; } set { isWizardFlowPageValue = value; } }
        public bool HasNavButtonsVisible { get { return navigationButtonsVisible; } set { navigationButtonsVisible = value; } }
        public String NavigationButtonToHighlight { get { return navigationButtonToHighlight; } set { navigationButtonToHighlight = value; } }
        public InstallPhaseType InstallPhase { get { return installPhase; } set { installPhase = value; } }
        public bool DeviceConnectionDetected { get { return deviceConnectionDetected; } set { deviceConnectionDetected = value; } }
        public bool DeviceConnectionCompleteSuccess { get { return deviceConnectionCompleteSuccess; } set { deviceConnectionCompleteSuccess = value; } }
        public bool DeviceConnectionFailure { get { return deviceConnectionFailure; } set { deviceConnectionFailure = value; } }
        public bool DeviceDisconnected { get { return deviceDisconnected; } set { deviceDisconnected = value; } }

        /// <summary>
        /// Asks InstallManager on each read, passing false; no result is kept.
        /// </summary>
        public bool IsSmartInstallDeviceConnected
        {
            get
            {
                return InstallManager.IsSmartInstallDeviceConnected(false);
            }
        }
        /// <summary>
        /// Read-only outside the class and filled in by OnPageLoad from InstallManager. Both are
        /// false until the first page load and then reflect the connections known at that moment.
        /// </summary>
        public bool ShowConnectionFlow { get { return showConnectionFlow; } }
        public bool ShowUSBOnlyFlow { get { return showUSBOnlyFlow; } }
        /// <summary>
        /// Derived pages set this through the protected setter; other callers can only read it.
        /// </summary>
        public bool AllowMoveToNavigationPage { get { return allowMoveToNavigationPage; } protected set { allowMoveToNavigationPage = value; } }

        public bool IsAllFileNavActionItemsReachable
        {
            get
            {
                IEnumerable<LaunchActionItem> fileNavLaunchItems;

                // Collects the LaunchFile and LaunchProcess items of every navigation page,
                // leaving FileNavigation items out. The query is lazy, so it reads the pages again
                // each time it is enumerated.
                fileNavLaunchItems = this.InstallManager.NavigationPages.SelectMany(p => p.LaunchItems).Where(ai => (ai.ActionType == LaunchActionItemType.LaunchFile) || (ai.ActionType == LaunchActionItemType.LaunchProcess));

                // True only if at least one such item exists and every one is reachable. Three
                // reachable items give true and one unreachable item gives false. No items also
                // gives false: All on an empty sequence is true, but the count check fails. Count
                // runs only when All has returned true.
                return fileNavLaunchItems.All(ai => ai.IsReachable) && (fileNavLaunchItems.Count() > 0);
            }
        }
        public bool IsRelaunchAndFileNavActionItemNotReachable
        {
            get
            {
                // A relaunch with one unreachable LaunchFile item gives true. A relaunch where no
                // LaunchFile or LaunchProcess items exist also gives true, because the
                // reachability check is false then.
                return IsReLaunch && (IsAllFileNavActionItemsReachable == false);
            }
        }

        #region Subscribe-UnSubscribe ToEvents

        /// <summary>
        /// Only to be used for Initial System Checks at page load
        /// </summary>
        public void SubscribeToInstMgrSystemChecksEvents()
        {
            // Each Subscribe method pairs the shared StatusEvent with one phase's completion
            // event. StatusEvent gains another handler on every Subscribe call, so with two phases
            // subscribed at once each status update is delivered twice until one of them is
            // unsubscribed.
            Logger.LogVerbose("SubscribeToInstMgrSystemChecksEvents", LogCat.UI, LogVerb.Debug);

            InstallManager.StatusEvent += OnInstMgr_StatusEvent;
            InstallManager.SystemChecksComplete += OnInstMgr_CompleteEvent;
        }
        /// <summary>
        /// Normally reached through OnInstMgr_CompleteEvent when CompleteSystemChecks arrives, or
        /// through UnSubscribeAllForCancel. It removes both handlers that the matching Subscribe
        /// added.
        /// </summary>
        public void UnSubscribeToInstMgrSystemChecksEvents()
        {
            Logger.LogVerbose("UnSubscribeToInstMgrSystemChecksEvents", LogCat.UI, LogVerb.Debug);

            InstallManager.StatusEvent -= OnInstMgr_StatusEvent;

            InstallManager.SystemChecksComplete -= OnInstMgr_CompleteEvent;
        }

        /// <summary>
        /// Only to be used for Preparing To Install page load
        /// </summary>
        public void SubscribeToInstMgrPrepareToInstallEvents()
        {
            Logger.LogVerbose("SubscribeToInstMgrPrepareToInstallEvents", LogCat.UI, LogVerb.Debug);

            InstallManager.StatusEvent += OnInstMgr_StatusEvent;
            InstallManager.PrepareToInstallComplete += OnInstMgr_CompleteEvent;

        }
        public void UnSubscribeToInstMgrPrepareToInstallEvents()
        {
            Logger.LogVerbose("UnSubscribeToInstMgrPrepareToInstallEvents", LogCat.UI, LogVerb.Debug);

            InstallManager.StatusEvent -= OnInstMgr_StatusEvent;
            InstallManager.PrepareToInstallComplete -= OnInstMgr_CompleteEvent;

        }

        /// <summary>
        /// Only to be used for Discovery Progress page load
        /// </summary>
        public void SubscribeToInstMgrDiscoveryProgressEvents()
        {
            Logger.LogVerbose("SubscribeToInstMgrDiscoveryProgressEvents", LogCat.UI, LogVerb.Debug);

            // Also called from UpdateCompletionEventInfo to listen again when a discovery retry
            // starts with another DeviceDiscoveryType.
            InstallManager.StatusEvent += OnInstMgr_StatusEvent;
            InstallManager.NetworkDeviceDiscoveryComplete += OnInstMgr_CompleteEvent;
        }
        public void UnSubscribeToInstMgrDiscoveryProgressEvents()
        {
            Logger.LogVerbose("UnSubscribeToInstMgrDiscoveryProgressEvents", LogCat.UI, LogVerb.Debug);

            InstallManager.StatusEvent -= OnInstMgr_StatusEvent;
            InstallManager.NetworkDeviceDiscoveryComplete -= OnInstMgr_CompleteEvent;
        }

        /// <summary>
        /// Only to be used for Install page load
        /// </summary>
        public void SubscribeToInstMgrInstallEvents()
        {
            Logger.LogVerbose("SubscribeToInstMgrInstallEvents", LogCat.UI, LogVerb.Debug);

            InstallManager.StatusEvent += OnInstMgr_StatusEvent;
            InstallManager.InstallComplete += OnInstMgr_CompleteEvent;
        }
        public void UnSubscribeToInstMgrInstallEvents()
        {
            Logger.LogVerbose("UnSubscribeToInstMgrInstallEvents", LogCat.UI, LogVerb.Debug);

            InstallManager.StatusEvent -= OnInstMgr_StatusEvent;
            InstallManager.InstallComplete -= OnInstMgr_CompleteEvent;
        }

        /// <summary>
        /// Only to be used for PnP Connect still connected page load
        /// </summary>
        public void SubscribeToPnPConnectEvents()
        {
            Logger.LogVerbose("SubscribeToPnPConnectEvents", LogCat.UI, LogVerb.Debug);

            InstallManager.StatusEvent += OnInstMgr_StatusEvent;
            // PnPConnectStart and PnPConnectComplete both go to the completion handler, which
            // tells them apart by event type. PnPConnect marks the device as detected, and
            // PnPConnectComplete unsubscribes.
            InstallManager.PnPConnectStart += OnInstMgr_CompleteEvent;
            InstallManager.PnPConnectComplete += OnInstMgr_CompleteEvent;
        }
        public void UnSubscribeToPnPConnectEvents()
        {
            Logger.LogVerbose("UnSubscribeToPnPConnectEvents", LogCat.UI, LogVerb.Debug);

            InstallManager.StatusEvent -= OnInstMgr_StatusEvent;
            InstallManager.PnPConnectStart -= OnInstMgr_CompleteEvent;
            InstallManager.PnPConnectComplete -= OnInstMgr_CompleteEvent;
        }

        /// <summary>
        /// Only to be used for PnP Connect still connected page load
        /// </summary>
        public void SubscribeToPnPDisconnectEvents()
        {
            Logger.LogVerbose("SubscribeToPnPDisconnectEvents", LogCat.UI, LogVerb.Debug);

            InstallManager.StatusEvent += OnInstMgr_StatusEvent;
            // The disconnect event is also handled as a completion. RemoveUSBSSOWPrinter and
            // RemoveSmartInstallPrinter unsubscribe it after the first disconnect they act on, and
            // PnPConnectComplete unsubscribes it as well.
            InstallManager.PnPDisconnect += OnInstMgr_CompleteEvent;
        }
        public void UnSubscribeToPnPDisconnectEvents()
        {
            Logger.LogVerbose("UnSubscribeToPnPDisconnectEvents", LogCat.UI, LogVerb.Debug);

            InstallManager.StatusEvent -= OnInstMgr_StatusEvent;
            InstallManager.PnPDisconnect -= OnInstMgr_CompleteEvent;
        }

        /// <summary>
        /// Only to be used for Uninstall page load
        /// </summary>
        public void SubscribeToInstMgrUninstallEvents()
        {
            Logger.LogVerbose("SubscribeToInstMgrUninstallEvents", LogCat.UI, LogVerb.Debug);

            InstallManager.StatusEvent += OnInstMgr_StatusEvent;
            InstallManager.UninstallComplete += OnInstMgr_CompleteEvent;
        }
        public void UnSubscribeToInstMgrUninstallEvents()
        {
            Logger.LogVerbose("UnSubscribeToInstMgrUninstallEvents", LogCat.UI, LogVerb.Debug);

            InstallManager.StatusEvent -= OnInstMgr_StatusEvent;
            InstallManager.UninstallComplete -= OnInstMgr_CompleteEvent;
        }

        /// <summary>
        /// Only to be used for Post Install page load
        /// </summary>
        public void SubscribeToPostInstallEvents()
        {
            Logger.LogVerbose("SubscribeToPostInstallEvents", LogCat.UI, LogVerb.Debug);

            InstallManager.StatusEvent += OnInstMgr_StatusEvent;
            InstallManager.PostInstallComplete += OnInstMgr_CompleteEvent;
        }
        public void UnSubscribeToPostInstallEvents()
        {
            Logger.LogVerbose("UnSubscribeToPostInstallEvents", LogCat.UI, LogVerb.Debug);

            InstallManager.StatusEvent -= OnInstMgr_StatusEvent;
            InstallManager.PostInstallComplete -= OnInstMgr_CompleteEvent;
        }

        /// <summary>
        /// Used when the install is cancelled. After telling InstallManager to stop listening for
        /// PnP events, it calls every phase's UnSubscribe, whichever phases are actually
        /// subscribed.
        /// </summary>
        public void UnSubscribeAllForCancel()
        {
            Logger.LogVerbose("UnSubscribeAllForCancel - We're canceling so stop listening to events", LogCat.UI, LogVerb.Debug);

            InstallManager.StopListeningForPnPEvents();

            UnSubscribeToInstMgrSystemChecksEvents();
            UnSubscribeToInstMgrPrepareToInstallEvents();
            UnSubscribeToInstMgrDiscoveryProgressEvents();
            UnSubscribeToInstMgrInstallEvents();
            UnSubscribeToPnPConnectEvents();
            UnSubscribeToPnPDisconnectEvents();
            UnSubscribeToInstMgrUninstallEvents();
            UnSubscribeToPostInstallEvents();
        }
        #endregion

        #region Event handlers

        /// <summary>
        /// handle the event where the data model has updated info for a displaying page.
        /// It is required that the page listen for and handle this specific event, otherwise
        /// no updates will occur.
        /// </summary>
        /// <param name="sender">The Install Manager object raising the event.</param>
        /// <param name="eArgs">StatusEventData container.</param>
        private void OnInstMgr_StatusEvent(Object sender, EventArgs eArgs)
        {

            // The arguments must be StatusEventData. Any other EventArgs type makes this cast
            // throw before any update, and unlike the update methods this line is outside a try.
            StatusEventData eventData = (StatusEventData)eArgs;

            this.eventCount++;

            // handle event of interrest here.
            UpdateStatusEventInfo(eventData, false);
        }
        /// <summary>
        /// Handles every phase's completion as well as the PnP connect, connect-complete and
        /// disconnect events. The arguments must be CompletionEventData.
        /// </summary>
        private void OnInstMgr_CompleteEvent(Object sender, EventArgs eArgs)
        {
            var eventData = (CompletionEventData)eArgs;

            this.eventCount++;

            Logger.LogVerbose($"EventType: {eventData.EventType} - EventStatus: {eventData.Status}", LogCat.UI, LogVerb.Debug);
            // The phase is unsubscribed here, before UpdateCompletionEventInfo runs, because a
            // discovery retry there subscribes to the discovery events again. Reversing the order
            // would remove that new subscription, and the retry's completion would not be heard.
            switch (eventData.EventType)
            {
                case StatusEventType.CompleteSystemChecks:
                    UnSubscribeToInstMgrSystemChecksEvents();
                    break;
                case StatusEventType.CompletePrepareToInstall:
                    UnSubscribeToInstMgrPrepareToInstallEvents();
                    break;
                case StatusEventType.CompleteDeviceDiscovery:
                    Logger.LogPerfMark("Network Discovery Completed", LogCat.UI);
                    UnSubscribeToInstMgrDiscoveryProgressEvents();
                    break;
                case StatusEventType.CompleteInstall:
                    UnSubscribeToInstMgrInstallEvents();
                    break;
                case StatusEventType.PnPConnect:
                    Logger.LogPerfMark("Starting Plug-and-Play", LogCat.UI);
                    // On the connection-choice page, a plugged-in USB device switches the
                    // selection to USBNonSmartInstall and raises the MoveToDirectConnect signal.
                    // On other pages it raises the DisableBack and DisableNext signals instead.
                    if (PageName.Equals("ConnectionChoicePage"))
                    {
                        InstallManager.ConnectionSelection = DeviceConnectionType.USBNonSmartInstall;
                        this.RaisePropertyChanged("MoveToDirectConnect");
                    }
                    else
                    {
                        this.RaisePropertyChanged("DisableBack");
                        this.RaisePropertyChanged("DisableNext");
                    }
                    // Set after the page-specific signals and then raised explicitly, since the
                    // property itself does not notify.
                    DeviceConnectionDetected = true;

                    this.RaisePropertyChanged("NoSkipConnectUSB");
                    this.RaisePropertyChanged("DeviceConnectionDetected");
                    break;
                case StatusEventType.PnPConnectComplete:
                    Logger.LogPerfMark("Plug-and-Play Completed", LogCat.UI);
                    // Ends both the connect and the disconnect subscriptions, so no further PnP
                    // events reach this page once plug-and-play has finished.
                    UnSubscribeToPnPConnectEvents();
                    UnSubscribeToPnPDisconnectEvents();
                    break;
                case StatusEventType.PnPDisconnect:
                    // Only logged here. The disconnect work happens in UpdateCompletionEventInfo,
                    // and the subscription stays until a Remove method or PnPConnectComplete takes
                    // it away.
                    Logger.LogPerfMark("Disconnect Fired", LogCat.UI);
                    break;
                case StatusEventType.CompleteUninstall:
                    UnSubscribeToInstMgrUninstallEvents();
                    break;
                case StatusEventType.CompletePostInstall:
                    UnSubscribeToPostInstallEvents();
                    break;
                default:
                    /* nothing to do, so unsubscribes needed */
                    break;
            }

            // Runs for every completion type, including the types with no unsubscribe above.
            UpdateCompletionEventInfo(eventData, true);
        }


        /// <summary>
        /// Handle the event where the data model has updated info for a displaying page.
        /// </summary>
        /// <param name="eventData"></param>
        private void UpdateStatusEventInfo(StatusEventData eventData, bool invoked)
        {
            try
            {
                // Most cases read the percentage from InstallManager's per-phase counters rather
                // than from the event. Only PnPDisconnect computes it from the event's step
                // counts.
                switch (eventData.EventType)
                {
                    case StatusEventType.CompleteSystemChecks:
                        CurrentPercentage = InstallManager.SystemChecksPercentComplete;
                        RaisePropertyChanged("CurrentPercentage");
                        break;
                    case StatusEventType.CompletePrepareToInstall:
                        CurrentPercentage = InstallManager.PrepareToInstallPercentComplete;
                        RaisePropertyChanged("CurrentPercentage");
                        break;
                    case StatusEventType.PnPConnectComplete:
                        CurrentPercentage = InstallManager.PnPPercentComplete;
                        RaisePropertyChanged("CurrentPercentage");
                        break;
                    case StatusEventType.PnPDisconnect:
                        // Integer arithmetic: step 3 of 4 gives 300 / 4 = 75, and step 1 of 3
                        // gives 100 / 3 = 33. Multiplying first keeps the fraction from truncating
                        // to 0.
                        CurrentPercentage = ((100 * eventData.CurrentStep) / eventData.NumberOfSteps);
                        RaisePropertyChanged("CurrentPercentage");
                        break;
                    case StatusEventType.CompleteDeviceDiscovery:
                        int PercentComplete = InstallManager.NetworkDeviceDiscoveryPercentComplete;
                        // Discovery progress is capped at 95, so 100 becomes 95. The range above
                        // is left to the completion handler, which sets 98 once the results are
                        // processed.
                        if (PercentComplete > 95)
                            CurrentPercentage = 95;
                        else
                            CurrentPercentage = PercentComplete;
                        RaisePropertyChanged("CurrentPercentage");
                        break;
                    case StatusEventType.CompleteInstall:
                        CurrentPercentage = InstallManager.InstallPercentComplete;
                        RaisePropertyChanged("CurrentPercentage");
                        break;
                    case StatusEventType.CompleteUninstall:
                        CurrentPercentage = InstallManager.UninstallPercentComplete;
                        RaisePropertyChanged("CurrentPercentage");
                        break;
                    case StatusEventType.CompletePostInstall:
                        Logger.LogVerbose("PostInstall Event status updated ", LogCat.UI, LogVerb.Debug);
                        break;
                    default:
                        /* nothing to do, so unsubscribes needed */
                        break;
                }

                // For a status event, this is where a failure or partial success during a phase
                // reaches the view: ErrorPage or UserWarning is raised when InstallManager holds a
                // user error.
                if (CheckForUserError(eventData.CurrentStatus))
                    return;

            }
            catch (Exception e)
            {
                // Any failure, such as an unassigned InstallManager, is logged and swallowed, so
                // the exception does not propagate back to the code raising the event.
                Logger.LogError("U/I UpdateStatusEventInfo Exception: " + e.Message, LogCat.UI);
            }
        }

        /// <summary>
        /// Handle the event where the data model has updated info for a displaying page.
        /// </summary>
        /// <param name="eventData"></param>
        private void UpdateCompletionEventInfo(CompletionEventData eventData, bool invoked)
        {
            try
            {
                Logger.LogVerbose($"EventType: {eventData.EventType} - EventStatus: {eventData.Status}", LogCat.UI, LogVerb.Debug);

                // NoWork ends the handler early. The percentage becomes 100 without a
                // notification, and none of the per-phase signals below are raised.
                if (eventData.Status.Equals(ReturnStatusType.NoWork))
                {
                    // Install Manager doesn't have any work to do for the requested event.
                    CurrentPercentage = 100;
                    return;
                }

                switch (eventData.EventType)
                {
                    // For most phases, completion sets 100 percent. When CheckForUserError finds
                    // nothing to report, a phase-specific signal such as SystemChecksExpired is
                    // raised in place of ErrorPage or UserWarning.
                    case StatusEventType.CompleteSystemChecks:
                        CurrentPercentage = 100;
                        if (!CheckForUserError(eventData.Status))
                        {
                            RaisePropertyChanged("SystemChecksExpired");
                        }
                        break;
                    case StatusEventType.CompletePrepareToInstall:
                        CurrentPercentage = 100;
                        if (!CheckForUserError(eventData.Status))
                        {
                            RaisePropertyChanged("PreparingToInstallExpired");
                        }
                        break;
                    case StatusEventType.PnPConnectComplete:
                        CurrentPercentage = 100;
                        RaisePropertyChanged("CurrentPercentage");

                        if (!CheckForUserError(eventData.Status))
                        {
                            this.DeviceConnectionCompleteSuccess = true;
                            RaisePropertyChanged("DeviceConnectionCompleteSuccess");

                            // Blocks the thread running this handler for 2000 ms between raising
                            // DeviceConnectionCompleteSuccess and raising PnPCompleteAutoContinue.
                            System.Threading.Thread.Sleep(2000);
                            RaisePropertyChanged("PnPCompleteAutoContinue");
                        }
                        else
                        {
                            // A reported error sets DeviceConnectionFailure without raising it.
                            // The view has already been told through ErrorPage or UserWarning from
                            // CheckForUserError.
                            this.DeviceConnectionFailure = true;
                        }
                        break;
                    case StatusEventType.PnPDisconnect:
                        // A disconnect during a Smart Install connection removes the device by one
                        // of two routes, chosen by the USBSOW state. Any other disconnect is
                        // checked only as a possible user error.
                        if (InstallManager.ConnectionState.CheckState(ConnectionStatusType.SmartInstallDevice))
                        {
                            if (InstallManager.ConnectionState.CheckState(ConnectionStatusType.USBSOW))
                            {
                                RemoveUSBSSOWPrinter();
                            }
                            else
                            {
                                RemoveSmartInstallPrinter();
                            }
                        }
                        else
                        {
                            // else, this is a RestrictedCSI
                            CheckForUserError(eventData.Status);
                        }
                        break;
                    
                    case StatusEventType.CompleteDeviceDiscovery:
                        // A failed or partial discovery sends the wizard back: the percentage
                        // becomes 98 and NextPage becomes ConnectionChoicePage. A default
                        // StartDeviceDiscoveryError is set only if no user error is present yet,
                        // and the UserWarning signal is raised rather than
                        // DiscoveryProgressExpired.
                        if (((eventData.Status.Equals(ReturnStatusType.FinishedFailError)) || (eventData.Status.Equals(ReturnStatusType.FinishedPartialSuccess))))
                        {
                            // flip back to the connection choice
                            Logger.LogInfo("Saw FinishedFailError, Setting NextPage to Connection Choice", LogCat.UI);
                            CurrentPercentage = 98;
                            RaisePropertyChanged("CurrentPercentage");
                            NextPage = "ConnectionChoicePage";

                            if (!InstallManager.IsUserErrorPresent)
                            {
                                Logger.LogInfo("Did not see a Error already set, setting to StartDeviceDiscoveryError", LogCat.UI);
                                InstallManager.SetUserError(UserError.StartDeviceDiscoveryError);
                            }
                            IsErrorUserWarning = true;
                            RaisePropertyChanged("UserWarning");
                        }
                        else
                        {
                            // From here on, discovery succeeded and the device list decides the
                            // next page. refreshGridPageName stays empty only on the retry paths,
                            // so no page change is signalled while a new discovery runs.
                            List<Installer_NetworkPrinter> discoveredDevices = InstallManager.GetDiscoveredNetworkDevices();
                            string refreshGridPageName = string.Empty;
                            CurrentPercentage = 98;
                            RaisePropertyChanged("CurrentPercentage");

                            if (InstallManager.ConnectionState.CheckState(ConnectionStatusType.USBSmartInstallDevice))
                            {
                                #region Smart Install Actions
                                // Exactly one device is taken as the device to install and leads
                                // to DisconnectUSBPage. Zero devices and two or more devices both
                                // go to the retry logic below.
                                if (discoveredDevices.Count == 1)
                                {
                                    // found something, set device info
                                    Logger.LogVerbose("IM.DiscoverySelection: HardwareAddress : " + InstallManager.DiscoverySelection?.HardwareAddress, LogCat.UI, LogVerb.Debug);
                                    InstallManager.NetworkDeviceToInstall = discoveredDevices[0];
                                    Logger.LogVerbose("IM.NetworkDeviceToInstall: HardwareAddress : " + InstallManager.NetworkDeviceToInstall.HardwareAddress, LogCat.UI, LogVerb.Debug);
                                    NextPage = "DisconnectUSBPage";
                                    refreshGridPageName = "DiscoveryProgressExpired";
                                }
                                else
                                {
                                    // we didn't find just one. 

                                    Logger.LogVerbose($"{discoveredDevices.Count} Devices found", LogCat.UI, LogVerb.Debug);

                                    // Retrying stops when InstallManager reports that the last
                                    // discovery was stopped, or when there is no
                                    // DiscoverySelection to retry with. Both lead straight to the
                                    // not-found page.
                                    if (InstallManager.LastDeviceDiscoveryStopped || InstallManager.DiscoverySelection.IsNull())
                                    {
                                        // this sets a no device dialog
                                        NextPage = "NetworkPrintersNotFoundPage";
                                        refreshGridPageName = "DiscoveryProgressExpired";
                                    }
                                    else
                                    {
                                        // did we not find anything, so better try again?  We set a new type, them
                                        // re-call StartDiscovery.  This causes the process to start again, and the
                                        // subscription needs to be restarted.
                                        switch (InstallManager.DiscoverySelection.DiscoverySelectionType)
                                        {
                                            // Retry order: MAC first, then ProbeIPv4 by IPv4
                                            // address. Next comes ProbeIPv6 by IPv6 address when
                                            // IPv6 is usable, otherwise WINNetBIOS by host name.
                                            // Each retry resets progress to 0, subscribes to
                                            // discovery events again and starts discovery with the
                                            // new type.
                                            case DeviceDiscoveryType.MAC:
                                                InstallManager.DiscoverySelection.DiscoverySelectionType = DeviceDiscoveryType.ProbeIPv4;
                                                Logger.LogVerbose("No Devices found, setting DeviceDiscoveryType to " + InstallManager.DiscoverySelection.DiscoverySelectionType, LogCat.UI, LogVerb.Debug);
                                                CurrentPercentage = 0;
                                                RaisePropertyChanged("CurrentPercentage");
                                                SubscribeToInstMgrDiscoveryProgressEvents();
                                                InstallManager.StartNetworkDeviceDiscovery(InstallManager.NetworkModelFilter, InstallManager.DiscoverySelection.IPv4Address, InstallManager.DiscoverySelection.DiscoverySelectionType);
                                                break;
                                            case DeviceDiscoveryType.ProbeIPv4:
                                                // IsIPv6Available needs InstallManager to report
                                                // IPv6 usable and the selection to have a non-empty
                                                // IPv6 address; otherwise the IPv6 step is skipped.
                                                if (IsIPv6Available(InstallManager.DiscoverySelection.IPv6Address))
                                                {
                                                    InstallManager.DiscoverySelection.DiscoverySelectionType = DeviceDiscoveryType.ProbeIPv6;
                                                    CurrentPercentage = 0;
                                                    RaisePropertyChanged("CurrentPercentage");
                                                    SubscribeToInstMgrDiscoveryProgressEvents();
                                                    InstallManager.StartNetworkDeviceDiscovery(InstallManager.NetworkModelFilter, InstallManager.DiscoverySelection.IPv6Address, InstallManager.DiscoverySelection.DiscoverySelectionType);
                                                }
                                                else
                                                {
                                                    InstallManager.DiscoverySelection.DiscoverySelectionType = DeviceDiscoveryType.WINNetBIOS;
                                                    CurrentPercentage = 0;
                                                    RaisePropertyChanged("CurrentPercentage");
                                                    SubscribeToInstMgrDiscoveryProgressEvents();
                                                    InstallManager.StartNetworkDeviceDiscovery(InstallManager.NetworkModelFilter, InstallManager.DiscoverySelection.HostName, InstallManager.DiscoverySelection.DiscoverySelectionType);
                                                }
                                                Logger.LogVerbose("No Devices found, setting DeviceDiscoveryType to " + InstallManager.DiscoverySelection.DiscoverySelectionType, LogCat.UI, LogVerb.Debug);
                                                break;

                                            // After an IPv6 probe, the last retry is a NetBIOS
                                            // lookup by host name.
                                            case DeviceDiscoveryType.ProbeIPv6:
                                                InstallManager.DiscoverySelection.DiscoverySelectionType = DeviceDiscoveryType.WINNetBIOS;
                                                Logger.LogVerbose("No Devices found, setting DeviceDiscoveryType to " + InstallManager.DiscoverySelection.DiscoverySelectionType, LogCat.UI, LogVerb.Debug);
                                                CurrentPercentage = 0;
                                                RaisePropertyChanged("CurrentPercentage");
                                                SubscribeToInstMgrDiscoveryProgressEvents();
                                                InstallManager.StartNetworkDeviceDiscovery(InstallManager.NetworkModelFilter, InstallManager.DiscoverySelection.HostName, InstallManager.DiscoverySelection.DiscoverySelectionType);
                                                break;
                                            case DeviceDiscoveryType.WINNetBIOS:
                                                // WINNetBIOS ends the chain and no new discovery is
                                                // started. The type is reset to MAC when an IPv4
                                                // address is usable, or to ProbeIPv4 otherwise, and
                                                // the wizard goes to the not-found page.
                                                if (IsIPv4Available(InstallManager.DiscoverySelection.IPv4Address))
                                                {
                                                    InstallManager.DiscoverySelection.DiscoverySelectionType = DeviceDiscoveryType.MAC;
                                                }
                                                else
                                                {
                                                    InstallManager.DiscoverySelection.DiscoverySelectionType = DeviceDiscoveryType.ProbeIPv4;
                                                }
                                                Logger.LogVerbose("No Devices found, setting DeviceDiscoveryType to " + InstallManager.DiscoverySelection.DiscoverySelectionType, LogCat.UI, LogVerb.Debug);

                                                NextPage = "NetworkPrintersNotFoundPage";
                                                refreshGridPageName = "DiscoveryProgressExpired";
                                                break;
                                            // Any other discovery type has no retry and goes to
                                            // the not-found page.
                                            default:
                                                NextPage = "NetworkPrintersNotFoundPage";
                                                refreshGridPageName = "DiscoveryProgressExpired";
                                                break;
                                        }
                                    }
                                }
                                #endregion  // end Smart Install
                            }
                            else
                            {
                                #region RestictedCSI WirelessSOW Actions

                                // On the warm USB wireless path, the connection state is set to
                                // UsbSOW and ConfiguringProduct is added to it before the device
                                // count is checked.
                                if (InstallManager.ConnectionSelection == DeviceConnectionType.USBWarmSOW)
                                {
                                    Logger.LogVerbose("wireless path, so set USBSOW & USBSOWConfiguringProduct", LogCat.UI, LogVerb.Debug);
                                    InstallManager.ConnectionState.SetState(ConnectionStatusType.UsbSOW);
                                    InstallManager.ConnectionState.AddState(ConnectionStatusType.ConfiguringProduct);
                                }

                                // Without Smart Install, any non-empty result, even a single
                                // device, goes to NetworkPrintersFoundPage. An empty result goes
                                // to DirectConnectPage on the warm wireless path and to
                                // NetworkPrintersNotFoundPage otherwise.
                                if (discoveredDevices.Count == 0)
                                {
                                    if (InstallManager.ConnectionSelection == DeviceConnectionType.USBWarmSOW)
                                    {
                                        NextPage = "DirectConnectPage";
                                    }
                                    else
                                    {
                                        NextPage = "NetworkPrintersNotFoundPage";
                                    }
                                }
                                else
                                {
                                    NextPage = "NetworkPrintersFoundPage";
                                }
                                // This path has no retry, so DiscoveryProgressExpired is raised
                                // whatever the result.
                                refreshGridPageName = "DiscoveryProgressExpired";
                                #endregion  // end Restricted CSI
                            }

                            // NextPage is assigned before the signal is raised, so a listener
                            // reacting to DiscoveryProgressExpired reads the new target page.
                            if (string.Empty != refreshGridPageName)
                            {
                                Logger.LogVerbose("Raising a PropertyChanged Event: " + refreshGridPageName, LogCat.UI, LogVerb.Debug);
                                Logger.LogVerbose("NextPage has been set. " + NextPage, LogCat.UI, LogVerb.Debug);
                                RaisePropertyChanged(refreshGridPageName);
                            }
                            else
                            {
                                Logger.LogVerbose("Not raising a PropertyChanged Event", LogCat.UI, LogVerb.Debug);
                            }
                        }

                        break;
                    case StatusEventType.CompleteInstall:
                        CurrentPercentage = 100;
                        if (!CheckForUserError(eventData.Status))
                        {
                            RaisePropertyChanged("PleaseWaitExpired");
                        }
                        break;
                    // Uninstall completion raises CurrentPercentage and IsUninstallComplete, the
                    // latter read live from InstallManager, rather than a page-named signal.
                    case StatusEventType.CompleteUninstall:
                        CurrentPercentage = 100;
                        if (!CheckForUserError(eventData.Status))
                        {
                            RaisePropertyChanged("CurrentPercentage");
                            RaisePropertyChanged("IsUninstallComplete");
                        }
                        break;
                    case StatusEventType.CompletePostInstall:
                        CurrentPercentage = 100;
                        if (!CheckForUserError(eventData.Status))
                        {
                            RaisePropertyChanged("PostInstallComplete");
                        }
                        break;
                    default:
                        /* nothing to do, so unsubscribes needed */
                        break;
                }
            }
            catch (Exception e)
            {
                Logger.LogError("U/I UpdateCompletionEventInfo Exception: " + e.Message, LogCat.UI);
            }
        }
        /// <summary>
        /// Returns true only when the status is FinishedFailError or FinishedPartialSuccess and
        /// InstallManager holds a user error. A failure is shown as an error page with
        /// IsErrorUserWarning false, and a partial success as a warning with it true. A failure
        /// with no user error recorded returns false, so callers carry on as if the phase had
        /// succeeded.
        /// </summary>
        private bool CheckForUserError(ReturnStatusType Status)
        {
            // is this an error (failed action)
            if (Status == ReturnStatusType.FinishedFailError)
            {
                Logger.LogVerbose($"Checking for User Error:  - EventStatus: {Status}", LogCat.UI, LogVerb.Debug);
                if (InstallManager.IsUserErrorPresent)
                {
                    IsErrorUserWarning = false;
                    RaisePropertyChanged("ErrorPage");
                    Logger.LogVerbose("User Error is present", LogCat.UI, LogVerb.Debug);
                    return true;
                }
            }

            // is this a warning (succeeded, but not completely)
            if (Status == ReturnStatusType.FinishedPartialSuccess)
            {
                Logger.LogVerbose($"Checking for User Error:  - EventStatus: {Status}", LogCat.UI, LogVerb.Debug);
                if (InstallManager.IsUserErrorPresent)
                {
                    IsErrorUserWarning = true;
                    RaisePropertyChanged("UserWarning");
                    Logger.LogVerbose("User Error is present", LogCat.UI, LogVerb.Debug);
                    return true;
                }
            }

            // fail safe
            Logger.LogVerbose(">>> User Error is NOT present - Continuing Normally", LogCat.UI, LogVerb.Debug);
            return false;
        }
        #endregion

        /// <summary>
        /// Called when the page is entered.
        /// </summary>
        public virtual void OnPageLoad()
        {
            Logger.LogVerbose("]]] Entered Page: " + PageName, LogCat.UI, LogVerb.Debug);
            // A derived page that overrides OnPageLoad without calling this version leaves
            // ShowConnectionFlow and ShowUSBOnlyFlow at their earlier values.
            showConnectionFlow = InstallManager.HasConnections;
            showUSBOnlyFlow = InstallManager.HasOnlyUSBConnection;
        }
        /// <summary>
        /// Only logs; it is virtual so a derived page can add its own exit work.
        /// </summary>
        public virtual void OnPageExit()
        {
            Logger.LogVerbose("]]] Exiting Page: " + PageName, LogCat.UI, LogVerb.Debug);
        }

        /// <summary>
        /// Called by the disconnect handling when the USBSOW state is set. The DeviceDisconnected
        /// check makes repeated disconnect events do the work only once.
        /// </summary>
        public void RemoveUSBSSOWPrinter()
        {
            if (DeviceDisconnected)
            {
                // don't do this work again
            }
            else
            {
                // Set before any other step, so a repeated call finds it already true even if a
                // later step throws.
                DeviceDisconnected = true;

                // We aren't really interested in hearing more of these events
                UnSubscribeToPnPDisconnectEvents();

                RaisePropertyChanged("DeviceDisconnected");
                CurrentPercentage = 1;
                RaisePropertyChanged("CurrentPercentage");

                // The DeviceDisconnected and CurrentPercentage signals reach the view before the
                // queue is removed. PnPDisconnectAutoContinue is raised only after
                // UninstallUSBSOWPrintQueue returns.
                InstallManager.UninstallUSBSOWPrintQueue();

                // daisy-chain the continue
                RaisePropertyChanged("PnPDisconnectAutoContinue");
            }
        }
        /// <summary>
        /// Same once-only sequence as RemoveUSBSSOWPrinter, but it disconnects the Smart Install
        /// device instead of removing a print queue.
        /// </summary>
        protected void RemoveSmartInstallPrinter()
        {
            if (DeviceDisconnected)
            {
                // don't do this work again
            }
            else
            {
                DeviceDisconnected = true;

                // We aren't really interested in hearing more of these events
                UnSubscribeToPnPDisconnectEvents();

                // The expression overload turns model => model.DeviceDisconnected into the name
                // "DeviceDisconnected", so the raised name matches the string form used elsewhere.
                this.RaisePropertyChanged<CSIPageViewModelBase, bool>(this, model => model.DeviceDisconnected);
                CurrentPercentage = 1;
                this.RaisePropertyChanged<CSIPageViewModelBase, Int32>(this, model => model.CurrentPercentage);

                InstallManager.DisconnectSmartInstallDevice();

                // daisy-chain the continue
                RaisePropertyChanged("PnPDisconnectAutoContinue");
            }
        }
        protected bool IsIPv4Available(String ipv4Address)
        {
            // Both checks need InstallManager to report the protocol usable and the address to be
            // non-empty; a null address also counts as unavailable.
            return InstallManager.IsIPv4Available && (String.IsNullOrEmpty(ipv4Address) == false);
        }
        protected bool IsIPv6Available(String ipv6Address)
        {
            return InstallManager.IsIPv6Available && (string.IsNullOrEmpty(ipv6Address) == false);
        }

        #endregion

        #region Events

        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                // Lock-free accessor. It reads the current delegate, builds the combined one, and
                // stores it with Interlocked.CompareExchange only if no other thread has changed
                // the field meanwhile; otherwise the loop retries with the newer value.
                PropertyChangedEventHandler inInit, modified;

                do
                {
                    inInit = this._PropertyChangedEventHandler;
                    modified = (PropertyChangedEventHandler)System.Delegate.Combine(inInit, value);
                }
                while (inInit != System.Threading.Interlocked.CompareExchange(ref this._PropertyChangedEventHandler, modified, inInit));
            }
            remove
            {
                PropertyChangedEventHandler inInit, modified;

                do
                {
                    inInit = this._PropertyChangedEventHandler;
                    // Delegate.Remove takes out the last matching registration, so a handler added
                    // twice must be removed twice. The initial empty handler stays, keeping the
                    // field non-null.
                    modified = (PropertyChangedEventHandler)System.Delegate.Remove(inInit, value);
                }
                while (inInit != System.Threading.Interlocked.CompareExchange(ref this._PropertyChangedEventHandler, modified, inInit));
            }
        }

        #endregion

        #region Methods

        public virtual void RaisePropertyChanged(string propertyName)
        {
            // Invoked synchronously on the caller's thread, so every listener runs before this
            // returns, including the listeners that react to the signal names.
            this._PropertyChangedEventHandler(this, new PropertyChangedEventArgs(propertyName));
        }
        protected virtual void RaisePropertyChanged<TModel, TPropVal>(TModel model, Expression<Func<TModel, TPropVal>> propExp) where TModel : CSIPageViewModelBase
        {
            // The expression body must be a member access such as model =>
            // model.CurrentPercentage. Any other shape fails this cast with InvalidCastException.
            MemberExpression body = (MemberExpression)propExp.Body;
            RaisePropertyChanged(body.Member.Name);
        }
        public void Load()
        {
            // Raises the name OnPageLoad as a signal; it does not itself call the OnPageLoad
            // method.
            this.RaisePropertyChanged("OnPageLoad");
        }
        #endregion
    }
}
