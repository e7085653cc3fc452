using CommonToolsCSI = IXVEVO.CommonTools.CSI;

namespace IXVEVO.InstallConfig.CSI {
    /// <summary>
    /// Plain data holder describing one installation engine. Setters do no validation, so any
    /// length or prefix rules stated in these comments are enforced, if at all, by whoever fills or
    /// reads the object.
    /// </summary>
    public class PDUEngineItem {
        /// <summary>Logical name of the engines which should begin with "jalrevio".</summary>
        private string name;
        /// <summary>Name of the engines DLL assembly which should begin with "jalrevio".</summary>
        private string assemblyName;
        /// <summary>Name of the engines class which should begin with "jalrevio".</summary>
        private string className;
        /// <summary>Version of the engine.</summary>
        private string version;
        /// <summary>Date code of the engine.</summary>
        private string dateCode;
        /// <summary>ID of the PDU type hosted by this wrapper.</summary>
        private System.Guid pduTypeID;

        /// <summary>
/// Logical name of the engines which should begin with "jalrevio". Very important: Must no exceed 31 chars because of deviceCircular buffers!
/// </summary>

        public string Name { get { return this.name; } set { this.name = value; } }
        /// <summary>
/// Name of the engines DLL assembly which should begin with "jalrevio".
/// </summary>

        public string AssemblyName { get { return this.assemblyName; } set { this.assemblyName = value; } }
        /// <summary>
/// Name of the engines class which should begin with "jalrevio".
/// </summary>

        public string ClassName { get { return this.className; } set { this.className = value; } }
        /// <summary>
/// Version of the engine like n.n.n.n.
/// </summary>

        public string Version { get { return this.version; } set { this.version = value; } }
        /// <summary>
/// Date code of the engine like yyyy-MM-dd.
/// </summary>
        public string DateCode { get { return this.dateCode; } set { this.dateCode = value; } }
        /// <summary>
/// ID of the PDU type hosted by the engine.
/// </summary>
        public System.Guid PDUTypeID { get { return this.pduTypeID; } set { this.pduTypeID = value; } }
    }

    /// <summary>
    /// Groups the per-phase action lists and driver file names of an installable element. Every
    /// list starts out null and stays null until a caller assigns one, so readers must check for
    /// null before iterating.
    /// </summary>
    public class InstallablePDUElements {
        /// <summary>List of actions served by this engine</summary>
        private System.Collections.Generic.List<PDUEngineActionItem> systemChecksActions;
        /// <summary>
        /// Each list below holds the actions for one phase. The order of items inside a list is
        /// kept as assigned, so it is the order a caller gets back when it walks the list.
        /// </summary>
        private System.Collections.Generic.List<PDUEngineActionItem> prepareToInstallActions;
        private System.Collections.Generic.List<PDUEngineActionItem> installActions;
        private System.Collections.Generic.List<PDUEngineActionItem> finishActions;
        private System.Collections.Generic.List<PDUEngineActionItem> postInstallActions;
        private System.Collections.Generic.List<PDUEngineActionItem> uninstallActions;

        /// <summary>
        /// Driver model and INF names are plain strings with no format checks here. Null means not
        /// configured.
        /// </summary>
        private string printDriverModelName;
        private string scanDriverModelName;
        private string installDriverInfFileName;
        /// <summary>
        /// Several INF files can be preloaded or uninstalled, while only a single INF name is held
        /// for install.
        /// </summary>
        private System.Collections.Generic.List<string> preloadDriverInfFileNames;
        private System.Collections.Generic.List<string> uninstallDriverInfFileNames;

        /// <summary>
        /// Property setters replace the whole list reference. A caller that keeps the old list will
        /// not see items added to the new one.
        /// </summary>
        public System.Collections.Generic.List<PDUEngineActionItem> SystemChecksActions { get { return this.systemChecksActions; } set { this.systemChecksActions = value; } }
        public System.Collections.Generic.List<PDUEngineActionItem> PrepareToInstallActions { get { return this.prepareToInstallActions; } set { this.prepareToInstallActions = value; } }
        public System.Collections.Generic.List<PDUEngineActionItem> InstallActions { get { return this.installActions; } set { this.installActions = value; } }
        public System.Collections.Generic.List<PDUEngineActionItem> FinishActions { get { return this.finishActions; } set { this.finishActions = value; } }
        public System.Collections.Generic.List<PDUEngineActionItem> PostInstallActions { get { return this.postInstallActions; } set { this.postInstallActions = value; } }
        public System.Collections.Generic.List<PDUEngineActionItem> UninstallActions { get { return this.uninstallActions; } set { this.uninstallActions = value; } }

        public string PrintDriverModelName { get { return this.printDriverModelName; } set { this.printDriverModelName = value; } }
        public string ScanDriverModelName { get { return this.scanDriverModelName; } set { this.scanDriverModelName = value; } }
        public string InstallDriverInfFileName { get { return this.installDriverInfFileName; } set { this.installDriverInfFileName = value; } }
        public System.Collections.Generic.List<string> PreloadDriverInfFileNames { get { return this.preloadDriverInfFileNames; } set { this.preloadDriverInfFileNames = value; } }
        public System.Collections.Generic.List<string> UninstallDriverInfFileNames { get { return this.uninstallDriverInfFileNames; } set { this.uninstallDriverInfFileNames = value; } }
    }

    /// <summary>
    /// Element that is run rather than installed. IsExecutedByDefault is false until set, and
    /// ExecuteActions is null until a list is assigned.
    /// </summary>
    public class ExecutablePDUElements {
        private bool isExecutedByDefault;
        private System.Collections.Generic.List<PDUEngineActionItem> executeActions;

        public bool IsExecutedByDefault { get { return isExecutedByDefault; } set { this.isExecutedByDefault = value; } }
        public System.Collections.Generic.List<PDUEngineActionItem> ExecuteActions { get { return this.executeActions; } set { this.executeActions = value; } }
    }

    /// <summary>
    /// One configured action. ActionType decides which of the many optional settings below are
    /// meaningful; the rest keep their defaults (null strings, false flags, zero numbers) and are
    /// ignored by the code that handles other action types.
    /// </summary>
    public class PDUEngineActionItem {
        private CommonToolsCSI.PDUEngineActionType actionType;

        /// <summary>
        /// Applies to bitmask. To be executed for Connection of that type. Uses bitmask. Default to 0.
        /// </summary>
        private CommonToolsCSI.DeviceConnectionType connection;

        /// <summary>
        /// Inform the engine to skip this action item while the install is running in reconnect mode
        /// </summary>
        private bool skipOnReconnect;

        /// <summary>
        /// Inform the engine to skip this action item while the install is running in HW first mode
        /// </summary>
        private bool skipOnHWFirst;

        /// <summary>
        /// Applies to copyfiles. Resides within the base app folder.
        /// </summary>
        private string copyFilesSourceFile;

        /// <summary>
        /// Applies to copyfiles. Resides within the target install directory.
        /// </summary>
        private string copyFilesToFile;

        /// <summary>
        /// Applies to copyfiles. Resides within the base app folder.
        /// </summary>
        private string copyFilesSourceDir;

        /// <summary>
        /// Applies to copyfiles. Resides within the target install directory. Folder will be created if doesn't exist
        /// </summary>
        private string copyFilesToDir;

        /// <summary>
        /// Applies to copyfiles file types wildcard list seperated by |
        /// </summary>
        private string copyFilesInclude;

        /// <summary>
        /// Applies to deletefiles. Deletes only dir, not SubDirs
        /// </summary>
        private string deleteFilesDir;

        /// <summary>
        /// Applies to deletefiles. Wildcards are allowed.
        /// </summary>
        private string deleteFilesFile;

        /// <summary>
        /// Uninstall key for Arp requests. Enables smart uninstall detection. Note that this would hide similar uninstall keys from the current app!
        /// </summary>
        private string arpKey;

        /// <summary>
        /// Display name for Arp requests.
        /// </summary>
        private string arpDisplayName;

        /// <summary>
        /// Publisher name for Arp requests.
        /// </summary>
        private string arpPublisher;

        /// <summary>
        /// Command for starting difxapi.dll
        /// </summary>
        private string dIFxCommand;

        /// <summary>
        /// Command for starting printui.dll
        /// </summary>
        private string printUICommand;

        /// <summary>
        /// Printer location name for PRINTER_INFO_2 Attributes structure (inside the PRINTER_INFO_2 structure).
        /// </summary>
        private string printUIPrinterPortName;

        /// <summary>
        /// Command for starting the scanner engine that resides in plugin dll (windows xp and others)
        /// </summary>
        private string netScanCommand;

        /// <summary>
        /// Plugin name for the scanner engine
        /// </summary>
        private string netScanPlugIn;

        /// <summary>
        /// Command for starting the printer engine that resides in plugin dll (windows xp and others)
        /// </summary>
        private string netPrintCommand;

        /// <summary>
        /// Plugin name for the printer engine
        /// </summary>
        private string netPrintPlugIn;

        /// <summary>
        /// Command for starting msiexec.exe
        /// </summary>
        private string msiExecCommand;

        /// <summary>
        /// Indicate whether to append language parameter to the command or not
        /// </summary>
        private bool msiExecAppendLangParam;

        /// <summary>
        /// Indicate whether to append printer port name parameter to the command or not
        /// </summary>
        private bool msiExecAppendPortParam;

        /// <summary>
        /// Indicate whether to append transform parameter to the command or not
        /// </summary>
        private bool msiExecAppendTransformParam;

        /// <summary>
        /// Indicate whether to show reboot message box on error return values for MSIInstExec or not
        /// </summary>
        private bool msiExecShowRebootOnError;

        /// <summary>
        /// Applies to MSIInstExec. Return value to mimic on test mode
        /// </summary>
        private int msiExecTestReturnErrorCodeValue;

        /// <summary>
        /// Applies to shortcuts. Name of shortcut
        /// </summary>
        private string shortcutName;

        /// <summary>
        /// Applies to shortcuts. Localized name of shortcut
        /// </summary>
        private string shortcutLocName;

        /// <summary>
        /// Applies to shortcuts. Destination at which to diplay the shortcut.
        /// </summary>
        private CommonToolsCSI.ShortcutDestinationType shortcutDestination;

        /// <summary>
        /// Applies to shortcuts. Executable path that is invoked when user opens shortcut
        /// </summary>
        private string shortcutExecutuable;

        /// <summary>
        /// Applies to shortcuts. Params to pass for the invocation of executable path when user opens the shortcut
        /// </summary>
        private string shortcutExecutuableParams;

        /// <summary>
        /// Applies to shortcuts. Hover description that is associated with the shortcut
        /// </summary>
        private string shortcutHoverDescription;

        /// <summary>
        /// Applies to shortcuts. Localized hover description that is associated with the shortcut
        /// </summary>
        private string shortcutLocHoverDescription;

        /// <summary>
        /// Applies to Process.Start.
        /// </summary>
        private string processStartCommand;

        /// <summary>
        /// Applies to Process.Start.
        /// </summary>
        private string processStartArguments;

        /// <summary>
        /// Applies to Process.Start. Whether to wait for return value of the process or not.
        /// </summary>
        private bool processStartWaitForReturn;

        /// <summary>
        /// Applies to Process.Start. Whether to check the return value of the process or not, and it won't be checked if ProcessStartWaitForReturn attribute is not true.
        /// </summary>
        private bool processStartCheckReturn;

        /// <summary>
        /// Applies to Process.Start. If the attribute ProcessStartCheckReturn is True, then this expected return value will be checked against the return value of the process.
        /// </summary>
        private int processStartExpectedReturn;

        /// <summary>
        /// Whether to pass install data(similar to os language, printer_name) as arguments or not.
        /// </summary>
        private bool processStartPassInstallData;

        /// <summary>
        /// Command for starting the Windows API ShellExecute
        /// </summary>
        private string shellExecuteCommand;

        /// <summary>
        /// Command for custom code path
        /// </summary>
        private string customCommand;

        /// <summary>
        /// Command for test code path
        /// </summary>
        private string testCommand;

        /// <summary>
        /// Applies to toolbars. Command for available installed product check for a toolbar
        /// </summary>
        private string installToolbarCheckCommand;

        /// <summary>
        /// Applies to toolbars. Arguments for available installed product check for a toolbar
        /// </summary>
        private string installToolbarCheckArguments;

        /// <summary>
        /// Command for starting a service
        /// </summary>
        private string serviceCommand;

        /// <summary>
        /// Name for service
        /// </summary>
        private string serviceName;

        /// <summary>
        /// Command for DevQuery
        /// </summary>
        private string devQueryCommand;

        ///// ///// ///// Attributes Below ///// ///// /////

        /// <summary>
        /// Whether this action should be visible on the wizard's reconfig dialog to the user or not
        /// </summary>
        private bool visibleOnReconfig;

        /// <summary>
        /// Not set by default, so it holds the enum's zero value until assigned.
        /// </summary>
        public CommonToolsCSI.PDUEngineActionType ActionType { get { return this.actionType; } set { this.actionType = value; } }

        /// <summary>
        /// Treated as a bitmask of connection types and defaults to the enum's zero value, so an
        /// unset item matches whatever the consumer treats as no bits set.
        /// </summary>
        public CommonToolsCSI.DeviceConnectionType Connection { get { return this.connection; } set { this.connection = value; } }

        /// <summary>
        /// The two skip flags are independent; an item can be skipped in reconnect mode, in
        /// hardware-first mode, in both or in neither.
        /// </summary>
        public bool SkipOnReconnect { get { return this.skipOnReconnect; } set { this.skipOnReconnect = value; } }

        public bool SkipOnHWFirst { get { return this.skipOnHWFirst; } set { this.skipOnHWFirst = value; } }

        /// <summary>
        /// Get/Set copyFilesSourceFile
        /// </summary>
        public string CopyFilesSourceFile { get { return this.copyFilesSourceFile; } set { this.copyFilesSourceFile = value; } }

        /// <summary>
        /// Get/Set copyFilesToFile
        /// </summary>
        public string CopyFilesToFile { get { return this.copyFilesToFile; } set { this.copyFilesToFile = value; } }

        /// <summary>
        /// Get/Set copyFilesSourceDir
        /// </summary>
        public string CopyFilesSourceDir { get { return this.copyFilesSourceDir; } set { this.copyFilesSourceDir = value; } }

        /// <summary>
        /// Get/Set copyFilesToDir
        /// </summary>
        public string CopyFilesToDir { get { return this.copyFilesToDir; } set { this.copyFilesToDir = value; } }

        /// <summary>
        /// Get/Set CopyFilesInclude
        /// </summary>
        public string CopyFilesInclude { get { return this.copyFilesInclude; } set { this.copyFilesInclude = value; } }

        /// <summary>
        /// Applies to deletefiles
        /// </summary>
        public string DeleteFilesDir { get { return this.deleteFilesDir; } set { this.deleteFilesDir = value; } }

        /// <summary>
        /// Applies to deletefiles
        /// </summary>
        public string DeleteFilesFile { get { return this.deleteFilesFile; } set { this.deleteFilesFile = value; } }

        /// <summary>
        /// When set, this key drives uninstall detection and can hide other uninstall entries of
        /// the same app with a similar key.
        /// </summary>
        public string ARPKey { get { return this.arpKey; } set { this.arpKey = value; } }

        public string ARPDisplayName { get { return this.arpDisplayName; } set { this.arpDisplayName = value; } }

        public string ARPPublisher { get { return this.arpPublisher; } set { this.arpPublisher = value; } }

        /// <summary>
        /// Command for starting difxapi.dll
        /// </summary>
        public string DIFxCommand { get { return this.dIFxCommand; } set { this.dIFxCommand = value; } }

        /// <summary>
        /// Command for starting printui.dll
        /// </summary>
        public string PrintUICommand { get { return this.printUICommand; } set { this.printUICommand = value; } }

        /// <summary>
        /// Printer location name for PRINTER_INFO_2 Attributes structure (inside the PRINTER_INFO_2 structure).
        /// </summary>
        public string PrintUIPrinterPortName { get { return this.printUIPrinterPortName; } set { this.printUIPrinterPortName = value; } }

        /// <summary>
        /// Command for starting the scanner engine that resides in plugin dll (windows xp and others)
        /// </summary>
        public string NetScanCommand { get { return this.netScanCommand; } set { this.netScanCommand = value; } }

        /// <summary>
        /// Plugin name for the scanner engine
        /// </summary>
        public string NetScanPlugIn { get { return this.netScanPlugIn; } set { this.netScanPlugIn = value; } }

        /// <summary>
        /// Command for starting the printer engine that resides in plugin dll (windows xp and others)
        /// </summary>
        public string NetPrintCommand { get { return this.netPrintCommand; } set { this.netPrintCommand = value; } }

        /// <summary>
        /// Plugin name for the printer engine
        /// </summary>
        public string NetPrintPlugIn { get { return this.netPrintPlugIn; } set { this.netPrintPlugIn = value; } }

        /// <summary>
        /// Command for starting msiexec.exe
        /// </summary>
        public string MSIExecCommand { get { return this.msiExecCommand; } set { this.msiExecCommand = value; } }

        /// <summary>
        /// Indicate whether to append language parameter t othe command or not
        /// </summary>
        public bool MSIExecAppendLangParam { get { return this.msiExecAppendLangParam; } set { this.msiExecAppendLangParam = value; } }

        /// <summary>
        /// Indicate whether to append printer port name parameter to the command or not
        /// </summary>
        public bool MSIExecAppendPortParam { get { return this.msiExecAppendPortParam; } set { this.msiExecAppendPortParam = value; } }

        /// <summary>
        /// Indicate whether to append transform parameter to the command or not
        /// </summary>
        public bool MSIExecAppendTransformParam { get { return this.msiExecAppendTransformParam; } set { this.msiExecAppendTransformParam = value; } }

        /// <summary>
        /// Indicate whether to show reboot message box on error return values for MSIInstExec or not
        /// </summary>
        public bool MSIExecShowRebootOnError { get { return this.msiExecShowRebootOnError; } set { this.msiExecShowRebootOnError = value; } }

        /// <summary>
        /// Only used in test mode, where this value is reported in place of a real installer return
        /// code. It defaults to 0.
        /// </summary>
        public int MSIExecTestReturnErrorCodeValue { get { return this.msiExecTestReturnErrorCodeValue; } set { this.msiExecTestReturnErrorCodeValue = value; } }

        #region Shortcuts
        /// <summary>
        /// Plain and localized shortcut names are kept side by side, so a caller can pick either
        /// one.
        /// </summary>
        public string ShortcutName { get { return this.shortcutName; } set { this.shortcutName = value; } }

        public string ShortcutLocName { get { return this.shortcutLocName; } set { this.shortcutLocName = value; } }

        public CommonToolsCSI.ShortcutDestinationType ShortcutDestination { get { return this.shortcutDestination; } set { this.shortcutDestination = value; } }

        public string ShortcutExecutuable { get { return this.shortcutExecutuable; } set { this.shortcutExecutuable = value; } }

        public string ShortcutExecutuableParams { get { return this.shortcutExecutuableParams; } set { this.shortcutExecutuableParams = value; } }

        public string ShortcutHoverDescription { get { return this.shortcutHoverDescription; } set { this.shortcutHoverDescription = value; } }

        public string ShortcutLocHoverDescription { get { return this.shortcutLocHoverDescription; } set { this.shortcutLocHoverDescription = value; } }
        #endregion

        #region Start Executable
        public string ProcessStartCommand { get { return this.processStartCommand; } set { this.processStartCommand = value; } }

        public string ProcessStartArguments { get { return this.processStartArguments; } set { this.processStartArguments = value; } }

        /// <summary>
        /// When this flag is false, CheckReturn and ExpectedReturn have no effect, because there is
        /// no return value to compare.
        /// </summary>
        public bool ProcessStartWaitForReturn{ get { return this.processStartWaitForReturn; } set { this.processStartWaitForReturn = value; } }

        public bool ProcessStartCheckReturn { get { return this.processStartCheckReturn; } set { this.processStartCheckReturn = value; } }

        /// <summary>
        /// Compared with the process exit code only when both WaitForReturn and CheckReturn are
        /// true. Its default of 0 means success is expected unless configured otherwise.
        /// </summary>
        public int ProcessStartExpectedReturn { get { return this.processStartExpectedReturn; } set { this.processStartExpectedReturn = value; } }

        public bool ProcessStartPassInstallData { get { return this.processStartPassInstallData; } set { this.processStartPassInstallData = value; } }

        /// <summary>
        /// Command for starting the Windows API ShellExecute
        /// </summary>
        public string ShellExecuteCommand { get { return this.shellExecuteCommand; } set { this.shellExecuteCommand = value; } }

        /// <summary>
        /// Command for custom actions
        /// </summary>
        public string CustomCommand { get { return this.customCommand; } set { this.customCommand = value; } }

        /// <summary>
        /// Command for test action
        /// </summary>
        public string TestCommand { get { return this.testCommand; } set { this.testCommand = value; } }

        /// <summary>
        /// Applies to toolbars. Command for available installed product check for a toolbar
        /// </summary>
        public string InstallToolbarCheckCommand { get { return this.installToolbarCheckCommand; } set { this.installToolbarCheckCommand = value; } }

        /// <summary>
        /// Applies to toolbars. Arguments for available installed product check for a toolbar
        /// </summary>
        public string InstallToolbarCheckArguments { get { return this.installToolbarCheckArguments; } set { this.installToolbarCheckArguments = value; } }

        /// <summary>
        /// Command and service name are stored separately; the service action needs both of them.
        /// </summary>
        public string ServiceCommand { get { return this.serviceCommand; } set { this.serviceCommand = value; } }

        public string ServiceName { get { return this.serviceName; } set { this.serviceName = value; } }

        /// <summary>
        /// Command for DevQuery
        /// </summary>
        public string DevQueryCommand { get { return this.devQueryCommand; } set { this.devQueryCommand = value; } }
        #endregion

        #region Attributes below
        /// <summary>
        /// Controls whether the wizard's reconfig dialog lists this action. It defaults to false,
        /// so an action stays hidden unless this is set.
        /// </summary>
        public bool VisibleOnReconfig { get { return this.visibleOnReconfig; } set { this.visibleOnReconfig = value; } }
        #endregion
    }
}
