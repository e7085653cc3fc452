namespace IXVEVO.XMLSchemaObjects.CSI
{
    /// <summary>
    /// Values serialize by name (USB, WIREDNETWORK, WIRELESSNETWORK). The underlying values follow
    /// declaration order with USB as 0, so a field of this type that was never set reads as USB.
    /// </summary>
    [System.SerializableAttribute()]
    public enum cfgDeviceConnectionType
    {
        USB,
        WIREDNETWORK,
        WIRELESSNETWORK
    }

    /// <summary>
    /// Adds one element level: a property of this type named EULA produces
    /// &lt;EULA&gt;&lt;cfgLaunchActionItem&gt;…&lt;/cfgLaunchActionItem&gt;&lt;/EULA&gt;. The outer
    /// name comes from the holding property and the inner one from the property name here.
    /// DesignerCategory("code") stops Visual Studio from opening the class in the component
    /// designer.
    /// </summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class cfgLaunchActionItemContainer
    {
        private cfgLaunchActionItem cfgLaunchActionItemField;

        public cfgLaunchActionItem cfgLaunchActionItem { get { return this.cfgLaunchActionItemField; } set { this.cfgLaunchActionItemField = value; } }
    }

    /// <summary>
    /// Can be a document root with no namespace. IsNullable false means a null root is not written
    /// as an xsi:nil element. XmlSerializer writes elements in property declaration order, so
    /// reordering members changes the output and can break validation against a schema sequence.
    /// </summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class cfgInstallationInfo
    {
        private string installPathPrefixField;
        private string installDataPathPrefixField;
        private string installDataFileNameField;
        private string regKeyBaseField;
        private string manufacturerField;
        private string preloadExeStringField;
        private string uninstallArgsStringField;
        private string forcedUninstallArgsStringField;
        private string wirelessReconfigArgsStringField;
        private string connectAnotherArgsStringField;
        private string installerEventNameField;
        private int threadTimeoutSecondsField;
        private int prepareToInstallThreadTimeoutSecondsField;
        private bool prepareToInstallThreadTimeoutSecondsFieldSpecified;
        private int pnPThreadTimeOutSecondsField;
        private bool pnPThreadTimeOutSecondsFieldSpecified;
        private int installThreadTimeoutSecondsField;
        private bool installThreadTimeoutSecondsFieldSpecified;
        /// <summary>
        /// Like the other plain bools without a Specified flag, this is always written and reads as
        /// false when absent.
        /// </summary>
        private bool showCustomerFriendlyExceptionMessageField;
        private cfgInstallationInfoLocalizedContent localizedContentField;
        private cfgInstallationInfoHelpContent helpContentField;
        private cfgInstallationInfoInstallerLaunchActionItems installerLaunchActionItemsField;

        public string InstallPathPrefix { get { return this.installPathPrefixField; } set { this.installPathPrefixField = value; } }
        public string InstallDataPathPrefix { get { return this.installDataPathPrefixField; } set { this.installDataPathPrefixField = value; } }
        public string InstallDataFileName { get { return this.installDataFileNameField; } set { this.installDataFileNameField = value; } }
        public string RegKeyBase { get { return this.regKeyBaseField; } set { this.regKeyBaseField = value; } }
        public string Manufacturer { get { return this.manufacturerField; } set { this.manufacturerField = value; } }
        public string PreloadExeString { get { return this.preloadExeStringField; } set { this.preloadExeStringField = value; } }
        public string UninstallArgsString { get { return this.uninstallArgsStringField; } set { this.uninstallArgsStringField = value; } }
        public string ForcedUninstallArgsString { get { return this.forcedUninstallArgsStringField; } set { this.forcedUninstallArgsStringField = value; } }
        public string WirelessReconfigArgsString { get { return this.wirelessReconfigArgsStringField; } set { this.wirelessReconfigArgsStringField = value; } }
        public string ConnectAnotherArgsString { get { return this.connectAnotherArgsStringField; } set { this.connectAnotherArgsStringField = value; } }
        public string InstallerEventName { get { return this.installerEventNameField; } set { this.installerEventNameField = value; } }
        /// <summary>
        /// This timeout has no Specified companion, so it is always written and reads as 0 when the
        /// element is absent. Unlike the three timeouts below, a missing value cannot be detected
        /// here.
        /// </summary>
        public int ThreadTimeoutSeconds { get { return this.threadTimeoutSecondsField; } set { this.threadTimeoutSecondsField = value; } }
        public int PrepareToInstallThreadTimeoutSeconds { get { return this.prepareToInstallThreadTimeoutSecondsField; } set { this.prepareToInstallThreadTimeoutSecondsField = value; } }
        /// <summary>
        /// XmlSerializer pairs this flag with PrepareToInstallThreadTimeoutSeconds by its name. The
        /// element is written only when the flag is true, and reading sets the flag true only when
        /// the element is present. XmlIgnore keeps the flag itself out of the XML. Renaming either
        /// member without the other breaks the pairing, and a missing element then reads as 0 that
        /// can't be told apart from an explicit 0.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PrepareToInstallThreadTimeoutSecondsSpecified { get { return this.prepareToInstallThreadTimeoutSecondsFieldSpecified; } set { this.prepareToInstallThreadTimeoutSecondsFieldSpecified = value; } }
        public int PnPThreadTimeOutSeconds { get { return this.pnPThreadTimeOutSecondsField; } set { this.pnPThreadTimeOutSecondsField = value; } }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PnPThreadTimeOutSecondsSpecified { get { return this.pnPThreadTimeOutSecondsFieldSpecified; } set { this.pnPThreadTimeOutSecondsFieldSpecified = value; } }
        public int InstallThreadTimeoutSeconds { get { return this.installThreadTimeoutSecondsField; } set { this.installThreadTimeoutSecondsField = value; } }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool InstallThreadTimeoutSecondsSpecified { get { return this.installThreadTimeoutSecondsFieldSpecified; } set { this.installThreadTimeoutSecondsFieldSpecified = value; } }
        public bool ShowCustomerFriendlyExceptionMessage { get { return this.showCustomerFriendlyExceptionMessageField; } set { this.showCustomerFriendlyExceptionMessageField = value; } }
        public cfgInstallationInfoLocalizedContent LocalizedContent { get { return this.localizedContentField; } set { this.localizedContentField = value; } }
        public cfgInstallationInfoHelpContent HelpContent { get { return this.helpContentField; } set { this.helpContentField = value; } }
        public cfgInstallationInfoInstallerLaunchActionItems InstallerLaunchActionItems { get { return this.installerLaunchActionItemsField; } set { this.installerLaunchActionItemsField = value; } }
    }

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class cfgInstallationInfoLocalizedContent
    {
        private cfgLaunchActionItemContainer eULAField;
        private cfgLaunchActionItemContainer privacyInfoField;
        private cfgLaunchActionItemContainer internetInfoField;
        private cfgLaunchActionItemContainer prepareToInstallContentField;

        public cfgLaunchActionItemContainer EULA { get { return this.eULAField; } set { this.eULAField = value; } }
        public cfgLaunchActionItemContainer PrivacyInfo { get { return this.privacyInfoField; } set { this.privacyInfoField = value; } }
        public cfgLaunchActionItemContainer InternetInfo { get { return this.internetInfoField; } set { this.internetInfoField = value; } }
        public cfgLaunchActionItemContainer PrepareToInstallContent { get { return this.prepareToInstallContentField; } set { this.prepareToInstallContentField = value; } }
    }

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class cfgInstallationInfoHelpContent
    {
        private cfgLaunchActionItem[] helpContentItemsField;

        /// <summary>
        /// XmlArrayItem puts the items inside a HelpContentItems wrapper, each as
        /// &lt;cfgLaunchActionItem&gt;. A null array omits the wrapper on write. An empty wrapper
        /// reads as a zero-length array rather than null, so callers must handle both. IsNullable
        /// false means null entries are not emitted as xsi:nil elements.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute("cfgLaunchActionItem", IsNullable = false)]
        public cfgLaunchActionItem[] HelpContentItems { get { return this.helpContentItemsField; } set { this.helpContentItemsField = value; } }
    }

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class cfgInstallationInfoInstallerLaunchActionItems
    {
        private cfgLaunchActionItemContainer installReportUploaderField;
        private cfgLaunchActionItemContainer ponyExpressField;

        public cfgLaunchActionItemContainer InstallReportUploader { get { return this.installReportUploaderField; } set { this.installReportUploaderField = value; } }
        public cfgLaunchActionItemContainer PonyExpress { get { return this.ponyExpressField; } set { this.ponyExpressField = value; } }
    }

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class cfgLocalizationLanguageType
    {
        private cfgLocalizationLanguageTypeName nameField;

        /// <summary>
        /// Name is an attribute with no Specified flag. It is therefore always written, and an
        /// element without it reads as ARABIC, the enum's zero value.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public cfgLocalizationLanguageTypeName Name { get { return this.nameField; } set { this.nameField = value; } }
    }

    /// <summary>
    /// Serialized by member name, so text such as "ENGLISH" maps to ENGLISH (underlying value 9 by
    /// position). Text that matches no member makes deserialization throw. Removing or renaming a
    /// member breaks files that use the old name.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public enum cfgLocalizationLanguageTypeName
    {
        ARABIC,
        BULGARIAN,
        CATALAN,
        CHINESESIMPLIFIED,
        CHINESETRADITIONAL,
        CROATIAN,
        CZECH,
        DANISH,
        DUTCH,
        ENGLISH,
        ESTONIAN,
        FINNISH,
        FRENCH,
        GERMAN,
        GREEK,
        HEBREW,
        HUNGARIAN,
        INDONESIAN,
        ITALIAN,
        JAPANESE,
        KAZAKH,
        KOREAN,
        LATVIAN,
        LITHUANIAN,
        NORWEGIAN,
        POLISH,
        PORTUGUESE,
        ROMANIAN,
        RUSSIAN,
        SERBIAN,
        SLOVAK,
        SLOVENIAN,
        SPANISH,
        SWEDISH,
        THAI,
        TURKISH,
        UKRAINIAN,
        VIETNAMESE
    }

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class cfgNavPageItem
    {
        private cfgLaunchActionItem[] cfgLaunchActionItemField;
        private string nameField;
        private string nameLocField;
        private string ifField;
        private string notIfField;

        /// <summary>
        /// XmlElement on an array drops the wrapper: each item is a direct
        /// &lt;cfgLaunchActionItem&gt; child of cfgNavPageItem, next to the attributes below.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("cfgLaunchActionItem")]
        public cfgLaunchActionItem[] cfgLaunchActionItem { get { return this.cfgLaunchActionItemField; } set { this.cfgLaunchActionItemField = value; } }
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name { get { return this.nameField; } set { this.nameField = value; } }
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string NameLoc { get { return this.nameLocField; } set { this.nameLocField = value; } }
        /// <summary>
        /// If and NotIf are plain string attributes; null omits them on write, and their content is
        /// not parsed or checked in this type.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string If { get { return this.ifField; } set { this.ifField = value; } }
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string NotIf { get { return this.notIfField; } set { this.notIfField = value; } }
    }

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class cfgSystemConditionItems
    {
        private cfgSystemConditionItem[] cfgSystemConditionItemField;

        /// <summary>
        /// Items are repeated &lt;cfgSystemConditionItem&gt; children with no wrapper, so one root
        /// holds any number of conditions, each naming itself through its Name attribute.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("cfgSystemConditionItem")]
        public cfgSystemConditionItem[] cfgSystemConditionItem { get { return this.cfgSystemConditionItemField; } set { this.cfgSystemConditionItemField = value; } }
    }

    /// <summary>
    /// Every numeric requirement here has a Specified flag, so an absent element means "not set"
    /// rather than 0. Compare a value only when its flag is true, or a missing MinRAM would act as
    /// a requirement of 0.
    /// </summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class cfgSystemConditionItem
    {
        private int currentOSPlatformField;
        private bool currentOSPlatformFieldSpecified;
        private int currentOSVersionMajorField;
        private bool currentOSVersionMajorFieldSpecified;
        private int currentOSVersionMinorField;
        private bool currentOSVersionMinorFieldSpecified;
        private uint currentOSVersionSuiteMaskField;
        private bool currentOSVersionSuiteMaskFieldSpecified;
        private int currentOSVersionProductTypeField;
        private bool currentOSVersionProductTypeFieldSpecified;
        private int currentOSVersionServicePackField;
        private bool currentOSVersionServicePackFieldSpecified;
        private int minOSVersionMajorField;
        private bool minOSVersionMajorFieldSpecified;
        private int minOSVersionMinorField;
        private bool minOSVersionMinorFieldSpecified;
        private int minOSVersionProductTypeField;
        private bool minOSVersionProductTypeFieldSpecified;
        private int minOSVersionServicePackField;
        private bool minOSVersionServicePackFieldSpecified;
        private string currentArchitectureField;
        private string currentLanguageField;
        private long minRAMField;
        private bool minRAMFieldSpecified;
        private ulong minDiskSpaceField;
        private bool minDiskSpaceFieldSpecified;
        private int minScreenResXField;
        private bool minScreenResXFieldSpecified;
        private int minScreenResYField;
        private bool minScreenResYFieldSpecified;
        private string nameField;

        public int CurrentOSPlatform { get { return this.currentOSPlatformField; } set { this.currentOSPlatformField = value; } }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CurrentOSPlatformSpecified { get { return this.currentOSPlatformFieldSpecified; } set { this.currentOSPlatformFieldSpecified = value; } }
        public int CurrentOSVersionMajor { get { return this.currentOSVersionMajorField; } set { this.currentOSVersionMajorField = value; } }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CurrentOSVersionMajorSpecified { get { return this.currentOSVersionMajorFieldSpecified; } set { this.currentOSVersionMajorFieldSpecified = value; } }
        public int CurrentOSVersionMinor { get { return this.currentOSVersionMinorField; } set { this.currentOSVersionMinorField = value; } }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CurrentOSVersionMinorSpecified { get { return this.currentOSVersionMinorFieldSpecified; } set { this.currentOSVersionMinorFieldSpecified = value; } }
        /// <summary>
        /// The suite mask is a uint parsed as decimal text. Values must lie in 0..4294967295, and
        /// hex text such as "0x10" is rejected.
        /// </summary>
        public uint CurrentOSVersionSuiteMask { get { return this.currentOSVersionSuiteMaskField; } set { this.currentOSVersionSuiteMaskField = value; } }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CurrentOSVersionSuiteMaskSpecified { get { return this.currentOSVersionSuiteMaskFieldSpecified; } set { this.currentOSVersionSuiteMaskFieldSpecified = value; } }
        public int CurrentOSVersionProductType { get { return this.currentOSVersionProductTypeField; } set { this.currentOSVersionProductTypeField = value; } }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CurrentOSVersionProductTypeSpecified { get { return this.currentOSVersionProductTypeFieldSpecified; } set { this.currentOSVersionProductTypeFieldSpecified = value; } }
        public int CurrentOSVersionServicePack { get { return this.currentOSVersionServicePackField; } set { this.currentOSVersionServicePackField = value; } }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CurrentOSVersionServicePackSpecified { get { return this.currentOSVersionServicePackFieldSpecified; } set { this.currentOSVersionServicePackFieldSpecified = value; } }
        public int MinOSVersionMajor { get { return this.minOSVersionMajorField; } set { this.minOSVersionMajorField = value; } }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MinOSVersionMajorSpecified { get { return this.minOSVersionMajorFieldSpecified; } set { this.minOSVersionMajorFieldSpecified = value; } }
        public int MinOSVersionMinor { get { return this.minOSVersionMinorField; } set { this.minOSVersionMinorField = value; } }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MinOSVersionMinorSpecified { get { return this.minOSVersionMinorFieldSpecified; } set { this.minOSVersionMinorFieldSpecified = value; } }
        public int MinOSVersionProductType { get { return this.minOSVersionProductTypeField; } set { this.minOSVersionProductTypeField = value; } }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MinOSVersionProductTypeSpecified { get { return this.minOSVersionProductTypeFieldSpecified; } set { this.minOSVersionProductTypeFieldSpecified = value; } }
        public int MinOSVersionServicePack { get { return this.minOSVersionServicePackField; } set { this.minOSVersionServicePackField = value; } }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MinOSVersionServicePackSpecified { get { return this.minOSVersionServicePackFieldSpecified; } set { this.minOSVersionServicePackFieldSpecified = value; } }
        /// <summary>
        /// CurrentArchitecture and CurrentLanguage have no flag; null means the element was absent,
        /// and nothing here checks their content.
        /// </summary>
        public string CurrentArchitecture { get { return this.currentArchitectureField; } set { this.currentArchitectureField = value; } }
        public string CurrentLanguage { get { return this.currentLanguageField; } set { this.currentLanguageField = value; } }
        public long MinRAM { get { return this.minRAMField; } set { this.minRAMField = value; } }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MinRAMSpecified { get { return this.minRAMFieldSpecified; } set { this.minRAMFieldSpecified = value; } }
        /// <summary>
        /// MinDiskSpace is ulong: text such as "-1", or anything above 18446744073709551615, makes
        /// deserialization throw. MinRAM above is a long and does accept negatives.
        /// </summary>
        public ulong MinDiskSpace { get { return this.minDiskSpaceField; } set { this.minDiskSpaceField = value; } }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MinDiskSpaceSpecified { get { return this.minDiskSpaceFieldSpecified; } set { this.minDiskSpaceFieldSpecified = value; } }
        public int MinScreenResX { get { return this.minScreenResXField; } set { this.minScreenResXField = value; } }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MinScreenResXSpecified { get { return this.minScreenResXFieldSpecified; } set { this.minScreenResXFieldSpecified = value; } }
        public int MinScreenResY { get { return this.minScreenResYField; } set { this.minScreenResYField = value; } }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MinScreenResYSpecified { get { return this.minScreenResYFieldSpecified; } set { this.minScreenResYFieldSpecified = value; } }
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name { get { return this.nameField; } set { this.nameField = value; } }
    }

    /// <summary>
    /// All three lists use the same item element name, "Condition"; only the wrapper element name
    /// (BlockConditions, SupportedConditions, MinimumOnlyConditions) tells them apart. Moving a
    /// Condition between wrappers changes which list it lands in.
    /// </summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class cfgSystemCheckConditions
    {
        private cfgSystemCheckConditionsCondition[] blockConditionsField;
        private cfgSystemCheckConditionsCondition1[] supportedConditionsField;
        private cfgSystemCheckConditionsCondition2[] minimumOnlyConditionsField;

        [System.Xml.Serialization.XmlArrayItemAttribute("Condition", IsNullable = false)]
        public cfgSystemCheckConditionsCondition[] BlockConditions { get { return this.blockConditionsField; } set { this.blockConditionsField = value; } }
        [System.Xml.Serialization.XmlArrayItemAttribute("Condition", IsNullable = false)]
        public cfgSystemCheckConditionsCondition1[] SupportedConditions { get { return this.supportedConditionsField; } set { this.supportedConditionsField = value; } }
        [System.Xml.Serialization.XmlArrayItemAttribute("Condition", IsNullable = false)]
        public cfgSystemCheckConditionsCondition2[] MinimumOnlyConditions { get { return this.minimumOnlyConditionsField; } set { this.minimumOnlyConditionsField = value; } }
    }

    /// <summary>
    /// The three Condition types have identical members, so each list has the same XML shape: a
    /// Condition element carrying only Name and ErrorMessageLoc attributes.
    /// </summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class cfgSystemCheckConditionsCondition
    {
        private string nameField;
        private string errorMessageLocField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name { get { return this.nameField; } set { this.nameField = value; } }
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ErrorMessageLoc { get { return this.errorMessageLocField; } set { this.errorMessageLocField = value; } }
    }

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class cfgSystemCheckConditionsCondition1
    {
        private string nameField;
        private string errorMessageLocField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name { get { return this.nameField; } set { this.nameField = value; } }
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ErrorMessageLoc { get { return this.errorMessageLocField; } set { this.errorMessageLocField = value; } }
    }

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class cfgSystemCheckConditionsCondition2
    {
        private string nameField;
        private string errorMessageLocField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name { get { return this.nameField; } set { this.nameField = value; } }
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ErrorMessageLoc { get { return this.errorMessageLocField; } set { this.errorMessageLocField = value; } }
    }

    /// <summary>
    /// Of the bools here, only IsInternetComponent has a Specified flag. The others are always
    /// written and read as false when their element is absent, so "absent" and "false" cannot be
    /// told apart.
    /// </summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class cfgPDUItem
    {
        private string assemblyNameField;
        private string classNameField;
        private string versionField;
        private string dateCodeField;
        private string pDUIDField;
        private string pDUTypeIDField;
        private bool isCustomerVisibleAtInstallField;
        private bool isCustomerVisiblePostInstallField;
        private bool isCriticalField;
        private bool isSelectedByDefaultField;
        private bool isIndividuallySelectableField;
        private bool isInternetComponentField;
        private bool isInternetComponentFieldSpecified;
        private string pDUDataPathField;
        private bool isToolbarField;
        private cfgPDUItemPDUElements pDUElementsField;
        private string[] cfgPDUDependenciesField;
        private string nameField;
        private string nameLocField;
        private string ifField;
        private string notIfField;

        public string AssemblyName { get { return this.assemblyNameField; } set { this.assemblyNameField = value; } }
        public string ClassName { get { return this.classNameField; } set { this.classNameField = value; } }
        public string Version { get { return this.versionField; } set { this.versionField = value; } }
        public string DateCode { get { return this.dateCodeField; } set { this.dateCodeField = value; } }
        public string PDUID { get { return this.pDUIDField; } set { this.pDUIDField = value; } }
        public string PDUTypeID { get { return this.pDUTypeIDField; } set { this.pDUTypeIDField = value; } }
        public bool IsCustomerVisibleAtInstall { get { return this.isCustomerVisibleAtInstallField; } set { this.isCustomerVisibleAtInstallField = value; } }
        public bool IsCustomerVisiblePostInstall { get { return this.isCustomerVisiblePostInstallField; } set { this.isCustomerVisiblePostInstallField = value; } }
        public bool IsCritical { get { return this.isCriticalField; } set { this.isCriticalField = value; } }
        public bool IsSelectedByDefault { get { return this.isSelectedByDefaultField; } set { this.isSelectedByDefaultField = value; } }
        public bool IsIndividuallySelectable { get { return this.isIndividuallySelectableField; } set { this.isIndividuallySelectableField = value; } }
        public bool IsInternetComponent { get { return this.isInternetComponentField; } set { this.isInternetComponentField = value; } }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IsInternetComponentSpecified { get { return this.isInternetComponentFieldSpecified; } set { this.isInternetComponentFieldSpecified = value; } }
        public string PDUDataPath { get { return this.pDUDataPathField; } set { this.pDUDataPathField = value; } }
        public bool IsToolbar { get { return this.isToolbarField; } set { this.isToolbarField = value; } }
        public cfgPDUItemPDUElements PDUElements { get { return this.pDUElementsField; } set { this.pDUElementsField = value; } }
        /// <summary>
        /// Dependencies are plain strings in
        /// &lt;cfgPDUDependencies&gt;&lt;cfgPDUDependency&gt;…&lt;/cfgPDUDependency&gt;&lt;/cfgPDUDependencies&gt;.
        /// Nothing here rejects duplicates or names that match no item.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute("cfgPDUDependency", IsNullable = false)]
        public string[] cfgPDUDependencies { get { return this.cfgPDUDependenciesField; } set { this.cfgPDUDependenciesField = value; } }
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name { get { return this.nameField; } set { this.nameField = value; } }
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string NameLoc { get { return this.nameLocField; } set { this.nameLocField = value; } }
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string If { get { return this.ifField; } set { this.ifField = value; } }
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string NotIf { get { return this.notIfField; } set { this.notIfField = value; } }
    }

    /// <summary>
    /// Adds one more level: PDUElements holds a single cfgInstallablePDUElements element, so a null
    /// check is needed at each step when walking down.
    /// </summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class cfgPDUItemPDUElements
    {
        private cfgInstallablePDUElements cfgInstallablePDUElementsField;

        public cfgInstallablePDUElements cfgInstallablePDUElements { get { return this.cfgInstallablePDUElementsField; } set { this.cfgInstallablePDUElementsField = value; } }
    }

    /// <summary>
    /// The six action lists share the item element name cfgPDUEngineActionItem; only the wrapper
    /// name decides which list an item is read into. A missing wrapper leaves its list null, not
    /// empty.
    /// </summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class cfgInstallablePDUElements
    {
        private cfgPDUEngineActionItem[] systemChecksActionsField;
        private cfgPDUEngineActionItem[] prepareToInstallActionsField;
        private cfgPDUEngineActionItem[] installActionsField;
        private cfgPDUEngineActionItem[] finishActionsField;
        private cfgPDUEngineActionItem[] postInstallActionsField;
        private cfgPDUEngineActionItem[] uninstallActionsField;
        private string printDriverModelNameField;
        private string scanDriverModelNameField;
        private cfgInfFileName[] infFileNamesField;

        [System.Xml.Serialization.XmlArrayItemAttribute("cfgPDUEngineActionItem", IsNullable = false)]
        public cfgPDUEngineActionItem[] SystemChecksActions { get { return this.systemChecksActionsField; } set { this.systemChecksActionsField = value; } }
        [System.Xml.Serialization.XmlArrayItemAttribute("cfgPDUEngineActionItem", IsNullable = false)]
        public cfgPDUEngineActionItem[] PrepareToInstallActions { get { return this.prepareToInstallActionsField; } set { this.prepareToInstallActionsField = value; } }
        [System.Xml.Serialization.XmlArrayItemAttribute("cfgPDUEngineActionItem", IsNullable = false)]
        public cfgPDUEngineActionItem[] InstallActions { get { return this.installActionsField; } set { this.installActionsField = value; } }
        [System.Xml.Serialization.XmlArrayItemAttribute("cfgPDUEngineActionItem", IsNullable = false)]
        public cfgPDUEngineActionItem[] FinishActions { get { return this.finishActionsField; } set { this.finishActionsField = value; } }
        [System.Xml.Serialization.XmlArrayItemAttribute("cfgPDUEngineActionItem", IsNullable = false)]
        public cfgPDUEngineActionItem[] PostInstallActions { get { return this.postInstallActionsField; } set { this.postInstallActionsField = value; } }
        [System.Xml.Serialization.XmlArrayItemAttribute("cfgPDUEngineActionItem", IsNullable = false)]
        public cfgPDUEngineActionItem[] UninstallActions { get { return this.uninstallActionsField; } set { this.uninstallActionsField = value; } }
        public string PrintDriverModelName { get { return this.printDriverModelNameField; } set { this.printDriverModelNameField = value; } }
        public string ScanDriverModelName { get { return this.scanDriverModelNameField; } set { this.scanDriverModelNameField = value; } }
        [System.Xml.Serialization.XmlArrayItemAttribute("cfgInfFileName", IsNullable = false)]
        public cfgInfFileName[] InfFileNames { get { return this.infFileNamesField; } set { this.infFileNamesField = value; } }
    }

    /// <summary>
    /// The file name is the element's text, and the flags and conditions are attributes:
    /// &lt;cfgInfFileName LeaveInDriverStore="true"&gt;name.inf&lt;/cfgInfFileName&gt;. A type may
    /// have only one XmlText member.
    /// </summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class cfgInfFileName
    {
        private string ifField;
        private string notIfField;
        private bool leaveInDriverStoreField;
        private bool leaveInDriverStoreFieldSpecified;
        private bool isDriverInstallFileField;
        private bool isDriverInstallFileFieldSpecified;
        private string valueField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string If { get { return this.ifField; } set { this.ifField = value; } }
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string NotIf { get { return this.notIfField; } set { this.notIfField = value; } }
        /// <summary>
        /// Bool attributes accept "true", "false", "1" or "0", and other text throws. The attribute
        /// is written only when LeaveInDriverStoreSpecified is true.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool LeaveInDriverStore { get { return this.leaveInDriverStoreField; } set { this.leaveInDriverStoreField = value; } }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LeaveInDriverStoreSpecified { get { return this.leaveInDriverStoreFieldSpecified; } set { this.leaveInDriverStoreFieldSpecified = value; } }
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool IsDriverInstallFile { get { return this.isDriverInstallFileField; } set { this.isDriverInstallFileField = value; } }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IsDriverInstallFileSpecified { get { return this.isDriverInstallFileFieldSpecified; } set { this.isDriverInstallFileFieldSpecified = value; } }
        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value { get { return this.valueField; } set { this.valueField = value; } }
    }

    /// <summary>
    /// One flat type covers every action kind. Nothing in this type ties a field to an ActionType,
    /// so fields unrelated to the chosen action can still be set, and they are written whenever
    /// they are non-null. Optional value-type settings each carry a Specified flag; strings are
    /// simply omitted when null.
    /// </summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class cfgPDUEngineActionItem
    {
        private cfgPDUEngineActionItemActionType actionTypeField;
        private string connectionField;
        private bool skipOnReconnectField;
        private bool skipOnReconnectFieldSpecified;
        private bool skipOnHWFirstField;
        private bool skipOnHWFirstFieldSpecified;
        private bool visibleOnReconfigField;
        private bool visibleOnReconfigFieldSpecified;
        private string copyFilesSourceFileField;
        private string copyFilesToFileField;
        private string copyFilesSourceDirField;
        private string copyFilesToDirField;
        private string copyFilesIncludeField;
        private string deleteFilesDirField;
        private string deleteFilesFileField;
        private string aRPKeyField;
        private string aRPPublisherField;
        private string aRPDisplayNameField;
        private string shortcutNameField;
        private string shortcutLocNameField;
        private string shortcutDestinationField;
        private string shortcutExecutuableField;
        private string shortcutExecutuableParamsField;
        private string shortcutHoverDescriptionField;
        private string shortcutLocHoverDescriptionField;
        private string dIFxCommandField;
        private string mSIExecCommandField;
        private bool mSIExecAppendLangParamField;
        private bool mSIExecAppendLangParamFieldSpecified;
        private bool mSIExecShowRebootOnErrorField;
        private bool mSIExecShowRebootOnErrorFieldSpecified;
        private int mSIExecTestReturnErrorCodeValueField;
        private bool mSIExecTestReturnErrorCodeValueFieldSpecified;
        private bool mSIExecAppendPortParamField;
        private bool mSIExecAppendPortParamFieldSpecified;
        private bool mSIExecAppendTransformParamField;
        private bool mSIExecAppendTransformParamFieldSpecified;
        private string printUICommandField;
        private string printUIPrinterPortNameField;
        private string netScanCommandField;
        private string netScanPlugInField;
        private string netPrintCommandField;
        private string netPrintPlugInField;
        private string processStartCommandField;
        private string processStartArgumentsField;
        private bool processStartWaitForReturnField;
        private bool processStartWaitForReturnFieldSpecified;
        private bool processStartCheckReturnField;
        private bool processStartCheckReturnFieldSpecified;
        private int processStartExpectedReturnField;
        private bool processStartExpectedReturnFieldSpecified;
        private bool processStartPassInstallDataField;
        private bool processStartPassInstallDataFieldSpecified;
        private string shellExecuteCommandField;
        private string customCommandField;
        private string testCommandField;
        private string installToolbarCheckCommandField;
        private string installToolbarCheckArgumentsField;
        private string serviceNameField;
        private string serviceCommandField;
        private string ifField;
        private string notIfField;

        /// <summary>
        /// ActionType is a reference to the wrapper type, not the enum itself, so a null check
        /// comes before reading cfgPDUEngineActionType.
        /// </summary>
        public cfgPDUEngineActionItemActionType ActionType { get { return this.actionTypeField; } set { this.actionTypeField = value; } }
        public string Connection { get { return this.connectionField; } set { this.connectionField = value; } }
        public bool SkipOnReconnect { get { return this.skipOnReconnectField; } set { this.skipOnReconnectField = value; } }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SkipOnReconnectSpecified { get { return this.skipOnReconnectFieldSpecified; } set { this.skipOnReconnectFieldSpecified = value; } }
        public bool SkipOnHWFirst { get { return this.skipOnHWFirstField; } set { this.skipOnHWFirstField = value; } }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SkipOnHWFirstSpecified { get { return this.skipOnHWFirstFieldSpecified; } set { this.skipOnHWFirstFieldSpecified = value; } }
        public bool VisibleOnReconfig { get { return this.visibleOnReconfigField; } set { this.visibleOnReconfigField = value; } }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool VisibleOnReconfigSpecified { get { return this.visibleOnReconfigFieldSpecified; } set { this.visibleOnReconfigFieldSpecified = value; } }
        public string CopyFilesSourceFile { get { return this.copyFilesSourceFileField; } set { this.copyFilesSourceFileField = value; } }
        public string CopyFilesToFile { get { return this.copyFilesToFileField; } set { this.copyFilesToFileField = value; } }
        public string CopyFilesSourceDir { get { return this.copyFilesSourceDirField; } set { this.copyFilesSourceDirField = value; } }
        public string CopyFilesToDir { get { return this.copyFilesToDirField; } set { this.copyFilesToDirField = value; } }
        public string CopyFilesInclude { get { return this.copyFilesIncludeField; } set { this.copyFilesIncludeField = value; } }
        public string DeleteFilesDir { get { return this.deleteFilesDirField; } set { this.deleteFilesDirField = value; } }
        public string DeleteFilesFile { get { return this.deleteFilesFileField; } set { this.deleteFilesFileField = value; } }
        public string ARPKey { get { return this.aRPKeyField; } set { this.aRPKeyField = value; } }
        public string ARPPublisher { get { return this.aRPPublisherField; } set { this.aRPPublisherField = value; } }
        public string ARPDisplayName { get { return this.aRPDisplayNameField; } set { this.aRPDisplayNameField = value; } }
        public string ShortcutName { get { return this.shortcutNameField; } set { this.shortcutNameField = value; } }
        public string ShortcutLocName { get { return this.shortcutLocNameField; } set { this.shortcutLocNameField = value; } }
        public string ShortcutDestination { get { return this.shortcutDestinationField; } set { this.shortcutDestinationField = value; } }
        public string ShortcutExecutuable { get { return this.shortcutExecutuableField; } set { this.shortcutExecutuableField = value; } }
        public string ShortcutExecutuableParams { get { return this.shortcutExecutuableParamsField; } set { this.shortcutExecutuableParamsField = value; } }
        public string ShortcutHoverDescription { get { return this.shortcutHoverDescriptionField; } set { this.shortcutHoverDescriptionField = value; } }
        public string ShortcutLocHoverDescription { get { return this.shortcutLocHoverDescriptionField; } set { this.shortcutLocHoverDescriptionField = value; } }
        public string DIFxCommand { get { return this.dIFxCommandField; } set { this.dIFxCommandField = value; } }
        public string MSIExecCommand { get { return this.mSIExecCommandField; } set { this.mSIExecCommandField = value; } }
        public bool MSIExecAppendLangParam { get { return this.mSIExecAppendLangParamField; } set { this.mSIExecAppendLangParamField = value; } }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MSIExecAppendLangParamSpecified { get { return this.mSIExecAppendLangParamFieldSpecified; } set { this.mSIExecAppendLangParamFieldSpecified = value; } }
        public bool MSIExecShowRebootOnError { get { return this.mSIExecShowRebootOnErrorField; } set { this.mSIExecShowRebootOnErrorField = value; } }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MSIExecShowRebootOnErrorSpecified { get { return this.mSIExecShowRebootOnErrorFieldSpecified; } set { this.mSIExecShowRebootOnErrorFieldSpecified = value; } }
        /// <summary>
        /// Optional int: when the element is absent the value is 0 and the Specified flag is false.
        /// Only the flag distinguishes "test for code 0" from "no test code".
        /// </summary>
        public int MSIExecTestReturnErrorCodeValue { get { return this.mSIExecTestReturnErrorCodeValueField; } set { this.mSIExecTestReturnErrorCodeValueField = value; } }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MSIExecTestReturnErrorCodeValueSpecified { get { return this.mSIExecTestReturnErrorCodeValueFieldSpecified; } set { this.mSIExecTestReturnErrorCodeValueFieldSpecified = value; } }
        public bool MSIExecAppendPortParam { get { return this.mSIExecAppendPortParamField; } set { this.mSIExecAppendPortParamField = value; } }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MSIExecAppendPortParamSpecified { get { return this.mSIExecAppendPortParamFieldSpecified; } set { this.mSIExecAppendPortParamFieldSpecified = value; } }
        public bool MSIExecAppendTransformParam { get { return this.mSIExecAppendTransformParamField; } set { this.mSIExecAppendTransformParamField = value; } }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MSIExecAppendTransformParamSpecified { get { return this.mSIExecAppendTransformParamFieldSpecified; } set { this.mSIExecAppendTransformParamFieldSpecified = value; } }
        public string PrintUICommand { get { return this.printUICommandField; } set { this.printUICommandField = value; } }
        public string PrintUIPrinterPortName { get { return this.printUIPrinterPortNameField; } set { this.printUIPrinterPortNameField = value; } }
        public string NetScanCommand { get { return this.netScanCommandField; } set { this.netScanCommandField = value; } }
        public string NetScanPlugIn { get { return this.netScanPlugInField; } set { this.netScanPlugInField = value; } }
        public string NetPrintCommand { get { return this.netPrintCommandField; } set { this.netPrintCommandField = value; } }
        public string NetPrintPlugIn { get { return this.netPrintPlugInField; } set { this.netPrintPlugInField = value; } }
        public string ProcessStartCommand { get { return this.processStartCommandField; } set { this.processStartCommandField = value; } }
        public string ProcessStartArguments { get { return this.processStartArgumentsField; } set { this.processStartArgumentsField = value; } }
        public bool ProcessStartWaitForReturn { get { return this.processStartWaitForReturnField; } set { this.processStartWaitForReturnField = value; } }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ProcessStartWaitForReturnSpecified { get { return this.processStartWaitForReturnFieldSpecified; } set { this.processStartWaitForReturnFieldSpecified = value; } }
        public bool ProcessStartCheckReturn { get { return this.processStartCheckReturnField; } set { this.processStartCheckReturnField = value; } }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ProcessStartCheckReturnSpecified { get { return this.processStartCheckReturnFieldSpecified; } set { this.processStartCheckReturnFieldSpecified = value; } }
        /// <summary>
        /// Check ProcessStartExpectedReturnSpecified before comparing. Without it an expected
        /// return of 0 and no expected return both read as 0.
        /// </summary>
        public int ProcessStartExpectedReturn { get { return this.processStartExpectedReturnField; } set { this.processStartExpectedReturnField = value; } }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ProcessStartExpectedReturnSpecified { get { return this.processStartExpectedReturnFieldSpecified; } set { this.processStartExpectedReturnFieldSpecified = value; } }
        public bool ProcessStartPassInstallData { get { return this.processStartPassInstallDataField; } set { this.processStartPassInstallDataField = value; } }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ProcessStartPassInstallDataSpecified { get { return this.processStartPassInstallDataFieldSpecified; } set { this.processStartPassInstallDataFieldSpecified = value; } }
        public string ShellExecuteCommand { get { return this.shellExecuteCommandField; } set { this.shellExecuteCommandField = value; } }
        public string CustomCommand { get { return this.customCommandField; } set { this.customCommandField = value; } }
        public string TestCommand { get { return this.testCommandField; } set { this.testCommandField = value; } }
        public string InstallToolbarCheckCommand { get { return this.installToolbarCheckCommandField; } set { this.installToolbarCheckCommandField = value; } }
        public string InstallToolbarCheckArguments { get { return this.installToolbarCheckArgumentsField; } set { this.installToolbarCheckArgumentsField = value; } }
        public string ServiceName { get { return this.serviceNameField; } set { this.serviceNameField = value; } }
        public string ServiceCommand { get { return this.serviceCommandField; } set { this.serviceCommandField = value; } }
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string If { get { return this.ifField; } set { this.ifField = value; } }
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string NotIf { get { return this.notIfField; } set { this.notIfField = value; } }
    }

    /// <summary>
    /// Wraps the enum in its own element, so the XML is
    /// &lt;ActionType&gt;&lt;cfgPDUEngineActionType&gt;MSIExec&lt;/cfgPDUEngineActionType&gt;&lt;/ActionType&gt;.
    /// If ActionType is absent, the property stays null. If it is present but empty, the enum reads
    /// as CopyFiles, its zero value, because the field has no Specified flag.
    /// </summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class cfgPDUEngineActionItemActionType
    {
        private cfgPDUEngineActionType cfgPDUEngineActionTypeField;

        public cfgPDUEngineActionType cfgPDUEngineActionType { get { return this.cfgPDUEngineActionTypeField; } set { this.cfgPDUEngineActionTypeField = value; } }
    }

    /// <summary>
    /// Members are read and written by name, so renaming one changes the accepted XML text, and
    /// text that matches no member makes deserialization throw. Reordering leaves the XML unchanged
    /// but shifts the underlying integers: CopyFiles is 0 and ModifyService is 16.
    /// </summary>
    [System.SerializableAttribute()]
    public enum cfgPDUEngineActionType
    {
        CopyFiles,
        DeleteFiles,
        DeleteKeyInARP,
        UpdateKeyInARP,
        CreateSysShortcut,
        DeleteSysShortcut,
        DIFx,
        MSIExec,
        PrintUI,
        NetScan,
        NetPrint,
        ProcessStart,
        ShellExecute,
        CustomAction,
        TestAction,
        InstallToolbarCheck,
        ModifyService
    }

    /// <summary>
    /// Version and DateCode are kept as strings and are not parsed here, so any text loads.
    /// </summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class cfgWirelessCommunicationModel
    {
        private string assemblyNameField;
        private string classNameField;
        private string versionField;
        private string dateCodeField;
        private string nameField;

        public string AssemblyName { get { return this.assemblyNameField; } set { this.assemblyNameField = value; } }
        public string ClassName { get { return this.classNameField; } set { this.classNameField = value; } }
        public string Version { get { return this.versionField; } set { this.versionField = value; } }
        public string DateCode { get { return this.dateCodeField; } set { this.dateCodeField = value; } }
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name { get { return this.nameField; } set { this.nameField = value; } }
    }

    /// <summary>
    /// Has no members, so it writes an empty element. Any child content is skipped on read, since
    /// XmlSerializer ignores unknown nodes by default and only raises its
    /// UnknownElement/UnknownNode events.
    /// </summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class cfgDeviceCommunicationObjects
    {

    }

    /// <summary>
    /// The event name is the element's text, with If and NotIf as attributes on the same element.
    /// </summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class cfgProductInfoFinishEventName
    {
        private string ifField;
        private string notIfField;
        private string valueField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string If { get { return this.ifField; } set { this.ifField = value; } }
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string NotIf { get { return this.notIfField; } set { this.notIfField = value; } }
        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value { get { return this.valueField; } set { this.valueField = value; } }
    }

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class cfgProductInfoModels
    {
        private cfgProductInfoModelsModel[] modelField;
        private string seriesNameField;
        private string xPUSBDeviceIDRegexField;

        /// <summary>
        /// Model items sit directly under the Models element with no wrapper. On write they all
        /// come before SeriesName because of declaration order.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Model")]
        public cfgProductInfoModelsModel[] Model { get { return this.modelField; } set { this.modelField = value; } }
        public string SeriesName { get { return this.seriesNameField; } set { this.seriesNameField = value; } }
        /// <summary>
        /// Held as plain text; it is not compiled or validated when the XML is read.
        /// </summary>
        public string XPUSBDeviceIDRegex { get { return this.xPUSBDeviceIDRegexField; } set { this.xPUSBDeviceIDRegexField = value; } }
    }

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class cfgProductInfoModelsModel
    {
        private string deviceModelNameField;
        private string usbIDField;
        private string parbIDField;
        private int numDevNodesField;

        public string DeviceModelName { get { return this.deviceModelNameField; } set { this.deviceModelNameField = value; } }
        public string UsbID { get { return this.usbIDField; } set { this.usbIDField = value; } }
        public string ParbID { get { return this.parbIDField; } set { this.parbIDField = value; } }
        /// <summary>
        /// NumDevNodes has no Specified flag, so a missing element reads as 0.
        /// </summary>
        public int NumDevNodes { get { return this.numDevNodesField; } set { this.numDevNodesField = value; } }
    }

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class cfgProductInfoPostInstallManagerLaunchActionItems
    {
        private cfgLaunchActionItem[] automaticLaunchActionItemsField;
        private cfgLaunchActionItem[] buttonLaunchActionItemsField;
        private cfgLaunchActionItemContainer ePrintWebSiteLaunchActionItemField;
        private cfgLaunchActionItemContainer webRegLaunchActionItemField;

        /// <summary>
        /// Both lists use a wrapper named after the property, with each entry as
        /// &lt;cfgLaunchActionItem&gt;. A null array omits the wrapper on write.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute("cfgLaunchActionItem", IsNullable = false)]
        public cfgLaunchActionItem[] AutomaticLaunchActionItems { get { return this.automaticLaunchActionItemsField; } set { this.automaticLaunchActionItemsField = value; } }
        [System.Xml.Serialization.XmlArrayItemAttribute("cfgLaunchActionItem", IsNullable = false)]
        public cfgLaunchActionItem[] ButtonLaunchActionItems { get { return this.buttonLaunchActionItemsField; } set { this.buttonLaunchActionItemsField = value; } }
        public cfgLaunchActionItemContainer EPrintWebSiteLaunchActionItem { get { return this.ePrintWebSiteLaunchActionItemField; } set { this.ePrintWebSiteLaunchActionItemField = value; } }
        public cfgLaunchActionItemContainer WebRegLaunchActionItem { get { return this.webRegLaunchActionItemField; } set { this.webRegLaunchActionItemField = value; } }
    }

    /// <summary>
    /// When the element is absent, cfgOptInModelTypeSpecified is false and the value is OptIn.
    /// Reading the value without checking the flag treats a missing setting as OptIn.
    /// </summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class cfgProductInfoWebServicesOptInSupport
    {
        private cfgOptInModelType cfgOptInModelTypeField;
        private bool cfgOptInModelTypeFieldSpecified;

        public cfgOptInModelType cfgOptInModelType { get { return this.cfgOptInModelTypeField; } set { this.cfgOptInModelTypeField = value; } }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool cfgOptInModelTypeSpecified { get { return this.cfgOptInModelTypeFieldSpecified; } set { this.cfgOptInModelTypeFieldSpecified = value; } }
    }

    /// <summary>
    /// OptIn is 0 and OptOut is 1 by position, so an unset field of this type holds OptIn.
    /// </summary>
    [System.SerializableAttribute()]
    public enum cfgOptInModelType
    {
        OptIn,
        OptOut
    }
}
