/*
 * Runs a page-by-page installer wizard for WPF. The constructor initializes the install manager
 * and picks one flow: uninstall, relaunch, connect-another, hardware-first, documentation-only or
 * the default. Each flow builds a dictionary of page view models keyed by page name, and AddPage
 * wires every page with a next-page name and this class's change handler. Navigation assigns
 * CurrentPage, whose setter records a one-step PreviousPage, raises OnPageLoad on the new page and
 * copies its button states into the Is*Enabled properties the view binds to. Pages report back by
 * raising named PropertyChanged events, which PagePropertyChangedHandler turns into moves, button
 * changes, overlays or close requests. Cancel goes through a confirmation overlay, then
 * OnRequestCancel, then an optional cleanup that blocks while polling, and ends on the exit page.
 */
namespace IXVEVO.UserInterface.CSI.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Linq;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;
    using CommonTools.CSI;
    using CommonTypes.CSI;
    using InstallManager.CSI;
    using Localization;
    using CommonServiceLocator;
    using Resources;
    using System.Threading.Tasks;
    using System.Windows.Threading;

    /// <summary>
    /// Holds one view model per page plus the button, overlay, relaunch and cancel state shared by
    /// the whole window; the view binds to its properties and invokes its public methods as
    /// actions.
    /// </summary>
    public class CSIViewModel : ViewModel.Interfaces.ICSIViewModel, INotifyPropertyChanged
    {
        /// <summary>
        /// These names are compared with the PageName of pages in the CurrentPage setter,
        /// IsOnLastPage and the MoveToOtherPage calls. Each one has to equal the PageName of the
        /// matching page view model. If it does not, the comparisons never match and
        /// MoveToOtherPage ends in 'Page is not in the dictionary'.
        /// </summary>
        private const string m_moreoptionsPageString = "MoreOptionsPage";
        private const string m_installcompletePageString = "InstallCompletePage";
        private const string m_errorpageString = "ErrorPage";
        private const string m_discoveryprogressPageString = "DiscoveryProgressPage";
        private const string m_pleasewaitPageString = "PleaseWaitPage";
        private const string m_rebootnowPageString = "RebootNowPage";
        private const string m_directconnectPageString = "DirectConnectPage";
        private const string m_navigationPageName = "NavigationPage";
        /// <summary>
        /// Property name a navigation page raises once it has loaded. It is used as a case label in
        /// PagePropertyChangedHandler, so it has to stay a compile-time constant.
        /// </summary>
        private const string m_navigationpagevmloadedString = "NavigationPageViewModelLoaded";
        /// <summary>
        /// Poll interval in milliseconds for the busy-wait loops in WaitOnDisconnect and
        /// OnRequestCancel. Each loop re-checks its condition once per interval, so a condition
        /// that changes mid-interval is seen up to 500 ms later.
        /// </summary>
        private const int m_threadsleepdefault = 500;

        /// <summary>
        /// Backing fields for the window-level button and finish states. Their setters raise a
        /// change only when the value really differs.
        /// </summary>
        private bool m_isInstallFinished;
        private bool m_isNextEnabled;
        private bool m_isBackEnabled;
        private bool m_isCancelEnabled;
        private bool m_isHelpEnabled;
        /// <summary>
        /// Starts true so the first WaitOnDisconnect keeps waiting until a timer tick has checked
        /// the USB state at least once. It is written by DisconnectUSBDevice, the
        /// DisconnectUSBOverlay handler and OnRequestCancel.
        /// </summary>
        private bool m_disconnectingUSB = true;
        private bool m_isSkipConnectUSBSelected;
        /// <summary>
        /// The four relaunch choices. Each ReLaunch* page event sets one of them and clears the
        /// other three, and GoToNextPage clears the one it acts on, so a choice is acted on only
        /// once.
        /// </summary>
        private bool m_relaunchConnectAnotherSelected = false;
        private bool m_relaunchUninstallSelected = false;
        private bool m_relaunchReConfigWireless = false;
        private bool m_relaunchBonusPackSelected = false;
        private bool m_relaunchConnectAnother = false;
        private bool m_forcedUninstall;
        /// <summary>
        /// Starts as recommended; the RecommendedSelected and MinimumSelected page events flip it.
        /// </summary>
        private bool m_isRecommendedSelected = true;
        private bool m_isNavButtonsVisible = true;
        private CSIPageViewModelBase m_currentPage;
        /// <summary>
        /// Page names returned by AddPage while a Create* method builds a flow. They stay null
        /// until that page has been added, which is why each Setup* method looks its start page up
        /// only after its Create* call has run.
        /// </summary>
        private string m_navigationPageString;
        private string m_installMoreSoftwarePageString;
        private string m_uninstallPageString;
        private string m_relaunchPageString;
        private string m_exitPageString;
        private string m_exitCancelPageString;
        private string m_hwFirstStartPageString;
        private string m_connAnotherDevStartPageString;
        private string m_reconfigureWirelessDevStartPageString;
        /// <summary>
        /// Every page view model under its PageName. When AddPage is given a name that is already
        /// stored, it logs an error and leaves the stored entry as it is, so rebuilding a flow
        /// later adds only the pages whose names are new.
        /// </summary>
        private Dictionary<string, CSIPageViewModelBase> m_pages = new Dictionary<string, CSIPageViewModelBase>();
        private NavigationPageItem _currentNavigationPage;
        /// <summary>
        /// Start page for the default and documentation-only flows, and the name CanGoToPage checks
        /// when it gets no event args. CreateDocumentationOnlyPages replaces it with the navigation
        /// page's name.
        /// </summary>
        public string m_wizardFlowStartPage = "SystemChecksPage";
        /// <summary>
        /// One wrapper instance is reused for the launch items of the selected navigation page.
        /// UpdateNavPageLaunchItems empties and refills this same object rather than creating a new
        /// one.
        /// </summary>
        private ListWrappingObservableCollection<List<LaunchActionItem>> m_listWrapOC = new ListWrappingObservableCollection<List<LaunchActionItem>>(null);
        /// <summary>
        /// Drives DisconnectUSBDevice once WaitOnDisconnect starts it. A DispatcherTimer raises
        /// Tick on the dispatcher thread it belongs to.
        /// </summary>
        private DispatcherTimer disconnectUSBTimer = new DispatcherTimer();

        /// <summary>
        /// Initializes a new instance of the <see cref="CSIViewModel" /> class.
        /// </summary>
        /// <param name="logger"></param>
        /// <param name="installManager"></param>
        /// <param name="options"></param>
        /// <param name="serviceLocator"></param>
        /// <param name="processStart"></param>
        public CSIViewModel(
            ILogger logger,
            IInstallManager installManager,
            IInstallOptions options,
            IServiceLocator serviceLocator,
            IProcessStart processStart)
        {
            m_relaunchConnectAnotherSelected = false;

            // Everything below runs inside one try, so every failure reaches the catch, including
            // the ApplicationExceptions thrown here. The catch rethrows keeping only the message
            // text. For example, a failed initialization surfaces as 'CSIViewModel failed with:
            // InstallManager not Initialized'.
            try
            {
                // All five are required. AddPage hands the logger, install manager, service
                // locator and process starter to every page, and the options are read while
                // choosing the flow below.
                if ((logger == null) || (installManager == null) || (serviceLocator == null) || (options == null) || (processStart == null))
                {
                    // A class (not Task class) is being created - so we need to throw the exception.
                    throw new ApplicationException("CSIViewModel constructor failure: Null dependent object passed in.");
                }

                ViewModelLogger = logger;
                ViewModelInstallManager = installManager;
                ViewModelInstallOptions = options;
                ViewModelServiceLocator = serviceLocator;
                ViewModelProcessStart = processStart;

                // Register Resources Manager
                ResourceManagerService.RegisterManager("Resources", Resources.ResourceManager, true);

                // Set up the install manager
                if (InitializeInstallManager())
                {
                    // Only reached when initialization returned FinishSuccess. By then
                    // InitializeInstallManager has set ShowConnectionFlow and ShowUSBOnlyFlow, and
                    // CreatePages reads ShowConnectionFlow when it links the agree page.
                    IsCancelInstall = false;
                    IsClosingInstall = false;
                    ShowOverlay = false;
                    UserWarningDetected = false;

                    // ProductInfo may be null here. ShowUnReachableActionItems then keeps its
                    // default of false, so FilterLaunchActionItems passes only reachable items.
                    if (installManager.ProductInfo != null)
                    {
                        ShowUnReachableActionItems = installManager.ProductInfo.ShowUnReachableActionItems;
                    }

                    // Flows are chosen in priority order. Uninstall, normal or forced, wins over
                    // relaunch, and relaunch wins over hardware-first, documentation-only and
                    // default.
                    m_forcedUninstall = ViewModelInstallManager.IsForcedUninstall;
                    if (ViewModelInstallManager.IsUninstall || m_forcedUninstall)
                    {
                        SetupUninstall();
                    }
                    else if (IsReLaunch)
                    {
                        // Inside this branch IsUninstall and m_forcedUninstall are already false.
                        // The test therefore comes down to neither the ReConfigWireless nor the
                        // ConnectAnother option being present.
                        if (!ViewModelInstallManager.IsUninstall && !m_forcedUninstall && !ViewModelInstallOptions.CheckOption("ReConfigWireless") && !ViewModelInstallOptions.CheckOption("ConnectAnother"))
                        {
                            // No command line options set for ReLaunch so assume default is Uninstall
                            m_relaunchUninstallSelected = true;
                            SetupReLaunch();
                        }

                        // Setup ReLaunch flow as necessary
                        if (ViewModelInstallOptions.CheckOption("ReConfigWireless"))
                        {
                            // With ReConfigWireless, the relaunch page is shown with
                            // IsReconfigWireless set. The true flag makes the next GoToNextPage
                            // call build the reconfigure-wireless pages instead of following
                            // NextPage.
                            m_relaunchReConfigWireless = true;
                            ViewModelInstallManager.IsWirelessReConfig = true;
                            SetupReLaunch();
                        }

                        // The two options are checked independently. If both ReConfigWireless and
                        // ConnectAnother are given, SetupConnectAnother runs last and its system
                        // checks page replaces the relaunch page as CurrentPage.
                        if (ViewModelInstallOptions.CheckOption("ConnectAnother"))
                        {
                            // NOTE: Setting m_relaunchConnectAnother = true, maintains the option as opposed to m_relaunchConnectAnotherSelected = true,
                            // which will shutdown the relaunch and install a new device.  We need to maintain the option, but not initiate the install.
                            m_relaunchConnectAnother = true;
                            m_relaunchConnectAnotherSelected = false;
                            ViewModelInstallManager.IsReConnect = true;
                            SetupConnectAnother();
                        }
                    }
                    else
                    {
                        // Hardware-first is tested before documentation-only, so an install
                        // manager reporting both gets the hardware-first pages.
                        if (ViewModelInstallManager.IsHWFirst)
                        {
                            SetupHWFirst();
                        }
                        else if (ViewModelInstallManager.IsDocumentationOnlyInstall)
                        {
                            SetupDocumentationOnly();
                        }
                        else
                        {
                            SetupDefault();
                        }
                    }
                }
                else
                {
                    throw new ApplicationException("InstallManager not Initialized");
                }

            }
            catch (Exception e)
            {
                // A class (not Task class) is being created - so we need to throw the exception.
                throw new ApplicationException("CSIViewModel failed with: " + e.Message);
            }
        }

        #region PublicMethods

        /// <summary>
        /// Copied from the product info in the constructor. When true, FilterLaunchActionItems also
        /// lets unreachable launch items through.
        /// </summary>
        public bool ShowUnReachableActionItems { get; set; }

        /// <summary>
        /// Mirrors the agreement checkbox onto the current page and the Next button. Checked gives
        /// opacity 1.0 with Next enabled; unchecked gives 0.5 with Next disabled. The page's own
        /// HasNextEnabled is set as well, so a later LoadPage on this page copies the same state
        /// back.
        /// </summary>
        public void AcceptEULA(bool acceptEULACheckBox)
        {
            if (acceptEULACheckBox)
            {
                CurrentPage.NextButtonOpacity = 1.0f;
                CurrentPage.HasNextEnabled = true;
                IsNextEnabled = true;
                RaisePropertyChanged("CurrentPage");
            }
            else
            {
                CurrentPage.NextButtonOpacity = 0.5f;
                CurrentPage.HasNextEnabled = false;
                IsNextEnabled = false;
                RaisePropertyChanged("CurrentPage");
            }
        }

        #endregion PublicMethods

        #region Properties

        /// <summary>
        /// The setters are public, so a dependency can be replaced after construction. The
        /// install-manager getters below throw an ApplicationException if it has been set to null.
        /// </summary>
        public ILogger ViewModelLogger { get; set; }

        public IInstallManager ViewModelInstallManager { get; set; }

        public IInstallOptions ViewModelInstallOptions { get; set; }

        public IServiceLocator ViewModelServiceLocator { get; set; }

        public IProcessStart ViewModelProcessStart { get; set; }

        /// <summary>
        /// Gets a value indicating whether LocalizationTestMode.
        /// </summary>
        /// <value>true or false</value>
        public bool LocalizationTestMode
        {
            get
            {
                // True when the install options report the testloc option; it is read fresh on
                // every access.
                return ViewModelInstallOptions.CheckOption("testloc");
            }
        }

        /// <summary>
        /// Set by ChangeLanguage while a locale switch is running. NavButtonSelected reads it to
        /// take the ListView's current item instead of its selection.
        /// </summary>
        public bool ChangingLanguage { get; set; }

        public FlowDirection TextFlowDirection
        {
            get
            {
                // Follows the RTL flag of the active locale, so a right-to-left locale flips the
                // layout whenever a binding re-reads this property.
                if (ResourceManagerService.CurrentLocale.RTL)
                    return FlowDirection.RightToLeft;
                else
                    return FlowDirection.LeftToRight;
            }
        }

        public string ProductTitle
        {
            get
            {
                if (ViewModelInstallManager != null)
                    return ViewModelInstallManager.ProductInfo.Title;
                else
                    throw new ApplicationException("Install Manager object is null.");
            }
        }

        /// <summary>
        /// Gets a value indicating whether IsReLaunch.
        /// </summary>
        /// <value>true or false</value>
        public bool IsReLaunch
        {
            // These pass-through properties read the install manager on every call. A change made
            // there, such as IsWirelessReConfig set by GoToNextPage, shows here at once.
            get
            {
                if (ViewModelInstallManager != null)
                    return ViewModelInstallManager.IsReLaunch;
                else
                    throw new ApplicationException("Install Manager object is null.");
            }
        }

        /// <summary>
        /// Gets a value indicating whether IsUninstall.
        /// </summary>
        /// <value>true or false</value>
        public bool IsUninstall
        {
            get
            {
                if (ViewModelInstallManager != null)
                    return ViewModelInstallManager.IsUninstall;
                else
                    throw new ApplicationException("Install Manager object is null.");
            }
        }

        /// <summary>
        /// Gets a value indicating whether IsWirelessReConfig.
        /// </summary>
        /// <value>true or false</value>
        public bool IsWirelessReConfig
        {
            get
            {
                if (ViewModelInstallManager != null)
                    return ViewModelInstallManager.IsWirelessReConfig;
                else
                    throw new ApplicationException("Install Manager object is null.");
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has nav pages.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has nav pages; otherwise, <c>false</c>.
        /// </value>
        /// <exception cref="System.ApplicationException">Install Manager object is null.</exception>
        public bool HasNavPages
        {
            get
            {
                // A null list and an empty list both count as no navigation pages, and every such
                // read writes a verbose log line.
                if (ViewModelInstallManager != null)
                {
                    if (null != ViewModelInstallManager.NavigationPages)
                    {
                        if (ViewModelInstallManager.NavigationPages.Count > 0)
                            return true;
                    }

                    ViewModelLogger.LogVerbose("This instance does not have any Nav Pages.", LogCat.UI, LogVerb.Informational);
                    return false;
                }
                else
                    throw new ApplicationException("Install Manager object is null.");
            }
        }

        /// <summary>
        /// Gets a value indicating whether IsUpgrade.
        /// </summary>
        /// <value>true or false</value>
        public bool IsUpgrade
        {
            get
            {
                if (ViewModelInstallManager != null)
                    return ViewModelInstallManager.IsUpgrade;
                else
                    throw new ApplicationException("Install Manager object is null.");
            }
        }

        /// <summary>
        /// Gets a value indicating whether IsDocumentationOnlyInstall.
        /// </summary>
        /// <value>true or false</value>
        public bool IsDocumentationOnlyInstall
        {
            get
            {
                if (ViewModelInstallManager != null)
                    return ViewModelInstallManager.IsDocumentationOnlyInstall;
                else
                    throw new ApplicationException("Install Manager object is null.");
            }
        }

        public Visibility SoftwareInstallVisibility
        {
            get
            {
                // Both visibility properties collapse their elements only in the
                // documentation-only install. That flow builds just the exit and navigation pages.
                return IsDocumentationOnlyInstall ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        public Visibility NavButtonsExpanderHeaderVisibility
        {
            get
            {
                return IsDocumentationOnlyInstall ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        /// <summary>
        /// IsCancelInstall, IsClosingInstall and ShowOverlay raise no change notification
        /// themselves. The methods that set them raise the names explicitly when the view has to
        /// update.
        /// </summary>
        public bool IsCancelInstall { get; set; }

        public bool IsClosingInstall { get; set; }

        public bool ShowOverlay { get; set; }

        public bool ShowDisconnectUSBOverlay { get; set; }

        /// <summary>
        /// Gets a value indicating whether to display the SelectDevicePage which will not be displayed when there is only one device.
        /// </summary>
        /// <value>true or false</value>
        public bool ShowConnectionFlow { get; private set; }

        /// <summary>
        /// Gets a value indicating whether flow is a single USB connection.
        /// </summary>
        /// <value>true or false</value>
        public bool ShowUSBOnlyFlow { get; private set; }

        /// <summary>
        /// Set by a UserWarning page event and cleared by an ErrorPage event. While it is true,
        /// every MoveToOtherPage call applies the warning overrides to the page it lands on.
        /// </summary>
        public bool UserWarningDetected { get; set; }

        /// <summary>
        /// Set once an ErrorPage event has been handled. From then on DisconnectUSBDevice no longer
        /// takes its relaunch bypass and checks the USB device instead.
        /// </summary>
        public bool ErrorCleanup { get; set; }

        /// <summary>
        /// One-shot flag. NavButtonSelected returns early once and clears it, so the selection
        /// event caused by resetting the list does not move to the navigation page.
        /// </summary>
        public bool NavigationPagesUnSelectAll { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether change install options is enabled
        /// </summary>
        /// <value>true or false</value>
        public bool EnableChangingInstallOptions { get; set; }

        // Year three changed this from a software only install to doco only install feature easter egg.
        private void SetupDocumentationOnly()
        {
            // Documentation-only flow. The Create call repoints m_wizardFlowStartPage to the
            // navigation page before the lookup below, so that lookup finds the navigation page.
            ViewModelLogger.LogVerbose("Setting up DocumentationOnly Install Flow Pages.", LogCat.UI, LogVerb.Informational);
            CreateDocumentationOnlyPages();

            if (Pages.ContainsKey(m_wizardFlowStartPage))
                CurrentPage = Pages[m_wizardFlowStartPage];
            else
                throw new ApplicationException(m_wizardFlowStartPage + " is not in the Pages Dictionary");
        }

        private void SetupDefault()
        {
            // Default flow: builds the full page set and starts on m_wizardFlowStartPage. Because
            // CreatePages runs first, the Pages getter below finds entries and does not rebuild
            // anything.
            ViewModelLogger.LogVerbose("Setting up Normal Install Flow Pages.", LogCat.UI, LogVerb.Informational);
            CreatePages();

            if (Pages.ContainsKey(m_wizardFlowStartPage))
                CurrentPage = Pages[m_wizardFlowStartPage];
            else
                throw new ApplicationException(m_wizardFlowStartPage + " is not in the Pages Dictionary");
        }

        private void SetupReLaunch()
        {
            // Builds only the relaunch, exit, exit-cancel and navigation pages and starts on the
            // relaunch page. That page's IsReconfigWireless mirrors the ReConfigWireless option.
            ViewModelLogger.LogVerbose("Setting up ReLaunch Page.", LogCat.UI, LogVerb.Informational);
            CreateReLaunchPage();

            if (Pages.ContainsKey(m_relaunchPageString))
            {
                CurrentPage = Pages[m_relaunchPageString];
                CurrentPage.IsReLaunch = true;
                CurrentPage.IsReconfigWireless = ViewModelInstallOptions.CheckOption("ReConfigWireless");
            }
            else
                throw new ApplicationException(m_relaunchPageString + " is not in the Pages Dictionary");
        }

        private void SetupReconfigWireless()
        {
            // Reached from GoToNextPage after a reconfigure-wireless relaunch choice.
            // CreateReconfigWirelessPages stores the system checks page's name as the start name
            // before this lookup.
            ViewModelLogger.LogVerbose("Setting up Reconfig Wireless Page.", LogCat.UI, LogVerb.Informational);
            CreateReconfigWirelessPages();

            if (Pages.ContainsKey(m_reconfigureWirelessDevStartPageString))
                CurrentPage = Pages[m_reconfigureWirelessDevStartPageString];
            else
                throw new ApplicationException(m_reconfigureWirelessDevStartPageString + " is not in the Pages Dictionary");
        }

        private void SetupUninstall()
        {
            // Uninstall reuses the full default page set and starts on the uninstall page, which
            // is marked as uninstall and given the forced flag. m_uninstallPageString is only
            // filled by CreatePages, so the build has to come first.
            ViewModelLogger.LogVerbose("Setting up Uninstall Pages.", LogCat.UI, LogVerb.Informational);
            CreatePages();

            if (Pages.ContainsKey(m_uninstallPageString))
            {
                CurrentPage = Pages[m_uninstallPageString];
                CurrentPage.IsUninstall = true;
                CurrentPage.ForcedUninstall = m_forcedUninstall;
            }
            else
                throw new ApplicationException(m_uninstallPageString + " is not in the Pages Dictionary");
        }

        private void SetupConnectAnother()
        {
            // Builds the connect-another pages; the start name is stored by the Create call before
            // this lookup uses it.
            ViewModelLogger.LogVerbose("Setting up Connect-Another-Device Pages.", LogCat.UI, LogVerb.Informational);
            CreateConnectAnotherDevicePages();

            if (Pages.ContainsKey(m_connAnotherDevStartPageString))
                CurrentPage = Pages[m_connAnotherDevStartPageString];
            else
                throw new ApplicationException(m_connAnotherDevStartPageString + " is not in the Pages Dictionary");
        }

        private void SetupHWFirst()
        {
            // Builds the hardware-first pages; the start name is stored by the Create call before
            // this lookup uses it.
            ViewModelLogger.LogVerbose("Setting up HWFirst Pages.", LogCat.UI, LogVerb.Informational);
            CreateHWFirstPages();

            if (Pages.ContainsKey(m_hwFirstStartPageString))
                CurrentPage = Pages[m_hwFirstStartPageString];
            else
                throw new ApplicationException(m_hwFirstStartPageString + " is not in the Pages Dictionary");
        }

        private void CreateDocumentationOnlyPages()
        {
            // The exit page is added first so that its returned name can be given to the
            // navigation page as its NextPage.
            NavigationPageViewModel navigationpage = ViewModelServiceLocator.GetInstance<NavigationPageViewModel>();

            m_exitPageString = AddPage(ViewModelServiceLocator.GetInstance<ExitPageViewModel>(), null);
            AddPage(navigationpage, m_exitPageString);

            m_wizardFlowStartPage = navigationpage.PageName;
        }

        /// <summary>
        /// Builds the full install page graph. Branching pages get their alternative targets
        /// through their own properties before AddPage runs, and AddPage only sets NextPage, so
        /// both kinds of link stay in effect. Example: with connections present but USB as the only
        /// one, Next runs system checks, agree, prepare, direct connect, please wait, install
        /// complete, exit.
        /// </summary>
        private void CreatePages()
        {
            try
            {
                AgreeToInstallPageViewModel agreetoinstallpage = ViewModelServiceLocator.GetInstance<AgreeToInstallPageViewModel>();
                SystemChecksPageViewModel systemchecks = ViewModelServiceLocator.GetInstance<SystemChecksPageViewModel>();
                PrepareToInstallPageViewModel preparetoinstall = ViewModelServiceLocator.GetInstance<PrepareToInstallPageViewModel>();
                SoftwareToInstallPageViewModel softwaretoinstall = ViewModelServiceLocator.GetInstance<SoftwareToInstallPageViewModel>();
                ConnectionChoicePageViewModel connectionchoice = ViewModelServiceLocator.GetInstance<ConnectionChoicePageViewModel>();
                DirectConnectPageViewModel directconnect = ViewModelServiceLocator.GetInstance<DirectConnectPageViewModel>();
                DiscoveryProgressPageViewModel discoveryprogress = ViewModelServiceLocator.GetInstance<DiscoveryProgressPageViewModel>();
                NetworkPrintersFoundPageViewModel networkprintersfound = ViewModelServiceLocator.GetInstance<NetworkPrintersFoundPageViewModel>();
                NetworkPrintersNotFoundPageViewModel networkprintersnotfound = ViewModelServiceLocator.GetInstance<NetworkPrintersNotFoundPageViewModel>();

                // Connection choice keeps one target per connection kind: direct goes to direct
                // connect, while wired and wireless both go to discovery.
                connectionchoice.DirectNextPage = directconnect.PageName;
                connectionchoice.WiredNWNextPage = discoveryprogress.PageName;
                connectionchoice.WirelessNWNextPage = discoveryprogress.PageName;

                DisconnectUSBPageViewModel disconnectusb = ViewModelServiceLocator.GetInstance<DisconnectUSBPageViewModel>();
                DisconnectEthernetPageViewModel disconnectethernet = ViewModelServiceLocator.GetInstance<DisconnectEthernetPageViewModel>();
                ReconnectUSBPageViewModel reconnectusb = ViewModelServiceLocator.GetInstance<ReconnectUSBPageViewModel>();
                DeviceNotWirelessPageViewModel devicenotwireless = ViewModelServiceLocator.GetInstance<DeviceNotWirelessPageViewModel>();

                WifiNetworksFoundPageViewModel wifinetworksfound = ViewModelServiceLocator.GetInstance<WifiNetworksFoundPageViewModel>();
                WifiManualSSIDPageViewModel wifimanualssid = ViewModelServiceLocator.GetInstance<WifiManualSSIDPageViewModel>();
                PleaseWaitPageViewModel pleasewait = ViewModelServiceLocator.GetInstance<PleaseWaitPageViewModel>();
                PleaseWaitWifiPageViewModel pleasewaitwifi = ViewModelServiceLocator.GetInstance<PleaseWaitWifiPageViewModel>();

                // Network printers found has separate targets for the network path, which goes to
                // please wait, and the wireless path, which goes to direct connect.
                networkprintersfound.NetworkPathNextPage = pleasewait.PageName;
                networkprintersfound.WirelessPathNextPage = directconnect.PageName;

                InstallCompletePageViewModel installcomplete = ViewModelServiceLocator.GetInstance<InstallCompletePageViewModel>();

                // Please wait branches four ways: software install to install complete,
                // already-on-network and undirected scan to the wifi list, and auto-detect to the
                // wifi please-wait page.
                pleasewait.InstallingSWPathNextPage = installcomplete.PageName;
                pleasewait.AlreadyOnNetworkPathNextPage = wifinetworksfound.PageName;
                pleasewait.AutoDetectPathNextPage = pleasewaitwifi.PageName;
                pleasewait.UndirectedScanPathNextPage = wifinetworksfound.PageName;

                MoreOptionsPageViewModel moreoptions = ViewModelServiceLocator.GetInstance<MoreOptionsPageViewModel>();
                EULAPageViewModel eula = ViewModelServiceLocator.GetInstance<EULAPageViewModel>();
                InternetConnectionUsagePageViewModel internetconnectionusage = ViewModelServiceLocator.GetInstance<InternetConnectionUsagePageViewModel>();
                PrivacyInfoPageViewModel privacyinfo = ViewModelServiceLocator.GetInstance<PrivacyInfoPageViewModel>();

                // Default Install Options page.
                InstallOptionsPageViewModel defaultOptions = ViewModelServiceLocator.GetInstance<InstallOptionsPageViewModel>();

                RebootNowPageViewModel rebootnow = ViewModelServiceLocator.GetInstance<RebootNowPageViewModel>();

                NavigationPageViewModel navigationpage = ViewModelServiceLocator.GetInstance<NavigationPageViewModel>();

                // Main Install Flow Pages
                AddPage(systemchecks, agreetoinstallpage.PageName);
                // Example: with no connections at all, the agree page skips the prepare and
                // connection pages and goes straight to please wait.
                AddPage(agreetoinstallpage, ShowConnectionFlow ? preparetoinstall.PageName : pleasewait.PageName);
                AddPage(preparetoinstall, ViewModelInstallManager.HasOnlyUSBConnection ? directconnect.PageName : connectionchoice.PageName);
                AddPage(connectionchoice, directconnect.PageName);
                AddPage(directconnect, pleasewait.PageName);
                AddPage(discoveryprogress, networkprintersfound.PageName);
                AddPage(networkprintersfound, pleasewait.PageName);
                // Pages added with a null NextPage are dead ends for Next. CanGoToNextPage is
                // false for them unless their phase is ReLaunch, and GoToNextPage only logs an
                // error, so they are left through GoToPage, Back or page events.
                AddPage(networkprintersnotfound, null);
                AddPage(pleasewait, installcomplete.PageName);
                AddPage(wifinetworksfound, wifimanualssid.PageName);
                AddPage(wifimanualssid, pleasewaitwifi.PageName);
                AddPage(pleasewaitwifi, discoveryprogress.PageName);
                AddPage(disconnectusb, pleasewait.PageName);
                AddPage(disconnectethernet, pleasewait.PageName);
                AddPage(reconnectusb, pleasewait.PageName);
                AddPage(devicenotwireless, connectionchoice.PageName);

                // Exit and Support Pages
                m_exitPageString = AddPage(ViewModelServiceLocator.GetInstance<ExitPageViewModel>(), null);
                m_exitCancelPageString = AddPage(ViewModelServiceLocator.GetInstance<ExitCancelPageViewModel>(), null);
                // m_exitPageString was assigned two lines up. Every AddPage call that passes it as
                // NextPage has to come after that assignment, or those pages would get a null
                // NextPage.
                AddPage(rebootnow, m_exitPageString);
                AddPage(installcomplete, m_exitPageString);
                AddPage(moreoptions, m_exitPageString);
                AddPage(eula, null);
                AddPage(internetconnectionusage, null);
                AddPage(privacyinfo, null);

                // Returned names are kept in fields because later lookups need them:
                // SetupUninstall uses m_uninstallPageString, and PerformExit, OnRequestCancel and
                // RebootIsNeeded use m_exitPageString.
                m_navigationPageString = AddPage(navigationpage, m_exitPageString);
                m_installMoreSoftwarePageString = AddPage(ViewModelServiceLocator.GetInstance<InstallMoreSoftwarePageViewModel>(), m_exitPageString);
                m_uninstallPageString = AddPage(ViewModelServiceLocator.GetInstance<UninstallPageViewModel>(), m_exitPageString);
                AddPage(ViewModelServiceLocator.GetInstance<ErrorPageViewModel>(), m_exitPageString);
            }
            catch (Exception e)
            {
                // Failures are logged here and rethrown keeping only the message, so a failure
                // during construction is wrapped several times. For example: 'CSIViewModel failed
                // with: CreatePages failed with: AddPage failed with: ...'.
                ViewModelLogger.LogError(e, LogCat.UI);
                throw new ApplicationException("CreatePages failed with: " + e.Message);
            }
        }

        /// <summary>
        /// The hardware-first flow is linear: system checks, agree, prepare, please wait, install
        /// complete, exit. No connection pages are added, and please wait gets only its
        /// software-install target set here.
        /// </summary>
        private void CreateHWFirstPages()
        {
            try
            {
                AgreeToInstallPageViewModel agreetoinstallpage = ViewModelServiceLocator.GetInstance<AgreeToInstallPageViewModel>();

                EULAPageViewModel eula = ViewModelServiceLocator.GetInstance<EULAPageViewModel>();
                InternetConnectionUsagePageViewModel internetconnectionusage = ViewModelServiceLocator.GetInstance<InternetConnectionUsagePageViewModel>();
                PrivacyInfoPageViewModel privacyinfo = ViewModelServiceLocator.GetInstance<PrivacyInfoPageViewModel>();

                SystemChecksPageViewModel systemchecks = ViewModelServiceLocator.GetInstance<SystemChecksPageViewModel>();
                SoftwareToInstallPageViewModel softwaretoinstall = ViewModelServiceLocator.GetInstance<SoftwareToInstallPageViewModel>();
                PrepareToInstallPageViewModel preparetoinstall = ViewModelServiceLocator.GetInstance<PrepareToInstallPageViewModel>();
                PleaseWaitPageViewModel pleasewait = ViewModelServiceLocator.GetInstance<PleaseWaitPageViewModel>();
                InstallCompletePageViewModel installcomplete = ViewModelServiceLocator.GetInstance<InstallCompletePageViewModel>();

                MoreOptionsPageViewModel moreoptions = ViewModelServiceLocator.GetInstance<MoreOptionsPageViewModel>();

                // Default Install Options page.
                InstallOptionsPageViewModel defaultOptions = ViewModelServiceLocator.GetInstance<InstallOptionsPageViewModel>();

                RebootNowPageViewModel rebootnow = ViewModelServiceLocator.GetInstance<RebootNowPageViewModel>();

                // Recorded before any page is added; SetupHWFirst looks this name up once the
                // method returns.
                m_hwFirstStartPageString = systemchecks.PageName;
                ViewModelLogger.LogVerbose("Setting the start page for 'Hardware First Install' = " + m_hwFirstStartPageString, LogCat.UI, LogVerb.Informational);

                softwaretoinstall.NextPage = pleasewait.PageName;
                pleasewait.InstallingSWPathNextPage = installcomplete.PageName;

                // Main Install Flow Pages
                AddPage(systemchecks, agreetoinstallpage.PageName);
                AddPage(agreetoinstallpage, preparetoinstall.PageName);
                AddPage(preparetoinstall, pleasewait.PageName);
                AddPage(pleasewait, installcomplete.PageName);

                // Exit and Support Pages
                m_exitPageString = AddPage(ViewModelServiceLocator.GetInstance<ExitPageViewModel>(), null);
                m_exitCancelPageString = AddPage(ViewModelServiceLocator.GetInstance<ExitCancelPageViewModel>(), null);
                AddPage(rebootnow, m_exitPageString);
                AddPage(installcomplete, m_exitPageString);
                AddPage(moreoptions, m_exitPageString);
                AddPage(eula, null);
                AddPage(internetconnectionusage, null);
                AddPage(privacyinfo, null);

                m_navigationPageString = AddPage(ViewModelServiceLocator.GetInstance<NavigationPageViewModel>(), m_exitPageString);
                m_installMoreSoftwarePageString = AddPage(ViewModelServiceLocator.GetInstance<InstallMoreSoftwarePageViewModel>(), m_exitPageString);
                m_uninstallPageString = AddPage(ViewModelServiceLocator.GetInstance<UninstallPageViewModel>(), m_exitPageString);
                AddPage(ViewModelServiceLocator.GetInstance<ErrorPageViewModel>(), m_exitPageString);
            }
            catch (Exception e)
            {
                ViewModelLogger.LogError(e, LogCat.UI);
                throw new ApplicationException("CreateHWFirstPages failed with: " + e.Message);
            }
        }

        /// <summary>
        /// The relaunch page has no NextPage. CanGoToNextPage still allows Next when that page's
        /// phase is ReLaunch, and GoToNextPage then acts on the relaunch choice made on the page.
        /// The exit pages are added so cancel and exit have a target.
        /// </summary>
        private void CreateReLaunchPage()
        {
            try
            {
                m_relaunchPageString = AddPage(ViewModelServiceLocator.GetInstance<ReLaunchPageViewModel>(), null);
                m_exitPageString = AddPage(ViewModelServiceLocator.GetInstance<ExitPageViewModel>(), null);
                m_exitCancelPageString = AddPage(ViewModelServiceLocator.GetInstance<ExitCancelPageViewModel>(), null);
                m_navigationPageString = AddPage(ViewModelServiceLocator.GetInstance<NavigationPageViewModel>(), m_exitPageString);
            }
            catch (Exception e)
            {
                ViewModelLogger.LogError(e, LogCat.UI);
                throw new ApplicationException("CreateReLaunchPage failed with: " + e.Message);
            }
        }

        /// <summary>
        /// The connect-another flow starts at system checks and leaves out the agreement and
        /// prepare pages. Otherwise it links the connection, discovery, wifi and exit pages the
        /// same way CreatePages does.
        /// </summary>
        private void CreateConnectAnotherDevicePages()
        {
            try
            {
                AgreeToInstallPageViewModel agreetoinstallpage = ViewModelServiceLocator.GetInstance<AgreeToInstallPageViewModel>();
                SystemChecksPageViewModel systemchecks = ViewModelServiceLocator.GetInstance<SystemChecksPageViewModel>();
                ConnectionChoicePageViewModel connectionchoice = ViewModelServiceLocator.GetInstance<ConnectionChoicePageViewModel>();
                DirectConnectPageViewModel directconnect = ViewModelServiceLocator.GetInstance<DirectConnectPageViewModel>();
                DiscoveryProgressPageViewModel discoveryprogress = ViewModelServiceLocator.GetInstance<DiscoveryProgressPageViewModel>();
                NetworkPrintersFoundPageViewModel networkprintersfound = ViewModelServiceLocator.GetInstance<NetworkPrintersFoundPageViewModel>();
                NetworkPrintersNotFoundPageViewModel networkprintersnotfound = ViewModelServiceLocator.GetInstance<NetworkPrintersNotFoundPageViewModel>();

                connectionchoice.DirectNextPage = directconnect.PageName;
                connectionchoice.WiredNWNextPage = discoveryprogress.PageName;
                connectionchoice.WirelessNWNextPage = discoveryprogress.PageName;

                DisconnectUSBPageViewModel disconnectusb = ViewModelServiceLocator.GetInstance<DisconnectUSBPageViewModel>();
                DisconnectEthernetPageViewModel disconnectethernet = ViewModelServiceLocator.GetInstance<DisconnectEthernetPageViewModel>();
                ReconnectUSBPageViewModel reconnectusb = ViewModelServiceLocator.GetInstance<ReconnectUSBPageViewModel>();
                DeviceNotWirelessPageViewModel devicenotwireless = ViewModelServiceLocator.GetInstance<DeviceNotWirelessPageViewModel>();

                WifiNetworksFoundPageViewModel wifinetworksfound = ViewModelServiceLocator.GetInstance<WifiNetworksFoundPageViewModel>();
                WifiManualSSIDPageViewModel wifimanualssid = ViewModelServiceLocator.GetInstance<WifiManualSSIDPageViewModel>();
                PleaseWaitPageViewModel pleasewait = ViewModelServiceLocator.GetInstance<PleaseWaitPageViewModel>();
                PleaseWaitWifiPageViewModel pleasewaitwifi = ViewModelServiceLocator.GetInstance<PleaseWaitWifiPageViewModel>();

                networkprintersfound.NetworkPathNextPage = pleasewait.PageName;
                networkprintersfound.WirelessPathNextPage = directconnect.PageName;

                InstallCompletePageViewModel installcomplete = ViewModelServiceLocator.GetInstance<InstallCompletePageViewModel>();

                pleasewait.InstallingSWPathNextPage = installcomplete.PageName;
                pleasewait.AlreadyOnNetworkPathNextPage = wifinetworksfound.PageName;
                pleasewait.AutoDetectPathNextPage = pleasewaitwifi.PageName;
                pleasewait.UndirectedScanPathNextPage = wifinetworksfound.PageName;

                MoreOptionsPageViewModel moreoptions = ViewModelServiceLocator.GetInstance<MoreOptionsPageViewModel>();
                EULAPageViewModel eula = ViewModelServiceLocator.GetInstance<EULAPageViewModel>();
                InternetConnectionUsagePageViewModel internetconnectionusage = ViewModelServiceLocator.GetInstance<InternetConnectionUsagePageViewModel>();
                PrivacyInfoPageViewModel privacyinfo = ViewModelServiceLocator.GetInstance<PrivacyInfoPageViewModel>();
                RebootNowPageViewModel rebootnow = ViewModelServiceLocator.GetInstance<RebootNowPageViewModel>();

                // System checks is the start page. The AddPage below links it straight to direct
                // connect when USB is the only connection, and to connection choice otherwise.
                m_connAnotherDevStartPageString = systemchecks.PageName;
                ViewModelLogger.LogVerbose("Setting the start page for 'Connect Another Device' = " + m_connAnotherDevStartPageString, LogCat.UI, LogVerb.Informational);

                // Main Install Flow Pages
                AddPage(systemchecks, ViewModelInstallManager.HasOnlyUSBConnection ? directconnect.PageName : connectionchoice.PageName);
                AddPage(connectionchoice, directconnect.PageName);
                AddPage(directconnect, pleasewait.PageName);
                AddPage(discoveryprogress, networkprintersfound.PageName);
                AddPage(networkprintersfound, pleasewait.PageName);
                AddPage(networkprintersnotfound, null);
                AddPage(pleasewait, installcomplete.PageName);
                AddPage(wifinetworksfound, wifimanualssid.PageName);
                AddPage(wifimanualssid, pleasewaitwifi.PageName);
                AddPage(pleasewaitwifi, discoveryprogress.PageName);
                AddPage(disconnectusb, pleasewait.PageName);
                AddPage(disconnectethernet, pleasewait.PageName);
                AddPage(reconnectusb, pleasewait.PageName);
                AddPage(devicenotwireless, connectionchoice.PageName);

                // Exit and Support Pages
                m_exitPageString = AddPage(ViewModelServiceLocator.GetInstance<ExitPageViewModel>(), null);
                m_exitCancelPageString = AddPage(ViewModelServiceLocator.GetInstance<ExitCancelPageViewModel>(), null);
                AddPage(rebootnow, m_exitPageString);
                AddPage(installcomplete, m_exitPageString);
                AddPage(moreoptions, m_exitPageString);
                AddPage(eula, null);
                AddPage(internetconnectionusage, null);
                AddPage(privacyinfo, null);

                m_navigationPageString = AddPage(ViewModelServiceLocator.GetInstance<NavigationPageViewModel>(), m_exitPageString);
                m_installMoreSoftwarePageString = AddPage(ViewModelServiceLocator.GetInstance<InstallMoreSoftwarePageViewModel>(), m_exitPageString);
                m_uninstallPageString = AddPage(ViewModelServiceLocator.GetInstance<UninstallPageViewModel>(), m_exitPageString);
                AddPage(ViewModelServiceLocator.GetInstance<ErrorPageViewModel>(), m_exitPageString);
            }
            catch (Exception e)
            {
                ViewModelLogger.LogError(e, LogCat.UI);
                throw new ApplicationException("CreateConnectAnotherDevicePages failed with: " + e.Message);
            }
        }

        /// <summary>
        /// Reconfigure-wireless flow: system checks leads straight to discovery, with no connection
        /// choice in between. Unlike the other full flows, no internet-connection-usage page is
        /// added.
        /// </summary>
        private void CreateReconfigWirelessPages()
        {
            try
            {
                SystemChecksPageViewModel systemchecks = ViewModelServiceLocator.GetInstance<SystemChecksPageViewModel>();
                ConnectionChoicePageViewModel connectionchoice = ViewModelServiceLocator.GetInstance<ConnectionChoicePageViewModel>();
                DirectConnectPageViewModel directconnect = ViewModelServiceLocator.GetInstance<DirectConnectPageViewModel>();
                DiscoveryProgressPageViewModel discoveryprogress = ViewModelServiceLocator.GetInstance<DiscoveryProgressPageViewModel>();
                NetworkPrintersFoundPageViewModel networkprintersfound = ViewModelServiceLocator.GetInstance<NetworkPrintersFoundPageViewModel>();
                NetworkPrintersNotFoundPageViewModel networkprintersnotfound = ViewModelServiceLocator.GetInstance<NetworkPrintersNotFoundPageViewModel>();

                connectionchoice.DirectNextPage = directconnect.PageName;
                connectionchoice.WiredNWNextPage = discoveryprogress.PageName;
                connectionchoice.WirelessNWNextPage = discoveryprogress.PageName;

                DisconnectUSBPageViewModel disconnectusb = ViewModelServiceLocator.GetInstance<DisconnectUSBPageViewModel>();
                DisconnectEthernetPageViewModel disconnectethernet = ViewModelServiceLocator.GetInstance<DisconnectEthernetPageViewModel>();
                ReconnectUSBPageViewModel reconnectusb = ViewModelServiceLocator.GetInstance<ReconnectUSBPageViewModel>();
                DeviceNotWirelessPageViewModel devicenotwireless = ViewModelServiceLocator.GetInstance<DeviceNotWirelessPageViewModel>();

                WifiNetworksFoundPageViewModel wifinetworksfound = ViewModelServiceLocator.GetInstance<WifiNetworksFoundPageViewModel>();
                WifiManualSSIDPageViewModel wifimanualssid = ViewModelServiceLocator.GetInstance<WifiManualSSIDPageViewModel>();
                PleaseWaitPageViewModel pleasewait = ViewModelServiceLocator.GetInstance<PleaseWaitPageViewModel>();
                PleaseWaitWifiPageViewModel pleasewaitwifi = ViewModelServiceLocator.GetInstance<PleaseWaitWifiPageViewModel>();

                networkprintersfound.NetworkPathNextPage = pleasewait.PageName;
                networkprintersfound.WirelessPathNextPage = directconnect.PageName;

                InstallCompletePageViewModel installcomplete = ViewModelServiceLocator.GetInstance<InstallCompletePageViewModel>();

                pleasewait.InstallingSWPathNextPage = installcomplete.PageName;
                pleasewait.AlreadyOnNetworkPathNextPage = wifinetworksfound.PageName;
                pleasewait.AutoDetectPathNextPage = pleasewaitwifi.PageName;
                pleasewait.UndirectedScanPathNextPage = wifinetworksfound.PageName;
                // Only this flow sets ReconnectWirelessNextPage, sending that please-wait path
                // back to discovery.
                pleasewait.ReconnectWirelessNextPage = discoveryprogress.PageName;

                MoreOptionsPageViewModel moreoptions = ViewModelServiceLocator.GetInstance<MoreOptionsPageViewModel>();
                EULAPageViewModel eula = ViewModelServiceLocator.GetInstance<EULAPageViewModel>();
                PrivacyInfoPageViewModel privacyinfo = ViewModelServiceLocator.GetInstance<PrivacyInfoPageViewModel>();
                RebootNowPageViewModel rebootnow = ViewModelServiceLocator.GetInstance<RebootNowPageViewModel>();

                // System checks is linked directly to discovery. GoToNextPage matches this by
                // forcing a wireless connection and IP-address discovery right after these pages
                // are built.
                m_reconfigureWirelessDevStartPageString = systemchecks.PageName;
                ViewModelLogger.LogVerbose("Setting the start page for 'Connect Another Device' = " + m_reconfigureWirelessDevStartPageString, LogCat.UI, LogVerb.Informational);

                // Main Install Flow Pages
                AddPage(systemchecks, discoveryprogress.PageName);
                AddPage(connectionchoice, directconnect.PageName);
                AddPage(directconnect, pleasewait.PageName);
                AddPage(discoveryprogress, networkprintersfound.PageName);
                AddPage(networkprintersfound, pleasewait.PageName);
                AddPage(networkprintersnotfound, null);
                AddPage(pleasewait, installcomplete.PageName);
                AddPage(wifinetworksfound, wifimanualssid.PageName);
                AddPage(wifimanualssid, pleasewaitwifi.PageName);
                AddPage(pleasewaitwifi, discoveryprogress.PageName);
                AddPage(disconnectusb, pleasewait.PageName);
                AddPage(disconnectethernet, pleasewait.PageName);
                AddPage(reconnectusb, pleasewait.PageName);
                AddPage(devicenotwireless, connectionchoice.PageName);

                // Exit and Support Pages
                m_exitPageString = AddPage(ViewModelServiceLocator.GetInstance<ExitPageViewModel>(), null);
                m_exitCancelPageString = AddPage(ViewModelServiceLocator.GetInstance<ExitCancelPageViewModel>(), null);
                AddPage(rebootnow, m_exitPageString);
                AddPage(installcomplete, m_exitPageString);
                AddPage(moreoptions, m_exitPageString);
                AddPage(eula, null);
                AddPage(privacyinfo, null);

                m_navigationPageString = AddPage(ViewModelServiceLocator.GetInstance<NavigationPageViewModel>(), m_exitPageString);
                m_installMoreSoftwarePageString = AddPage(ViewModelServiceLocator.GetInstance<InstallMoreSoftwarePageViewModel>(), m_exitPageString);
                m_uninstallPageString = AddPage(ViewModelServiceLocator.GetInstance<UninstallPageViewModel>(), m_exitPageString);
                AddPage(ViewModelServiceLocator.GetInstance<ErrorPageViewModel>(), m_exitPageString);
            }
            catch (Exception e)
            {
                ViewModelLogger.LogError(e, LogCat.UI);
                throw new ApplicationException("CreateConnectAnotherDevicePages failed with: " + e.Message);
            }
        }

        /// <summary>
        /// Wires one page and stores it under its PageName, returning that name so callers can keep
        /// it. The page gets its NextPage, this class's change handler and the shared services. All
        /// of this wiring happens before the duplicate check, so a page whose name is already
        /// stored is still wired but not stored, and the name is returned either way.
        /// </summary>
        private string AddPage(CSIPageViewModelBase pageToAdd, string nextPage)
        {
            try
            {
                // A null page ends up as 'AddPage failed with: AddPage: Null pageToAdd object'
                // after the catch below.
                if (pageToAdd == null)
                    throw new ApplicationException("AddPage: Null pageToAdd object");

                pageToAdd.NextPage = nextPage;
                // This subscription is the only route by which OnPageLoad, OnPageExit and every
                // page event reach PagePropertyChangedHandler.
                pageToAdd.PropertyChanged += PagePropertyChangedHandler;
                pageToAdd.InstallManager = ViewModelInstallManager;
                pageToAdd.Logger = ViewModelLogger;
                pageToAdd.ServiceLocator = ViewModelServiceLocator;
                pageToAdd.ProcessStart = ViewModelProcessStart;

                if (!m_pages.ContainsKey(pageToAdd.PageName))
                {
                    m_pages.Add(pageToAdd.PageName, pageToAdd);
                    ViewModelLogger.LogVerbose("Adding page to dictionary: " + pageToAdd.PageName, LogCat.UI, LogVerb.Informational);
                }
                else
                {
                    ViewModelLogger.LogError("Page has already been added to dictionary. Could not add " + pageToAdd.PageName, LogCat.UI);
                    return pageToAdd.PageName;
                }

                return pageToAdd.PageName;
            }
            catch (Exception e)
            {
                ViewModelLogger.LogError(e, LogCat.UI);
                throw new ApplicationException("AddPage failed with: " + e.Message);
            }
        }

        /// <summary>
        /// Copies the button states of the current page to the view model.
        /// </summary>
        private void LoadPage()
        {
            // Each of these setters raises a change only when its value differs, so moving between
            // pages with the same button states raises nothing. LoadPage runs after every
            // CurrentPage change, and again after the warning and ErrorPage overrides change a
            // page's Has* flags.
            IsBackEnabled = CurrentPage.HasBackEnabled;
            IsCancelEnabled = CurrentPage.HasCancelEnabled;
            IsHelpEnabled = CurrentPage.HasHelpEnabled;
            IsNextEnabled = CurrentPage.HasNextEnabled;
            IsNavButtonsVisible = CurrentPage.HasNavButtonsVisible;
        }

        #endregion Properties
        #region PageProperties

        public CSIPageViewModelBase CurrentPage
        {
            // Reading before a Setup method has chosen a start page throws. CanMoveToOtherPage
            // reads m_currentPage directly so that it does not hit this.
            get
            {
                if (m_currentPage != null)
                    return m_currentPage;
                else
                    throw new ApplicationException("CurrentPage object is null.");
            }

            // A page change goes in this order: the old page stops being current, PreviousPage is
            // chosen, the new page is marked current and told to load, the view is notified, and
            // the button states are copied.
            private set
            {
                if (value == null)
                {
                    throw new ApplicationException("CurrentPage object is null.");
                }

                // Stays null on the very first assignment, so the start page gets a null
                // PreviousPage and CanGoToPreviousPage is false there.
                string currentPageName = null;

                if (m_currentPage != null)
                {
                    m_currentPage.IsCurrentPage = false;

                    // Detect exceptions to UnitTest Case 306
                    // If the initial install flow is interrupted such that the app exits to one of the partner pages,
                    // we don't want PreviousPage assigned to one of those page
                    if (value.PageName.Equals(m_moreoptionsPageString))
                    {
                        // Example: going from ErrorPage to MoreOptionsPage records
                        // InstallCompletePage as the previous page, so Back from more options
                        // returns to install complete.
                        currentPageName = m_installcompletePageString;
                    }
                    else
                    {
                        currentPageName = m_currentPage.PageName;
                    }

                    if (value.PageName.Equals(m_navigationPageName))
                    {
                        // As the NavigationPageViewModel has its own ViewModel for each different type of InstallPhaseType,
                        // we must save the current InstallPhase so we know what type of NavigationPage view to show
                        value.InstallPhase = CurrentPage.InstallPhase;
                    }
                }

                // GoToPage, PerformExit, OnRequestCancel and MoveToOtherPage assign PreviousPage
                // again after this setter returns, replacing the value set here. In the plain
                // case, Back from agree to system checks sets system checks' PreviousPage to
                // agree, so a second Back returns to agree.
                m_currentPage = value;
                m_currentPage.PreviousPage = currentPageName;
                m_currentPage.IsCurrentPage = true;
                // Raised on the page itself. The handler AddPage subscribed answers this name by
                // running the page's OnPageLoad and handing it the current navigation selection
                // and launch items.
                m_currentPage.RaisePropertyChanged("OnPageLoad");
                RaisePropertyChanged("CurrentPage");
                RaisePropertyChanged("IsOnLastPage");
                RaisePropertyChanged("IsInstallFinished");
                // LoadPage runs after OnPageLoad was raised, so it copies the button states the
                // page holds at that point.
                LoadPage();
            }
        }

        /// <summary>
        /// Reading this property has a side effect. On InstallCompletePage it sets
        /// IsInstallFinished to true, and no code in this class sets it back.
        /// </summary>
        public bool IsOnLastPage
        {
            get
            {
                if (CurrentPage.PageName.Equals(m_installcompletePageString))
                {
                    IsInstallFinished = true;
                    return true;
                }
                else
                    return false;
            }
        }

        public bool IsInstallFinished
        {
            get
            {
                return m_isInstallFinished;
            }

            set
            {
                // Equal values return early without a notification; the bool properties below
                // follow the same pattern.
                if (value == m_isInstallFinished)
                    return;

                m_isInstallFinished = value;
                RaisePropertyChanged("IsInstallFinished");
            }
        }

        public bool IsRecommendedSelected
        {
            get
            {
                return m_isRecommendedSelected;
            }

            set
            {
                if (value == m_isRecommendedSelected)
                    return;

                m_isRecommendedSelected = value;
                RaisePropertyChanged("IsRecommendedSelected");
            }
        }

        /// <summary>
        /// Gets the pages dictionary.  We use this to hold a single instance of the View Model for each page that was created.
        /// The Pages Dictionary is used by Caliburn (actually WPF) and the Binding mechanism.  For example,
        /// CurrentPage={Binding Source={x:Static ui:CaliburnUtility.Caliburn}, Path=ViewModel.Pages[CurrentPage.NextPage]}
        /// In the above example, the View's DataContext is set to the View Model's CurrentPage which retrieves access,
        /// via the Pages Dictionary, to a single instance of the NextPage's View Model from this dictionary.
        /// </summary>
        /// <value>The m_pages dictionary.</value>
        public Dictionary<string, CSIPageViewModelBase> Pages
        {
            get
            {
                // Lazy fallback. Reading Pages while nothing has been built runs CreatePages, so a
                // read before any Setup method produces the default page set. Code that uses
                // m_pages directly, such as GoToNextPage's advance and IsSkipConnectUSBSelected,
                // never triggers this.
                if (m_pages.Count.Equals(0))
                {
                    // Setup a default nav flow, if one hasn't been done
                    ViewModelLogger.LogVerbose("Setting up Default Pages because none have been created.", LogCat.UI, LogVerb.Informational);
                    CreatePages();
                }

                return m_pages;
            }
        }

        public bool IsBackEnabled
        {
            get
            {
                return m_isBackEnabled;
            }

            set
            {
                if (value == m_isBackEnabled)
                    return;

                m_isBackEnabled = value;
                RaisePropertyChanged("IsBackEnabled");
            }
        }

        public bool IsCancelEnabled
        {
            get
            {
                return m_isCancelEnabled;
            }

            set
            {
                if (value == m_isCancelEnabled)
                    return;

                m_isCancelEnabled = value;
                RaisePropertyChanged("IsCancelEnabled");
            }
        }

        public bool IsHelpEnabled
        {
            get
            {
                return m_isHelpEnabled;
            }

            set
            {
                if (value == m_isHelpEnabled)
                    return;

                m_isHelpEnabled = value;
                RaisePropertyChanged("IsHelpEnabled");
            }
        }

        public bool IsNextEnabled
        {
            get
            {
                return m_isNextEnabled;
            }

            set
            {
                if (value == m_isNextEnabled)
                    return;

                m_isNextEnabled = value;
                RaisePropertyChanged("IsNextEnabled");
            }
        }

        public bool IsSkipConnectUSBSelected
        {
            get
            {
                return m_isSkipConnectUSBSelected;
            }

            // Pushes the choice to every page already in m_pages; pages added later keep their own
            // value. This setter raises no notification and writes even when the value has not
            // changed.
            set
            {
                m_isSkipConnectUSBSelected = value;
                foreach (string key in m_pages.Keys)
                {
                    m_pages[key].IsSkipConnectUSBSelected = m_isSkipConnectUSBSelected;
                }
            }
        }

        #endregion PageProperties
        #region NavigationProperties

        public ObservableCollection<NavigationPageItem> NavigationButtons
        {
            get
            {
                // Builds a new collection from the install manager's list on every read, so
                // raising NavigationButtons gives bindings a fresh copy. A null NavigationPages
                // makes the ObservableCollection constructor throw ArgumentNullException.
                ObservableCollection<NavigationPageItem> navBar = new ObservableCollection<NavigationPageItem>(ViewModelInstallManager.NavigationPages);
                return navBar;
            }
        }

        public NavigationPageItem CurrentNavigationPage
        {
            get
            {
                return _currentNavigationPage;
            }

            // A non-null item refreshes the launch items and tries to move to the navigation page;
            // null only clears the selection. NavButtonSelected sets this property and then makes
            // the same two calls again, so both run twice per selection.
            set
            {
                _currentNavigationPage = value;
                if (_currentNavigationPage != null)
                {
                    UpdateNavPageLaunchItems();
                    MoveToNavigationPage();
                }

                RaisePropertyChanged("CurrentNavigationPage");
            }
        }

        /// <summary>
        /// Assigned by UpdateNavPageLaunchItems and copied onto each page as it loads; it raises no
        /// change notification.
        /// </summary>
        public ListWrappingObservableCollection<List<LaunchActionItem>> NavigationPageLaunchItems { get; set; }

        public bool IsNavButtonsVisible
        {
            get
            {
                return m_isNavButtonsVisible;
            }

            set
            {
                if (value == m_isNavButtonsVisible)
                    return;

                m_isNavButtonsVisible = value;
                RaisePropertyChanged("IsNavButtonsVisible");
            }
        }

        /// <summary>
        /// Used by the UI binding to the PIM Support command LinkLabel to disable when the product does not support PIM.
        /// </summary>
        public bool RunPIM
        {
            get
            {
                return ViewModelInstallManager.ProductInfo.SupportsPostInstallManager;
            }
        }
        #endregion NavigationProperties

        #region PageEvents

        /// <summary>
        /// These events are raised by the On* methods and by Shutdown, which throw an
        /// ApplicationException when nothing is subscribed. The view has to attach before any page
        /// raises FinishUninstall, SetFocusToBackButton and similar events.
        /// </summary>
        public event EventHandler RequestClose;

        public event EventHandler RequestCancel;

        public event EventHandler SetFocusToBackButton;

        public event EventHandler SetFocusToNextButton;

        public event EventHandler ResetNavigationPages;

        /// <summary>
        /// Only FinishSuccess counts as initialized. Any other status returns false, and the
        /// constructor then throws.
        /// </summary>
        private bool InitializeInstallManager()
        {
            try
            {
                ReturnStatusType result = ViewModelInstallManager.Initialize();
                if (result.Equals(ReturnStatusType.FinishSuccess))
                {
                    // The connection flags are captured once here and never refreshed. CreatePages
                    // and the connection-choice pages therefore reflect the connections known at
                    // start-up.
                    ShowConnectionFlow = ViewModelInstallManager.HasConnections;
                    ShowUSBOnlyFlow = ViewModelInstallManager.HasOnlyUSBConnection;
                    ViewModelLogger.LogVerbose("ShowConnectionFlow = " + ShowConnectionFlow, LogCat.UI, LogVerb.Informational);
                    ViewModelLogger.LogVerbose("ShowUSBOnlyFlow = " + ShowUSBOnlyFlow, LogCat.UI, LogVerb.Informational);
                    return true;
                }

                return false;
            }
            catch (Exception e)
            {
                ViewModelLogger.LogError(e, LogCat.UI);
                throw new ApplicationException("InitializeInstallManager failed with: " + e.Message);
            }
        }

        /// <summary>
        /// Gos to the previous page.
        /// </summary>
        [Caliburn.PresentationFramework.Filters.Preview("CanGoToPreviousPage")]
        public void GoToPreviousPage()
        {
            // The Preview filter names CanGoToPreviousPage as this action's guard, which requires
            // a PreviousPage and an enabled Back button. A PreviousPage that is not in Pages ends
            // up as 'GoToPreviousPage failed with: PreviousPage is not in the dictionary'.
            try
            {
                if (Pages.ContainsKey(CurrentPage.PreviousPage))
                {
                    // OnPageExit is raised while the old page is still current, before CurrentPage
                    // moves on.
                    CurrentPage.RaisePropertyChanged("OnPageExit");
                    CurrentPage = Pages[CurrentPage.PreviousPage];
                }
                else
                {
                    throw new ApplicationException("PreviousPage is not in the dictionary");
                }
            }
            catch (Exception e)
            {
                ViewModelLogger.LogError(e, LogCat.UI);
                throw new ApplicationException("GoToPreviousPage failed with: " + e.Message);
            }
        }

        /// <summary>
        /// Determines whether this instance [can go to previous page].
        /// </summary>
        /// <returns>True or false</returns>
        public bool CanGoToPreviousPage()
        {
            return ((CurrentPage.PreviousPage != null) && IsBackEnabled);
        }

        /// <summary>
        /// Go to the next page.
        /// </summary>
        [Caliburn.PresentationFramework.Filters.Preview("CanGoToNextPage")]
        public void GoToNextPage()
        {
            try
            {
                // Exit and Finish buttons never follow NextPage; they go through PerformExit to
                // the exit page.
                if (CurrentPage.NextButtonFunction.Equals(ButtonFunctionType.Exit) ||
                    CurrentPage.NextButtonFunction.Equals(ButtonFunctionType.Finish))
                {
                    PerformExit();
                }
                else
                {
                    // Relaunch choices are consumed in this order: uninstall, connect another,
                    // reconfigure wireless, bonus pack. The first three rebuild the pages and
                    // return with CurrentPage on the new start page. Bonus pack builds the default
                    // pages and then falls through, so the same click also advances from the start
                    // page to its NextPage.
                    if (m_relaunchUninstallSelected)
                    {
                        m_relaunchUninstallSelected = false;
                        SetupUninstall();
                        return;
                    }
                    else if (m_relaunchConnectAnotherSelected)
                    {
                        m_relaunchConnectAnotherSelected = false;
                        ViewModelInstallManager.IsReConnect = true;
                        SetupConnectAnother();
                        return;
                    }
                    else if (m_relaunchReConfigWireless)
                    {
                        // After the pages are built, the install manager is set to a wireless
                        // connection in WirelessRequired state with IP-address discovery. This
                        // matches the system checks page's direct link to discovery in this flow.
                        m_relaunchReConfigWireless = false;
                        ViewModelInstallManager.IsWirelessReConfig = true;
                        SetupReconfigWireless();

                        // Force the ReConfig settings
                        ViewModelInstallManager.ConnectionSelection = DeviceConnectionType.Wireless;
                        ViewModelInstallManager.ConnectionState.SetState(ConnectionStatusType.WirelessRequired);

                        DeviceDiscoverySelection ds = new DeviceDiscoverySelection();
                        ds.DiscoverySelectionType = DeviceDiscoveryType.ByIPAddress;
                        ViewModelInstallManager.DiscoverySelection = ds;
                        return;
                    }
                    else if (m_relaunchBonusPackSelected)
                    {
                        m_relaunchBonusPackSelected = false;
                        SetupDefault();
                    }

                    // Only continue to the next page if we're not in a RelaunchPage
                    if (CurrentPage != null)
                    {
                        // An advance needs a NextPage that is in m_pages and a phase other than
                        // Exit; otherwise the page stays and an error is logged. Reading m_pages
                        // rather than Pages means no default pages get built here.
                        if ((CurrentPage.NextPage != null) && m_pages.ContainsKey(CurrentPage.NextPage) && (CurrentPage.InstallPhase != InstallPhaseType.Exit))
                        {
                            CurrentPage.RaisePropertyChanged("OnPageExit");
                            CurrentPage = m_pages[CurrentPage.NextPage];
                        }
                        else
                        {
                            ViewModelLogger.LogError("NextPage is null or not in the dictionary", LogCat.UI);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ViewModelLogger.LogError(e, LogCat.UI);
                throw new ApplicationException("GoToNextPage failed with: " + e.Message);
            }
        }

        /// <summary>
        /// Moves to the exit page and points its PreviousPage at the page that was left; for
        /// example, leaving InstallCompletePage gives the exit page that as its PreviousPage. If no
        /// exit page exists, CurrentPage stays as it is and only the notification is raised.
        /// </summary>
        private void PerformExit()
        {
            CurrentPage.RaisePropertyChanged("OnPageExit");
            ViewModelLogger.LogVerbose("Next Button Function is Exit so we're closing", LogCat.UI, LogVerb.Informational);
            string currentPageName = CurrentPage.PageName;
            if (Pages.ContainsKey(m_exitPageString))
            {
                CurrentPage = Pages[m_exitPageString];
                CurrentPage.PreviousPage = currentPageName;
            }

            RaisePropertyChanged("CurrentPage");
        }

        /// <summary>
        /// Determines whether this instance [can go to next page].
        /// </summary>
        /// <returns>True or false</returns>
        public bool CanGoToNextPage()
        {
            // Example: on the relaunch page NextPage is null, but a ReLaunch phase still passes
            // the first test, so Next works once IsNextEnabled is true and the page's IsValid
            // agrees.
            return (((CurrentPage.NextPage != null) || (CurrentPage.InstallPhase == InstallPhaseType.ReLaunch)) && IsNextEnabled && CurrentPage.IsValid());
        }

        /// <summary>
        /// Go to the specified page.
        /// </summary>
        /// <param name="eventArgs">EventArgs that contains the PageName to go to.</param>
        [Caliburn.PresentationFramework.Filters.Preview("CanGoToPage")]
        public void GoToPage(RoutedEventArgs eventArgs)
        {
            // Moves to the page named by the Tag of the element that raised the event, then
            // records the page left as PreviousPage. Hyperlink gets its own branch because in WPF
            // it is a content element rather than a Control, so the as-cast below would give null
            // for it. The type test is exact, so a subclass of Hyperlink goes to the Control
            // branch and throws there.
            try
            {
                if ((m_pages != null) && (eventArgs != null))
                {
                    string currentPageName = CurrentPage.PageName;
                    if (eventArgs.Source.GetType().Equals(typeof(Hyperlink)))
                    {
                        Hyperlink link = (Hyperlink)eventArgs.Source;
                        if (link != null)
                        {
                            if (link.Tag != null)
                            {
                                string PageName = (string)link.Tag;
                                CurrentPage.RaisePropertyChanged("OnPageExit");
                                // Pages[PageName] throws KeyNotFoundException for an unknown tag,
                                // and the catch below rewraps it. CanGoToPage, named by the
                                // Preview filter, checks the key before this runs.
                                CurrentPage = Pages[PageName];
                                CurrentPage.PreviousPage = currentPageName;
                            }
                            else
                            {
                                throw new ApplicationException("Tag property is null and should contain a PageName");
                            }
                        }
                        else
                        {
                            throw new ApplicationException("Source of RoutedEvent is not a Hyperlink");
                        }
                    }
                    else
                    {
                        Control control = eventArgs.Source as Control;
                        if (control != null)
                        {
                            if (control.Tag != null)
                            {
                                string PageName = (string)control.Tag;
                                CurrentPage.RaisePropertyChanged("OnPageExit");
                                CurrentPage = Pages[PageName];
                                CurrentPage.PreviousPage = currentPageName;
                            }
                            else
                            {
                                throw new ApplicationException("Tag property is null and should contain a PageName");
                            }
                        }
                        else
                        {
                            throw new ApplicationException("Source of RoutedEvent is not a Control");
                        }
                    }
                }
                else
                {
                    throw new ApplicationException("Pages dictionary or eventArgs is null");
                }
            }
            catch (Exception e)
            {
                ViewModelLogger.LogError(e, LogCat.UI);
                throw new ApplicationException("GoToPage failed with: " + e.Message);
            }
        }

        /// <summary>
        /// Determines whether this instance [can go to the selected page].
        ///
        /// We always want to be able to go to any page when we're in a ReLaunch InstallPhase because we need to
        /// verify that the newly connected device is supported and has met the dependencies for the ReLaunch flow.
        /// This ALWAYS true override of the rules is what supports the UnitTest Category - ReLaunch.
        /// We check whether the sender is the NavButton only if we're not in a ReLaunch InstallPhase because the
        /// NavButton is the only way to move directly to any given page.
        /// If the sender is NOT the NavButton, we then look to find the Tag associated
        /// with the RoutedEvent being sent.  This logic now compares the Tag against the Pages dictionary.
        ///
        /// We use this method to determine whether the Next, Back, or Login buttons should be enabled or not,
        /// as well as whether we should move to the page contained in the Tag of the RoutedEvent.  Any items we do
        /// not want enabled or to not move to the page contained in the tag should be marked with a "DoNotMove" Tag.
        /// </summary>
        /// <param name="eventArgs">EventArgs that contains the <seealso cref="System.Windows.Documents.Hyperlink"/>
        /// or <seealso cref="System.Windows.Controls.Button"/> Tag property that contains the PageName </param>
        /// <returns>True or False</returns>
        public bool CanGoToPage(RoutedEventArgs eventArgs)
        {
            try
            {
                if (IsReLaunch)
                {
                    return true;
                }

                // With no event args the check falls back to the flow's start page, so the answer
                // is whether that page exists.
                string pageName = m_wizardFlowStartPage;
                if (eventArgs != null)
                {
                    if (eventArgs.Source.GetType().Equals(typeof(Hyperlink)))
                    {
                        Hyperlink link = (Hyperlink)eventArgs.Source;
                        if (link != null)
                        {
                            if (link.Tag != null)
                            {
                                pageName = (string)link.Tag;
                            }
                            else
                            {
                                throw new ApplicationException("Tag property is null and should contain a PageName");
                            }
                        }
                        else
                        {
                            throw new ApplicationException("Source of RoutedEvent is not a Hyperlink");
                        }
                    }
                    else
                    {
                        Control control = eventArgs.Source as Control;
                        if (control != null)
                        {
                            if (control.Tag != null)
                            {
                                pageName = (string)control.Tag;
                            }
                            else
                            {
                                throw new ApplicationException("Tag property is null and should contain a PageName");
                            }
                        }
                        else
                        {
                            throw new ApplicationException("Source of RoutedEvent is not a Control");
                        }
                    }
                }

                // The NavButton tag is allowed even though no page has that name. Any other tag
                // must be a key of Pages, so a DoNotMove tag is refused unless a page carries that
                // name. Reading Pages can build the default set if it is still empty.
                if (pageName.Equals("NavButton"))
                {
                    return true;
                }

                return Pages.ContainsKey(pageName);
            }
            catch (Exception e)
            {
                ViewModelLogger.LogError(e, LogCat.UI);
                throw new ApplicationException("CanGoToPage failed with: " + e.Message);
            }
        }

        /// <summary>
        /// Cancel the install.  This can be called from pages 1,2,3,4,5,12,17,29.  Everywhere else Cancel is disabled.
        /// </summary>
        /// <param name="sender"><seealso cref="System.Windows.Controls.Button"/> Name property of the element sending the event.</param>
        public void CancelInstall(string sender)
        {
            try
            {
                // We have a number of UnitTest cases that allow us to close the app when pressing the "X" button from pages
                // that we normally do NOT allow users to Cancel from.  Since the Exit Page has a Cancel button - if we're
                // in doco only mode AND the call came from the Close button - PerformExit(), instead of pressing the cancel
                // button on the Exit Page - so we can close the app.
                if (ViewModelInstallManager.IsDocumentationOnlyInstall)
                {
                    PerformExit();
                }
                else
                {
                    // Nothing is cancelled yet. This only marks the window as closing and shows
                    // the confirmation overlay. OnRequestCancel later reads IsClosingInstall to
                    // decide whether to call the install manager's Cancel, and OnCancelDeclined
                    // clears both flags.
                    IsClosingInstall = true;
                    ShowOverlay = true;
                    RaisePropertyChanged("ShowOverlay");
                }
            }
            catch (Exception e)
            {
                ViewModelLogger.LogError(e, LogCat.UI);
                throw new ApplicationException("CancelInstall failed with: " + e.Message);
            }
        }

        /// <summary>
        /// Determines whether this instance can cancel an install.
        /// Caliburn will enable and disable the cancel button based on this method.
        /// </summary>
        /// <param name="sender">The sender name.</param>
        /// <returns>
        ///   <c>true</c> if this instance can cancel install; otherwise, <c>false</c>.
        /// </returns>
        public bool CanCancelInstall(string sender)
        {
            // We have a number of UnitTest cases that allow us to close the app when pressing the "X" button from pages
            // that we normally do NOT allow users to Cancel from. Return TRUE here so we can override the Cancel disable rules
            // that we normally have in place.
            if (sender.Equals("xClose"))
            {
                ViewModelLogger.LogVerbose("Allow closing with 'X' close", LogCat.UI, LogVerb.Informational);
                return true;
            }
            else
            {
                if (ViewModelInstallManager.CanCancel)
                {
                    return true;
                }
                else
                {
                    // Refusing also sets IsCancelEnabled to false, which raises IsCancelEnabled.
                    // The next LoadPage restores it from the current page's HasCancelEnabled.
                    IsCancelEnabled = false;
                    return false;
                }
            }
        }

        /// <summary>
        /// Start the help wizard
        /// </summary>
        [Caliburn.PresentationFramework.Filters.Preview("CanLaunchHelpWizard")]
        public void LaunchHelpWizard()
        {
            try
            {
                // The help item is chosen by the current page's HelpContent. A help URL or
                // documentation file becomes the target opened through the shell. For
                // AddInstallAction, and for any other action type, uri stays null and the item's
                // command path, command and options are used instead.
                LaunchActionItem item = ViewModelInstallManager.GetHelpItem(CurrentPage.HelpContent);
                if (item != null)
                {
                    string uri = null;
                    switch (item.ActionType)
                    {
                        case LaunchActionItemType.LaunchHelpURL:
                            uri = item.URL;
                            break;
                        case LaunchActionItemType.AddDocumentation:
                            uri = item.FileName;
                            break;
                        case LaunchActionItemType.AddInstallAction:
                            break;
                    }

                    // Now make sure process is set up correctly
                    if (uri.IsNotNull())
                    {
                        string args = string.Empty;
                        ViewModelProcessStart.Setup(uri, args);
                    }
                    else
                    {
                        ViewModelProcessStart.Setup(item.CommandPath, item.Command, item.CommandOptions);
                    }

                    ViewModelProcessStart.PSI.WindowStyle = ProcessWindowStyle.Normal;
                    ViewModelProcessStart.PSI.CreateNoWindow = false;
                    // UseShellExecute true lets a URL or document open in its associated program.
                    // With it, both redirect flags have to stay false, or starting the process
                    // throws InvalidOperationException.
                    ViewModelProcessStart.PSI.UseShellExecute = true;
                    ViewModelProcessStart.PSI.RedirectStandardError = false;
                    ViewModelProcessStart.PSI.RedirectStandardOutput = false;
                    ViewModelProcessStart.Start();
                }
                else
                {
                    ViewModelLogger.LogWarning("LaunchActionItem is null.", LogCat.UI);
                }
            }
            catch (Exception e)
            {
                ViewModelLogger.LogError(e, LogCat.UI);
                throw new ApplicationException("LaunchHelpWizard failed with: " + e.Message);
            }
        }

        /// <summary>
        /// Determines whether this instance [can launch help wizard].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance [can launch help wizard]; otherwise, <c>false</c>.
        /// </returns>
        public bool CanLaunchHelpWizard()
        {
            try
            {
                // Follows IsHelpEnabled, which LoadPage copies from the current page's
                // HasHelpEnabled on every page change.
                if (IsHelpEnabled)
                    return true;

                return false;
            }
            catch (Exception e)
            {
                ViewModelLogger.LogError(e, LogCat.UI);
                throw new ApplicationException("CanLaunchHelpWizard failed with: " + e.Message);
            }
        }

        /// <summary>
        /// Goes to web site.
        /// </summary>
        /// <param name="uri">The URI.</param>
        public void GoToWebSite(string uri)
        {
            try
            {
                // Unlike the other actions, failures here are only logged. An empty uri or a
                // failing Process.Start never reaches the caller.
                if (!string.IsNullOrEmpty(uri))
                {
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(uri));
                }
                else
                {
                    throw new Exception("GoToWebSite: Invalid URI");
                }
            }
            catch (Exception e)
            {
                ViewModelLogger.LogError(e, LogCat.UI);
            }
        }

        public void ChangeLanguage(RoutedEventArgs eventArgs)
        {
            try
            {
                // Maps the selected ComboBoxItem's text to a culture name. Current uses the name
                // of the thread's current culture, and any text not listed falls back to en-US.
                // For example, selecting Deutsch calls ChangeLocale with de-DE.
                if (eventArgs != null)
                {
                    ComboBox cb = eventArgs.Source as ComboBox;
                    if (cb != null)
                    {
                        ComboBoxItem cbi = cb.SelectedItem as ComboBoxItem;
                        if (cbi != null)
                        {
                            // While this is true, a NavButtonSelected triggered by the refreshed
                            // list selects the list's current item instead of relying on its
                            // selection.
                            ChangingLanguage = true;
                            switch (cbi.Content.ToString())
                            {
                                case "Current":
                                    ResourceManagerService.ChangeLocale(System.Globalization.CultureInfo.CurrentCulture.Name);
                                    break;
                                case "English":
                                    ResourceManagerService.ChangeLocale("en-US");
                                    break;
                                case "Arabic":
                                    ResourceManagerService.ChangeLocale("ar-SA");
                                    break;
                                case "Bulgarian":
                                    ResourceManagerService.ChangeLocale("bg-BG");
                                    break;
                                case "Catalan":
                                    ResourceManagerService.ChangeLocale("ca-ES");
                                    break;
                                case "Cestina":
                                    ResourceManagerService.ChangeLocale("cs-CZ");
                                    break;
                                case "Dansk":
                                    ResourceManagerService.ChangeLocale("da-DK");
                                    break;
                                case "Deutsch":
                                    ResourceManagerService.ChangeLocale("de-DE");
                                    break;
                                case "Greek":
                                    ResourceManagerService.ChangeLocale("el-GR");
                                    break;
                                case "Espanol":
                                    ResourceManagerService.ChangeLocale("es-ES");
                                    break;
                                case "Eesti":
                                    ResourceManagerService.ChangeLocale("et-EE");
                                    break;
                                case "Suomi":
                                    ResourceManagerService.ChangeLocale("fi-FI");
                                    break;
                                case "Francais":
                                    ResourceManagerService.ChangeLocale("fr-FR");
                                    break;
                                case "Hebrew":
                                    ResourceManagerService.ChangeLocale("he-IL");
                                    break;
                                case "Hrvatski":
                                    ResourceManagerService.ChangeLocale("hr-HR");
                                    break;
                                case "Magyar":
                                    ResourceManagerService.ChangeLocale("hu-HU");
                                    break;
                                case "Indonesian":
                                    ResourceManagerService.ChangeLocale("id-ID");
                                    break;
                                case "Italiano":
                                    ResourceManagerService.ChangeLocale("it-IT");
                                    break;
                                case "Japanese":
                                    ResourceManagerService.ChangeLocale("ja-JP");
                                    break;
                                case "Kazakh":
                                    ResourceManagerService.ChangeLocale("kk-KZ");
                                    break;
                                case "Korean":
                                    ResourceManagerService.ChangeLocale("ko-KR");
                                    break;
                                case "Lietuviskai":
                                    ResourceManagerService.ChangeLocale("lt-LT");
                                    break;
                                case "Latviski":
                                    ResourceManagerService.ChangeLocale("lv-LV");
                                    break;
                                case "Nederlands":
                                    ResourceManagerService.ChangeLocale("nl-NL");
                                    break;
                                case "Norsk":
                                    ResourceManagerService.ChangeLocale("nb-NO");
                                    break;
                                case "Polski":
                                    ResourceManagerService.ChangeLocale("pl-PL");
                                    break;
                                case "Portugues":
                                    ResourceManagerService.ChangeLocale("pt-BR");
                                    break;
                                case "Romanian":
                                    ResourceManagerService.ChangeLocale("ro-RO");
                                    break;
                                case "Russian":
                                    ResourceManagerService.ChangeLocale("ru-RU");
                                    break;
                                case "Slovak":
                                    ResourceManagerService.ChangeLocale("sk-SK");
                                    break;
                                case "Slovenian":
                                    ResourceManagerService.ChangeLocale("sl-SI");
                                    break;
                                case "Srpski":
                                    ResourceManagerService.ChangeLocale("sr-Latn-CS");
                                    break;
                                case "Svenska":
                                    ResourceManagerService.ChangeLocale("sv-SE");
                                    break;
                                case "Thai":
                                    ResourceManagerService.ChangeLocale("th-TH");
                                    break;
                                case "Turkce":
                                    ResourceManagerService.ChangeLocale("tr-TR");
                                    break;
                                case "Ukranian":
                                    ResourceManagerService.ChangeLocale("uk-UA");
                                    break;
                                case "Viet_Nam":
                                    ResourceManagerService.ChangeLocale("vi-VN");
                                    break;
                                case "Simplified_Chinese":
                                    ResourceManagerService.ChangeLocale("zh-CN");
                                    break;
                                case "Traditional_Chinese":
                                    ResourceManagerService.ChangeLocale("zh-TW");
                                    break;
                                case "Chinese_Signapore":
                                    ResourceManagerService.ChangeLocale("zh-SG");
                                    break;
                                case "Chinese_Macao":
                                    ResourceManagerService.ChangeLocale("zh-MO");
                                    break;
                                case "Chinese_HongKong":
                                    ResourceManagerService.ChangeLocale("zh-HK");
                                    break;
                                default:
                                    ResourceManagerService.ChangeLocale("en-US");
                                    break;
                            }
                        }

                        // The install manager gets the thread's culture name as read after the
                        // switch; this also runs when no ComboBoxItem was selected. Raising
                        // NavigationButtons makes bindings fetch a new collection, so the button
                        // texts are read again.
                        ViewModelInstallManager.CurrentLocale = Thread.CurrentThread.CurrentCulture.Name;
                        RaisePropertyChanged("NavigationButtons");
                        ChangingLanguage = false;
                    }
                }
                else
                {
                    throw new ApplicationException("Eventargs is null");
                }
            }
            catch (Exception e)
            {
                ViewModelLogger.LogError(e, LogCat.UI);
                throw new ApplicationException("ChangeLanguage failed with: " + e.Message);
            }
        }

        private void SelectFirstNavButton()
        {
            // Reads NavigationButtons twice, each read building a new collection. Setting
            // CurrentNavigationPage triggers the launch-item update and the move.
            if (NavigationButtons.Count > 0)
                CurrentNavigationPage = NavigationButtons[0];
        }

        /// <summary>
        /// Turns a selection in the navigation list, or Return or Space on one of its TextBlocks,
        /// into CurrentNavigationPage and a move to the navigation page. Other keys return without
        /// moving. If no item is set afterwards it throws, surfacing as 'NavButtonSelected failed
        /// with: Source of RoutedEvent is not a ListView'.
        /// </summary>
        public void NavButtonSelected(RoutedEventArgs eventArgs)
        {
            try
            {
                // If NavigationPages is open and ResetCollection() button is pressed we don't want to show one of the pages
                // as it only serves to re-enable all nav buttons.  Then when the UnSelectAll() resets the box and the
                // RaisePropertyChanged() is fired it shows (adds opacity) that all buttons are checked.
                if (NavigationPagesUnSelectAll)
                {
                    NavigationPagesUnSelectAll = false;
                    return;
                }

                if (eventArgs != null)
                {
                    // Keyboard path: only Return and Space count, and only when a TextBlock itself
                    // is the source. Its DataContext is taken as the chosen navigation item.
                    if (eventArgs.RoutedEvent == System.Windows.Input.Keyboard.KeyDownEvent)
                    {
                        KeyEventArgs kea = eventArgs as KeyEventArgs;
                        if (kea != null)
                        {
                            if ((kea.Key != Key.Return) && (kea.Key != Key.Space))
                            {
                                return;
                            }

                            if (eventArgs.Source.GetType().Equals(typeof(TextBlock)))
                            {
                                TextBlock tb = eventArgs.Source as TextBlock;
                                if (tb != null)
                                {
                                    NavigationPageItem navPageItem = tb.DataContext as NavigationPageItem;
                                    CurrentNavigationPage = navPageItem;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Selection path: the first selected item wins. During a language change,
                        // the ListView's current item is made the selection first.
                        ListView lv = eventArgs.Source as ListView;
                        if (lv != null)
                        {
                            if (lv.HasItems)
                            {
                                if (!ChangingLanguage && eventArgs.RoutedEvent != System.Windows.Input.Keyboard.KeyDownEvent)
                                {
                                    CurrentNavigationPage = lv.SelectedItems[0] as NavigationPageItem;
                                }
                                else
                                {
                                    lv.SelectedItem = lv.Items.CurrentItem;
                                    CurrentNavigationPage = lv.SelectedItems[0] as NavigationPageItem;
                                }

                                // Refresh re-renders the items so their look follows the new
                                // selection.
                                lv.Items.Refresh();
                            }
                        }
                    }

                    // This also runs when the event left the selection unchanged, for example
                    // Return on a source that is not a TextBlock, so the previous
                    // CurrentNavigationPage is moved to again.
                    if (CurrentNavigationPage != null)
                    {
                        UpdateNavPageLaunchItems();
                        MoveToNavigationPage();
                    }
                    else
                    {
                        throw new ApplicationException("Source of RoutedEvent is not a ListView");
                    }
                }
                else
                {
                    throw new ApplicationException("ListView or eventArgs is null");
                }
            }
            catch (Exception e)
            {
                ViewModelLogger.LogError(e, LogCat.UI);
                throw new ApplicationException("NavButtonSelected failed with: " + e.Message);
            }
        }

        /// <summary>
        /// Moves to the navigation page when the current page allows it.
        /// </summary>
        private void MoveToNavigationPage()
        {
            // Skipped when no page is current yet, when the navigation page is already current, or
            // when the current page's AllowMoveToNavigationPage is false.
            if (CanMoveToOtherPage(m_navigationPageName))
            {
                if (CurrentPage.AllowMoveToNavigationPage)
                {
                    MoveToOtherPage(m_navigationPageName);
                    RaisePropertyChanged("CurrentPage");
                }
            }
        }

        /// <summary>
        /// Moves to the specified page.
        /// </summary>
        /// <param name="pageName">The page name.</param>
        private void MoveToOtherPage(string pageName)
        {
            try
            {
                // An empty name is rejected and surfaces as 'MoveToOtherPage failed with: Empty
                // pageName'.
                if (pageName.Length == 0)
                {
                    throw new ApplicationException("Empty pageName");
                }

                string prevPageName;

                // If we're already on this page, we're handling an error
                if (CurrentPage.PageName.Equals(pageName))
                {
                    // Example: a second ErrorPage event while ErrorPage is current keeps the page
                    // that first led there as PreviousPage, instead of recording ErrorPage as its
                    // own predecessor.
                    prevPageName = CurrentPage.PreviousPage;
                }
                else
                {
                    prevPageName = CurrentPage.PageName;
                }

                // We're handling a UserWarning and we want to continue the install
                string nextPage = CurrentPage.NextPage;

                // Now move to specified page
                if (m_pages.ContainsKey(pageName))
                {
                    CurrentPage = m_pages[pageName];
                    // Once a UserWarning event sets UserWarningDetected, only the constructor and
                    // an "ErrorPage" event clear it in this class, so other calls here apply the
                    // same overrides.
                    // nextPage comes from the page being left, so Next on the error page resumes
                    // the interrupted flow.
                    if (UserWarningDetected)
                    {
                        // We're if fact handling a UserWarning, so we know this DOES need to be reset
                        CurrentPage.NextPage = nextPage;

                        // We're handling a UserWarning, so enable the next button and ensure we don't have cancel
                        CurrentPage.HasCancelEnabled = false;
                        CurrentPage.HasNextEnabled = true;
                        CurrentPage.IsErrorUserWarning = true;
                        // Worked case: from PleaseWaitPage with NextPage InstallCompletePage, a
                        // UserWarning lands on ErrorPage with NextPage InstallCompletePage, Next
                        // on and Cancel off, so Next continues to install complete. LoadPage is
                        // repeated because the setter had already copied the page's earlier flags.
                        LoadPage();
                    }

                    // Specifically overriding an exception to UnitTest Case 306
                    // If the initial install flow is interrupted such that the app exits to one of the partner pages,
                    // we don't want PreviousPage assigned to one of those page
                    CurrentPage.PreviousPage = prevPageName;
                }
                else
                {
                    // An unknown name surfaces as 'MoveToOtherPage failed with: Page is not in the
                    // dictionary'.
                    throw new ApplicationException("Page is not in the dictionary");
                }
            }
            catch (Exception e)
            {
                ViewModelLogger.LogError(e, LogCat.UI);
                throw new ApplicationException("MoveToOtherPage failed with: " + e.Message);
            }
        }

        /// <summary>
        /// Determines whether [can move to other page] [the specified page name].
        /// </summary>
        /// <param name="pageName">The page name.</param>
        /// <returns>True or false</returns>
        private bool CanMoveToOtherPage(string pageName)
        {
            // There are some instances where the ViewModel is not completely setup to use Caliburn.
            // Therefore, we may not have a current page to check
            return ((m_currentPage != null) && (m_currentPage.PageName != pageName));
        }

        /// <summary>
        /// Updates the nav page launch items.
        /// </summary>
        private void UpdateNavPageLaunchItems()
        {
            // The wrapper always holds a single list, replaced through Clear and Add. Example:
            // items A, reachable, and B, unreachable, with ShowUnReachableActionItems false leave
            // one list containing only A.
            m_listWrapOC.Clear();

            List<LaunchActionItem> launchitems = FilterLaunchActionItems(CurrentNavigationPage.LaunchItems);
            m_listWrapOC.Add(launchitems);

            NavigationPageLaunchItems = m_listWrapOC;
        }

        private List<LaunchActionItem> FilterLaunchActionItems(IEnumerable<LaunchActionItem> items)
        {
            // An item passes when it is reachable or when unreachable items are to be shown too.
            // Order is kept.
            return items.Where(li => li.IsReachable || ShowUnReachableActionItems).ToList();
        }

        #endregion PageEvents

        /// <summary>
        /// Fires whenever a page responds to an internal PropertyChanged event.
        /// This is not how Caliburn or WPF communicates with the Property, despite
        /// the fact that this event is still active.  Since we're not using it
        /// in-app, we're wrapping it and it never gets used.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = (sender, e) => { };

        /// <summary>
        /// Called whenever "NotifyPropertyChanged" is called.
        /// See the PagePropertyChangedHandler method below.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        public virtual void RaisePropertyChanged(string propertyName)
        {
            // PropertyChanged starts with an empty handler, so invoking it never hits a null
            // delegate even with no subscribers.
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Fires whenever "NotifyPropertyChanged" is called from a Page
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void PagePropertyChangedHandler(object sender, PropertyChangedEventArgs e)
        {
            // Pages signal this class by raising PropertyChanged with agreed names, and the switch
            // maps each name to an action. Unknown names fall to the default and do nothing. A
            // sender that is not a page view model is only logged.
            CSIPageViewModelBase page = sender as CSIPageViewModelBase;
            if (page == null)
            {
                ViewModelLogger.LogWarning("PagePropertyChangedHandler called, but Sender casted as null", LogCat.UI);
            }
            else
            {
                ViewModelLogger.LogVerbose(">>>>>>> Property Raised - " + e.PropertyName, LogCat.UI, LogVerb.Informational);
                switch (e.PropertyName)
                {
                    case "OnPageLoad":
                        // The page's own load logic runs first; afterwards it receives the current
                        // navigation selection and launch items.
                        page.OnPageLoad();
                        page.CurrentNavigationPage = CurrentNavigationPage;
                        page.NavigationPageLaunchItems = NavigationPageLaunchItems;
                        break;

                    case "OnPageExit":
                        page.OnPageExit();
                        break;

                    // The Enable and Disable cases change only the window's button states, not the
                    // page's Has* flags. The next LoadPage, on any page change, replaces them.
                    case "EnableNext":
                        IsNextEnabled = true;
                        break;

                    case "DisableNext":
                        IsNextEnabled = false;
                        break;

                    case "EnableCancel":
                        IsCancelEnabled = true;
                        break;

                    case "DisableCancel":
                        IsCancelEnabled = false;
                        break;

                    case "EnableBack":
                        IsBackEnabled = true;
                        break;

                    case "DisableBack":
                        IsBackEnabled = false;
                        break;

                    case "ErrorPage":
                        // UserWarningDetected is cleared before the move, so MoveToOtherPage
                        // leaves the error page's NextPage alone and applies no warning overrides.
                        UserWarningDetected = false;
                        MoveToOtherPage(m_errorpageString);
                        // An earlier warning left Next on and Cancel off on this same page.
                        CurrentPage.HasNextEnabled = false;
                        CurrentPage.HasCancelEnabled = true;
                        LoadPage();
                        RaisePropertyChanged("CurrentPage");
                        // ErrorCleanup set here makes later USB waits in DisconnectUSBDevice check
                        // for the device instead of taking the relaunch bypass.
                        ErrorCleanup = true;
                        break;

                    case "UserWarning":
                        // These window states are set before the move. The setter's LoadPage then
                        // copies the error page's own flags, and the warning branch in
                        // MoveToOtherPage sets those flags to the same values and reloads them.
                        IsNextEnabled = true;
                        IsCancelEnabled = false;
                        UserWarningDetected = true;
                        MoveToOtherPage(m_errorpageString);
                        RaisePropertyChanged("CurrentPage");
                        break;

                    case "PnPCompleteAutoContinue":
                    case "PnPDisconnectAutoContinue":
                    case "SystemChecksExpired":
                    case "PleaseWaitExpired":
                    case "PreparingToInstallExpired":
                    case "DiscoveryProgressExpired":
                    case "WifiPreConfigComplete":
                        // These auto-continue events enable Next and call GoToNextPage directly.
                        // The CanGoToNextPage guard applies only when the action is invoked from
                        // the view, so these advance whenever NextPage is in m_pages and the phase
                        // is not Exit.
                        IsNextEnabled = true;
                        GoToNextPage();
                        RaisePropertyChanged("CurrentPage");
                        break;

                    case "SearchAgain":
                        // SearchAgain returns to discovery and SearchWifiAgain returns to please
                        // wait, both through MoveToOtherPage, so a pending user warning still
                        // applies to the page reached.
                        MoveToOtherPage(m_discoveryprogressPageString);
                        RaisePropertyChanged("CurrentPage");
                        break;

                    case "SearchWifiAgain":
                        MoveToOtherPage(m_pleasewaitPageString);
                        RaisePropertyChanged("CurrentPage");
                        break;

                    case "RecommendedSelected":
                        // The setter raises a change only when the value differs; the explicit
                        // raise makes the view re-read it even when it is unchanged.
                        IsRecommendedSelected = true;
                        RaisePropertyChanged("IsRecommendedSelected");
                        break;

                    case "MinimumSelected":
                        IsRecommendedSelected = false;
                        RaisePropertyChanged("IsRecommendedSelected");
                        break;

                    case "FinishUninstall":
                        OnRequestClose();
                        break;

                    case "RebootIsNeeded":
                        // Marks the exit page as needing a reboot and points the current page's
                        // Next at the page named RebootNowPage. The reboot page built by the
                        // Create* methods has the exit page as its NextPage, so on install
                        // complete, Next goes install complete, reboot now, exit.
                        Pages[m_exitPageString].IsRebootNeeded = true;
                        CurrentPage.NextPage = m_rebootnowPageString;
                        break;

                    case "RebootNow":
                        // RebootNow and RebootLater are handled the same way here: both advance
                        // along NextPage.
                        GoToNextPage();
                        RaisePropertyChanged("CurrentPage");
                        break;

                    case "RebootLater":
                        GoToNextPage();
                        RaisePropertyChanged("CurrentPage");
                        break;

                    case "SkipConnectUSB":
                        // The IsSkipConnectUSBSelected setter pushes the choice to every stored
                        // page.
                        IsSkipConnectUSBSelected = true;
                        break;

                    case "NoSkipConnectUSB":
                        IsSkipConnectUSBSelected = false;
                        break;

                    case "ShowOverlay":
                        ShowOverlay = true;
                        RaisePropertyChanged("ShowOverlay");
                        break;

                    case "DisconnectUSBOverlay":
                        // Blocks only when a supported device is on USB. The overlay is shown, the
                        // wait flag is raised, and WaitOnDisconnect polls until a
                        // DisconnectUSBDevice tick clears it. Otherwise the page is only told the
                        // device is gone.
                        if (ViewModelInstallManager.IsSupportedDeviceConnectedOnUSB())
                        {
                            ShowDisconnectUSBOverlay = true;
                            RaisePropertyChanged("ShowDisconnectUSBOverlay");
                            ViewModelLogger.LogVerbose("PropertyRaised - ShowDisconnectUSBOverlay", LogCat.UI, LogVerb.Informational);
                            m_disconnectingUSB = true;
                            CurrentPage.IsDeviceStillConnected = true;
                            WaitOnDisconnect();
                        }
                        else
                        {
                            CurrentPage.IsDeviceStillConnected = false;
                        }

                        break;

                    case "ReLaunchUninstall":
                        // Each ReLaunch* event selects one choice and clears the other three.
                        // Nothing moves until GoToNextPage consumes the flag.
                        m_relaunchUninstallSelected = true;
                        m_relaunchConnectAnotherSelected = false;
                        m_relaunchReConfigWireless = false;
                        m_relaunchBonusPackSelected = false;
                        break;

                    case "ReLaunchConnectAnother":
                        m_relaunchConnectAnotherSelected = true;
                        m_relaunchUninstallSelected = false;
                        m_relaunchReConfigWireless = false;
                        m_relaunchBonusPackSelected = false;
                        break;

                    case "ReLaunchReConfigWireless":
                        m_relaunchReConfigWireless = true;
                        m_relaunchConnectAnotherSelected = false;
                        m_relaunchUninstallSelected = false;
                        m_relaunchBonusPackSelected = false;
                        break;

                    case "ReLaunchBonusPack":
                        m_relaunchBonusPackSelected = true;
                        m_relaunchConnectAnotherSelected = false;
                        m_relaunchUninstallSelected = false;
                        m_relaunchReConfigWireless = false;
                        break;

                    case "PostInstallComplete":
                    // PostInstallComplete and NoActionExit close the window through RequestClose,
                    // the same way FinishUninstall does.
                    case "NoActionExit":
                        OnRequestClose();
                        break;

                    case "SetFocusToBackButton":
                        OnSetFocusToBackButton();
                        break;

                    case "ResetNavigationPages":
                        OnResetNavigationPages();
                        break;

                    case "MoveToDirectConnect":
                        // Back is turned off after the move, because the setter's LoadPage has
                        // just copied direct connect's own Back state.
                        MoveToOtherPage(m_directconnectPageString);
                        IsBackEnabled = false;
                        break;

                    case m_navigationpagevmloadedString:
                        // In the documentation-only flow the navigation page is the start page, so
                        // its first button is selected automatically once the page has loaded.
                        if (IsDocumentationOnlyInstall)
                        {
                            SelectFirstNavButton();
                        }

                        break;

                    default:
                        break;
                }
            }
        }

        public void OnSetFocusToBackButton()
        {
            ViewModelLogger.LogVerbose("OnSetFocusToBackButton", LogCat.UI, LogVerb.Informational);
            // With no subscriber this throws rather than doing nothing, so a page raising
            // SetFocusToBackButton fails inside PagePropertyChangedHandler. OnSetFocusToNextButton
            // and OnResetNavigationPages below behave the same way.
            if (SetFocusToBackButton != null)
            {
                SetFocusToBackButton(this, EventArgs.Empty);
            }
            else
            {
                throw new ApplicationException("OnSetFocusToBackButton is null");
            }
        }

        public void OnSetFocusToNextButton()
        {
            ViewModelLogger.LogVerbose("OnSetFocusToNextButton", LogCat.UI, LogVerb.Informational);
            if (SetFocusToNextButton != null)
            {
                SetFocusToNextButton(this, EventArgs.Empty);
            }
            else
            {
                throw new ApplicationException("OnSetFocusToNextButton is null");
            }
        }

        public void OnResetNavigationPages()
        {
            ViewModelLogger.LogVerbose("OnResetNavigationPages", LogCat.UI, LogVerb.Informational);
            if (ResetNavigationPages != null)
            {
                ResetNavigationPages(this, EventArgs.Empty);
            }
            else
            {
                throw new ApplicationException("OnResetNavigationPages is null");
            }
        }

        /// <summary>
        /// Closes the UI application.
        /// </summary>
        public void OnRequestClose()
        {
            ViewModelLogger.LogVerbose("OnRequestClose - We're closing the UI", LogCat.UI, LogVerb.Informational);
            // A FinishUninstall, PostInstallComplete or NoActionExit page event with no
            // RequestClose subscriber throws here.
            if (RequestClose != null)
            {
                RequestClose(this, EventArgs.Empty);
            }
            else
            {
                throw new ApplicationException("OnRequestClose:RequestClose is null");
            }
        }

        /// <summary>
        /// Cancel Install and initiate the uninstall system changes.
        /// </summary>
        [Caliburn.PresentationFramework.Actions.AsyncAction(Callback = "Shutdown")]
        public bool OnRequestCancel()
        {
            ViewModelLogger.LogVerbose("Cancel has been initiated by the user.", LogCat.UI, LogVerb.Informational);

            // The page name is captured before any move, so both exit pages can point back to
            // where the user cancelled.
            string currentPageName = CurrentPage.PageName;

            // Stop Most Page Properties from getting Raised
            CurrentPage.UnSubscribeAllForCancel();

            // Let's display something while the uninstall changes are made on the reducing choice links page right?
            if (Pages.ContainsKey(m_exitCancelPageString))
            {
                // ExitCancelPage is shown while cleanup runs. Its phase is forced to Exit, so
                // GoToNextPage cannot follow NextPage from it.
                Pages[m_exitCancelPageString].IsCancelInstall = true;
                CurrentPage = Pages[m_exitCancelPageString];
                CurrentPage.InstallPhase = InstallPhaseType.Exit;
                // AllowCleanup reads Pages[CurrentPage.PreviousPage], so this assignment makes it
                // judge the page the user cancelled from. For example, cancelling on
                // PleaseWaitPage makes it test PleaseWaitPage's InstallPhase.
                CurrentPage.PreviousPage = currentPageName;
            }

            RaisePropertyChanged("CurrentPage");
            IsCancelInstall = true;
            RaisePropertyChanged("IsCancelInstall");
            ShowOverlay = false;
            RaisePropertyChanged("ShowOverlay");
            ReturnStatusType result;
            // The install manager's Cancel runs only when the cancel came through CancelInstall's
            // closing path. A status other than FinishSuccess returns false with ExitCancelPage
            // still shown and cleanup skipped.
            if (IsClosingInstall)
            {
                result = ViewModelInstallManager.Cancel();
                if (result != ReturnStatusType.FinishSuccess)
                {
                    ViewModelLogger.LogVerbose("InstallManager Cancel did not return with FinishSuccess.", LogCat.UI, LogVerb.Informational);
                    return false;
                }
            }

            // From this method's view cleanup is synchronous. It waits for USB removal, starts
            // Cleanup(true), then polls IsCleanupComplete every 500 ms with no timeout.
            // m_disconnectingUSB is set again first, so the wait lasts until a tick has checked
            // the device.
            if (AllowCleanup())
            {
                // Check for device connected on USB - Give user ample time to get device disconnected
                m_disconnectingUSB = true;
                WaitOnDisconnect();

                ViewModelLogger.LogVerbose("We're in an InstallPhase we want to run Cleanup for.", LogCat.UI, LogVerb.Informational);
                // Cleanup(true) only starts the work; the loop below then polls. Example: cleanup
                // that finishes 1.2 s after this call is seen after the third 500 ms sleep, about
                // 1.5 s in.
                result = ViewModelInstallManager.Cleanup(true);
                ViewModelLogger.LogVerbose("Cleanup started - " + result, LogCat.UI, LogVerb.Informational);
                while (!ViewModelInstallManager.IsCleanupComplete)
                {
                    Thread.Sleep(m_threadsleepdefault);
                }
            }

            // The exit page replaces ExitCancelPage, marked as cancelled and pointing back to the
            // page the user left.
            if (Pages.ContainsKey(m_exitPageString))
            {
                Pages[m_exitPageString].IsCancelInstall = true;
                CurrentPage = Pages[m_exitPageString];
                CurrentPage.PreviousPage = currentPageName;
            }

            RaisePropertyChanged("CurrentPage");

            return true;
        }

        /// <summary>
        /// Cleanup is allowed only when the page the user cancelled from is not in a Complete,
        /// NotInstalling or ReLaunch phase, is not an UninstallPage that has not started
        /// uninstalling, and no reconnect flow is active. Example: cancelling from UninstallPage
        /// before IsUninstalling is set returns false. A PreviousPage missing from Pages makes the
        /// lookup throw.
        /// </summary>
        private bool AllowCleanup()
        {
            // NOTE: PreviousPage is NOT where we were in the current viewmodel, but it is where we were in the previous viewmodel
            // because of fast page changing, the breadcrumb is to look back two viewmodel pages, when deciding cleanup.
            InstallPhaseType installPhase = Pages[CurrentPage.PreviousPage].InstallPhase;
            CSIPageViewModelBase previousPage = Pages[CurrentPage.PreviousPage];

            bool result = ((installPhase != InstallPhaseType.Complete) &&
                          (installPhase != InstallPhaseType.NotInstalling) &&
                          (installPhase != InstallPhaseType.ReLaunch) &&
                          ((!previousPage.PageName.Equals("UninstallPage")) || previousPage.IsUninstalling));

            if (!result)
            {
                ViewModelLogger.LogVerbose("The InstallPhase was Complete, NotInstalling, or ReLaunch so do not run Cleanup.  Returning: false", LogCat.UI, LogVerb.Informational);
                return false;
            }
            else if (ViewModelInstallManager.IsReConnect)
            {
                ViewModelLogger.LogVerbose("We're in a ReConnect flow so don't we want to run Cleanup.  Returning: false", LogCat.UI, LogVerb.Informational);
                return false;
            }
            else
            {
                ViewModelLogger.LogVerbose("Returning: true.", LogCat.UI, LogVerb.Informational);
                return true;
            }
        }

        /// <summary>
        /// Only hides the overlay. m_disconnectingUSB is left as it is, so a running
        /// WaitOnDisconnect keeps waiting for a timer tick.
        /// </summary>
        public void DismissDisconnectUSB()
        {
            ShowDisconnectUSBOverlay = false;
            RaisePropertyChanged("ShowDisconnectUSBOverlay");
        }

        private void DisconnectUSBDevice(object sender, EventArgs e)
        {
            // Tick handler with checks in order. In a relaunch that is not reconfiguring wireless,
            // uninstalling or cleaning up after an error, the wait simply ends. Otherwise a
            // supported USB device keeps the overlay up and the wait going. Only when no device is
            // found is the timer stopped, the overlay hidden and the wait ended.
            if (IsReLaunch && !ViewModelInstallManager.IsWirelessReConfig && !CurrentPage.IsUninstall && !ErrorCleanup)
            {
                ViewModelLogger.LogVerbose("USB device is connected and we're in relaunch so bypass.", LogCat.UI, LogVerb.Informational);
                m_disconnectingUSB = false;
                CurrentPage.IsDeviceStillConnected = false;
            }
            else if (ViewModelInstallManager.IsSupportedDeviceConnectedOnUSB())
            {
                ViewModelLogger.LogVerbose("USB device is connected and we're in uninstall or error cleanup.", LogCat.UI, LogVerb.Informational);
                ShowDisconnectUSBOverlay = true;
                RaisePropertyChanged("ShowDisconnectUSBOverlay");
                m_disconnectingUSB = true;
                CurrentPage.IsDeviceStillConnected = true;
            }
            else
            {
                ViewModelLogger.LogVerbose("USB device is NOT connected or we're NOT in relaunch.", LogCat.UI, LogVerb.Informational);
                disconnectUSBTimer.Stop();
                ShowDisconnectUSBOverlay = false;
                RaisePropertyChanged("ShowDisconnectUSBOverlay");
                m_disconnectingUSB = false;
                CurrentPage.IsDeviceStillConnected = false;
            }
        }

        private void WaitOnDisconnect()
        {
            ViewModelLogger.LogVerbose("m_disconnectingUSB = " + m_disconnectingUSB, LogCat.UI, LogVerb.Informational);
            // Sets a 5000 ms interval, adds DisconnectUSBDevice to Tick and starts the timer, then
            // loops on m_disconnectingUSB with 500 ms sleeps. The first tick comes one interval
            // after Start, so the earliest the loop can end is after about ten sleeps.
            disconnectUSBTimer.Interval = TimeSpan.FromMilliseconds(5000);
            disconnectUSBTimer.Tick += DisconnectUSBDevice;
            disconnectUSBTimer.Start();
            ViewModelLogger.LogVerbose("disconnectUSBTimer started.", LogCat.UI, LogVerb.Informational);

            while (m_disconnectingUSB)
            {
                Thread.Sleep(m_threadsleepdefault);
            }

            ViewModelLogger.LogVerbose("Exiting.  m_disconnectingUSB = " + m_disconnectingUSB, LogCat.UI, LogVerb.Informational);
        }

        public void Shutdown(bool shuttingdown)
        {
            // This is the callback named on OnRequestCancel's AsyncAction attribute. False does
            // nothing; true raises RequestCancel and throws if the view has not subscribed.
            if (shuttingdown)
            {
                if (RequestCancel != null)
                {
                    RequestCancel(this, EventArgs.Empty);
                }
                else
                {
                    throw new ApplicationException("Shutdown:RequestCancel is null");
                }
            }
        }

        public void OnCancelDeclined()
        {
            // Undoes CancelInstall by clearing the cancel, closing and overlay flags. Each name is
            // raised explicitly because these auto-properties raise nothing themselves.
            IsCancelInstall = false;
            IsClosingInstall = false;
            ShowOverlay = false;
            RaisePropertyChanged("IsCancelInstall");
            RaisePropertyChanged("IsClosingInstall");
            RaisePropertyChanged("ShowOverlay");
        }
    }
}
