/*
 * Declares the shared enumerations: result and status codes, connection state flags, kinds of
 * discovery, action and event, platform and language choices, and logging categories and
 * verbosity. Most enums pair a few base members with aliases that reuse a base value, so several
 * names compare equal and a switch can label only one of them. A member without an initializer
 * takes the previous member's value plus one, even when that previous member is an alias, so where
 * a new member goes can change later values. Only ConnectionStatusType is a bit-flag set, and
 * LogCat and LogVerb use explicit, non-contiguous numbers.
 */
using System;

namespace IXVEVO.CommonTools.CSI
{
    #region General Enums
    /// <summary>
    /// Warning is 0 and Error is 1, so a field of this type that is never assigned reads as
    /// Warning.
    /// </summary>
    public enum ErrorClassificationType { Warning = 0, Error }
    
    /// <summary>
    /// Success is 0, Error 1 and RebootRequired 2; Reboot is a second name for 2 and compares equal
    /// to RebootRequired.
    /// </summary>
    public enum MSIReturnStatusType { Success = 0, Error = 1, RebootRequired = 2,
        Reboot = RebootRequired }
    
    public enum SIReturnCode { Success = 0, Failure, SyntaxError, GeneralError }
    /// <summary>
    /// The base members take 0 through 8: Unknown 0, NotStarted 1, Started 2, FinishedSuccess 3,
    /// FinishedFailError 4, FinishedFailWarning 5, Canceled 6, GenericInformational 7,
    /// FinishedNoAction 8. Every later name aliases one of these, and Canceled and
    /// GenericInformational have no alias.
    /// </summary>
    public enum ReturnStatusType { Unknown = 0, NotStarted, Started, FinishedSuccess, FinishedFailError, FinishedFailWarning, Canceled,
        /// <summary>
        /// GenericInformational and FinishedNoAction have no initializer, so they follow Canceled
        /// as 7 and 8; an alias inserted before them would renumber them.
        /// </summary>
        GenericInformational,
        FinishedNoAction, Working = Started, NotCompleted = FinishedFailError,
        /// <summary>
        /// PENDING_USER_INTERACTION, Working and InProgress all equal Started (2), so by value a
        /// wait on the user cannot be told apart from work in progress.
        /// </summary>
        SuccessContinue = FinishedSuccess, InProgress = Started, PENDING_USER_INTERACTION = Started,
        /// <summary>
        /// FinishedInstalledReboot, PROMPT_IF_NO_ERROR and FinishedFailNotError share 5 with
        /// FinishedFailWarning, as do Warning and FinishedPartialSuccess below, so a reboot outcome
        /// has the same value as a warning.
        /// </summary>
        FinishedFailNotError = FinishedFailWarning, PROMPT_IF_NO_ERROR = FinishedFailWarning, FinishedInstalledReboot = FinishedFailWarning,
        UNKNOWN = Unknown, UnknownReturn = Unknown, Invalid = Unknown,
        NOT_STARTED = NotStarted,
        INCOMPLETE = Started,
        SUCCESS = FinishedSuccess, Success = FinishedSuccess, Successful = FinishedSuccess, GoodStatus = FinishedSuccess,
        FinishSuccess = FinishedSuccess, OK = FinishedSuccess, COMPLETE = FinishedSuccess,
        /// <summary>
        /// Error, FAILURE, FAILED and the names on the next line all map to FinishedFailError (4);
        /// UnknownError is here, not with Unknown (0).
        /// </summary>
        FAILURE = FinishedFailError, Failure = FinishedFailError, FAILED = FinishedFailError, Error = FinishedFailError,
        GENERAL_ERROR = FinishedFailError, BadStatus = FinishedFailError, UnknownError = FinishedFailError,
        Warning = FinishedFailWarning,
        /// <summary>
        /// FinishedPartialSuccess is FinishedFailWarning (5), not a success value; NoWork is
        /// FinishedNoAction (8).
        /// </summary>
        FinishedPartialSuccess = FinishedFailWarning, NoWork = FinishedNoAction }
    public enum FeatureType { Executable = 0, Installable, Disabled };
    
    /// <summary>
    /// Flags lets values be OR-ed together and printed as a comma-joined list of names; combining
    /// an alias with its target sets no new bit.
    /// </summary>
    [Flags]
    public enum ConnectionStatusType : long
    {
        /// <summary>
        /// Zero is the empty set, so a flag test against Zero, such as HasFlag(Zero), is always
        /// true.
        /// </summary>
        Zero = 0x00000000,
        /// <summary>
        /// Each named value below is a single bit; 0x8 and 0x10 are not assigned, and the long base
        /// type leaves room for bits above 0x20000000.
        /// </summary>
        NotInitialized = 0x00000001,
        WSOWSelected = 0x00000002,
        USBSOW = 0x00000004,
        USBSOWDeviceConnected = 0x00000020,
        USBSOWDeviceDoesNotHaveWireless = 0x00000040,
        USBSOWDeviceAssociated = 0x00000080,
        USBSOWAssociationFail = 0x00000100,
        USBSOWIPAddressFail = 0x00000200,
        USBSOWConfiguringProduct = 0x00000400,
        WiredOrUSB = 0x00000800,
        USBWaitingForUserDisconnect = 0x00001000,
        Network = 0x00002000,
        SelectedWireless = 0x00004000,
        PreConnectSmartInstall = 0x00008000,
        WasWireless = 0x00010000,
        WasDevNotConnected = 0x00020000,
        StartedPNP = 0x00040000,
        SmartInstallDevice = 0x00080000,
        USBDisconnectPageDisplayed = 0x00100000,
        USB_NEEDS_SWITCH = 0x00200000,
        USB_MODE_IS_CURRENTLY_SW = 0x00400000,
        USB_MODE_IS_CURRENTLY_HP = 0x00800000,
        WIFI_NEEDS_CONFIGURATION = 0x01000000,
        WirelessRequired = 0x02000000,
        CS_SC_SWITCH_TO_USBSW = 0x04000000,
        CS_SC_USBSW_DISCONNECTED = 0x08000000,
        CS_SC_USBSW_FAILED = 0x10000000,
        CS_HS_PBC_FORCE_INTERACTIVE = 0x20000000,
        /// <summary>
        /// These aliases reuse existing bits: UsbSoWConnected | WIRELESSCONNECTED equals
        /// USBSOWDeviceConnected | USBSOWDeviceAssociated, 0x20 | 0x80 = 0xA0.
        /// </summary>
        UsbSOW = USBSOW, UsbSoWConnected = USBSOWDeviceConnected, ConfiguringProduct = USBSOWConfiguringProduct,
        ASSOCIATED_WITH_THE_REQUESTED_NETWORK = USBSOWDeviceAssociated, WIRELESSCONNECTED = USBSOWDeviceAssociated,
        WIFI_INVALID_CREDENTIALS = USBSOWAssociationFail, WIFI_IP_DISCOVERY_ERROR = USBSOWIPAddressFail,
        AttemptingToDisconnect = USBWaitingForUserDisconnect,
        USBSmartInstallDevice = SmartInstallDevice, SmartInstallDetected = SmartInstallDevice,
    };

    /// <summary>
    /// Base values are IPv4Address 0, IPv6Address 1, Hostname 2, HardwareAddress 3 and All 4;
    /// TypeSmart has no initializer, follows All as 5 and has no alias.
    /// </summary>
    public enum DeviceDiscoveryType { IPv4Address = 0, IPv6Address, Hostname, HardwareAddress, All,
        TypeSmart,
        TypeIP = IPv4Address, IPv4 = IPv4Address, IP = IPv4Address, IPV4_ADDRESS = IPv4Address, ByIPAddress = IPv4Address, ProbeIPv4 = IPv4Address,
        IPv6 = IPv6Address, IPV6_ADDRESS = IPv6Address, ProbeIPv6 = IPv6Address,
        /// <summary>
        /// WINNetBIOS and LLMNR are not separate kinds; they equal Hostname (2), just as SNMP below
        /// equals All (4).
        /// </summary>
        TypeHostName = Hostname, HOSTNAME = Hostname, WINNetBIOS = Hostname, LLMNR = Hostname,
        TypeMAC = HardwareAddress, MAC = HardwareAddress, MacAddress = HardwareAddress, HARDWARE_ADDRESS = HardwareAddress,
        TypeAll = All, SNMP = All };

    public enum OptInModelType { NoOptIn, ClientSoftwareOptIn, EwsOptIn, Declined,
        OptIn, OptOut, None = NoOptIn,
        /// <summary>
        /// NoOptIn 0, ClientSoftwareOptIn 1, EwsOptIn 2, Declined 3, OptIn 4, OptOut 5; OptInVAS
        /// and OptInNoVAS alias 1 and 2, so neither equals OptIn (4).
        /// </summary>
        Unspecified = NoOptIn, OptInVAS = ClientSoftwareOptIn, OptInNoVAS = EwsOptIn };

    public enum SdiSdkLoggingLevel { NoLogging = 0, ReleaseLogging = 1, DebugLogging = 2 };

    /// <summary>
    /// GeneralEvent through Uninstall take 0 to 12 in order, and the alias lines sit between
    /// Uninstall and WirelessConnection.
    /// </summary>
    public enum StatusEventType
    {
        GeneralEvent,
        SystemCheck,
        PrepareToInstall,
        PnPConnectStart,
        PnPConnectComplete,
        PnPDisconnect,
        GetEnableDiscoveryPermission,
        NetworkConnection,
        Install,
        FinishInstall,
        PostInstall,
        Cleanup,
        Uninstall,
        PrepareToInstallStarted = PrepareToInstall, InstallStarted = Install, PostInstallStarted = PostInstall,
        CleanupStarted = Cleanup, UninstallStarted = Uninstall,
        /// <summary>
        /// With no initializer this takes UninstallStarted plus one, 12 + 1 = 13, then
        /// WsowSearchProgress is 14 and WsowComplete 15; if the alias line above ended with a lower
        /// value, these three would collide with earlier events.
        /// </summary>
        WirelessConnection,
        WsowSearchProgress,
        WsowComplete,
        SYSTEM_CHECKS = SystemCheck, CompleteSystemChecks = SystemCheck, PREPARE_TO_INSTALL = PrepareToInstall, CompletePrepareToInstall = PrepareToInstall,
        NETWORK_DEVICE_DISCOVERY = NetworkConnection, CompleteDeviceDiscovery = NetworkConnection, INSTALL = Install, CompleteInstall = Install,
        CompleteUninstall = Uninstall, CompletePostInstall = PostInstall, PnPConnect = PnPConnectStart,
        Complete = PnPConnectComplete, Connect = PnPConnectStart, ConnectModuleStatus = PnPConnectStart,
        Disconnect = PnPDisconnect, Network = NetworkConnection, NetworkDiscoveryStatus = NetworkConnection,
        WsowSearchStatus = WsowSearchProgress, WirelessData = WsowSearchProgress, WirelessDataReturn = WsowComplete
    };

    /// <summary>
    /// Base actions run from CopyFiles 0 to Test 16; DIFx, PrintUI, NetScan, NetPrint and
    /// ShellExecute have no alias.
    /// </summary>
    public enum PDUEngineActionType
    {
        CopyFiles = 0,
        DeleteFiles,
        CreateARP,
        DeleteARP,
        CreateShortcut,
        DeleteShortcut,
        DIFx,
        PrintUI,
        NetScan,
        NetPrint,
        MSIExec,
        InstallToolbarCheck,
        Service,
        ProcessStart,
        ShellExecute,
        Custom,
        Test,
        COPYFILES = CopyFiles, DELETEFILES = DeleteFiles,
        CREATEARP = CreateARP, UpdateKeyInARP = CreateARP, DELETEARP = DeleteARP, DeleteKeyInARP = DeleteARP,
        CREATESHORTCUT = CreateShortcut, CreateSysShortcut = CreateShortcut,
        DELETESHORTCUT = DeleteShortcut, DeleteSysShortcut = DeleteShortcut,
        MSIEXEC = MSIExec, TOOLBARCHECK = InstallToolbarCheck, SERVICE = Service, ModifyService = Service,
        CREATEPROCESS = ProcessStart, CustomAction = Custom, TEST = Test, TestAction = Test,
    };
    #endregion

    public enum SystemCheckClassificationType
    {
        SystemEnvirnoment = 0,
        HardDisk,
        CPU,
        Memory,
        Display,
        USB,
        Network,
        SoftwareCompatibility
    };

    /// <summary>
    /// ThirtyTwoBit 0, SixtyFourBit 1, UnsupportedError 2; ARCHUNKNOWN equals UnsupportedError, so
    /// an unknown architecture and an unsupported one share a value.
    /// </summary>
    public enum SystemArchitectureType { ThirtyTwoBit = 0, SixtyFourBit,
        UnsupportedError,
        ARCH32BIT = ThirtyTwoBit, ARCH64BIT = SixtyFourBit, ARCHUNKNOWN = UnsupportedError };
    
    /// <summary>
    /// NotConnected 0, Usb 1, WiredNetwork 2, WirelessNetwork 3; Unknown and None are 0, so an
    /// unset value and an unknown one both read as NotConnected.
    /// </summary>
    public enum DeviceConnectionType { NotConnected = 0, Usb, WiredNetwork,
        WirelessNetwork,
        NOCONNECTION = NotConnected, None = NotConnected, Unknown = NotConnected,
        USB = Usb, DirectUSB = Usb,
        WIREDNETWORK = WiredNetwork, NetworkWired = WiredNetwork, Network = WiredNetwork, NETWORK = WiredNetwork,
        WIRELESSNETWORK = WirelessNetwork, NetworkWireless = WirelessNetwork, Wireless = WirelessNetwork,
        /// <summary>
        /// USBNonSmartInstall is Usb (1), but USBWarmSOW is WirelessNetwork (3).
        /// </summary>
        USBNonSmartInstall = Usb, USBWarmSOW = WirelessNetwork }
    
    public enum ShortcutDestinationType { Startup = 0, ProgramsHp, ProgramsHpCsi,
        Desktop, StartMenu, DesktopHpCsi,
        STARTUP = Startup, AllUsersStartup = Startup,
        PROGRAMSHP = ProgramsHp, AllUsersProgramFolder = ProgramsHp,
        PROGRAMSHPCSI = ProgramsHpCsi, AllUsersProgramGroup = ProgramsHpCsi,
        DESKTOP = Desktop, AllUsersDesktop = Desktop,
        STARTMENU = StartMenu, AllUsersStartMenu = StartMenu,
        DESKTOPHPCSI = DesktopHpCsi, AllUsersDesktopFolder = DesktopHpCsi }
    
    /// <summary>
    /// Arabic is 0 and each following language adds one, through Vietnamese 37 and Unsupported 38;
    /// each takes an HPLocalizationLanguageTypeAttr with a number and two strings.
    /// </summary>
    public enum HPLocalizationLanguageType
    {
        /// <summary>
        /// Attributes sit only on the mixed-case members; the upper-case aliases share the values
        /// but carry none, so reflecting on a field found by its alias name finds no attribute.
        /// </summary>
        [HPLocalizationLanguageTypeAttr(1025, "ar", "arww")]Arabic = 0,
        [HPLocalizationLanguageTypeAttr(1026, "bg", "bgww")]Bulgarian,
        [HPLocalizationLanguageTypeAttr(1027, "ca", "caww")]Catalan,
        [HPLocalizationLanguageTypeAttr(2052, "cn", "zhcn")]ChineseSimplified,
        [HPLocalizationLanguageTypeAttr(1028, "tw", "zhtw")]ChineseTraditional,
        [HPLocalizationLanguageTypeAttr(1050, "hr", "hrww")]Croatian,
        [HPLocalizationLanguageTypeAttr(1029, "cs", "csww")]Czech,
        [HPLocalizationLanguageTypeAttr(1030, "da", "daww")]Danish,
        [HPLocalizationLanguageTypeAttr(1043, "nl", "nlww")]Dutch,
        [HPLocalizationLanguageTypeAttr(1033, "en", "enww")]English,
        [HPLocalizationLanguageTypeAttr(1061, "et", "etww")]Estonian,
        [HPLocalizationLanguageTypeAttr(1035, "fi", "fiww")]Finnish,
        [HPLocalizationLanguageTypeAttr(1036, "fr", "frww")]French,
        [HPLocalizationLanguageTypeAttr(1031, "de", "deww")]German,
        [HPLocalizationLanguageTypeAttr(1032, "el", "elww")]Greek,
        [HPLocalizationLanguageTypeAttr(1037, "he", "heww")]Hebrew,
        [HPLocalizationLanguageTypeAttr(1038, "hu", "huww")]Hungarian,
        [HPLocalizationLanguageTypeAttr(1057, "id", "idww")]Indonesian,
        [HPLocalizationLanguageTypeAttr(1040, "it", "itww")]Italian,
        [HPLocalizationLanguageTypeAttr(1041, "ja", "jaww")]Japanese,
        [HPLocalizationLanguageTypeAttr(1087, "ka", "kaww")]Kazakh,
        [HPLocalizationLanguageTypeAttr(1042, "ko", "koww")]Korean,
        [HPLocalizationLanguageTypeAttr(1062, "lv", "lvww")]Latvian,
        [HPLocalizationLanguageTypeAttr(1063, "lt", "ltww")]Lithuanian,
        [HPLocalizationLanguageTypeAttr(1044, "no", "noww")]Norwegian,
        [HPLocalizationLanguageTypeAttr(1045, "pl", "plww")]Polish,
        [HPLocalizationLanguageTypeAttr(1046, "pt", "ptww")]Portuguese,
        [HPLocalizationLanguageTypeAttr(1048, "ro", "roww")]Romanian,
        [HPLocalizationLanguageTypeAttr(1049, "ru", "ruww")]Russian,
        [HPLocalizationLanguageTypeAttr(3098, "sr", "srww")]Serbian,
        [HPLocalizationLanguageTypeAttr(1051, "sk", "skww")]Slovak,
        [HPLocalizationLanguageTypeAttr(1060, "sl", "slww")]Slovenian,
        [HPLocalizationLanguageTypeAttr(1034, "es", "esww")]Spanish,
        [HPLocalizationLanguageTypeAttr(1053, "sv", "svww")]Swedish,
        [HPLocalizationLanguageTypeAttr(1054, "th", "thww")]Thai,
        [HPLocalizationLanguageTypeAttr(1055, "tr", "trww")]Turkish,
        [HPLocalizationLanguageTypeAttr(1058, "uk", "ukww")]Ukrainian,
        [HPLocalizationLanguageTypeAttr(1066, "vi", "viww")]Vietnamese,
        /// <summary>
        /// Unsupported repeats English's arguments (1033, "en", "enww"), so reading its attribute
        /// gives the English values.
        /// </summary>
        [HPLocalizationLanguageTypeAttr(1033, "en", "enww")]Unsupported,
        ARABIC = Arabic, BULGARIAN = Bulgarian, CATALAN = Catalan, CHINESESIMPLIFIED = ChineseSimplified,
        CHINESETRADITIONAL = ChineseTraditional, CROATIAN = Croatian, CZECH = Czech, DANISH = Danish,
        DUTCH = Dutch, ENGLISH = English, ESTONIAN = Estonian, FINNISH = Finnish, FRENCH = French,
        GERMAN = German, GREEK = Greek, HEBREW = Hebrew, HUNGARIAN = Hungarian, INDONESIAN = Indonesian,
        ITALIAN = Italian, JAPANESE = Japanese, KAZAKH = Kazakh, KOREAN = Korean, LATVIAN = Latvian,
        LITHUANIAN = Lithuanian, NORWEGIAN = Norwegian, POLISH = Polish, PORTUGUESE = Portuguese,
        ROMANIAN = Romanian, RUSSIAN = Russian, SERBIAN = Serbian, SLOVAK = Slovak, SLOVENIAN = Slovenian,
        SPANISH = Spanish, SWEDISH = Swedish, THAI = Thai, TURKISH = Turkish, UKRAINIAN = Ukrainian,
        VIETNAMESE = Vietnamese,
    };
    
    public enum PostInstallExecutableType
    {
        SetAsDefault = 0,
        PrintTestPage,
        RegisterProduct,
        UpdateFirmware,
        FaxSetupWizard,
    };
    
    public enum LaunchActionItemType
    {
        URL = 0,
        File,
        Command,
        Uri = URL, Executable = File,
        /// <summary>
        /// FileNavigation is URL (0), not File (1); AddDocumentation is File and AddInstallAction
        /// is Command.
        /// </summary>
        FileNavigation = URL, LaunchHelpURL = URL, LaunchFile = File, AddDocumentation = File,
        LaunchProcess = Command, AddInstallAction = Command,
    };
    
    #region LogLevelType
    
    /// <summary>
    /// Unknown is 0 and the categories take explicit values 50 to 72, so reordering lines does not
    /// renumber them.
    /// </summary>
    public enum LogCat
    {
        Unknown = 0,
        InstallManager = 50,
        InstallTools = 51,
        InstallerConfig = 52,
        UserInterface = 53,
        PDUManager = 54,
        PDUEngine = 55,
        ConnectionManager = 56,
        USBConnection = 57,
        NetworkConnection = 58,
        WirelessConnection = 59,
        InstallerParams = 60,
        AppStart = 61,
        ProcessStart = 62,
        FileManipulator = 63,
        RegistryManipulator = 64,
        SilentUI = 65,
        Test = 66,
        DeviceCommunication = 67,
        Localization = 68,
        WirelessMarshaller = 69,
        DeviceQuery = 70,
        SWChooser = 71,
        PostInstall = 72,
        PostInstallApp = PostInstall, PostInstallManager = PostInstall,
        /// <summary>
        /// Error here is the Unknown category (0), not an error level; Default and Unclassified are
        /// also 0.
        /// </summary>
        Default = Unknown, Unclassified = Unknown, Error = Unknown,
        InstallerFlow = InstallManager, Install = InstallManager, Installation = InstallManager, INSTALLER = InstallManager,
        SystemChecks = InstallTools,
        InstallConfig = InstallerConfig, InstallData = InstallerConfig, Parsing = InstallerConfig,
        UI = UserInterface, HPBCSIUI = UserInterface, UserInterfaceModel = UserInterface, UserInterfaceView = UserInterface,
        PDU = PDUManager, PDUObjects = PDUManager,
        PDUObject = PDUEngine, PDUENGINE = PDUEngine, PDUTools = PDUEngine, PDUPrintDriver = PDUEngine,
        PrintUIDLLCommand = PDUEngine, SETUP = PDUEngine,
        Connect = ConnectionManager, Delegate = ConnectionManager,
        USB = USBConnection, PnP = USBConnection, Event = USBConnection,
        Network = NetworkConnection,
        ConnectWireless = WirelessConnection, WSODIntegration = WirelessConnection,
        SYSTEM = AppStart, LIFECYCLE = AppStart, Application = AppStart,
        DeviceComm = DeviceCommunication, DevCom = DeviceCommunication, JCL = DeviceCommunication,
        /// <summary>
        /// Wireless is DeviceCommunication (67), not WirelessConnection (59), which is reached
        /// through ConnectWireless or WSODIntegration.
        /// </summary>
        RCM = DeviceCommunication, Wireless = DeviceCommunication,
        BootCulture = Localization,
        SILENTINSTALL = SilentUI,
        WebLink = SWChooser
    }

    /// <summary>
    /// Low is 0x0a = 10, Medium 0x0f = 15 and High 0x14 = 20, so numeric comparison orders them Low
    /// &lt; Medium &lt; High.
    /// </summary>
    public enum LogVerb
    {
        Low = 0x0a,
        Medium = 0x0f,
        High = 0x14,
        Informational = Low, LogVerboseImportant = Low, TraceAndWriteToFile = Low,
        Procedure = Medium, Entry = Medium, Result = Medium, Starts = Medium,
        Debug = High, Verbose = High, ExhaustiveDebuggingInformation = High
    }
    #endregion
}
