/*
 * Runs the steps after an install: it reads the saved install data, decides which configured
 * launch items apply, and starts them as processes. The constructor calls Initialize, which loads
 * the install-data file named by the installData option and sets m_useInstallData on success. It
 * then copies launch items from the product configuration, filtering button items by the last
 * connection type. ManagedPostInstall runs each automatic item that passes CheckAndUpdateItem, and
 * a UI can call LaunchItem or HandleWebRegLaunchActionItem. Command items get default and
 * install-data parameters appended and %%Name%% tokens replaced before setup, and their options
 * are restored afterward.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using IXVEVO.CommonTools.CSI;
using IXVEVO.InstallConfig.CSI;

namespace IXVEVO.App.PostInstall
{
    /// <summary>
    /// Keeps no launch state beyond the lists and items copied from configuration during
    /// construction. Launching changes CommandOptions and URL on those shared item objects, so
    /// later launches can see changes left by earlier ones where noted below.
    /// </summary>
    public class PostInstallManager : IPostInstallManager
    {
        #region Private Members

        /// <summary>
        /// Tokens that GetSubstitutedString replaces in command options, each with the matching
        /// value from the last install. Any text of this exact %%Name%% shape in configured options
        /// is rewritten.
        /// </summary>
        private const string ProductNameRef = "%%ProductName%%";
        private const string PrinterFriendlyNameRef = "%%PrinterFriendlyName%%";
        private const string IpAddressRef = "%%IpAddress%%";
        private const string ConnectionTypeRef = "%%ConnectionType%%";
        private const string USBPrinterPortRef = "%%USBPrinterPort%%";
        private const string MacAddressRef = "%%MacAddress%%";
        private const string HostNameRef = "%%HostName%%";
        private const string WebServicesOptInSelectionRef = "%%WebServicesOptInSelection%%";
        private const string PrinterPortNameRef = "%%PrinterPortName%%";

        /// <summary>
        /// installData is the key looked up in the installer parameters to find the install-data
        /// file. The other three become the -Name=Value switches that AppendSingleParam writes into
        /// command options.
        /// </summary>
        private const string m_installDataOption = "installData";
        private const string m_printerFriendlyNameOption = "PrinterFriendlyName";
        private const string m_connectionTypeOption = "ConnectionType";
        private const string m_optInDecisionOption = "OptInDecision";

        /// <summary>
        /// Item names compared case-insensitively in CheckAndUpdateItem to pick the items that get
        /// special launch rules.
        /// </summary>
        private const string m_webServicesOptInItemName = "WebServicesOptIn";
        private const string m_productConfigItemName = "CSI Product Configuration Utility";

        private readonly ILogger m_logger;
        private readonly IInstallerConfig m_installerConfig;
        private readonly IInstallData m_installData;
        private readonly IProcessStart m_processStart;
        private readonly IInstallerParams m_installParams;
        private readonly IWebRegUrlParams m_webRegUrlParams;

        /// <summary>
        /// Set only when SetupReadData succeeds in Initialize. Every LastInstall* property checks
        /// it and returns a fixed default instead of querying m_installData when it is false.
        /// </summary>
        private bool m_useInstallData = false;

        #endregion

        #region Constructor / Initialization

        /// <summary>
        /// Stores the dependencies before calling Initialize, because Initialize reads the config,
        /// parameters and install data through these fields. All setup happens here, so the public
        /// properties are already filled when construction returns.
        /// </summary>
        public PostInstallManager(ILogger logger,
                                  IInstallerConfig installerConfig,
                                  IProcessStart processStart,
                                  IInstallData installData,
                                  IInstallerParams installparams,
                                  IWebRegUrlParams webRegUrlParams)
        {	
            m_logger = logger;
            m_installerConfig = installerConfig;
            m_processStart = processStart;
            m_installData = installData;
            m_installParams = installparams;
            m_webRegUrlParams = webRegUrlParams;
            m_logger.LogInfo("PostInstallManager started up in " + Directory.GetCurrentDirectory(), LogCat.PostInstallApp);
            Initialize();
        }

        /// <summary>
        /// Builds the public launch lists from the product configuration. When ProductInfo is null
        /// nothing is set: Title and every item list stay null and the installer parameters are not
        /// initialized.
        /// </summary>
        private void Initialize()
        {
            //*********************
            // Populate Title
            //*********************
            if (m_installerConfig.ProductInfo != null)
            {
                Title = m_installerConfig.ProductInfo.Title;

                //*********************
                // Populate PropReader stuff
                //*********************
                string installDataFile = m_installParams.GetOption(m_installDataOption);
                // A missing installData option leaves m_useInstallData false, so later
                // substitutions yield empty strings and the connection type reads as Unknown.
                if (installDataFile != null)
                {
                    if (m_installData.SetupReadData(installDataFile))
                    {
                        // The uploader and opt-in items are prepared only here, after the data
                        // loads, because their choices come from the install data. Without the
                        // data both properties stay null.
                        m_useInstallData = true;
                        m_logger.LogInfo("installData.SetupReadData() returned success.", LogCat.PostInstall);

                        SetupInstallReportUploaderItem();

                        // The opt-in item is set up only when the install data reports it as
                        // available. Otherwise PonyExpressLaunchActionItem is never assigned and
                        // stays null.
                        if (LastPonyExpressAvailable)
                        {
                            m_logger.LogVerbose("PostInstallInstallManager.PonyExpressAvailable = " + LastPonyExpressAvailable,
                                               LogCat.PostInstall,
                                               LogVerb.LogVerboseImportant);
                            SetupPonyExpressItem();
                        }
                        else
                        {
                            m_logger.LogVerbose("PostInstallInstallManager.PonyExpressAvailable = " + LastPonyExpressAvailable,
                                               LogCat.PostInstall,
                                               LogVerb.LogVerboseImportant);
                        }
                    }
                    else
                    {
                        m_logger.LogWarning("installData.SetupReadData() returned failure.", LogCat.PostInstall);
                    }
                }
                else
                {
                    m_logger.LogWarning("installDataFile is null.", LogCat.PostInstall);
                }

                //*********************
                // Populate Auto-launch list
                //*********************
                AutomaticLaunchActionItems = m_installerConfig.ProductInfo.PimAutomaticLaunchActionItems;

                //*********************
                // Populate Button list
                //*********************
                if (m_installerConfig.ProductInfo.PimButtonLaunchActionItems != null)
                {
                    // Button items are filtered against the connection type, which depends on
                    // m_useInstallData. That is why this runs after the install-data load above.
                    PopulateButtonLaunchActionItems();
                }

                //*********************
                // Populate ePrint Web Site
                //*********************
                EPrintWebSiteLaunchActionItem = m_installerConfig.ProductInfo.PimEPrintWebSiteLaunchActionItem;

                //*********************
                // Populate WebReg
                //*********************
                WebRegLaunchActionItem = m_installerConfig.ProductInfo.PimWebRegLaunchActionItem;

                //****************************
                // Initialize the InstallParams for Logging
                //****************************
                m_installParams.Initialize(false);
            }
        }

        //************************************************************
        private void SetupInstallReportUploaderItem()
        {
            // Cleared first so the property is null unless the user chose to upload the install
            // report. When chosen, the item is taken from InstallationInfo and left unmodified.
            InstallReportUploaderLaunchActionItem = null;
            if (LastInstallUploadInstallReportSelection)
            {
                InstallReportUploaderLaunchActionItem = m_installerConfig.InstallationInfo.InstallReportUploaderItem;
                m_logger.LogInfo("UploadInstallReportSelection = true.  Uploader to be launched.", LogCat.PostInstall);
            }
            m_logger.LogInfo("InstallReportUploaderLaunchActionItem = " + InstallReportUploaderLaunchActionItem, LogCat.PostInstall);
        }

        //************************************************************
        private void SetupPonyExpressItem()
        {
            PonyExpressLaunchActionItem = null;
            if (LastPonyExpressSelection)
            {
                PonyExpressLaunchActionItem = m_installerConfig.InstallationInfo.PonyExpressSelectionItem;
                // Both branches hand out the same configured item and differ only in the yes/no
                // flag. With a ModelSeriesName of Series 100, the opted-in options become
                // /installoptin yes /prod "Series 100". These options overwrite whatever the
                // configuration held, on the shared item object.
                PonyExpressLaunchActionItem.CommandOptions = "/installoptin yes " +
                                                             "/prod \"" + m_installerConfig.ProductInfo.ModelSeriesName + "\"";
                m_logger.LogInfo("PonyExpressSelection = true.  User opted in.", LogCat.PostInstall);
            }
            else
            {
                PonyExpressLaunchActionItem = m_installerConfig.InstallationInfo.PonyExpressSelectionItem;
                PonyExpressLaunchActionItem.CommandOptions = "/installoptin no " + 
                                                             "/prod \"" + m_installerConfig.ProductInfo.ModelSeriesName + "\"";
                m_logger.LogInfo("PonyExpressSelection = false.  User opted out.", LogCat.PostInstall);
            }
            m_logger.LogInfo("PonyExpressLaunchActionItem = " + PonyExpressLaunchActionItem, LogCat.PostInstall);
        }

        //************************************************************
        private void PopulateButtonLaunchActionItems()
        {
            // A new list each call. An item is kept when it is reachable and either has a null
            // SupportedConnections or lists the current connection type. An item with an empty
            // list is never kept, and unreachable items are only logged.
            ButtonLaunchActionItems = new List<LaunchActionItem>();

            //*********************
            // Try to match up the Connection Type to the Supported Connection Type
            //    If it is Button
            //*********************
            foreach (LaunchActionItem item in m_installerConfig.ProductInfo.PimButtonLaunchActionItems)
            {
                if (item.IsReachable)
                {
                    if (item.SupportedConnections != null)
                    {
                        if (item.SupportedConnections.Count > 0)
                        {
                            // Read once, outside the loop. Without install data this is Unknown,
                            // so only items that list Unknown match. The break stops after the
                            // first match, so an item that lists the same connection twice is
                            // added once.
                            var currentConnection = LastInstallConnectionType;
                            foreach (var connectionItem in item.SupportedConnections.Where(conn => currentConnection.Equals(conn)))
                            {
                                m_logger.LogInfo("Connection: " + connectionItem + " is called out as a supported connection for this item.", LogCat.PostInstall);
                                m_logger.LogInfo("Button Launch Action Item " +
                                                  item.Name +
                                                  " will be displayed.  Localized: " +
                                                  item.NameLoc,
                                                  LogCat.PostInstall);
                                ButtonLaunchActionItems.Add(item);
                                break;
                            }
                        }
                    }
                    else
                    {
                        //*********************
                        // If no supported connection is defined, add the output item.
                        //*********************
                        m_logger.LogInfo("Button Launch Action Item " +
                                          item.Name +
                                          " will be displayed.  Localized: " +
                                          item.NameLoc,
                                     LogCat.PostInstall);
                        ButtonLaunchActionItems.Add(item);
                    }
                }
                else
                {
                    m_logger.LogWarning("Button Launch Action Item " +
                                         item.Name +
                                         " is not reachable, and will not be displayed.  Check path and filename.",
                                         LogCat.PostInstall);
                }
            }
        }

        #endregion

        #region Public Properties

        public string Title { get; private set; }

        /// <summary>
        /// Taken as-is from ProductInfo. Filtering happens at launch time, when ManagedPostInstall
        /// passes each entry through CheckAndUpdateItem.
        /// </summary>
        public List<LaunchActionItem> AutomaticLaunchActionItems { get; set; }

        public List<LaunchActionItem> ButtonLaunchActionItems { get; set; }

        public List<LaunchActionItem> CheckBoxLaunchActionItems { get; set; }
        
        public LaunchActionItem EPrintWebSiteLaunchActionItem { get; set; }

        //*********************
        public LaunchActionItem WebRegLaunchActionItem { get; set; }

        /// <summary>
        /// False while ManagedPostInstall runs and true once its loop ends, including when nothing
        /// was launched. It stays false until that method is first called.
        /// </summary>
        public bool IsManagedPostInstallComplete { get; set; }

        public LaunchActionItem InstallReportUploaderLaunchActionItem { get; set; }

        public LaunchActionItem PonyExpressLaunchActionItem { get; set; }
        #endregion

        #region Public Methods

        //*********************
        public void ManagedPostInstall()
        {
            // Runs synchronously on the caller's thread. Each item is launched with
            // waitForCommandToComplete true, so automatic command items finish one after another
            // before the next item is checked.
            m_logger.LogInfo("Running ManagedPostInstall() on current thread.", LogCat.PostInstallApp);
            IsManagedPostInstallComplete = false;
            int launchedItemCount = 0;

            //*********************
            // Fire all the auto launch action items
            //*********************
            if (AutomaticLaunchActionItems != null)
            {
                m_logger.LogInfo("Automatically launching " + AutomaticLaunchActionItems.Count + " items...", LogCat.PostInstall);
                foreach (LaunchActionItem item in AutomaticLaunchActionItems)
                {
                    if (CheckAndUpdateItem(item))
                    {
                        m_logger.InstallReportInfo("PostInstallLaunchItem=" + item.Name);
                        m_logger.PerfReportTrace("Enter PostInstall Launch " + item.Name, false);
                        // The count includes every item that passed CheckAndUpdateItem, even if
                        // LaunchItem then fails, because the returned status is not checked.
                        launchedItemCount++;
                        LaunchItem(item, false, true);
                    }
                }
            }

            IsManagedPostInstallComplete = true;
            m_logger.LogInfo("ManagedPostInstall() is complete.  Items launched = " + launchedItemCount, LogCat.PostInstallApp);
        }

        //*********************
        public void Shutdown()
        {
            // Raises RequestShutdown only when a handler is attached, so an empty event is never
            // invoked. The handler receives this manager as the sender.
            if (RequestShutdown != null)
            {
                m_logger.LogInfo("Requesting shutdown.", LogCat.PostInstallApp);
                RequestShutdown(this, EventArgs.Empty);
            }
            else
            {
                m_logger.LogInfo("No one is subscribed to RequestShutdown event.", LogCat.PostInstallApp);
            }
        }

        //*********************
        public ReturnStatusType LaunchItem(LaunchActionItem item, bool launchedFromUI)
        {
            // UI-style entry point that never waits for command items to finish.
            return LaunchItem(item, launchedFromUI, false);
        }

        /// <summary>
        /// Returns OK unless the item is null or an exception other than Win32Exception is thrown.
        /// A Win32Exception from setup or start is logged with a path hint and still yields OK. An
        /// unreachable item is skipped and also yields OK.
        /// </summary>
        public ReturnStatusType LaunchItem(LaunchActionItem item, bool launchedFromUI, bool waitForCommandToComplete)
        {
            ReturnStatusType rst = ReturnStatusType.OK;
            //*********************
            // Validity checks
            //*********************
            if (item != null)
            {
                // When neither name is set, a name such as Command_3f2a9 is built from the action
                // type and the first five characters of a new GUID, so log lines can tell items
                // apart. The generated name is stored on the item and kept for later launches.
                if (item.Name.IsNull() && item.NameLoc.IsNull())
                {
                    item.Name = item.ActionType + "_" + Guid.NewGuid().ToString().Substring(0, 5);
                }

                // Uri items launch their URL and Executable items their FileName. Command and any
                // other type leave appPath null and take the command branch below. So does a Uri
                // or Executable item whose path fails IsNotNull.
                string appPath = null;
                switch(item.ActionType)
                {
                    case LaunchActionItemType.Uri:
                        {
                            appPath = item.URL;
                            break;
                        }
                    case LaunchActionItemType.Executable:
                        {
                            appPath = item.FileName;
                            break;
                        }
                    case LaunchActionItemType.Command:
                    default:
                        {
                            break;
                        }
                }
                try
                {
                    //*********************
                    // Make sure the item is reachable
                    //*********************
                    if (item.IsReachable)
                    {
                        //*********************
                        // Handle possible substitution in URL and FILENAMES
                        //*********************
                        if (appPath.IsNotNull())
                        {
                            // URL and executable items are set up with no arguments. Only command
                            // items carry options.
                            string arguments = string.Empty;

                            m_logger.LogInfo("Calling ProcessStart.Setup(): processName = " + appPath + ", arguments = " + arguments, LogCat.PostInstallApp);
                            m_processStart.Setup(appPath, arguments);
                        }
                        else
                        {
                            // The command branch builds the options and calls the three-argument
                            // Setup itself.
                            ProcessCommandLaunchActionItem(item);
                        }
                        LogActionItemInfo(item);
                        if (launchedFromUI)
                        {
                            m_logger.LogInfo("Launching from U/I.  Setting up PSI appropriately.",
                                              LogCat.PostInstallApp);
                            //*********************
                            // If this is an OCUI, run normal, 
                            //*********************
                            m_processStart.PSI.WindowStyle = ProcessWindowStyle.Normal;
                            // ProcessStartInfo allows stream redirection only when UseShellExecute
                            // is false, so turning shell execute on goes together with turning
                            // both redirections off. These values are applied after Setup and
                            // before Start, so they are the ones in effect when the process
                            // starts.
                            m_processStart.PSI.CreateNoWindow = false;
                            m_processStart.PSI.UseShellExecute = true;
                            m_processStart.PSI.RedirectStandardError = false;
                            m_processStart.PSI.RedirectStandardOutput = false;
                        }
                        
                        m_logger.LogInfo("Calling ProcessStart.Start()", LogCat.PostInstallApp);
                        m_processStart.Start();
                        m_logger.LogInfo("ProcessStart.Start() has returned.", LogCat.PostInstallApp);

                        //*********************
                        // If we're launching a command file, wait for it to complete before proceeding
                        //*********************
                        if (item.ActionType.Equals(LaunchActionItemType.Command))
                        {
                            // Only command items can be waited on. URL and executable launches
                            // return right after Start whatever this flag says.
                            if (waitForCommandToComplete)
                            {
                                m_logger.LogInfo("Waiting for " + item.Name + " to complete.", LogCat.PostInstallApp);
                                // Blocks until the started command ends, which is what serializes
                                // the automatic items in ManagedPostInstall.
                                m_processStart.WaitForCompletion();
                                m_logger.LogInfo("ProcessStart.WaitForCompletion() has returned.", LogCat.PostInstallApp);
                            }
                            else
                            {
                                m_logger.LogInfo("NOT Waiting for " + item.Name + " to complete.", LogCat.PostInstallApp);
                            }
                        }
                    }
                    else
                    {
                        m_logger.LogInfo("Item" + item.Name + " is not reachable. ", LogCat.PostInstallApp);
                    }
                }
                catch (Win32Exception e)
                {
                    m_logger.LogError(e.Message, LogCat.PostInstallApp | LogCat.Error);
                    m_logger.LogError("Verify that the path and file name for the LaunchActionItem specified in InstallerConfig matches the file for this item.", LogCat.PostInstallApp | LogCat.Error);
                }
                catch (Exception e)
                {
                    m_logger.LogError("Exception caught attempting to launch " + item.Name + " (" + e.Message + ")", LogCat.PostInstallApp);
                    m_logger.LogError(e, LogCat.PostInstallApp);
                    // Only this general catch changes the status. The Win32Exception catch above
                    // leaves rst as OK.
                    rst = ReturnStatusType.UnknownError;
                }
            }
            else
            {
                m_logger.LogWarning("launchActionItem is null.  ", LogCat.PostInstallApp);
                rst = ReturnStatusType.UnknownError;
            }
            return rst;
        }

        public void HandleWebRegLaunchActionItem()
        {
            // Without install data the friendly name is empty, so the URL is left as configured
            // and the item still launches.
            string printerFriendlyName = LastInstallPrinterFriendlyName;
            if (!string.IsNullOrEmpty(printerFriendlyName))
            {
                m_logger.LogInfo("Retrieving URL params for WebReg.", LogCat.PostInstall);
                string urlParams = m_webRegUrlParams.GetWebRegUrlParams(printerFriendlyName);
                if (!string.IsNullOrEmpty(urlParams))
                {
                    // Appends to the URL stored on WebRegLaunchActionItem itself, so each call
                    // adds the params to the URL left by the previous call. With a base URL U and
                    // params P, the URL becomes UP after one call and UPP after two.
                    var sb = new StringBuilder(WebRegLaunchActionItem.URL);
                    sb.Append(urlParams);
                    WebRegLaunchActionItem.URL = sb.ToString();
                    m_logger.LogInfo("Appended params onto URL, new URL = " + WebRegLaunchActionItem.URL, LogCat.PostInstall);
                }
                else
                {
                    m_logger.LogInfo("Unable to retrieve params from device, URL = " + WebRegLaunchActionItem.URL, LogCat.PostInstall);
                }
            }
            else
            {
                m_logger.LogInfo("printerFriendlyName is null or empty.", LogCat.PostInstall);
            }

            // Launched as if from the UI, so the shell opens it in a normal window whether or not
            // params were added.
            LaunchItem(WebRegLaunchActionItem, true);
        }

        #endregion

        #region Event(s) and Event Handler(s)

        /// <summary>
        /// Raised by Shutdown; owners attach here to close the application.
        /// </summary>
        public event EventHandler RequestShutdown;

		#endregion

        #region Private Methods

        /// <summary>
        /// Logs the fields that matter for the item's type. Types other than the three listed log
        /// only the name line.
        /// </summary>
        private void LogActionItemInfo(LaunchActionItem item)
        {
            m_logger.LogInfo("Launching item: " + item.Name +
                                " (Type = " + item.ActionType + ")", LogCat.PostInstallApp);
            switch (item.ActionType)
            {
                case LaunchActionItemType.Command:
                    {
                        m_logger.LogInfo("   item.Command = " + item.Command, LogCat.PostInstallApp);
                        m_logger.LogInfo("   item.CommandPath = " + item.CommandPath, LogCat.PostInstallApp);
                        m_logger.LogInfo("   item.CommandOptions = " + item.CommandOptions, LogCat.PostInstallApp);
                        break;
                    }
                case LaunchActionItemType.Executable:
                    {
                        m_logger.LogInfo("   item.FileName = " + item.FileName, LogCat.PostInstallApp);
                        break;
                    }
                case LaunchActionItemType.Uri:
                    {
                        m_logger.LogInfo("   item.URL = " + item.URL, LogCat.PostInstallApp);
                        break;
                    }
            }
        }

        //*********************
        private void ProcessCommandLaunchActionItem(LaunchActionItem item)
        {
            // Saved so the appended and substituted options apply to this launch only. Restoring
            // them at the end keeps repeated launches from stacking parameters. If Setup throws,
            // the restore is skipped and the item keeps the expanded options.
            string originalCommandOptions = item.CommandOptions;
            if (item.CommandAppendDefaultParams)
            {
                // Default params go first, then install-data params. The command line therefore
                // reads: configured options, the installer's command string, then -ConnectionType
                // and -PrinterFriendlyName.
                AppendDefaultParams(item);
            }

            if (item.CommandAppendInstallDataParams)
            {
                AppendInstallDataParams(item);
            }

            //append has been done, now we need to substitute any string
            if (!string.IsNullOrEmpty(item.CommandOptions))
            {
                // Substitution runs after appending, so tokens inside appended values are replaced
                // too. For example, options /h %%HostName%% with a host name of srv1 become /h
                // srv1, followed by any appended params.
                item.CommandOptions = GetSubstitutedString(item.CommandOptions);
            }           
          
            m_logger.LogInfo("Calling ProcessStart.Setup(): workingStartUpDir = " + item.CommandPath 
                                + ", processName = " + item.Command
                                + ", arguments = " + item.CommandOptions,
                                LogCat.PostInstallApp);
            // The three-argument Setup takes the working directory first, then the command and its
            // options.
            m_processStart.Setup(item.CommandPath, item.Command, item.CommandOptions);
            item.CommandOptions = originalCommandOptions;
        }

        //*********************
        private void AppendInstallDataParams(LaunchActionItem item)
        {
            // StringBuilder treats a null CommandOptions as empty. The item therefore ends with an
            // empty string rather than null, even when nothing is appended because install data is
            // not in use.
            var sb = new StringBuilder(item.CommandOptions);

            m_logger.LogInfo("m_useInstallData = " + m_useInstallData, LogCat.PostInstall);

            if (m_useInstallData)
            {
                m_logger.LogInfo("Appending InstallData params...", LogCat.PostInstallApp);
                //***********************
                // ConnectionType params
                //***********************
                AppendSingleParam(sb,
                                  m_connectionTypeOption,
                                  LastInstallConnectionType.ToString());

                // The friendly name is wrapped in double quotes so a name with spaces stays one
                // argument, for example -PrinterFriendlyName="Office Printer". An empty name adds
                // no switch.
                string printerFriendlyName = LastInstallPrinterFriendlyName;
                if (!string.IsNullOrEmpty(printerFriendlyName))
                {
                    string printerFriendlyNameFinal = "\"" + printerFriendlyName + "\"";
                    AppendSingleParam(sb,
                                      m_printerFriendlyNameOption,
                                      printerFriendlyNameFinal);
                }
                else
                {
                    m_logger.LogInfo("printerFriendlyName is null or empty.", LogCat.PostInstallApp);
                }
            }

            item.CommandOptions = sb.ToString();
            m_logger.LogInfo("item.CommandOptions = " + item.CommandOptions, LogCat.PostInstall);
        }

        //*********************
        private void AppendDefaultParams(LaunchActionItem item)
        {
            // Always inserts a space before the installer's command string, so null options become
            // a string that starts with a space.
            m_logger.LogInfo("Appending Default params...", LogCat.PostInstallApp);
            //***********************
            // Default params
            //***********************
            var sb = new StringBuilder(item.CommandOptions)
                .Append(" ")
                .Append(m_installParams.GetCommandString());
            item.CommandOptions = sb.ToString();
        }

        //*********************
        private void AppendSingleParam(StringBuilder options, string paramName, string paramValue)
        {
            // Writes " -name=value" with a leading space. The value is neither quoted nor escaped
            // here, so callers quote values that may hold spaces. For example, ConnectionType and
            // Wireless give " -ConnectionType=Wireless".
            options.Append(" ")
                   .Append("-")
                   .Append(paramName)
                   .Append("=")
                   .Append(paramValue);
        }

        //*********************
        private string GetSubstitutedString(string inputString)
        {
            // Null input is returned as null. Any other string passes through each token check
            // below.
            string outputString = inputString;

            // return if null
            if (null == inputString)
                return outputString;

            if (inputString.IsNotNull())
            {
                m_logger.LogInfo("Searching this input string for any substitutions: " + inputString, LogCat.PostInstall);
                // Tokens are replaced one after another in this fixed order, so a value inserted
                // by an earlier step that holds a later token is replaced as well. Without install
                // data every string value is empty, so each token is simply removed.
                if (outputString.Contains(ProductNameRef))
                {
                    outputString = outputString.Replace(ProductNameRef, LastInstallProductName);
                    m_logger.LogInfo("Substituted string is: " + outputString, LogCat.PostInstall);
                }
                if (outputString.Contains(PrinterFriendlyNameRef))
                {
                    outputString = outputString.Replace(PrinterFriendlyNameRef, LastInstallPrinterFriendlyName);
                    m_logger.LogInfo("Substituted string is: " + outputString, LogCat.PostInstall);
                }
                if (outputString.Contains(IpAddressRef))
                {
                    outputString = outputString.Replace(IpAddressRef, LastInstallIpAddress);
                    m_logger.LogInfo("Substituted string is: " + outputString, LogCat.PostInstall);
                }
                if (outputString.Contains(USBPrinterPortRef))
                {
                    outputString = outputString.Replace(USBPrinterPortRef, LastInstallUSBPrinterPort);
                    m_logger.LogInfo("Substituted string is: " + outputString, LogCat.PostInstall);
                }
                if (outputString.Contains(MacAddressRef))
                {
                    outputString = outputString.Replace(MacAddressRef, LastInstallMacAddress);
                    m_logger.LogInfo("Substituted string is: " + outputString, LogCat.PostInstall);
                }
                if (outputString.Contains(HostNameRef))
                {
                    outputString = outputString.Replace(HostNameRef, LastInstallHostName);
                    m_logger.LogInfo("Substituted string is: " + outputString, LogCat.PostInstall);
                }
                if (outputString.Contains(PrinterPortNameRef))
                {
                    outputString = outputString.Replace(PrinterPortNameRef, LastInstallPrinterPortName);
                    m_logger.LogInfo("Substituted string is: " + outputString, LogCat.PostInstall);
                }
                if (outputString.Contains(ConnectionTypeRef))
                {
                    // Connection type and opt-in are enums, inserted by their names through
                    // ToString. Without install data they become Unknown and Unspecified.
                    outputString = outputString.Replace(ConnectionTypeRef, LastInstallConnectionType.ToString());
                    m_logger.LogInfo("Substituted string is: " + outputString, LogCat.PostInstall);
                }
                if (outputString.Contains(WebServicesOptInSelectionRef))
                {
                    outputString = outputString.Replace(WebServicesOptInSelectionRef, LastInstallWebServicesOptInSelection.ToString());
                    m_logger.LogInfo("Substituted string is: " + outputString, LogCat.PostInstall);
                }
            }
            return outputString;
        }

        //*********************
        private bool CheckAndUpdateItem(LaunchActionItem item)
        {
            // Starts as true. Items matching neither special name, items with a null name, and
            // items whose checks throw before a decision are all launched. Exceptions are logged
            // and do not change a result already set.
            bool result = true;
            try
            {
                if ((item.Name != null))
                {
                    // Both sides are upper-cased with the invariant culture, making the name match
                    // case-insensitive.
                    if (item.Name.ToUpperInvariant().Equals(m_webServicesOptInItemName.ToUpperInvariant()))
                    {
                        m_logger.LogInfo("Item.Name = \"" + item.Name + "\" has been detected.", LogCat.PostInstall);
                        //*********Special treatement for WSOI
                        //* Due to the back-end service not accepting the Optin=A value 
                        //*    or the USB connection request, we are forced to avoid launching
                        //*    the WSOI executable with those parameters.  This code handles the 
                        //*    neccessary replacements.
                        //*********
                        if (!LastInstallConnectionType.Equals(DeviceConnectionType.DirectUSB))
                        {
                            StringBuilder sb = new StringBuilder(item.CommandOptions);

                            m_logger.LogInfo("m_useInstallData = " + m_useInstallData, LogCat.PostInstall);

                            // Without install data no decision switch is added and the item
                            // launches with its configured options. The switch written here stays
                            // on the item's CommandOptions, unlike the parameters added inside
                            // LaunchItem, so checking the same item again appends it again.
                            if (m_useInstallData)
                            {
                                OptInModelType optIn = m_installData.GetLastInstallWebServicesOptInSelection();
                                m_logger.LogInfo("Opt-In selection value = \"" + optIn + "\" has been detected.", LogCat.PostInstall);
                                switch (optIn)
                                {
                                    case OptInModelType.OptInVAS:
                                    case OptInModelType.OptInNoVAS:
                                        {
                                            // Example: an OptInVAS selection appends "
                                            // -OptInDecision=OptInVAS" to the options, and
                                            // OptInNoVAS appends " -OptInDecision=OptInNoVAS".
                                            AppendSingleParam(sb,
                                                              m_optInDecisionOption,
                                                              optIn == OptInModelType.OptInVAS ? "OptInVAS" : "OptInNoVAS");
                                            item.CommandOptions = sb.ToString();
                                            m_logger.LogInfo("Item.CommandOptions = \"" + item.CommandOptions + "\"", LogCat.PostInstall);
                                            break;
                                        }
                                    case OptInModelType.Declined:
                                        {
                                            m_logger.LogInfo("Item will not be executed since customer declined.", LogCat.PostInstall);
                                            result = false;
                                            break;
                                        }
                                    // Unspecified and any unlisted value launch the item
                                    // unchanged.
                                    case OptInModelType.Unspecified:
                                    default:
                                        {
                                            break;
                                        }
                                }
                            }
                        }
                        else
                        {
                            // A DirectUSB connection always suppresses this item. Without install
                            // data the connection type is Unknown, so this branch is not taken.
                            m_logger.LogInfo("USB connection, Not Launching " + item.Name, LogCat.PostInstall);
                            result = false;
                        }
                    }
                    else if (item.Name.ToUpperInvariant().Equals(m_productConfigItemName.ToUpperInvariant()))
                    {
                        m_logger.LogInfo("Item.Name = \"" + item.Name + "\" has been detected.", LogCat.PostInstall);
                        // The product configuration item launches only when the installed instance
                        // is judged wireless-capable.
                        if (DoesInstanceSupportWireless())
                        {
                            m_logger.LogInfo("Wireless Connection supported, Launching " + item.Name, LogCat.PostInstall);
                        }
                        else
                        {
                            m_logger.LogInfo("Wireless Connection NOT supported, Not Launching " + item.Name, LogCat.PostInstall);
                            result = false;
                        }
                    }

                }
            }
            catch (Exception e)
            {
                m_logger.LogError(e, LogCat.PostInstall);
            }

            m_logger.LogInfo("Returning: " + result, LogCat.PostInstall);
            return result;
        }

        //*********************
        private bool DoesInstanceSupportWireless()
        {
            //*********************
            // Updated to check the INSTALLDATA.ini si_connections entry first.  If it does not exist, it will
            //    then check the InstallerConfig and see if the installed instance is wireless or not
            if(m_installData != null)
            {
                // Reads si_connections from m_installData without checking m_useInstallData. W in
                // any case means wireless, and N or U means not wireless. An empty value or any
                // other value falls through to the configuration check.
                if (!string.IsNullOrEmpty(m_installData.GetLastInstallSiConnectionsParam()))
                {
                    var connectionResult = m_installData.GetLastInstallSiConnectionsParam().ToUpperInvariant();

                    if (connectionResult.Equals("W"))
                    {
                        return true;
                    }
                    else if (connectionResult.Equals("N") || connectionResult.Equals("U"))
                    {
                        return false;
                    }
                }
            }

            if (m_installerConfig.ConnectionItems != null)
            {
                // Fallback: true if any configured connection item is Wireless. A null list gives
                // false.
                return m_installerConfig.ConnectionItems.Any(connItem => connItem.ConnectionType.Equals(DeviceConnectionType.Wireless));

            }
            return false;
        }

        #endregion

        #region Private Properties

        //*********************
        private DeviceConnectionType LastInstallConnectionType
        {
            // Each LastInstall* property below follows this pattern: query m_installData only when
            // loading succeeded, otherwise return a fixed default. The defaults are Unknown, an
            // empty string, Unspecified or false.
            get
            {
                if (m_useInstallData)
                {
                    return m_installData.GetLastInstallConnectionType();
                }
                else
                {
                    return DeviceConnectionType.Unknown;
                }
            }
        }

        //*********************
        private string LastInstallPrinterFriendlyName
        {
            get
            {
                if (m_useInstallData)
                {
                    return m_installData.GetLastInstallPrinterFriendlyName();
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        //*********************
        private string LastInstallUSBPrinterPort
        {
            get
            {
                if (m_useInstallData)
                {
                    return m_installData.GetLastInstallUSBPrinterPort();
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        //*********************
        private string LastInstallIpAddress
        {
            get
            {
                if (m_useInstallData)
                {
                    return m_installData.GetLastInstallIpAddress();
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        //*********************
        private string LastInstallMacAddress
        {
            get
            {
                if (m_useInstallData)
                {
                    return m_installData.GetLastInstallMacAddress();
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        //*********************
        private string LastInstallHostName
        {
            get
            {
                if (m_useInstallData)
                {
                    return m_installData.GetLastInstallHostName();
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        //*********************
        private OptInModelType LastInstallWebServicesOptInSelection
        {
            get
            {
                if (m_useInstallData)
                {
                    return m_installData.GetLastInstallWebServicesOptInSelection();
                }
                else
                {
                    return OptInModelType.Unspecified;
                }
            }
        }

        //*********************
        private string LastInstallPrinterPortName
        {
            get
            {
                if (m_useInstallData)
                {
                    return m_installData.GetLastInstallPrinterPortName();
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        //*********************
        private string LastInstallProductName
        {
            get
            {
                if (m_useInstallData)
                {
                    return m_installData.GetLastInstallProductName();
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        //*********************
        private bool LastInstallUploadInstallReportSelection
        {
            // The boolean selections default to false, so without install data no uploader or
            // opt-in item is set up.
            get
            {
                if (m_useInstallData)
                {
                    return m_installData.GetLastInstallUploadInstallReportSelection();
                }
                return false;
            }
        }

        //*********************
        private bool LastPonyExpressSelection
        {
            get
            {
                if (m_useInstallData)
                {
                    return m_installData.GetLastInstallPonyExpressSelection();
                }
                return false;
            }
        }

        //*********************
        private bool LastPonyExpressAvailable
        {
            // Gates SetupPonyExpressItem in Initialize. When this is false,
            // PonyExpressLaunchActionItem stays null.
            get
            {
                if (m_useInstallData)
                {
                    return m_installData.GetLastInstallPonyExpressAvailable();
                }
                return false;
            }
        }

        #endregion
    }
}
