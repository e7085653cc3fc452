/*
 * Turns a deserialized installer config XML document into typed configuration objects: the
 * constructor reads the stream with XmlSerializer, then runs a fixed chain of Populate methods
 * whose results are exposed through properties. Condition definitions go to the condition checker
 * first, because most later sections filter entries through ConditionallyInclude using If/NotIf
 * expressions. Paths and commands pass through GetPathSubstitutedString, whose tokens read machine
 * folders captured early plus product and installation data built in order, so reordering the
 * Populate calls changes what can be expanded. Validation runs last, and UpdateLocStrings later
 * rebuilds navigation pages and PDU items from the stored XML.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using System.IO;

using IXVEVO.CommonTools.CSI;
using IXVEVO.XMLSchemaObjects.CSI;
using IXVEVO.InstallTools.CSI;

namespace IXVEVO.InstallConfig.CSI
{
    /// <summary>
    /// All configuration is built inside the constructor, so a constructed instance has passed
    /// every Populate step; a failure in any of them leaves no object. ProductLaunchActionItems and
    /// the two post-install manager lists come from GetLaunchItemsList and are therefore never
    /// null, while most other list properties stay null when their XML section is absent or empty.
    /// Only SystemConditionItems and SystemCheckConditions have public setters, and those setters
    /// replace the field without notifying the condition checker.
    /// </summary>
    public class InstallerConfig : IInstallerConfig
    {
        #region constants

        /// <summary>
        /// Exit code expected from ProcessStart actions whose XML omits ProcessStartExpectedReturn.
        /// CustomAction items never receive it, because that branch of
        /// GetPopulatedPDUEngineActionItem does not assign ProcessStartExpectedReturn at all.
        /// </summary>
        private const int DefaultProcessStartExpectedReturn = 0;

        #region Path Substitution constants

        /// <summary>
        /// Tokens recognised by GetPathSubstitutedString. Matching is exact and case-sensitive,
        /// because string.Contains and string.Replace compare ordinally, so "%programfiles%"
        /// written in lower case in the XML is left untouched. %InstallerRoot% is not a substring
        /// of %InstallerRootParent%, since its closing percent sign stands where the longer token
        /// has a P, so replacing the shorter token first never damages the longer one.
        /// </summary>
        private const string InstallerRootRef = "%InstallerRoot%";
        private const string InstallerRootParentRef = "%InstallerRootParent%";
        private const string ProgramFilesRef = "%ProgramFiles%";
        private const string ProgramDataRef = "%ProgramData%";
        /// <summary>
        /// Expands to InstallPathPrefix plus a backslash plus the product InstanceID. The value
        /// exists only after PopulateInstallationInfo has built it, and GetPathSubstitutedString
        /// throws an ApplicationException if this token is met while the value is still null.
        /// </summary>
        private const string InstancePreloadPathRef = "%InstancePreloadPath%";

        /// <summary>
        /// This token and the four argument-string tokens below read from m_installationInfo, so
        /// they can only be expanded once PopulateInstallationInfo has created that object. A null
        /// field there removes the token, since string.Replace treats a null replacement as an
        /// empty string.
        /// </summary>
        private const string PreloadExeStringRef = "%PreloadExeString%";

        /// <summary>
        /// Expanded from m_productInfo.InstanceID. m_productInfo is created at the start of
        /// PopulateProductInfo and InstanceID is copied a few lines later, so every substitution
        /// from the product launch items onwards can use this token.
        /// </summary>
        private const string InstanceIdRef = "%InstanceID%";

        private const string ForcedUninstallArgsStringRef = "%ForcedUninstallArgsString%";
        private const string UninstallArgsStringRef = "%UninstallArgsString%";
        private const string WirelessArgsStringRef = "%WirelessReconfigArgsString%";
        private const string ConnectAnotherArgsStringRef = "%ConnectAnotherArgsString%";
        #endregion

        private const string UploaderExecutableName = "jalrevioInstallReportUploader.exe";
        /// <summary>
        /// Executable launched by the default install report item built in
        /// GetDefaultInstallReportUploaderItem, used when the XML supplies no InstallReportUploader
        /// launch item of its own.
        /// </summary>
        private const string NewUploaderExecutableName = "jalrevioInstallReportAnalytics.exe";
        /// <summary>
        /// Executable of the default item from GetDefaultPonyExpressItem, which is launched from a
        /// fixed subfolder of the Program Files folder.
        /// </summary>
        private const string PonyExpressExecutableName = "HPLJUTSCH.exe";

        #endregion

        #region members

        /// <summary>
        /// Logging sink shared by every method. It is assigned first in the constructor because the
        /// catch block there and every Populate method write through it.
        /// </summary>
        private readonly ILogger m_logger;
        /// <summary>
        /// Receives the system condition items in PopulateSystemConditionItems and afterwards
        /// evaluates every If/NotIf expression handed to ConditionallyInclude, once per expression
        /// per call.
        /// </summary>
        private readonly IConditionChecker m_conditionChecker;
        /// <summary>
        /// Resolves localization keys in GetLocStringIfAvailable. It is consulted again for
        /// navigation page, launch item and PDU names each time UpdateLocStrings rebuilds those
        /// lists.
        /// </summary>
        private readonly IStringLookup m_stringLookup;
        /// <summary>
        /// Given the supported language list by PopulateSupportedLanguages, and later asked by
        /// ConstructLaunchItemFileName to pick a localized file from a path, base name, extension
        /// and default file name.
        /// </summary>
        private readonly ILocalizationInfo m_localizationInfo;
        /// <summary>
        /// Turns a launch action item into a URL; an empty or null result makes GetLaunchItem fall
        /// back to a localized file and then to a command.
        /// </summary>
        private readonly ILaunchActionItemResolver m_launchActionResolver;

        /// <summary>
        /// Product data built by PopulateProductInfo. It must exist before PopulateInstallationInfo
        /// runs, because the instance preload path reads its InstanceID and both default launch
        /// items check its ProductName.
        /// </summary>
        private ProductInformationData m_productInfo;
        /// <summary>
        /// Installation data built by PopulateInstallationInfo. It is still null while
        /// PopulateProductInfo runs, so %PreloadExeString% and the argument-string tokens must not
        /// appear in product-level launch items, where dereferencing it would throw.
        /// </summary>
        private InstallationInfoData m_installationInfo;
        /// <summary>
        /// Languages from the XML in document order, duplicates included; the same list object is
        /// handed to m_localizationInfo rather than a copy.
        /// </summary>
        private List<HPLocalizationLanguageType> m_supportedLanguages;
        /// <summary>
        /// Navigation pages that passed their If/NotIf check and ended up with at least one launch
        /// item. Each PopulateNavPageItems run that finds pages in the XML replaces this with a new
        /// list.
        /// </summary>
        private List<NavigationPageItem> m_navPageItems;
        /// <summary>
        /// System condition definitions copied from the XML and registered with the condition
        /// checker. The public setter replaces only this field; nothing is re-registered with the
        /// checker.
        /// </summary>
        private List<SystemConditionItem> m_systemConditionItems;
        /// <summary>
        /// Block, supported and minimum-only condition groups; it stays null unless at least one of
        /// those groups in the XML is non-empty.
        /// </summary>
        private SystemCheckConditionData m_systemCheckConditions;
        /// <summary>
        /// Connection items that passed If/NotIf, in XML order; null when the XML has no connection
        /// items at all.
        /// </summary>
        private List<ConnectionItem> m_connectionItems;
        /// <summary>
        /// PDU engine definitions, copied without any If/NotIf filtering.
        /// </summary>
        private List<PDUEngineItem> m_pduEngineItems;
        /// <summary>
        /// PDU items that passed If/NotIf; an empty list when the XML element exists but holds no
        /// items, and null when the element is absent.
        /// </summary>
        private List<PDUItem> m_pduItems;
        /// <summary>
        /// Wireless communication model data; null when the XML has no such section.
        /// </summary>
        private CommunicationObjectData m_communicationObjectInfo;
        /// <summary>
        /// Process working directory captured by PopulatePathSubstitutionData. It replaces
        /// %InstallerRoot% and is also the CommandPath and ini folder of the default install report
        /// item.
        /// </summary>
        private string m_installerRootPath;
        /// <summary>
        /// Parent of the installer root, or the installer root itself when Directory.GetParent
        /// finds no parent.
        /// </summary>
        private string m_installerRootParentPath;
        /// <summary>
        /// Program Files folder from Environment.GetFolderPath; it replaces %ProgramFiles% and
        /// anchors the CommandPath of the default item from GetDefaultPonyExpressItem.
        /// </summary>
        private string m_programFilesPath;
        /// <summary>
        /// All-users application data folder from SpecialFolder.CommonApplicationData; it replaces
        /// %ProgramData%.
        /// </summary>
        private string m_programDataPath;
        /// <summary>
        /// Per-instance folder, InstallPathPrefix followed by a backslash and InstanceID, set
        /// partway through PopulateInstallationInfo and null before that point.
        /// </summary>
        private string m_instancePreloadPath;

        /// <summary>
        /// Deserialized XML kept for the lifetime of the object so that UpdateLocStrings can
        /// rebuild navigation pages and PDU items from it without reading the stream again.
        /// </summary>
        private readonly InstallerConfigXML m_installerConfigXML;

        /// <summary>
        /// Set when at least one connection item passes its If/NotIf check and never reset; read by
        /// ValidateNoConnectionsNoPrepareToInstallActions.
        /// </summary>
        private bool ConnectionsDefined { get; set; }
        /// <summary>
        /// Set when any PDU item declares a non-empty PrepareToInstallActions array, even if every
        /// action in it is later excluded by If/NotIf; never reset.
        /// </summary>
        private bool PrepareToInstallActionsDefined { get; set; }
        /// <summary>
        /// Copied from the config file stream. When true it produces the custom file name
        /// validation message, which takes priority over the connection check.
        /// </summary>
        private bool InvalidCustomICFileName { get; set; }

        #endregion

        #region constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public InstallerConfig(InstallerConfigFileStream configFileStream, ILogger logger, IConditionChecker conditionChecker, 
            IStringLookup stringLookup, ILocalizationInfo localizationInfo, ILaunchActionItemResolver launchActionItemResolver)
        {
            // Only logger setup, serializer creation, deserialization and the dependency
            // assignments sit inside this try. A failure there, including XML that does not match
            // InstallerConfigXML, is logged and rethrown as a plain Exception whose message is the
            // original message prefixed with "InstallerConfig(): ". Exceptions from the Populate
            // steps after the block propagate unchanged.
            try
            {
                m_logger = logger;
                // Performance trace marking entry; the matching exit trace at the end is written
                // only when every step of construction succeeds.
                m_logger.PerfReportTrace("Enter InstallerConfig initialize.", true);

                // CreateSerializer builds a serializer for the InstallerConfigXML root type; the
                // XML mapping of that type decides which elements fill which fields, including the
                // xxxSpecified flags tested throughout this class.
                XmlSerializerFactory serFactory = new XmlSerializerFactory();
                XmlSerializer ser = serFactory.CreateSerializer(typeof(InstallerConfigXML));

                // Only the log message depends on whether a custom file name was supplied; the
                // stream from GetStream is deserialized the same way in both cases.
                if (!string.IsNullOrEmpty(configFileStream.ICFileName.CustomFileName))
                {
                    m_logger.LogInfo("Using Custom Installer Config file: \"" + configFileStream.ICFileName.CustomFileName + "\".", LogCat.InstallConfig);
                }
                else
                {
                    m_logger.LogInfo("Using Default Installer Config file: \"" + configFileStream.ICFileName.DefaultFileName + "\".", LogCat.InstallConfig);
                }

                // XmlSerializer.Deserialize reports malformed or mismatched XML as an
                // InvalidOperationException, which the catch below wraps.
                m_installerConfigXML = (InstallerConfigXML)ser.Deserialize(configFileStream.GetStream());
                // The flag is only recorded here. Its effect comes at the end of construction,
                // when ValidateInstallerConfiguration turns it into ValidationErrorMessage instead
                // of throwing.
                this.InvalidCustomICFileName = configFileStream.InvalidCustomICFileName;

                // These dependencies are assigned before any Populate step, since condition
                // registration, localized strings, localized file names and URL resolution all go
                // through them.
                this.m_conditionChecker = conditionChecker;
                this.m_stringLookup = stringLookup;
                this.m_localizationInfo = localizationInfo;
                this.m_launchActionResolver = launchActionItemResolver;
            }
            catch (Exception ex)
            {
                m_logger.LogError("Exception caught in InstallerConfig constructor: " + ex.Message + ". ", LogCat.InstallConfig);
                Exception configEx = new Exception("InstallerConfig(): " + ex.Message);
                throw configEx;
            }

            // Runs first so that the condition definitions reach the condition checker before any
            // later step evaluates If/NotIf expressions through ConditionallyInclude.
            this.PopulateSystemConditionItems(m_installerConfigXML);
            // Captures the machine folders before anything calls GetPathSubstitutedString;
            // PopulateProductInfo already substitutes paths when it builds its launch items.
            this.PopulatePathSubstitutionData();

            // Languages are handed to the localization info before product and installation data
            // are built, because their launch items ask it for localized file names.
            this.PopulateSupportedLanguages(m_installerConfigXML);

            // Product information is mandatory: without it there is no InstanceID or ProductName
            // for later substitutions and default items, so construction stops with an exception.
            if (m_installerConfigXML.cfgProductInfo != null)
            {
                this.PopulateProductInfo(m_installerConfigXML);
            }
            else
            {
                m_logger.LogError("Product Information section missing in InstallerConfigXML object: ", LogCat.InstallerFlow);
                Exception ex = new Exception("Product Information section missing in InstallerConfigXML object.");
                throw ex;
            }

            // Installation information is mandatory too and must follow product information,
            // because its instance preload path appends the product InstanceID and its default
            // launch items check ProductName.
            if (m_installerConfigXML.cfgInstallationInfo != null)
            {
                this.PopulateInstallationInfo(m_installerConfigXML);
            }
            else
            {
                m_logger.LogError("Installation Information section missing in InstallerConfigXML object: ", LogCat.InstallerFlow);
                Exception ex = new Exception("Installation Information section missing in InstallerConfigXML object.");
                throw ex;
            }

            // The remaining sections are optional; each Populate method leaves its field
            // unassigned when its XML section is missing. Connections must be read before
            // validation, and PDU items set the prepare-to-install flag validation also reads.
            this.PopulateNavPageItems(m_installerConfigXML);
            this.PopulateSystemCheckConditions(m_installerConfigXML);
            this.PopulateConnectionItems(m_installerConfigXML);
            this.PopulatePDUEngineItems(m_installerConfigXML);
            this.PopulatePDUItems(m_installerConfigXML);
            this.PopulateWirelessCommunicationModelData(m_installerConfigXML);
            // Validation runs last because it reads ConnectionsDefined from
            // PopulateConnectionItems and PrepareToInstallActionsDefined, which PopulatePDUItems
            // sets while building PDU elements; it records a message rather than throwing.
            this.ValidateInstallerConfiguration();

            m_logger.PerfReportTrace("Exit InstallerConfig initialize.", true);
        }
        #endregion

        #region properties
        /// <summary>
        /// ProductInformationData object
        /// </summary>
        public ProductInformationData ProductInfo { get { return this.m_productInfo; } }

        /// <summary>
        /// InstallationInfoData object
        /// </summary>
        public InstallationInfoData InstallationInfo { get { return this.m_installationInfo; } }

        /// <summary>
        /// List of LocalizationLangauges for the selected locale
        /// </summary>
        public List<HPLocalizationLanguageType> SupportedLanguages { get { return m_supportedLanguages; } }

        /// <summary>
        /// List of NavigationPageItem
        /// </summary>
        public List<NavigationPageItem> NavPageItems { get { return m_navPageItems; } }

        /// <summary>
        /// SystemConditionItem
        /// </summary>
        public List<SystemConditionItem> SystemConditionItems { get { return m_systemConditionItems; } set { m_systemConditionItems = value; } }

        /// <summary>
        /// SystemCheckConditionData
        /// </summary>
        public SystemCheckConditionData SystemCheckConditions { get { return m_systemCheckConditions; } set { m_systemCheckConditions = value; } }

        /// <summary>
        /// List of ConnectionItem
        /// </summary>
        public List<ConnectionItem> ConnectionItems { get { return m_connectionItems; } }

        /// <summary>
        /// List of PDUEngineItem
        /// </summary>
        public List<PDUEngineItem> PDUEngineItems { get { return m_pduEngineItems; } }

        /// <summary>
        /// List of PDUItem
        /// </summary>
        public List<PDUItem> PDUItems { get { return m_pduItems; } }

        /// <summary>
        /// CommunicationObjectData
        /// </summary>
        public CommunicationObjectData CommunicationObjectInfo { get { return m_communicationObjectInfo; } }

        /// <summary>
        /// Null when validation found nothing; otherwise either a literal sentence about the custom
        /// config file name or the string resource key returned by the connection check.
        /// </summary>
        public string ValidationErrorMessage { get; private set; }
        /// <summary>
        /// True once any PDU item has a ScanDriverModelName or any included action of type NetScan;
        /// never reset, so a rebuild in UpdateLocStrings cannot clear it.
        /// </summary>
        public bool IsScanInstance { get; private set; }
        #endregion

        #region methods

        /// <summary>
        /// Rebuilds only the navigation pages and PDU items, whose names go through the string
        /// lookup; product, installation and connection data keep the strings resolved at
        /// construction. New list and item objects are created, so selection state on previously
        /// returned PDUItem objects is not carried over and IsSelected starts again from
        /// IsSelectedByDefault. If/NotIf expressions are evaluated again during the rebuild.
        /// </summary>
        public void UpdateLocStrings()
        {
            m_logger.LogInfo("Refreshing Localized Strings.  Requires re-initializing some members of this class.", LogCat.InstallConfig);
            this.PopulateNavPageItems(m_installerConfigXML);
            this.PopulatePDUItems(m_installerConfigXML);
        }
        #endregion
        #region Helper methods

        /// <summary>
        /// Populate the ProductInformationData section of the object
        /// </summary>
        /// <param name="installerConfigXML">Object containing data from xml file</param>
        private void PopulateProductInfo(InstallerConfigXML installerConfigXML)
        {
            // A fresh object on each call; optional values whose Specified flag is false are left
            // at the defaults of ProductInformationData.
            m_productInfo = new ProductInformationData();
            
            // Identity fields go to the general log and, separately, as key=value lines to the
            // install report.
            m_logger.LogInfo("Title: " + installerConfigXML.cfgProductInfo.Title, LogCat.InstallConfig);
            m_logger.LogInfo("InstanceBuildName: " + installerConfigXML.cfgProductInfo.InstanceBuildName, LogCat.InstallConfig);
            m_logger.LogInfo("InstanceVersion: " + installerConfigXML.cfgProductInfo.InstanceVersion, LogCat.InstallConfig);
            m_logger.LogInfo("InstanceDateCode: " + installerConfigXML.cfgProductInfo.InstanceDateCode, LogCat.InstallConfig);

            m_logger.InstallReportInfo("Title=" + installerConfigXML.cfgProductInfo.Title);
            m_logger.InstallReportInfo("ProductName=" + installerConfigXML.cfgProductInfo.ProductName);
            m_logger.InstallReportInfo("InstanceBuildName=" + installerConfigXML.cfgProductInfo.InstanceBuildName);
            m_logger.InstallReportInfo("InstanceID=" + installerConfigXML.cfgProductInfo.InstanceID);
            m_logger.InstallReportInfo("InstanceVersion=" + installerConfigXML.cfgProductInfo.InstanceVersion);

            m_productInfo.Title = installerConfigXML.cfgProductInfo.Title;
            // TitleLoc falls back to Title when the TitleLoc key is empty or the lookup returns
            // nothing for it.
            m_productInfo.TitleLoc = GetLocStringIfAvailable(installerConfigXML.cfgProductInfo.TitleLoc, installerConfigXML.cfgProductInfo.Title);
            m_productInfo.InstanceBuildName = installerConfigXML.cfgProductInfo.InstanceBuildName;
            m_productInfo.InstanceID = installerConfigXML.cfgProductInfo.InstanceID;
            m_productInfo.ParentInstanceID = installerConfigXML.cfgProductInfo.ParentInstanceID;
            m_productInfo.InstanceVersion = installerConfigXML.cfgProductInfo.InstanceVersion;
            m_productInfo.InstanceDateCode = installerConfigXML.cfgProductInfo.InstanceDateCode;
            m_productInfo.ProgramGroupTitle = installerConfigXML.cfgProductInfo.ProgramGroupTitle;
            m_productInfo.ProductName = installerConfigXML.cfgProductInfo.ProductName;
            
            // XmlSerializer sets an xxxSpecified flag only when the element was present, so an
            // absent optional element leaves the property at its default instead of copying false
            // or zero.
            if (installerConfigXML.cfgProductInfo.ShowSkipPnPCheckboxSpecified)
            {
                m_productInfo.ShowSkipPnPCheckbox = installerConfigXML.cfgProductInfo.ShowSkipPnPCheckbox;
            }
            // ShowUnReachableActionItems has no Specified flag and is copied unconditionally, so
            // an absent element copies the serializer default.
            m_productInfo.ShowUnReachableActionItems = installerConfigXML.cfgProductInfo.ShowUnReachableActionItems;
            
            // ShowEPrintText is honoured only when the raw XML lists a wired or wireless
            // connection item. The check ignores If/NotIf conditions, so a network connection that
            // PopulateConnectionItems later excludes still counts.
            if (IsEPrintSupportedConnectionAvailable(installerConfigXML))
            {
                if (installerConfigXML.cfgProductInfo.ShowEPrintTextSpecified)
                {
                    m_productInfo.ShowEPrintText = installerConfigXML.cfgProductInfo.ShowEPrintText;
                }
            }
            
            if (installerConfigXML.cfgProductInfo.SupportsSmartInstallSpecified)
            {
                m_productInfo.SupportsSmartInstall = installerConfigXML.cfgProductInfo.SupportsSmartInstall;
            }

            if (installerConfigXML.cfgProductInfo.SupportsAWCInformationElementSpecified)
            {
                m_productInfo.SupportsAWCInformationElement = installerConfigXML.cfgProductInfo.SupportsAWCInformationElement;
            }

            m_productInfo.WsowRegExMatchString = installerConfigXML.cfgProductInfo.WsowRegExMatchString;

            m_productInfo.USBBusEnum = installerConfigXML.cfgProductInfo.USBBusEnum;


            // The fallback is an empty string, so an empty key and a key the lookup cannot resolve
            // both give "" rather than null.
            m_productInfo.FinishScreenCommentString = GetLocStringIfAvailable(installerConfigXML.cfgProductInfo.FinishScreenCommentStringKey, "");

            // Events are tried in XML order and the first whose If/NotIf passes wins; later
            // matches are ignored, and if none passes CoInstallerFinishEventName keeps its
            // default.
            if (installerConfigXML.cfgProductInfo.CoInstallerFinishEvent.IsNotNull())
            {
                foreach (cfgProductInfoFinishEventName finishEvent in installerConfigXML.cfgProductInfo.CoInstallerFinishEvent)
                {
                    if (this.ConditionallyInclude(finishEvent.If, finishEvent.NotIf))
                    {
                        m_productInfo.CoInstallerFinishEventName = finishEvent.Value;
                        m_logger.LogInfo("CoInstallerFinishEventName: " + m_productInfo.CoInstallerFinishEventName, LogCat.InstallConfig);
                        break;
                    }
                }
            }

            // The whole Models block is optional; when it is absent neither XpUsbDeviceIdRegex nor
            // Models is assigned here.
            if (installerConfigXML.cfgProductInfo.Models != null)
            {
                m_productInfo.ModelSeriesName = installerConfigXML.cfgProductInfo.Models.SeriesName;

                m_logger.LogInfo("XpUsbDeviceIdRegex: " + installerConfigXML.cfgProductInfo.Models.XPUSBDeviceIDRegex, LogCat.InstallConfig);

                string strRegEx = installerConfigXML.cfgProductInfo.Models.XPUSBDeviceIDRegex;

                // A missing or empty pattern falls back to the fixed default pattern below.
                if (string.IsNullOrEmpty(strRegEx))
                {
                    // use the default value
                    strRegEx = "USBPRINT.*VELVITO.*CALMELIX";
                }

                m_logger.LogInfo("Setting XpUsbDeviceIdRegex to " + strRegEx, LogCat.Parsing);

                // Compiled case-insensitively. A malformed pattern in the XML makes the Regex
                // constructor throw ArgumentException, which aborts construction.
                m_productInfo.XpUsbDeviceIdRegex = new Regex(strRegEx, RegexOptions.IgnoreCase);

                // Models is created only when at least one model is listed, so an empty Model
                // array leaves the property unassigned rather than an empty list.
                if (installerConfigXML.cfgProductInfo.Models.Model != null)
                {
                    if (installerConfigXML.cfgProductInfo.Models.Model.Length > 0)
                    {
                        m_productInfo.Models = new List<ModelInfoData>();
                        foreach (cfgProductInfoModelsModel model in installerConfigXML.cfgProductInfo.Models.Model)
                        {
                            m_logger.LogInfo("DeviceModelName / UsbID: " + model.DeviceModelName + " / " + model.UsbID, LogCat.InstallConfig);
                            ModelInfoData modelData = new ModelInfoData();
                            modelData.DeviceModelName = model.DeviceModelName;
                            modelData.UsbID = model.UsbID;
                            modelData.ParbID = model.ParbID;
                            modelData.NumDevNodes = model.NumDevNodes;

                            m_productInfo.Models.Add(modelData);
                        }
                    }
                }
            }
            
            // GetLaunchItemsList returns an empty list for a null array, so
            // ProductLaunchActionItems is never null. Substitutions in these launch items run
            // while m_installationInfo is still null, so they must not use the installation-based
            // tokens.
            m_productInfo.ProductLaunchActionItems = this.GetLaunchItemsList(installerConfigXML.cfgProductInfo.ProductLaunchActionItems);
            m_productInfo.AdditionalSWConfigFileName = installerConfigXML.cfgProductInfo.AdditionalSWConfigFileName;
            m_productInfo.Comments = installerConfigXML.cfgProductInfo.Comments;
            
            // Unlike the other optional flags, DocumentationOnlyInstall is set explicitly to false
            // when the element is absent.
            if (installerConfigXML.cfgProductInfo.DocumentationOnlyInstallSpecified)
            {
                m_productInfo.DocumentationOnlyInstall = installerConfigXML.cfgProductInfo.DocumentationOnlyInstall;
            }
            else
            {
                m_productInfo.DocumentationOnlyInstall = false;
            }

            if (installerConfigXML.cfgProductInfo.SupportsPostInstallManagerSpecified)
            {
                m_productInfo.SupportsPostInstallManager = installerConfigXML.cfgProductInfo.SupportsPostInstallManager;
            }
            
            // When the post-install manager block is missing both lists are still set to empty
            // lists. The ePrint web site and web registration items are set only when their
            // wrapper and its nested launch item both exist, and otherwise keep their defaults.
            if (installerConfigXML.cfgProductInfo.PostInstallManagerLaunchActionItems != null)
            {
                m_productInfo.PimAutomaticLaunchActionItems = this.GetLaunchItemsList(installerConfigXML.cfgProductInfo.PostInstallManagerLaunchActionItems.AutomaticLaunchActionItems);
                m_productInfo.PimButtonLaunchActionItems = this.GetLaunchItemsList(installerConfigXML.cfgProductInfo.PostInstallManagerLaunchActionItems.ButtonLaunchActionItems);
                if (installerConfigXML.cfgProductInfo.PostInstallManagerLaunchActionItems.EPrintWebSiteLaunchActionItem.IsNotNull())
                {
                    if (installerConfigXML.cfgProductInfo.PostInstallManagerLaunchActionItems.EPrintWebSiteLaunchActionItem.cfgLaunchActionItem.IsNotNull())
                    {
                        cfgLaunchActionItem cfgLaunchActionItem = installerConfigXML.cfgProductInfo.PostInstallManagerLaunchActionItems.EPrintWebSiteLaunchActionItem.cfgLaunchActionItem;
                        m_productInfo.PimEPrintWebSiteLaunchActionItem = this.GetLaunchItem(cfgLaunchActionItem);
                    }
                }

                if (installerConfigXML.cfgProductInfo.PostInstallManagerLaunchActionItems.WebRegLaunchActionItem.IsNotNull())
                {
                    if (installerConfigXML.cfgProductInfo.PostInstallManagerLaunchActionItems.WebRegLaunchActionItem.cfgLaunchActionItem.IsNotNull())
                    {
                        cfgLaunchActionItem cfgLaunchActionItem = installerConfigXML.cfgProductInfo.PostInstallManagerLaunchActionItems.WebRegLaunchActionItem.cfgLaunchActionItem;
                        m_productInfo.PimWebRegLaunchActionItem = this.GetLaunchItem(cfgLaunchActionItem);
                    }
                }
            }
            else
            {
                m_productInfo.PimAutomaticLaunchActionItems = this.GetLaunchItemsList(null);
                m_productInfo.PimButtonLaunchActionItems = this.GetLaunchItemsList(null);
            }

            // Starts at None; only OptIn and OptOut change it, so an absent element, an
            // unspecified value or any other enum value leaves None.
            m_productInfo.WebServicesOptInType = OptInModelType.None;
            if (installerConfigXML.cfgProductInfo.WebServicesOptInSupport != null)
            {
                if (installerConfigXML.cfgProductInfo.WebServicesOptInSupport.cfgOptInModelTypeSpecified)
                {
                    switch (installerConfigXML.cfgProductInfo.WebServicesOptInSupport.cfgOptInModelType)
                    {
                        case cfgOptInModelType.OptIn:
                            m_productInfo.WebServicesOptInType = OptInModelType.OptIn;
                            break;
                        case cfgOptInModelType.OptOut:
                            m_productInfo.WebServicesOptInType = OptInModelType.OptOut;
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Reads the process working directory, not the folder of the executable, so starting the
        /// installer from another current directory changes every %InstallerRoot% expansion.
        /// Directory.GetParent returns null for a drive root: C:\Setup\Disk1 gives a parent of
        /// C:\Setup, while C:\ gives C:\ for both values.
        /// </summary>
        private void PopulatePathSubstitutionData()
        {
            this.m_installerRootPath = Directory.GetCurrentDirectory();
            this.m_programFilesPath = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            this.m_programDataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            DirectoryInfo parentInfo = Directory.GetParent(this.m_installerRootPath);
            if (parentInfo != null)
            {
                this.m_installerRootParentPath = parentInfo.FullName;
            }
            else
            {
                this.m_installerRootParentPath = this.m_installerRootPath;
            }
        }

        /// <summary>
        /// Populate the InstallationInfoData section of the object
        /// </summary>
        /// <param name="installerConfigXML">Object containing data from xml file</param>
        private void PopulateInstallationInfo(InstallerConfigXML installerConfigXML)
        {

            // The constructor has already checked this section, so this guard only matters for
            // other callers; when it fails m_installationInfo keeps its earlier value.
            if (installerConfigXML.cfgInstallationInfo != null)
            {

                // Created before the substitutions below, so tokens that read m_installationInfo
                // resolve to whatever its fields hold at that moment. PreloadExeString is set
                // before the four argument strings, so those may reference %PreloadExeString% and
                // receive its expanded value.
                m_installationInfo = new InstallationInfoData();

                // These three strings are substituted before m_instancePreloadPath exists, so
                // using %InstancePreloadPath% in any of them throws an ApplicationException.
                m_installationInfo.InstallPathPrefix = this.GetPathSubstitutedString(installerConfigXML.cfgInstallationInfo.InstallPathPrefix);
                m_installationInfo.InstallDataPathPrefix = this.GetPathSubstitutedString(installerConfigXML.cfgInstallationInfo.InstallDataPathPrefix);
                m_installationInfo.InstallDataFileName = this.GetPathSubstitutedString(installerConfigXML.cfgInstallationInfo.InstallDataFileName);
                // Example: InstallPathPrefix "%ProgramFiles%\X" has already expanded to C:\Program
                // Files\X, and InstanceID ABC then gives C:\Program Files\X\ABC. The InstanceID is
                // appended verbatim, without substitution.
                m_instancePreloadPath = m_installationInfo.InstallPathPrefix + "\\" + installerConfigXML.cfgProductInfo.InstanceID;

                // RegKeyBase, Manufacturer and InstallerEventName are copied without token
                // substitution.
                m_installationInfo.RegKeyBase = installerConfigXML.cfgInstallationInfo.RegKeyBase;
                m_installationInfo.Manufacturer = installerConfigXML.cfgInstallationInfo.Manufacturer;
                m_installationInfo.PreloadExeString = this.GetPathSubstitutedString(installerConfigXML.cfgInstallationInfo.PreloadExeString);
                m_installationInfo.UninstallArgsString = this.GetPathSubstitutedString(installerConfigXML.cfgInstallationInfo.UninstallArgsString);
                m_installationInfo.ForcedUninstallArgsString = this.GetPathSubstitutedString(installerConfigXML.cfgInstallationInfo.ForcedUninstallArgsString);
                m_installationInfo.WirelessReconfigArgsString = this.GetPathSubstitutedString(installerConfigXML.cfgInstallationInfo.WirelessReconfigArgsString);
                m_installationInfo.ConnectAnotherArgsString = this.GetPathSubstitutedString(installerConfigXML.cfgInstallationInfo.ConnectAnotherArgsString);
                m_installationInfo.InstallerEventName = installerConfigXML.cfgInstallationInfo.InstallerEventName;


                // ThreadTimeoutSeconds is always copied; the three specific timeouts are set only
                // when present and otherwise keep the defaults of InstallationInfoData.
                m_installationInfo.ThreadTimeoutSeconds = installerConfigXML.cfgInstallationInfo.ThreadTimeoutSeconds;
                if (installerConfigXML.cfgInstallationInfo.PrepareToInstallThreadTimeoutSecondsSpecified)
                {
                    m_installationInfo.PrepareToInstallThreadTimeoutSeconds = installerConfigXML.cfgInstallationInfo.PrepareToInstallThreadTimeoutSeconds;
                }
                if (installerConfigXML.cfgInstallationInfo.PnPThreadTimeOutSecondsSpecified)
                {
                    m_installationInfo.PnPThreadTimeOutSeconds = installerConfigXML.cfgInstallationInfo.PnPThreadTimeOutSeconds;
                }
                if (installerConfigXML.cfgInstallationInfo.InstallThreadTimeoutSecondsSpecified)
                {
                    m_installationInfo.InstallThreadTimeoutSeconds = installerConfigXML.cfgInstallationInfo.InstallThreadTimeoutSeconds;
                }
                m_installationInfo.ShowCustomerFriendlyExceptionMessage = installerConfigXML.cfgInstallationInfo.ShowCustomerFriendlyExceptionMessage;

                // Each of these four items starts with a single-space FileName, which
                // string.IsNullOrEmpty treats as non-empty; it remains when the matching XML
                // element or its nested launch item is missing.
                m_installationInfo.EulaLaunchItem = new LaunchActionItem();
                m_installationInfo.EulaLaunchItem.FileName = " ";

                m_installationInfo.PrivacyInfoLaunchItem = new LaunchActionItem();
                m_installationInfo.PrivacyInfoLaunchItem.FileName = " ";

                m_installationInfo.InternetInfoLaunchItem = new LaunchActionItem();
                m_installationInfo.InternetInfoLaunchItem.FileName = " ";

                m_installationInfo.PrepareToInstallContentLaunchItem = new LaunchActionItem();
                m_installationInfo.PrepareToInstallContentLaunchItem.FileName = " ";

                // These four items are always treated as files; no URL or command resolution is
                // attempted for them. ConstructLaunchItemFileName returns null when
                // FileNameDefault is empty, which replaces the single-space placeholder with null.
                if (installerConfigXML.cfgInstallationInfo.LocalizedContent.IsNotNull())
                {
                    if (installerConfigXML.cfgInstallationInfo.LocalizedContent.EULA.IsNotNull())
                    {
                        if (installerConfigXML.cfgInstallationInfo.LocalizedContent.EULA.cfgLaunchActionItem.IsNotNull())
                        {
                            cfgLaunchActionItem cfgLaunchItem = installerConfigXML.cfgInstallationInfo.LocalizedContent.EULA.cfgLaunchActionItem;

                            m_installationInfo.EulaLaunchItem.Name = cfgLaunchItem.Name;
                            m_installationInfo.EulaLaunchItem.ActionType = LaunchActionItemType.File;
                            m_installationInfo.EulaLaunchItem.FileName = this.ConstructLaunchItemFileName(cfgLaunchItem);
                            m_logger.LogInfo("Using EULA Filename: " + m_installationInfo.EulaLaunchItem.FileName, LogCat.InstallConfig);
                        }
                    }

                    if (installerConfigXML.cfgInstallationInfo.LocalizedContent.PrivacyInfo.IsNotNull())
                    {
                        if (installerConfigXML.cfgInstallationInfo.LocalizedContent.PrivacyInfo.cfgLaunchActionItem.IsNotNull())
                        {
                            cfgLaunchActionItem cfgLaunchItem = installerConfigXML.cfgInstallationInfo.LocalizedContent.PrivacyInfo.cfgLaunchActionItem;

                            m_installationInfo.PrivacyInfoLaunchItem.Name = cfgLaunchItem.Name;
                            m_installationInfo.PrivacyInfoLaunchItem.ActionType = LaunchActionItemType.File;
                            m_installationInfo.PrivacyInfoLaunchItem.FileName = this.ConstructLaunchItemFileName(cfgLaunchItem);
                            m_logger.LogInfo("Using PrivacyInfo Filename: " + m_installationInfo.PrivacyInfoLaunchItem.FileName, LogCat.InstallConfig);
                        }
                    }

                    if (installerConfigXML.cfgInstallationInfo.LocalizedContent.InternetInfo.IsNotNull())
                    {
                        if (installerConfigXML.cfgInstallationInfo.LocalizedContent.InternetInfo.cfgLaunchActionItem.IsNotNull())
                        {
                            cfgLaunchActionItem cfgLaunchItem = installerConfigXML.cfgInstallationInfo.LocalizedContent.InternetInfo.cfgLaunchActionItem;

                            m_installationInfo.InternetInfoLaunchItem.Name = cfgLaunchItem.Name;
                            m_installationInfo.InternetInfoLaunchItem.ActionType = LaunchActionItemType.File;
                            m_installationInfo.InternetInfoLaunchItem.FileName = this.ConstructLaunchItemFileName(cfgLaunchItem);
                            m_logger.LogInfo("Using Internet Info Filename: " + m_installationInfo.InternetInfoLaunchItem.FileName, LogCat.InstallConfig);
                        }
                    }

                    if (installerConfigXML.cfgInstallationInfo.LocalizedContent.PrepareToInstallContent.IsNotNull())
                    {
                        if (installerConfigXML.cfgInstallationInfo.LocalizedContent.PrepareToInstallContent.cfgLaunchActionItem.IsNotNull())
                        {
                            cfgLaunchActionItem cfgLaunchItem = installerConfigXML.cfgInstallationInfo.LocalizedContent.PrepareToInstallContent.cfgLaunchActionItem;

                            // This item receives the configured Name in NameLoc, whereas the three
                            // items above receive it in Name.
                            m_installationInfo.PrepareToInstallContentLaunchItem.NameLoc = cfgLaunchItem.Name;
                            m_installationInfo.PrepareToInstallContentLaunchItem.ActionType = LaunchActionItemType.File;
                            m_installationInfo.PrepareToInstallContentLaunchItem.FileName = this.ConstructLaunchItemFileName(cfgLaunchItem);
                            m_logger.LogInfo("Using PrepareToInstallContent Filename: " + m_installationInfo.PrepareToInstallContentLaunchItem.FileName, LogCat.InstallConfig);
                        }
                    }
                }

                // HelpLaunchItems is assigned only when the array has entries; it then holds only
                // the enabled items that pass If/NotIf, which can be none.
                if (installerConfigXML.cfgInstallationInfo.HelpContent.IsNotNull())
                {
                    if (installerConfigXML.cfgInstallationInfo.HelpContent.HelpContentItems.IsNotNull())
                    {
                        if (installerConfigXML.cfgInstallationInfo.HelpContent.HelpContentItems.Length > 0)
                        {
                            m_installationInfo.HelpLaunchItems = this.GetLaunchItemsList(installerConfigXML.cfgInstallationInfo.HelpContent.HelpContentItems);
                        }
                    }
                }

                // The default is built first and replaced only when the XML supplies a complete
                // InstallReportUploader launch item; the default itself is null when ProductName
                // is empty.
                m_installationInfo.InstallReportUploaderItem = this.GetDefaultInstallReportUploaderItem();
                if (installerConfigXML.cfgInstallationInfo.InstallerLaunchActionItems.IsNotNull())
                {
                    if (installerConfigXML.cfgInstallationInfo.InstallerLaunchActionItems.InstallReportUploader.IsNotNull())
                    {
                        if (installerConfigXML.cfgInstallationInfo.InstallerLaunchActionItems.InstallReportUploader.cfgLaunchActionItem.IsNotNull())
                        {
                            m_installationInfo.InstallReportUploaderItem = this.GetLaunchItem(installerConfigXML.cfgInstallationInfo.InstallerLaunchActionItems.InstallReportUploader.cfgLaunchActionItem);
                        }
                    }
                }

                // Same pattern as the uploader: the default from GetDefaultPonyExpressItem stays
                // unless the XML provides the wrapper and its nested launch item.
                m_installationInfo.PonyExpressSelectionItem = this.GetDefaultPonyExpressItem();
                if (installerConfigXML.cfgInstallationInfo.InstallerLaunchActionItems.IsNotNull())
                {
                    if (installerConfigXML.cfgInstallationInfo.InstallerLaunchActionItems.PonyExpress.IsNotNull())
                    {
                        if (installerConfigXML.cfgInstallationInfo.InstallerLaunchActionItems.PonyExpress.cfgLaunchActionItem.IsNotNull())
                        {
                            m_installationInfo.PonyExpressSelectionItem = this.GetLaunchItem(installerConfigXML.cfgInstallationInfo.InstallerLaunchActionItems.PonyExpress.cfgLaunchActionItem);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Populate the List of supported HPLocalizationLanguageType items.
        /// </summary>
        /// <param name="installerConfigXML">Object containing data from xml file</param>
        private void PopulateSupportedLanguages(InstallerConfigXML installerConfigXML)
        {
            // Nothing is assigned, either here or on the localization info, when the section is
            // missing or empty.
            if (installerConfigXML.cfgSupportedLanguages != null)
            {
                if (installerConfigXML.cfgSupportedLanguages.Length > 0)
                {
                    m_supportedLanguages = new List<HPLocalizationLanguageType>();

                    foreach (cfgLocalizationLanguageType supt in installerConfigXML.cfgSupportedLanguages)
                    {
                        // val is pre-set to ARABIC, which is also the result for any name the
                        // switch does not list; each listed name maps to the value of the same
                        // name.
                        HPLocalizationLanguageType val = HPLocalizationLanguageType.ARABIC;

                        switch (supt.Name)
                        {
                            case cfgLocalizationLanguageTypeName.ARABIC:
                                val = HPLocalizationLanguageType.ARABIC;
                                break;
                            case cfgLocalizationLanguageTypeName.BULGARIAN:
                                val = HPLocalizationLanguageType.BULGARIAN;
                                break;
                            case cfgLocalizationLanguageTypeName.CATALAN:
                                val = HPLocalizationLanguageType.CATALAN;
                                break;
                            case cfgLocalizationLanguageTypeName.CHINESESIMPLIFIED:
                                val = HPLocalizationLanguageType.CHINESESIMPLIFIED;
                                break;
                            case cfgLocalizationLanguageTypeName.CHINESETRADITIONAL:
                                val = HPLocalizationLanguageType.CHINESETRADITIONAL;
                                break;
                            case cfgLocalizationLanguageTypeName.CROATIAN:
                                val = HPLocalizationLanguageType.CROATIAN;
                                break;
                            case cfgLocalizationLanguageTypeName.CZECH:
                                val = HPLocalizationLanguageType.CZECH;
                                break;
                            case cfgLocalizationLanguageTypeName.DANISH:
                                val = HPLocalizationLanguageType.DANISH;
                                break;
                            case cfgLocalizationLanguageTypeName.DUTCH:
                                val = HPLocalizationLanguageType.DUTCH;
                                break;
                            case cfgLocalizationLanguageTypeName.ENGLISH:
                                val = HPLocalizationLanguageType.ENGLISH;
                                break;
                            case cfgLocalizationLanguageTypeName.ESTONIAN:
                                val = HPLocalizationLanguageType.ESTONIAN;
                                break;
                            case cfgLocalizationLanguageTypeName.FINNISH:
                                val = HPLocalizationLanguageType.FINNISH;
                                break;
                            case cfgLocalizationLanguageTypeName.FRENCH:
                                val = HPLocalizationLanguageType.FRENCH;
                                break;
                            case cfgLocalizationLanguageTypeName.GERMAN:
                                val = HPLocalizationLanguageType.GERMAN;
                                break;
                            case cfgLocalizationLanguageTypeName.GREEK:
                                val = HPLocalizationLanguageType.GREEK;
                                break;
                            case cfgLocalizationLanguageTypeName.HEBREW:
                                val = HPLocalizationLanguageType.HEBREW;
                                break;
                            case cfgLocalizationLanguageTypeName.HUNGARIAN:
                                val = HPLocalizationLanguageType.HUNGARIAN;
                                break;
                            case cfgLocalizationLanguageTypeName.INDONESIAN:
                                val = HPLocalizationLanguageType.INDONESIAN;
                                break;
                            case cfgLocalizationLanguageTypeName.ITALIAN:
                                val = HPLocalizationLanguageType.ITALIAN;
                                break;
                            case cfgLocalizationLanguageTypeName.JAPANESE:
                                val = HPLocalizationLanguageType.JAPANESE;
                                break;
                            case cfgLocalizationLanguageTypeName.KAZAKH:
                                val = HPLocalizationLanguageType.KAZAKH;
                                break;
                            case cfgLocalizationLanguageTypeName.KOREAN:
                                val = HPLocalizationLanguageType.KOREAN;
                                break;
                            case cfgLocalizationLanguageTypeName.LATVIAN:
                                val = HPLocalizationLanguageType.LATVIAN;
                                break;
                            case cfgLocalizationLanguageTypeName.LITHUANIAN:
                                val = HPLocalizationLanguageType.LITHUANIAN;
                                break;
                            case cfgLocalizationLanguageTypeName.NORWEGIAN:
                                val = HPLocalizationLanguageType.NORWEGIAN;
                                break;
                            case cfgLocalizationLanguageTypeName.POLISH:
                                val = HPLocalizationLanguageType.POLISH;
                                break;
                            case cfgLocalizationLanguageTypeName.PORTUGUESE:
                                val = HPLocalizationLanguageType.PORTUGUESE;
                                break;
                            case cfgLocalizationLanguageTypeName.ROMANIAN:
                                val = HPLocalizationLanguageType.ROMANIAN;
                                break;
                            case cfgLocalizationLanguageTypeName.RUSSIAN:
                                val = HPLocalizationLanguageType.RUSSIAN;
                                break;
                            case cfgLocalizationLanguageTypeName.SERBIAN:
                                val = HPLocalizationLanguageType.SERBIAN;
                                break;
                            case cfgLocalizationLanguageTypeName.SLOVAK:
                                val = HPLocalizationLanguageType.SLOVAK;
                                break;
                            case cfgLocalizationLanguageTypeName.SLOVENIAN:
                                val = HPLocalizationLanguageType.SLOVENIAN;
                                break;
                            case cfgLocalizationLanguageTypeName.SPANISH:
                                val = HPLocalizationLanguageType.SPANISH;
                                break;
                            case cfgLocalizationLanguageTypeName.SWEDISH:
                                val = HPLocalizationLanguageType.SWEDISH;
                                break;
                            case cfgLocalizationLanguageTypeName.THAI:
                                val = HPLocalizationLanguageType.THAI;
                                break;
                            case cfgLocalizationLanguageTypeName.TURKISH:
                                val = HPLocalizationLanguageType.TURKISH;
                                break;
                            case cfgLocalizationLanguageTypeName.UKRAINIAN:
                                val = HPLocalizationLanguageType.UKRAINIAN;
                                break;
                            case cfgLocalizationLanguageTypeName.VIETNAMESE:
                                val = HPLocalizationLanguageType.VIETNAMESE;
                                break;
                            default:
                                break;
                        }

                        // Every entry is added, so duplicates in the XML appear twice and the
                        // order follows the document.
                        m_supportedLanguages.Add(val);
                    }

                    // The localization info receives this same list object, not a copy, so later
                    // changes to SupportedLanguages are visible to both.
                    this.m_localizationInfo.SupportedLanguages = this.m_supportedLanguages;
                }
            }
        }

        /// <summary>
        /// Populate the List of NavPageItems
        /// </summary>
        /// <param name="installerConfigXML">Object containing data from xml file</param>
        private void PopulateNavPageItems(InstallerConfigXML installerConfigXML)
        {
            // An absent or empty section leaves m_navPageItems as it was, which matters when
            // UpdateLocStrings calls this method again.
            if (installerConfigXML.cfgNavPageItems != null)
            {
                if (installerConfigXML.cfgNavPageItems.Length > 0)
                {
                    // A new list is created before filtering, so if every page is excluded or has
                    // no launch items the property becomes an empty list.
                    m_navPageItems = new List<NavigationPageItem>();

                    foreach (cfgNavPageItem item in installerConfigXML.cfgNavPageItems)
                    {
                        if (this.ConditionallyInclude(item.If, item.NotIf))
                        {
                            NavigationPageItem navPageItem = new NavigationPageItem();
                            navPageItem.Name = item.Name;
                            // NameLoc is looked up through the string lookup and falls back to
                            // Name.
                            navPageItem.NameLoc = GetLocStringIfAvailable(item.NameLoc, item.Name);

                            if (item.cfgLaunchActionItem != null)
                            {
                                if (item.cfgLaunchActionItem.Length > 0)
                                {
                                    navPageItem.LaunchItems = this.GetLaunchItemsList(item.cfgLaunchActionItem);
                                }
                            }

                            // A page is kept only when at least one launch item survived; a page
                            // whose launch items are all disabled or excluded is dropped without
                            // the "not included" log line.
                            if (navPageItem.LaunchItems.IsNotNull())
                            {
                                if (navPageItem.LaunchItems.Count > 0)
                                {
                                    m_navPageItems.Add(navPageItem);

                                    m_logger.LogInfo(" Navigation Page: " + item.Name, LogCat.InstallConfig);
                                    // This loop only writes one log line per launch item,
                                    // describing it by action type; it does not change the items.
                                    foreach (LaunchActionItem launchItem in navPageItem.LaunchItems)
                                    {
                                        StringBuilder strToLog = new StringBuilder("  }}}  ");
                                        strToLog.Append(launchItem.Name).Append(": ");
                                        
                                        if (launchItem.ActionType.Equals(LaunchActionItemType.File))
                                        {
                                            strToLog.Append("File: ");
                                            if (string.IsNullOrEmpty(launchItem.FileName))
                                            {
                                                strToLog.Append("NULL OR EMPTY FILE ITEM.  THIS IS A BAD THING.");
                                            }
                                            else
                                            {
                                                strToLog.Append(launchItem.FileName);
                                            }
                                        }
                                        else if (launchItem.ActionType.Equals(LaunchActionItemType.URL))
                                        {     
                                            strToLog.Append("URL: ");
                                            if (string.IsNullOrEmpty(launchItem.URL))
                                            {
                                                strToLog.Append("NULL OR EMPTY URL ITEM.  THIS IS A BAD THING.");
                                            }
                                            else
                                            {
                                                strToLog.Append(launchItem.URL);
                                            }
                                        }
                                        else
                                        {
                                            // Every action type other than File and URL is logged
                                            // as a command, including an item for which
                                            // GetLaunchItem found nothing and left the type unset.
                                            strToLog.Append("Command: ");
                                            if (string.IsNullOrEmpty(launchItem.Command))
                                            {
                                                strToLog.Append("NULL OR EMPTY Command ITEM.  THIS IS A BAD THING.");
                                            }
                                            else
                                            {
                                                strToLog.Append(launchItem.Command).Append(", CommandPath = ").Append(launchItem.CommandPath);
                                                if (!string.IsNullOrEmpty(launchItem.CommandOptions))
                                                {
                                                    strToLog.Append(", CommandOptions = ").Append(launchItem.CommandOptions);
                                                }
                                            }
                                        }
                                        m_logger.LogInfo(strToLog.ToString(), LogCat.InstallerFlow);
                                    }
                                }
                            }
                        }
                        else
                        {
                            m_logger.LogInfo("Conditional NavPageItem " + item.Name + " not included in InstallConfig.", LogCat.InstallConfig);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Populate the List of SystemConditionsItems
        /// </summary>
        /// <param name="installerConfigXML">Object containing data from xml file</param>
        private void PopulateSystemConditionItems(InstallerConfigXML installerConfigXML)
        {
            // The condition list is created and registered with the checker only when at least one
            // condition item exists; otherwise the checker receives nothing from this class.
            if (installerConfigXML.cfgSystemConditionItems != null)
            {
                if (installerConfigXML.cfgSystemConditionItems.cfgSystemConditionItem != null)
                {
                    if (installerConfigXML.cfgSystemConditionItems.cfgSystemConditionItem.Length > 0)
                    {
                        m_systemConditionItems = new List<SystemConditionItem>();

                        foreach (cfgSystemConditionItem item in installerConfigXML.cfgSystemConditionItems.cfgSystemConditionItem)
                        {
                            SystemConditionItem sysCondItem = new SystemConditionItem();

                            sysCondItem.Name = item.Name;

                            // Each optional OS field becomes null when its Specified flag is
                            // false, so a condition can tell an absent value from an explicit
                            // zero.
                            if (item.CurrentOSPlatformSpecified)
                                sysCondItem.CurrentOSPlatform = item.CurrentOSPlatform;
                            else
                                sysCondItem.CurrentOSPlatform = null;

                            if (item.CurrentOSVersionMajorSpecified)
                                sysCondItem.CurrentOSVersionMajor = item.CurrentOSVersionMajor;
                            else
                                sysCondItem.CurrentOSVersionMajor = null;

                            if (item.CurrentOSVersionMinorSpecified)
                                sysCondItem.CurrentOSVersionMinor = item.CurrentOSVersionMinor;
                            else
                                sysCondItem.CurrentOSVersionMinor = null;

                            if (item.CurrentOSVersionSuiteMaskSpecified)
                                sysCondItem.CurrentOSVersionSuiteMask = item.CurrentOSVersionSuiteMask;
                            else
                                sysCondItem.CurrentOSVersionSuiteMask = null;

                            if (item.CurrentOSVersionProductTypeSpecified)
                                sysCondItem.CurrentOSVersionProductType = item.CurrentOSVersionProductType;
                            else
                                sysCondItem.CurrentOSVersionProductType = null;

                            if (item.CurrentOSVersionServicePackSpecified)
                                sysCondItem.CurrentOSVersionServicePack = item.CurrentOSVersionServicePack;
                            else
                                sysCondItem.CurrentOSVersionServicePack = null;

                            if (item.MinOSVersionMajorSpecified)
                                sysCondItem.MinOSVersionMajor = item.MinOSVersionMajor;
                            else
                                sysCondItem.MinOSVersionMajor = null;

                            if (item.MinOSVersionMinorSpecified)
                                sysCondItem.MinOSVersionMinor = item.MinOSVersionMinor;
                            else
                                sysCondItem.MinOSVersionMinor = null;

                            if (item.MinOSVersionProductTypeSpecified)
                                sysCondItem.MinOSVersionProductType = item.MinOSVersionProductType;
                            else
                                sysCondItem.MinOSVersionProductType = null;

                            if (item.MinOSVersionServicePackSpecified)
                                sysCondItem.MinOSVersionServicePack = item.MinOSVersionServicePack;
                            else
                                sysCondItem.MinOSVersionServicePack = null;

                            // Architecture text is matched case-insensitively: "64bit" maps to
                            // ARCH64BIT, while any other text such as "x64" maps to ARCHUNKNOWN; a
                            // missing attribute leaves the property at its default.
                            if (item.CurrentArchitecture != null)
                            {
                                string val = item.CurrentArchitecture.ToUpperInvariant();
                                switch (val)
                                {
                                    case "32BIT":
                                        sysCondItem.CurrentArchitecture = SystemArchitectureType.ARCH32BIT;
                                        break;
                                    case "64BIT":
                                        sysCondItem.CurrentArchitecture = SystemArchitectureType.ARCH64BIT;
                                        break;
                                    default:
                                        sysCondItem.CurrentArchitecture = SystemArchitectureType.ARCHUNKNOWN;
                                        break;
                                }
                            }

                            // An unknown language name is logged as a warning and the condition is
                            // still added, without CurrentLanguage set, rather than failing the
                            // whole configuration.
                            if (item.CurrentLanguage != null)
                            {
                                try
                                {
                                    HPLocalizationLanguageType lang = this.GetLocalizationLanguage(item.CurrentLanguage);
                                    sysCondItem.CurrentLanguage = lang;
                                }
                                catch (Exception ex)
                                {
                                    this.m_logger.LogWarning("Illegal Language (" + item.CurrentLanguage + "detected in Condition " + item.Name + " - Details: " + ex.Message, LogCat.InstallerFlow);
                                }
                            }

                            // MinRAM is cast to ulong before it is stored; MinDiskSpace is copied
                            // with its own type.
                            if (item.MinRAMSpecified)
                                sysCondItem.MinRAM = (ulong)item.MinRAM;
                            else
                                sysCondItem.MinRAM = null;

                            if (item.MinDiskSpaceSpecified)
                                sysCondItem.MinDiskSpace = item.MinDiskSpace;
                            else
                                sysCondItem.MinDiskSpace = null;

                            // MinScreenRes is created only when both width and height are present;
                            // a lone width or height is ignored.
                            if (item.MinScreenResXSpecified)
                            {
                                if (item.MinScreenResYSpecified)
                                {
                                    sysCondItem.MinScreenRes = new IntPair();
                                    sysCondItem.MinScreenRes.First = item.MinScreenResX;
                                    sysCondItem.MinScreenRes.Second = item.MinScreenResY;
                                }
                            }

                            m_systemConditionItems.Add(sysCondItem);
                        }

                        // The whole list is handed to the checker in one call after every item has
                        // been built.
                        this.m_conditionChecker.AddConditions(m_systemConditionItems);
                    }
                }
            }
        }

        /// <summary>
        /// Get the equivalent local object for the XML object
        /// </summary>
        /// <param name="langString">The xml string that needs to be converted/checked.</param>
        /// <returns>HPLocalizationLanguageType</returns>
        private HPLocalizationLanguageType GetLocalizationLanguage(string langString)
        {
            HPLocalizationLanguageType retVal;

            // Case-insensitive through ToUpperInvariant: "German" becomes "GERMAN" and maps to
            // GERMAN. Unlike PopulateSupportedLanguages, an unknown name throws instead of falling
            // back; the only caller checks for null first and catches the exception.
            switch(langString.ToUpperInvariant())
            {
                case "ARABIC":
                    retVal = HPLocalizationLanguageType.ARABIC;
                    break;
                case "BULGARIAN":
                    retVal = HPLocalizationLanguageType.BULGARIAN;
                    break;
                case "CATALAN":
                    retVal = HPLocalizationLanguageType.CATALAN;
                    break;
                case "CHINESESIMPLIFIED":
                    retVal = HPLocalizationLanguageType.CHINESESIMPLIFIED;
                    break;
                case "CHINESETRADITIONAL":
                    retVal = HPLocalizationLanguageType.CHINESETRADITIONAL;
                    break;
                case "CROATIAN":
                    retVal = HPLocalizationLanguageType.CROATIAN;
                    break;
                case "CZECH":
                    retVal = HPLocalizationLanguageType.CZECH;
                    break;
                case "DANISH":
                    retVal = HPLocalizationLanguageType.DANISH;
                    break;
                case "DUTCH":
                    retVal = HPLocalizationLanguageType.DUTCH;
                    break;
                case "ENGLISH":
                    retVal = HPLocalizationLanguageType.ENGLISH;
                    break;
                case "ESTONIAN":
                    retVal = HPLocalizationLanguageType.ESTONIAN;
                    break;
                case "FINNISH":
                    retVal = HPLocalizationLanguageType.FINNISH;
                    break;
                case "FRENCH":
                    retVal = HPLocalizationLanguageType.FRENCH;
                    break;
                case "GERMAN":
                    retVal = HPLocalizationLanguageType.GERMAN;
                    break;
                case "GREEK":
                    retVal = HPLocalizationLanguageType.GREEK;
                    break;
                case "HEBREW":
                    retVal = HPLocalizationLanguageType.HEBREW;
                    break;
                case "HUNGARIAN":
                    retVal = HPLocalizationLanguageType.HUNGARIAN;
                    break;
                case "INDONESIAN":
                    retVal = HPLocalizationLanguageType.INDONESIAN;
                    break;
                case "ITALIAN":
                    retVal = HPLocalizationLanguageType.ITALIAN;
                    break;
                case "JAPANESE":
                    retVal = HPLocalizationLanguageType.JAPANESE;
                    break;
                case "KAZAKH":
                    retVal = HPLocalizationLanguageType.KAZAKH;
                    break;
                case "KOREAN":
                    retVal = HPLocalizationLanguageType.KOREAN;
                    break;
                case "LATVIAN":
                    retVal = HPLocalizationLanguageType.LATVIAN;
                    break;
                case "LITHUANIAN":
                    retVal = HPLocalizationLanguageType.LITHUANIAN;
                    break;
                case "NORWEGIAN":
                    retVal = HPLocalizationLanguageType.NORWEGIAN;
                    break;
                case "POLISH":
                    retVal = HPLocalizationLanguageType.POLISH;
                    break;
                case "PORTUGUESE":
                    retVal = HPLocalizationLanguageType.PORTUGUESE;
                    break;
                case "ROMANIAN":
                    retVal = HPLocalizationLanguageType.ROMANIAN;
                    break;
                case "RUSSIAN":
                    retVal = HPLocalizationLanguageType.RUSSIAN;
                    break;
                case "SERBIAN":
                    retVal = HPLocalizationLanguageType.SERBIAN;
                    break;
                case "SLOVAK":
                    retVal = HPLocalizationLanguageType.SLOVAK;
                    break;
                case "SLOVENIAN":
                    retVal = HPLocalizationLanguageType.SLOVENIAN;
                    break;
                case "SPANISH":
                    retVal = HPLocalizationLanguageType.SPANISH;
                    break;
                case "SWEDISH":
                    retVal = HPLocalizationLanguageType.SWEDISH;
                    break;
                case "THAI":
                    retVal = HPLocalizationLanguageType.THAI;
                    break;
                case "TURKISH":
                    retVal = HPLocalizationLanguageType.TURKISH;
                    break;
                case "UKRAINIAN":
                    retVal = HPLocalizationLanguageType.UKRAINIAN;
                    break;
                case "VIETNAMESE":
                    retVal = HPLocalizationLanguageType.VIETNAMESE;
                    break;
                default:
                    // Reached for any name not listed above, including an empty string.
                    Exception ex = new Exception("Illegal language specified in XML file.");
                    throw ex;
            }

            return retVal;
        }

        /// <summary>
        /// Populate the SystemCheckConditionItem List
        /// </summary>
        /// <param name="installerConfigXML">Object containing data from xml file</param>
        private void PopulateSystemCheckConditions(InstallerConfigXML installerConfigXML)
        {
            // The three groups are handled independently: the container is created by whichever
            // group is non-empty first, so m_systemCheckConditions stays null when all groups are
            // absent or empty.
            if (installerConfigXML.cfgSystemCheckConditions != null)
            {
                if (installerConfigXML.cfgSystemCheckConditions.BlockConditions != null)
                {
                    if (installerConfigXML.cfgSystemCheckConditions.BlockConditions.Length > 0)
                    {
                        if (m_systemCheckConditions == null)
                        {
                            m_systemCheckConditions = new SystemCheckConditionData();
                        }

                        List<SystemCheckConditionItem> sysCondItems = new List<SystemCheckConditionItem>();

                        foreach (cfgSystemCheckConditionsCondition item in installerConfigXML.cfgSystemCheckConditions.BlockConditions)
                        {
                            SystemCheckConditionItem sysCondItem = new SystemCheckConditionItem();
                            sysCondItem.Name = item.Name;
                            // ErrorMessage receives the ErrorMessageLoc value unchanged; it is not
                            // passed through the string lookup here.
                            sysCondItem.ErrorMessage = item.ErrorMessageLoc;
                            sysCondItems.Add(sysCondItem);
                        }

                        // No If/NotIf filtering applies to system check conditions; each non-empty
                        // group replaces the list for that group.
                        this.m_systemCheckConditions.BlockCondtions = sysCondItems;
                    }
                }

                if (installerConfigXML.cfgSystemCheckConditions.SupportedConditions != null)
                {
                    if (installerConfigXML.cfgSystemCheckConditions.SupportedConditions.Length > 0)
                    {
                        if (m_systemCheckConditions == null)
                        {
                            m_systemCheckConditions = new SystemCheckConditionData();
                        }

                        List<SystemCheckConditionItem> sysCondItems = new List<SystemCheckConditionItem>();

                        foreach (cfgSystemCheckConditionsCondition1 item in installerConfigXML.cfgSystemCheckConditions.SupportedConditions)
                        {
                            SystemCheckConditionItem sysCondItem = new SystemCheckConditionItem();
                            sysCondItem.Name = item.Name;
                            sysCondItem.ErrorMessage = item.ErrorMessageLoc;
                            sysCondItems.Add(sysCondItem);
                        }

                        this.m_systemCheckConditions.SupportedConditions = sysCondItems;
                    }
                }

                if (installerConfigXML.cfgSystemCheckConditions.MinimumOnlyConditions != null)
                {
                    if (installerConfigXML.cfgSystemCheckConditions.MinimumOnlyConditions.Length > 0)
                    {
                        if (m_systemCheckConditions == null)
                        {
                            m_systemCheckConditions = new SystemCheckConditionData();
                        }

                        List<SystemCheckConditionItem> sysCondItems = new List<SystemCheckConditionItem>();

                        foreach (cfgSystemCheckConditionsCondition2 item in installerConfigXML.cfgSystemCheckConditions.MinimumOnlyConditions)
                        {
                            SystemCheckConditionItem sysCondItem = new SystemCheckConditionItem();
                            sysCondItem.Name = item.Name;
                            sysCondItem.ErrorMessage = item.ErrorMessageLoc;
                            sysCondItems.Add(sysCondItem);
                        }

                        this.m_systemCheckConditions.MinimumOnlyConditions = sysCondItems;
                    }
                }
            }
        }

        /// <summary>
        /// Populate the List of ConnectionItems
        /// </summary>
        /// <param name="installerConfigXML">Object containing data from xml file</param>
        private void PopulateConnectionItems(InstallerConfigXML installerConfigXML)
        {
            // Connection items are filtered by If/NotIf; the list is created before filtering, so
            // excluding every item leaves an empty list and ConnectionsDefined false.
            if (installerConfigXML.cfgConnectionItems != null)
            {
                if (installerConfigXML.cfgConnectionItems.Length > 0)
                {
                    m_connectionItems = new List<ConnectionItem>();

                    foreach (cfgConnectionItem item in installerConfigXML.cfgConnectionItems)
                    {
                        if (this.ConditionallyInclude(item.If, item.NotIf))
                        {
                            ConnectionItem conItem = new ConnectionItem();
                            m_logger.LogInfo("Connection supported: " + item.Name, LogCat.InstallConfig);

                            conItem.Name = item.Name;
                            // NameLoc is copied as written, unlike navigation pages and PDU items,
                            // which look it up.
                            conItem.NameLoc = item.NameLoc;
                            conItem.AssemblyName = item.AssemblyName;
                            conItem.ClassName = item.ClassName;
                            conItem.Version = item.Version;
                            conItem.DateCode = item.DateCode;

                            // A connection type outside USB, wired and wireless leaves
                            // ConnectionType at its default value.
                            switch (item.ConnectionType.cfgDeviceConnectionType)
                            {
                                case cfgDeviceConnectionType.USB:
                                    conItem.ConnectionType = DeviceConnectionType.USB;
                                    break;
                                case cfgDeviceConnectionType.WIREDNETWORK:
                                    conItem.ConnectionType = DeviceConnectionType.WIREDNETWORK;
                                    break;
                                case cfgDeviceConnectionType.WIRELESSNETWORK:
                                    conItem.ConnectionType = DeviceConnectionType.WIRELESSNETWORK;
                                    break;
                                default:
                                    break;
                            }

                            conItem.IsDefaultConnection = item.IsDefaultConnection;

                            m_connectionItems.Add(conItem);
                            // Set for each included item; a single included connection is enough
                            // to pass the prepare-to-install validation.
                            ConnectionsDefined = true;
                        }
                        else
                        {
                            m_logger.LogInfo("Conditional Connection " + item.Name + " not included in InstallConfig.", LogCat.InstallConfig);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Populate the List of PDUEngineItems
        /// </summary>
        /// <param name="installerConfigXML">Object containing data from xml file</param>
        private void PopulatePDUEngineItems(InstallerConfigXML installerConfigXML)
        {
            // Engine items have no If/NotIf and are all copied in XML order.
            if (installerConfigXML.cfgPDUEngineItems != null)
            {
                if (installerConfigXML.cfgPDUEngineItems.Length > 0)
                {
                    m_pduEngineItems = new List<PDUEngineItem>();

                    foreach (cfgPDUEngineItem item in installerConfigXML.cfgPDUEngineItems)
                    {
                        PDUEngineItem
                            pduEngineItem = new PDUEngineItem();
                        m_logger.LogInfo("PDU Engine supported: " + item.Name, LogCat.InstallConfig);

                        pduEngineItem.Name = item.Name;
                        pduEngineItem.AssemblyName = item.AssemblyName;
                        pduEngineItem.ClassName = item.ClassName;
                        pduEngineItem.Version = item.Version;
                        pduEngineItem.DateCode = item.DateCode;
                        // PDUTypeID must be GUID text; new Guid throws FormatException for
                        // malformed text and ArgumentNullException for a missing value, either of
                        // which aborts construction.
                        pduEngineItem.PDUTypeID = new Guid(item.PDUTypeID);

                        m_pduEngineItems.Add(pduEngineItem);
                    }
                }
            }
        }

        /// <summary>
        /// Populate the List of PDUItems
        /// </summary>
        /// <param name="installerConfigXML">Object containing data from xml file</param>
        private void PopulatePDUItems(InstallerConfigXML installerConfigXML)
        {
            if (installerConfigXML.cfgPDUItems != null)
            {
                // The list is created as soon as the element exists, even with zero items, so
                // PDUItems is an empty list rather than null in that case.
                m_pduItems = new List<PDUItem>();
                if (installerConfigXML.cfgPDUItems.Length > 0)
                {
                    foreach (cfgPDUItem item in installerConfigXML.cfgPDUItems)
                    {
                        if (this.ConditionallyInclude(item.If, item.NotIf))
                        {
                            PDUItem pduItem = new PDUItem();
                            m_logger.LogInfo("PDU supported: " + item.Name, LogCat.InstallConfig);

                            pduItem.Name = item.Name;
                            // LocalizationKey keeps the raw key while NameLoc holds the looked-up
                            // text, falling back to Name.
                            pduItem.LocalizationKey = item.NameLoc;
                            pduItem.NameLoc = GetLocStringIfAvailable(item.NameLoc, item.Name);
                            pduItem.AssemblyName = item.AssemblyName;
                            pduItem.ClassName = item.ClassName;
                            pduItem.Version = item.Version;
                            pduItem.DateCode = item.DateCode;
                            // Both IDs must parse as GUIDs, with the same failure behaviour as
                            // engine items.
                            pduItem.PDUID = new Guid(item.PDUID);
                            pduItem.PDUTypeID = new Guid(item.PDUTypeID);
                            pduItem.IsCustomerVisibleAtInstall = item.IsCustomerVisibleAtInstall;
                            pduItem.IsCustomerVisiblePostInstall = item.IsCustomerVisiblePostInstall;
                            pduItem.IsCritical = item.IsCritical;
                            // IsSelected starts from IsSelectedByDefault each time the list is
                            // built.
                            pduItem.IsSelected = item.IsSelectedByDefault;
                            pduItem.IsIndividuallySelectable = item.IsIndividuallySelectable;
                            // IsInternetComponent is set only when present and otherwise keeps the
                            // PDUItem default.
                            if (item.IsInternetComponentSpecified)
                            {
                                pduItem.IsInternetComponent = item.IsInternetComponent;
                            }
                            // The data path goes through token substitution, so it may use any
                            // token, including %InstancePreloadPath%, which exists by this point.
                            pduItem.PDUDataPath = this.GetPathSubstitutedString(item.PDUDataPath);
                            pduItem.IsToolbar = item.IsToolbar;

                            // PDU elements are built only when the nested installable elements
                            // block exists; building them can set PrepareToInstallActionsDefined
                            // and IsScanInstance.
                            if (item.PDUElements != null)
                            {
                                if (item.PDUElements.cfgInstallablePDUElements != null)
                                {
                                    InstallablePDUElements ipduEle = this.GetPopulatedInstallablePDUElements(item.PDUElements.cfgInstallablePDUElements);
                                    pduItem.PDUElements = ipduEle;
                                }
                            }

                            // Dependencies are stored by name; GetPDUDependencies drops empty
                            // entries, and nothing here checks that the named PDU items exist or
                            // were included.
                            if (item.cfgPDUDependencies.IsNotNull())
                            {
                                if (item.cfgPDUDependencies.Length > 0)
                                {
                                    pduItem.DependentUponPDU = this.GetPDUDependencies(item.cfgPDUDependencies);
                                }
                            }

                            m_pduItems.Add(pduItem);
                        }
                        else
                        {
                            m_logger.LogInfo("                     Conditional PDUItem " + item.Name + " not included in InstallerConfig.", LogCat.InstallConfig);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Populate the CommunicationObjectData for the wireless communication model
        /// </summary>
        /// <param name="installerConfigXML">Object containing data from xml file</param>
        private void PopulateWirelessCommunicationModelData(InstallerConfigXML installerConfigXML)
        {
            // No Specified flags or substitutions apply; the object is created only when the
            // section exists.
            if (installerConfigXML.cfgWirelessCommunicationModel != null)
            {
                CommunicationObjectData commObjData = new CommunicationObjectData();

                commObjData.AssemblyName = installerConfigXML.cfgWirelessCommunicationModel.AssemblyName;
                commObjData.ClassName = installerConfigXML.cfgWirelessCommunicationModel.ClassName;
                commObjData.DateCode = installerConfigXML.cfgWirelessCommunicationModel.DateCode;
                commObjData.Name = installerConfigXML.cfgWirelessCommunicationModel.Name;
                commObjData.Version = installerConfigXML.cfgWirelessCommunicationModel.Version;

                m_communicationObjectInfo = commObjData;
            }
        }

        /// <summary>
        /// Fills an InstallablePDUElements object based on the passed in cfgInstallablePDUElements
        /// </summary>
        /// <param name="cfgInstElements">cfgInstallablePDUElements to use as the source for the created InstallablePDUElements</param>
        /// <returns>InstallablePDUElements object</returns>
        private InstallablePDUElements GetPopulatedInstallablePDUElements(cfgInstallablePDUElements cfgInstElements)
        {
            // Each action list below is assigned only when its XML array is non-empty; otherwise
            // the property keeps its default.
            InstallablePDUElements instPDUEles = new InstallablePDUElements();

            if (cfgInstElements.SystemChecksActions != null)
            {
                if (cfgInstElements.SystemChecksActions.Length > 0)
                {
                    m_logger.LogInfo("  System Checks actions specified.", LogCat.InstallConfig);
                    instPDUEles.SystemChecksActions = this.GetPopulatedPDUEngineActionList(cfgInstElements.SystemChecksActions);
                }
            }

            if (cfgInstElements.PrepareToInstallActions != null)
            {
                if (cfgInstElements.PrepareToInstallActions.Length > 0)
                {
                    instPDUEles.PrepareToInstallActions = this.GetPopulatedPDUEngineActionList(cfgInstElements.PrepareToInstallActions);
                    // The flag depends on the raw array length, not on how many actions survive
                    // If/NotIf filtering.
                    this.PrepareToInstallActionsDefined = true;
                }
            }

            if (cfgInstElements.InstallActions != null)
            {
                if (cfgInstElements.InstallActions.Length > 0)
                {
                    instPDUEles.InstallActions = this.GetPopulatedPDUEngineActionList(cfgInstElements.InstallActions);
                }
            }

            if (cfgInstElements.FinishActions != null)
            {
                if (cfgInstElements.FinishActions.Length > 0)
                {
                    instPDUEles.FinishActions = this.GetPopulatedPDUEngineActionList(cfgInstElements.FinishActions);
                }
            }

            if (cfgInstElements.PostInstallActions != null)
            {
                if (cfgInstElements.PostInstallActions.Length > 0)
                {
                    instPDUEles.PostInstallActions = this.GetPopulatedPDUEngineActionList(cfgInstElements.PostInstallActions);
                }
            }

            if (cfgInstElements.UninstallActions != null)
            {
                if (cfgInstElements.UninstallActions.Length > 0)
                {
                    instPDUEles.UninstallActions = this.GetPopulatedPDUEngineActionList(cfgInstElements.UninstallActions);
                }
            }

            if (cfgInstElements.PrintDriverModelName != null)
            {
                m_logger.LogInfo("  PrintDriverModelName: " + cfgInstElements.PrintDriverModelName, LogCat.InstallConfig);
                instPDUEles.PrintDriverModelName = cfgInstElements.PrintDriverModelName;
            }

            if (cfgInstElements.ScanDriverModelName != null)
            {
                m_logger.LogInfo("  ScanDriverModelName: " + cfgInstElements.ScanDriverModelName, LogCat.InstallConfig);
                instPDUEles.ScanDriverModelName = cfgInstElements.ScanDriverModelName;
                // Any PDU item carrying a scan driver model name marks the whole configuration as
                // a scan instance.
                IsScanInstance = true;
            }

            // InfFileNames feeds three results: the single install driver file, the preload list
            // with every included file, and the uninstall list without files marked
            // LeaveInDriverStore.
            if (cfgInstElements.InfFileNames != null)
            {
                if (cfgInstElements.InfFileNames.Length > 0)
                {
                    instPDUEles.InstallDriverInfFileName = GetInstallDriverInfFileName(cfgInstElements.InfFileNames);
                }
            }

            if (cfgInstElements.InfFileNames != null)
            {
                if (cfgInstElements.InfFileNames.Length > 0)
                {
                    m_logger.LogInfo("  PreloadDriverInfFileNames: ", LogCat.InstallConfig);
                    // Passing true skips the LeaveInDriverStore test so every included file is
                    // preloaded; passing false below removes those files from the uninstall list.
                    instPDUEles.PreloadDriverInfFileNames = this.GetPopulatedStringList(cfgInstElements.InfFileNames, true);

                    m_logger.LogInfo("  UninstallDriverInfFileNames: ", LogCat.InstallConfig);
                    instPDUEles.UninstallDriverInfFileNames = this.GetPopulatedStringList(cfgInstElements.InfFileNames, false);
                }
            }

            return instPDUEles;
        }

        /// <summary>
        /// Returns null for a null or empty input, and otherwise a list of only the actions whose
        /// If/NotIf passes, which may be empty; the arrays from the XML satisfy ICollection. An
        /// invalid action makes GetPopulatedPDUEngineActionItem throw, which aborts construction.
        /// </summary>
        private List<PDUEngineActionItem> GetPopulatedPDUEngineActionList(ICollection<cfgPDUEngineActionItem> cfgActions)
        {
            List<PDUEngineActionItem> peActionList = null;

            if(cfgActions != null)
            {
                if (cfgActions.Count > 0)
                {
                    peActionList = new List<PDUEngineActionItem>();

                    foreach (cfgPDUEngineActionItem item in cfgActions)
                    {
                        if (this.ConditionallyInclude(item.If, item.NotIf))
                        {
                            PDUEngineActionItem peActionItem = this.GetPopulatedPDUEngineActionItem(item);
                            peActionList.Add(peActionItem);
                        }
                    }
                }
            }

            return peActionList;
        }

        /// <summary>
        /// Fills a PDUEngineActionItem object based on the passed in cfgPDUEngineActionItem
        /// </summary>
        /// <param name="cfgAction">cfgPDUEngineActionItem object to use as the source for the creation of PDUEngineActionItem</param>
        /// <returns>PDUEngineActionItem populated from the cfgPDUEngineActionItem</returns>
        private PDUEngineActionItem GetPopulatedPDUEngineActionItem(cfgPDUEngineActionItem cfgAction)
        {
            PDUEngineActionItem peAction = new PDUEngineActionItem();

            // Connection text is matched case-insensitively; an unrecognised value becomes
            // NOCONNECTION, while a missing attribute leaves the default.
            if (cfgAction.Connection != null)
            {
                string conn = cfgAction.Connection.ToUpperInvariant();
                switch (conn)
                {
                    case "USB":
                        peAction.Connection = DeviceConnectionType.USB;
                        break;
                    case "WIREDNETWORK":
                        peAction.Connection = DeviceConnectionType.WIREDNETWORK;
                        break;
                    case "WIRELESSNETWORK":
                        peAction.Connection = DeviceConnectionType.WIRELESSNETWORK;
                        break;
                    default:
                        peAction.Connection = DeviceConnectionType.NOCONNECTION;
                        break;
                }
            }

            // The three flags can only be turned on here; an absent or false value leaves the
            // default of PDUEngineActionItem.
            if (cfgAction.SkipOnReconnectSpecified)
            {
                if (cfgAction.SkipOnReconnect)
                {
                    peAction.SkipOnReconnect = true;
                }
            }

            if (cfgAction.SkipOnHWFirstSpecified)
            {
                if (cfgAction.SkipOnHWFirst)
                {
                    peAction.SkipOnHWFirst = true;
                }
            }

            if (cfgAction.VisibleOnReconfigSpecified)
            {
                if (cfgAction.VisibleOnReconfig)
                {
                    peAction.VisibleOnReconfig = true;
                }
            }

            // The command-driven types require their command and throw ApplicationException when
            // it is missing, which aborts construction; other types copy whatever fields are
            // present.
            switch (cfgAction.ActionType.cfgPDUEngineActionType)
            {
                // For CopyFiles only the two directories are token-substituted; file names and the
                // include pattern are copied verbatim.
                case cfgPDUEngineActionType.CopyFiles:
                    peAction.ActionType = PDUEngineActionType.CopyFiles;
                    peAction.CopyFilesSourceFile = cfgAction.CopyFilesSourceFile;
                    peAction.CopyFilesToFile = cfgAction.CopyFilesToFile;
                    peAction.CopyFilesSourceDir = GetPathSubstitutedString(cfgAction.CopyFilesSourceDir);
                    peAction.CopyFilesToDir = GetPathSubstitutedString(cfgAction.CopyFilesToDir);
                    peAction.CopyFilesInclude = cfgAction.CopyFilesInclude;
                    break;
                case cfgPDUEngineActionType.DeleteFiles:
                    peAction.ActionType = PDUEngineActionType.DeleteFiles;
                    peAction.DeleteFilesDir = GetPathSubstitutedString(cfgAction.DeleteFilesDir);
                    peAction.DeleteFilesFile = cfgAction.DeleteFilesFile;
                    break;
                // DeleteKeyInARP and UpdateKeyInARP copy the same three fields and differ only in
                // ActionType.
                case cfgPDUEngineActionType.DeleteKeyInARP:
                    peAction.ActionType = PDUEngineActionType.DeleteKeyInARP;
                    peAction.ARPKey = cfgAction.ARPKey;
                    peAction.ARPPublisher = cfgAction.ARPPublisher;
                    peAction.ARPDisplayName = cfgAction.ARPDisplayName;
                    break;
                case cfgPDUEngineActionType.UpdateKeyInARP:
                    peAction.ActionType = PDUEngineActionType.UpdateKeyInARP;
                    peAction.ARPKey = cfgAction.ARPKey;
                    peAction.ARPPublisher = cfgAction.ARPPublisher;
                    peAction.ARPDisplayName = cfgAction.ARPDisplayName;
                    break;
                // Shortcut name, executable and parameters are substituted; localized names and
                // hover descriptions are copied verbatim.
                case cfgPDUEngineActionType.CreateSysShortcut:
                    peAction.ActionType = PDUEngineActionType.CreateSysShortcut;
                    peAction.ShortcutName = GetPathSubstitutedString(cfgAction.ShortcutName);
                    peAction.ShortcutLocName = cfgAction.ShortcutLocName;
                    peAction.ShortcutExecutuable = GetPathSubstitutedString(cfgAction.ShortcutExecutuable);
                    peAction.ShortcutExecutuableParams = GetPathSubstitutedString(cfgAction.ShortcutExecutuableParams);
                    peAction.ShortcutHoverDescription = cfgAction.ShortcutHoverDescription;
                    peAction.ShortcutLocHoverDescription = cfgAction.ShortcutLocHoverDescription;
                    // The destination is case-insensitive; an unknown value falls back to the same
                    // destination as the first case, and a missing one leaves the default.
                    if (cfgAction.ShortcutDestination != null)
                    {
                        string dest = cfgAction.ShortcutDestination.ToUpperInvariant();
                        switch (dest)
                        {
                            case "PROGRAMSHPCSI":
                                peAction.ShortcutDestination = ShortcutDestinationType.PROGRAMSHPCSI;
                                break;
                            case "STARTUP":
                                peAction.ShortcutDestination = ShortcutDestinationType.STARTUP;
                                break;
                            case "PROGRAMSHP":
                                peAction.ShortcutDestination = ShortcutDestinationType.PROGRAMSHP;
                                break;
                            case "DESKTOP":
                                peAction.ShortcutDestination = ShortcutDestinationType.DESKTOP;
                                break;
                            case "STARTMENU":
                                peAction.ShortcutDestination = ShortcutDestinationType.STARTMENU;
                                break;
                            case "DESKTOPHPCSI":
                                peAction.ShortcutDestination = ShortcutDestinationType.DESKTOPHPCSI;
                                break;
                            default:
                                peAction.ShortcutDestination = ShortcutDestinationType.PROGRAMSHPCSI;
                                break;
                        }
                    }
                    break;
                // Deletion uses the same destination mapping as creation, so the same destination
                // text resolves to the same value for both.
                case cfgPDUEngineActionType.DeleteSysShortcut:
                    peAction.ActionType = PDUEngineActionType.DeleteSysShortcut;
                    peAction.ShortcutName = GetPathSubstitutedString(cfgAction.ShortcutName);
                    peAction.ShortcutLocName = cfgAction.ShortcutLocName;
                    if (cfgAction.ShortcutDestination != null)
                    {
                        string dest = cfgAction.ShortcutDestination.ToUpperInvariant();
                        switch (dest)
                        {
                            case "PROGRAMSHPCSI":
                                peAction.ShortcutDestination = ShortcutDestinationType.PROGRAMSHPCSI;
                                break;
                            case "STARTUP":
                                peAction.ShortcutDestination = ShortcutDestinationType.STARTUP;
                                break;
                            case "PROGRAMSHP":
                                peAction.ShortcutDestination = ShortcutDestinationType.PROGRAMSHP;
                                break;
                            case "DESKTOP":
                                peAction.ShortcutDestination = ShortcutDestinationType.DESKTOP;
                                break;
                            case "STARTMENU":
                                peAction.ShortcutDestination = ShortcutDestinationType.STARTMENU;
                                break;
                            case "DESKTOPHPCSI":
                                peAction.ShortcutDestination = ShortcutDestinationType.DESKTOPHPCSI;
                                break;
                            default:
                                peAction.ShortcutDestination = ShortcutDestinationType.PROGRAMSHPCSI;
                                break;
                        }
                    }
                    break;
                case cfgPDUEngineActionType.DIFx:
                    if (cfgAction.DIFxCommand != null)
                    {
                        peAction.ActionType = PDUEngineActionType.DIFx;
                        peAction.DIFxCommand = cfgAction.DIFxCommand;
                    }
                    else
                    {
                        throw new ApplicationException("Invalid DIFx action specified: No DIFxCommand is included.");
                    }
                    break;
                // Only MSIExecCommand is substituted; each optional flag is copied only when
                // present.
                case cfgPDUEngineActionType.MSIExec:
                    if (cfgAction.MSIExecCommand != null)
                    {
                        peAction.ActionType = PDUEngineActionType.MSIExec;
                        peAction.MSIExecCommand = GetPathSubstitutedString(cfgAction.MSIExecCommand);
                        if (cfgAction.MSIExecAppendLangParamSpecified)
                            peAction.MSIExecAppendLangParam = cfgAction.MSIExecAppendLangParam;
                        if (cfgAction.MSIExecShowRebootOnErrorSpecified)
                            peAction.MSIExecShowRebootOnError = cfgAction.MSIExecShowRebootOnError;
                        if (cfgAction.MSIExecTestReturnErrorCodeValueSpecified)
                            peAction.MSIExecTestReturnErrorCodeValue = cfgAction.MSIExecTestReturnErrorCodeValue;
                        if (cfgAction.MSIExecAppendPortParamSpecified)
                            peAction.MSIExecAppendPortParam = cfgAction.MSIExecAppendPortParam;
                        if (cfgAction.MSIExecAppendTransformParamSpecified)
                            peAction.MSIExecAppendTransformParam = cfgAction.MSIExecAppendTransformParam;
                    }
                    else
                    {
                        throw new ApplicationException("Invalid MSIExec action specified: No MSIExecCommand is included.");
                    }
                    break;
                case cfgPDUEngineActionType.PrintUI:
                    if (cfgAction.PrintUICommand != null)
                    {
                        peAction.ActionType = PDUEngineActionType.PrintUI;
                        peAction.PrintUICommand = cfgAction.PrintUICommand;
                        // The port name is optional and copied only when present.
                        if (cfgAction.PrintUIPrinterPortName.IsNotNull())
                        {
                            peAction.PrintUIPrinterPortName = cfgAction.PrintUIPrinterPortName;
                        }
                    }
                    else
                    {
                        throw new ApplicationException("Invalid PrintUI action specified: No PrintUICommand is included.");
                    }
                    break;
                case cfgPDUEngineActionType.NetScan:
                    if (cfgAction.NetScanCommand != null)
                    {
                        peAction.ActionType = PDUEngineActionType.NetScan;
                        peAction.NetScanCommand = cfgAction.NetScanCommand;
                        peAction.NetScanPlugIn = cfgAction.NetScanPlugIn;
                        // A NetScan action marks the configuration as a scan instance, like a scan
                        // driver model name does.
                        IsScanInstance = true;
                    }
                    else
                    {
                        throw new ApplicationException("Invalid NetScan action specified: No NetScanCommand is included.");
                    }
                    break;
                case cfgPDUEngineActionType.NetPrint:
                    if (cfgAction.NetPrintCommand != null)
                    {
                        peAction.ActionType = PDUEngineActionType.NetPrint;
                        peAction.NetPrintCommand = cfgAction.NetPrintCommand;
                        peAction.NetPrintPlugIn = cfgAction.NetPrintPlugIn;
                    }
                    else
                    {
                        throw new ApplicationException("Invalid NetPrint action specified: No NetPrintCommand is included.");
                    }
                    break;
                // ProcessStartCommand is substituted but ProcessStartArguments is not. When
                // ProcessStartExpectedReturn is absent the constant default applies, so an omitted
                // value means exit code 0 is expected.
                case cfgPDUEngineActionType.ProcessStart:
                    peAction.ActionType = PDUEngineActionType.ProcessStart;
                    if (cfgAction.ProcessStartCommand != null)
                    {
                        peAction.ProcessStartCommand = GetPathSubstitutedString(cfgAction.ProcessStartCommand);
                        peAction.ProcessStartArguments = cfgAction.ProcessStartArguments;
                        if (cfgAction.ProcessStartWaitForReturnSpecified)
                        {
                            peAction.ProcessStartWaitForReturn = cfgAction.ProcessStartWaitForReturn;
                        }
                        if (cfgAction.ProcessStartCheckReturnSpecified)
                        {
                            peAction.ProcessStartCheckReturn = cfgAction.ProcessStartCheckReturn;
                        }
                        if (cfgAction.ProcessStartExpectedReturnSpecified)
                        {
                            peAction.ProcessStartExpectedReturn = cfgAction.ProcessStartExpectedReturn;
                        }
                        else
                        {
                            peAction.ProcessStartExpectedReturn = DefaultProcessStartExpectedReturn;
                        }
                        if (cfgAction.ProcessStartPassInstallDataSpecified)
                        {
                            peAction.ProcessStartPassInstallData = cfgAction.ProcessStartPassInstallData;
                        }
                    }
                    else
                    {
                        throw new ApplicationException("Invalid ProcessStart action specified: No ProcessStartCommand is included.");
                    }
                    break;
                case cfgPDUEngineActionType.ShellExecute:
                    if (cfgAction.ShellExecuteCommand != null)
                    {
                        peAction.ActionType = PDUEngineActionType.ShellExecute;
                        peAction.ShellExecuteCommand = cfgAction.ShellExecuteCommand;
                    }
                    else
                    {
                        throw new ApplicationException("Invalid ShellExecute action specified: No ShellExecuteCommand is included.");
                    }
                    break;
                // CustomAction copies every command-related field verbatim, without substitution
                // or required-field checks, and does not apply the default expected return.
                case cfgPDUEngineActionType.CustomAction:
                    peAction.ActionType = PDUEngineActionType.CustomAction;
                    peAction.CustomCommand = cfgAction.CustomCommand;
                    peAction.CopyFilesSourceFile = cfgAction.CopyFilesSourceFile;
                    peAction.CopyFilesToFile = cfgAction.CopyFilesToFile;
                    peAction.CopyFilesSourceDir = cfgAction.CopyFilesSourceDir;
                    peAction.CopyFilesToDir = cfgAction.CopyFilesToDir;
                    peAction.CopyFilesInclude = cfgAction.CopyFilesInclude;
                    peAction.DeleteFilesDir = cfgAction.DeleteFilesDir;
                    peAction.DeleteFilesFile = cfgAction.DeleteFilesFile;
                    peAction.DIFxCommand = cfgAction.DIFxCommand;
                    peAction.MSIExecCommand = cfgAction.MSIExecCommand;
                    peAction.PrintUICommand = cfgAction.PrintUICommand;
                    peAction.ProcessStartCommand = cfgAction.ProcessStartCommand;
                    peAction.ProcessStartArguments = cfgAction.ProcessStartArguments;
                    if (cfgAction.ProcessStartWaitForReturnSpecified)
                    {
                        peAction.ProcessStartWaitForReturn = cfgAction.ProcessStartWaitForReturn;
                    }
                    if (cfgAction.ProcessStartCheckReturnSpecified)
                    {
                        peAction.ProcessStartCheckReturn = cfgAction.ProcessStartCheckReturn;
                    }
                    peAction.ShellExecuteCommand = cfgAction.ShellExecuteCommand;
                    peAction.TestCommand = cfgAction.TestCommand;
                    break;
                case cfgPDUEngineActionType.TestAction:
                    peAction.ActionType = PDUEngineActionType.TestAction;
                    peAction.TestCommand = cfgAction.TestCommand;
                    break;
                case cfgPDUEngineActionType.InstallToolbarCheck:
                    peAction.ActionType = PDUEngineActionType.InstallToolbarCheck;
                    peAction.InstallToolbarCheckCommand = cfgAction.InstallToolbarCheckCommand;
                    peAction.InstallToolbarCheckArguments = cfgAction.InstallToolbarCheckArguments;
                    break;
                case cfgPDUEngineActionType.ModifyService:
                    peAction.ActionType = PDUEngineActionType.ModifyService;
                    peAction.ServiceName = cfgAction.ServiceName;
                    peAction.ServiceCommand = cfgAction.ServiceCommand;
                    break;
                // Any other action type is rejected with its value in the message.
                default:
                    throw new ApplicationException("Invalid action type specified: " + cfgAction.ActionType.cfgPDUEngineActionType);
            }
            
            return peAction;
        }

        /// <summary>
        /// Converts the passed in array of strings into a new List of strings.
        /// </summary>
        /// <param name="dependentPDUNames">Array of strings containing PDUItem Names that this PDUItem is dependent upon.</param>
        /// <returns>List containing string</returns>
        private List<string> GetPDUDependencies(string[] dependentPDUNames)
        {
            // Order is preserved and duplicates are kept; null or empty names are dropped.
            List<string> pduDependencies = new List<string>();

            foreach (string dependentPDUName in dependentPDUNames)
            {
                if (!string.IsNullOrEmpty(dependentPDUName))
                {
                    pduDependencies.Add(dependentPDUName);
                }
            }

            return pduDependencies;
        }

        /// <summary>
        /// Convert an ICollection of cfgInfFileName items to a List of string
        /// </summary>
        /// <param name="cfgInfFileNames">ICollection of cfgInfFileName containing
        /// the list of file names.</param>
        /// <param name="skipLeaveInDriverStoreChecks">Since this method is used to populate driver inf files
        /// names to uninstall, the installer must translate null values into an empty collection and true/false into
        /// appropriately filled collections.  If true then all items will be included regardless of LeaveInDriverStore
        /// value.</param>
        private List<string> GetPopulatedStringList(ICollection<cfgInfFileName> cfgInfFileNames, bool skipLeaveInDriverStoreChecks)
        {
            // Returns null when the input is null or empty, and otherwise a list that may be empty
            // when every file is excluded. Example: A.inf marked LeaveInDriverStore and an
            // unmarked B.inf give [A.inf, B.inf] with skip true and [B.inf] with skip false.
            List<string> strList = null;

            if (cfgInfFileNames != null)
            {
                if (cfgInfFileNames.Count > 0)
                {
                    strList = new List<string>();
                    foreach (cfgInfFileName item in cfgInfFileNames)
                    {
                        if (this.ConditionallyInclude(item.If, item.NotIf))
                        {
                            // These are candidates for removal, so skip the items that should be left in driver store
                            if (!skipLeaveInDriverStoreChecks && item.LeaveInDriverStoreSpecified && item.LeaveInDriverStore)
                            {
                                m_logger.LogInfo("     LeaveInDriverStore true, so skipping " + item.Value, LogCat.InstallConfig);
                                // just skip this item if LeaveInDriverStore is true
                            }
                            else
                            {
                                m_logger.LogInfo("    " + item.Value + " added to list.", LogCat.InstallConfig);
                                strList.Add(item.Value);
                            }
                        }
                        else
                        {
                            m_logger.LogInfo("Conditional File " + item.Value + " not included in InstallConfig", LogCat.InstallConfig);
                        }
                    }
                }
            }

            return strList;
        }

        /// <summary>
        /// Loops through the passed in collection of cfgInfFileName items until it 
        /// finds one that is to be used in the driver install.  
        /// </summary>
        /// <param name="cfgInfFileNames">The collection of cfgInfFileName items to loop through</param>
        /// <returns>The first string found to be to be used as the primary driver file.</returns>
        private string GetInstallDriverInfFileName(ICollection<cfgInfFileName> cfgInfFileNames)
        {
            // Walks the files in order and returns the first that passes If/NotIf and has
            // IsDriverInstallFile explicitly true; returns null when none qualifies, and the null
            // is logged as an empty name.
            string installFileName = null;

            if (cfgInfFileNames != null)
            {
                if (cfgInfFileNames.Count > 0)
                {
                    foreach (cfgInfFileName item in cfgInfFileNames)
                    {
                        if (this.ConditionallyInclude(item.If, item.NotIf))
                        {
                            if (item.IsDriverInstallFileSpecified)
                            {
                                if (item.IsDriverInstallFile)
                                {
                                    installFileName = item.Value;
                                    break; // break as soon as item found
                                }
                            }
                        }
                        else
                        {
                            m_logger.LogInfo("Conditional File " + item + " not evaluated as driver file.", LogCat.InstallConfig);
                        }
                    }
                }
            }

            m_logger.LogInfo("DriverInfFileName: " + installFileName, LogCat.InstallConfig);
            return installFileName;
        }

        /// <summary>
        /// Get the substituted string
        /// </summary>
        private string GetPathSubstitutedString(string inputString)
        {
            // Null input comes back as null. Each token is replaced in a fixed order, one pass per
            // token, so a replacement value containing a token handled later in the sequence is
            // expanded as well. Example: "%ProgramFiles%\X\%InstanceID%" with InstanceID ABC gives
            // C:\Program Files\X\ABC.
            string retStr = inputString;

            if (inputString == null)
                return retStr;

            if (inputString.IsNotNull())
            {
                if (retStr.Contains(InstallerRootRef))
                {
                    retStr = retStr.Replace(InstallerRootRef, this.m_installerRootPath);
                }
                if (retStr.Contains(InstallerRootParentRef))
                {
                    retStr = retStr.Replace(InstallerRootParentRef, this.m_installerRootParentPath);
                }
                if (retStr.Contains(ProgramFilesRef))
                {
                    retStr = retStr.Replace(ProgramFilesRef, this.m_programFilesPath);
                }
                if (retStr.Contains(ProgramDataRef))
                {
                    retStr = retStr.Replace(ProgramDataRef, this.m_programDataPath);
                }
                // The installation-based tokens dereference m_installationInfo and %InstanceID%
                // dereferences m_productInfo, so those objects must exist when the tokens appear;
                // a null field value removes the token.
                if (retStr.Contains(PreloadExeStringRef))
                {
                    retStr = retStr.Replace(PreloadExeStringRef, this.m_installationInfo.PreloadExeString);
                }
                if (retStr.Contains(InstanceIdRef))
                {
                    retStr = retStr.Replace(InstanceIdRef, this.m_productInfo.InstanceID);
                }
                if (retStr.Contains(UninstallArgsStringRef))
                {
                    retStr = retStr.Replace(UninstallArgsStringRef, this.m_installationInfo.UninstallArgsString);
                }
                if (retStr.Contains(ForcedUninstallArgsStringRef))
                {
                    retStr = retStr.Replace(ForcedUninstallArgsStringRef, this.m_installationInfo.ForcedUninstallArgsString);
                }
                if (retStr.Contains(WirelessArgsStringRef))
                {
                    retStr = retStr.Replace(WirelessArgsStringRef, this.m_installationInfo.WirelessReconfigArgsString);
                }
                if (retStr.Contains(ConnectAnotherArgsStringRef))
                {
                    retStr = retStr.Replace(ConnectAnotherArgsStringRef, this.m_installationInfo.ConnectAnotherArgsString);
                }
                // Checked last, and the only token that throws when its value is still missing.
                if (retStr.Contains(InstancePreloadPathRef))
                {
                    if (this.m_instancePreloadPath.IsNotNull())
                    {
                        retStr = retStr.Replace(InstancePreloadPathRef, this.m_instancePreloadPath);
                    }
                    else
                    {
                        throw new ApplicationException("Instance Preload Path is null.");
                    }
                }
            }

            return retStr;
        }

        /// <summary>
        /// Evaluates the If and NotIf strings.
        /// </summary>
        /// <param name="ifCondition">String to evaluate for inclusion.  If null or empty processing will be evaluated
        /// to be true.</param>
        /// <param name="notIfCondition">String to evaluate for inclusion.  If null or empty processing will be evaluated
        /// to be true.</param>
        /// <returns>True if processing should be included/called.</returns>
        private bool ConditionallyInclude(string ifCondition, string notIfCondition)
        {
            // Both sides default to passing. A present If must evaluate true and a present NotIf
            // must evaluate false. Example: If true with NotIf true gives false, and neither
            // present gives true. The checker is consulted on every call, with no caching here.
            bool ifIncl = true;
            bool notIfIncl = true;
            bool include;

            if (ifCondition.IsNotNull())
            {
                ifIncl = this.m_conditionChecker.EvaluateExpression(ifCondition);
            }

            if (notIfCondition.IsNotNull())
            {
                notIfIncl = !this.m_conditionChecker.EvaluateExpression(notIfCondition);
            }

            if (ifIncl && notIfIncl)
            {
                include = true;
            }
            else
            {
                include = false;
            }

            return include;
        }

        /// <summary>
        /// Construct the url string based on the item
        /// </summary>
        private string ConstructLaunchItemURL(cfgLaunchActionItem cfgLaunchItem)
        {
            // Delegates entirely to the resolver; an empty or null result tells GetLaunchItem to
            // try a file instead.
            return m_launchActionResolver.ResolveUrl(cfgLaunchItem);
        }

        /// <summary>
        /// Constructs the full file path from the passed in cfgLaunchItem.  This method will
        ///  get the localized file name.
        /// </summary>
        /// <param name="cfgLaunchItem">The cfgLaunchItem object that should be 
        /// converted to get the localized file name.</param>
        private string ConstructLaunchItemFileName(cfgLaunchActionItem cfgLaunchItem)
        {
            string retStr = null;

            // FileNameDefault is required; without it the method returns null before any
            // substitution or localization.
            if (string.IsNullOrEmpty(cfgLaunchItem.FileNameDefault))
            {
                m_logger.LogWarning("No default file name specified.  Launch item file name could not be constructed.", LogCat.InstallConfig);
                return retStr;
            }

            // FilePath and FileNameDefault are token-substituted; base name and extension are
            // passed verbatim to the localization info, which chooses the file.
            string filePath = GetPathSubstitutedString(cfgLaunchItem.FilePath);
            string fileBaseName = cfgLaunchItem.FileNameBase;
            string fileExt = cfgLaunchItem.FileExtension;
            string defFileName = GetPathSubstitutedString(cfgLaunchItem.FileNameDefault);

            retStr = this.m_localizationInfo.GetLocalizedFileName(filePath, fileBaseName, fileExt, defFileName);

            return retStr;
        }

        /// <summary>
        /// Check to see if a stringtable key was specified, and if so return the
        /// localized string for it.
        /// </summary>
        /// <param name="key">The localized stringtable key to lookup</param>
        /// <param name="defaultString">The string to be returned if there is no key specified or if the 
        /// localized string could not be found.</param>
        private string GetLocStringIfAvailable(string key, string defaultString)
        {
            // Example: an empty key gives defaultString without a lookup; a key the lookup cannot
            // resolve also gives defaultString; otherwise the looked-up text is returned.
            if (string.IsNullOrEmpty(key))
            {
                return defaultString;
            }

            string retStr = m_stringLookup.GetString(key);

            if (retStr.IsNull())
            {
                retStr = defaultString;
            }

            return retStr;
        }

        /// <summary>
        /// Convert the cfgLaunchActionItem XML object to a LaunchActionList
        /// </summary>
        /// <param name="cfgLaunchActionItemList">An array of cfgLaunchActionItem to be converted</param>
        /// <returns>A list containing the converted items.</returns>
        private List<LaunchActionItem> GetLaunchItemsList(cfgLaunchActionItem[] cfgLaunchActionItemList)
        {
            // Always returns a list, empty for a null array. Items are skipped when their If/NotIf
            // fails or Enabled is false, and order follows the XML.
            List<LaunchActionItem> launchItems = new List<LaunchActionItem>();

            if (cfgLaunchActionItemList != null)
            {
                foreach (cfgLaunchActionItem cfgLaunchItem in cfgLaunchActionItemList)
                {
                    if (this.ConditionallyInclude(cfgLaunchItem.If, cfgLaunchItem.NotIf))
                    {
                        if (cfgLaunchItem.Enabled)
                        {
                            LaunchActionItem item = this.GetLaunchItem(cfgLaunchItem);
                            launchItems.Add(item);
                        }
                        else
                        {
                            m_logger.LogInfo("  Launch Item: " + cfgLaunchItem.Name + " is disabled.", LogCat.InstallConfig);
                        }
                    }
                    else
                    {
                        m_logger.LogInfo("Conditional Launch Item " + cfgLaunchItem.Name + " not included in InstallConfig.", LogCat.InstallConfig);
                    }
                }
            }

            return launchItems;
        }

        /// <summary>
        /// Convert a cfgLaunchActionItem into a LaunchActionItem
        /// </summary>
        /// <param name="cfgLaunchItem">The cfgLaunchActionItem to convert</param>
        /// <returns>The converted LaunchActionItem</returns>
        private LaunchActionItem GetLaunchItem(cfgLaunchActionItem cfgLaunchItem)
        {
            LaunchActionItem launchItem = new LaunchActionItem();
            launchItem.Name = cfgLaunchItem.Name;
            launchItem.NameLoc = this.GetLocStringIfAvailable(cfgLaunchItem.NameLoc, cfgLaunchItem.Name);
            launchItem.Description = cfgLaunchItem.Descr;
            launchItem.DescriptionLoc = this.GetLocStringIfAvailable(cfgLaunchItem.DescrLoc, cfgLaunchItem.Descr);

            // Resolution order is URL, then localized file, then command: a non-empty URL wins
            // even if a file or command is also configured.
            string url = this.ConstructLaunchItemURL(cfgLaunchItem);

            if (string.IsNullOrEmpty(url))
            {
                string filePath = this.ConstructLaunchItemFileName(cfgLaunchItem);
                if (string.IsNullOrEmpty(filePath))
                {
                    // When none of the three yields a value only a log line is written; the item
                    // is still returned with ActionType and its targets unset.
                    string cmd = cfgLaunchItem.Command;
                    if (string.IsNullOrEmpty(cmd))
                    {
                        // no valid launch item options were found, so we won't create any here.
                        m_logger.LogInfo("  Nothing specified for this launch item to do.  Item not added to Nav Page", LogCat.InstallConfig);
                    }
                    else
                    {
                        launchItem.ActionType = LaunchActionItemType.Command;
                        launchItem.Command = cmd;
                        if (string.IsNullOrEmpty(cfgLaunchItem.CommandPath))
                        {
                            // A missing CommandPath defaults to the working directory at the time
                            // of this call; a configured path is token-substituted.
                            launchItem.CommandPath = Directory.GetCurrentDirectory();
                        }
                        else
                        {
                            launchItem.CommandPath = GetPathSubstitutedString(cfgLaunchItem.CommandPath);
                        }
                        // CommandOptions is normalised to an empty string rather than null, but is
                        // not substituted.
                        if (string.IsNullOrEmpty(cfgLaunchItem.CommandOptions))
                        {
                            launchItem.CommandOptions = string.Empty;
                        }
                        else
                        {
                            launchItem.CommandOptions = cfgLaunchItem.CommandOptions;
                        }
                        if (cfgLaunchItem.CommandAppendInstallDataParamsSpecified)
                        {
                            launchItem.CommandAppendInstallDataParams = cfgLaunchItem.CommandAppendInstallDataParams;
                        }
                        if (cfgLaunchItem.CommandAppendDefaultParamsSpecified)
                        {
                            launchItem.CommandAppendDefaultParams = cfgLaunchItem.CommandAppendDefaultParams;
                        }
                    }
                }
                else
                {
                    launchItem.ActionType = LaunchActionItemType.File;
                    launchItem.FileName = filePath;
                }
            }
            else
            {
                launchItem.ActionType = LaunchActionItemType.URL;
                launchItem.URL = url;
            }

            // Supported connections are recorded only when listed; unknown values are dropped, and
            // when nothing is listed the property keeps its default.
            if (cfgLaunchItem.SupportedConnections != null)
            {
                if (cfgLaunchItem.SupportedConnections.Length > 0)
                {
                    launchItem.SupportedConnections = new List<DeviceConnectionType>();

                    foreach (cfgDeviceConnectionType conn in cfgLaunchItem.SupportedConnections)
                    {
                        switch (conn)
                        {
                            case cfgDeviceConnectionType.USB:
                                launchItem.SupportedConnections.Add(DeviceConnectionType.USB);
                                break;
                            case cfgDeviceConnectionType.WIREDNETWORK:
                                launchItem.SupportedConnections.Add(DeviceConnectionType.WIREDNETWORK);
                                break;
                            case cfgDeviceConnectionType.WIRELESSNETWORK:
                                launchItem.SupportedConnections.Add(DeviceConnectionType.WIRELESSNETWORK);
                                break;
                            default:
                                break;
                        }
                    }
                }
            }

            return launchItem;
        }

        /// <summary>
        /// Determine if an EPrint supported connection exists in the xml connection items collection
        /// </summary>
        /// <param name="installerConfigXML">Object containing data from xml file</param>
        /// <returns>If EPrint supported connections exist return true</returns>
        private bool IsEPrintSupportedConnectionAvailable(InstallerConfigXML installerConfigXML)
        {
            // Reads the raw XML connection items, not m_connectionItems, so it works before
            // PopulateConnectionItems runs and ignores If/NotIf.
            if (installerConfigXML.cfgConnectionItems.IsNotNull())
            {
                if (installerConfigXML.cfgConnectionItems.Length > 0)
                {
                    return installerConfigXML.cfgConnectionItems.Any(connItem => connItem.ConnectionType.cfgDeviceConnectionType.Equals(cfgDeviceConnectionType.WIREDNETWORK)
                                            || connItem.ConnectionType.cfgDeviceConnectionType.Equals(cfgDeviceConnectionType.WIRELESSNETWORK));
                }
            }

            return false;
        }

        /// <summary>
        /// Perform validation on the installer config settings and initialize validation error message to the
        /// appropriate string resource.
        /// </summary>
        private void ValidateInstallerConfiguration()
        {
            // The custom file name error takes priority; the connection check runs only when that
            // check returned null, so at most one message is kept.
            this.ValidationErrorMessage = this.ValidateCustomICFileName();
            if (this.ValidationErrorMessage.IsNull())
            {
                this.ValidationErrorMessage = this.ValidateNoConnectionsNoPrepareToInstallActions();
            }
        }

        /// <summary>
        /// Check for the error condition where prepare to install actions are included but 
        /// no connection types are specified.
        /// </summary>
        /// <returns>String resource value for the error message, or null if no error is found.</returns>
        private string ValidateNoConnectionsNoPrepareToInstallActions()
        {
            // An error arises only when PDU items declare prepare-to-install actions and no
            // connection item was included; the result is a string resource key, not display text.
            string errorString = null;

            if (!this.ConnectionsDefined)
            {
                if (this.PrepareToInstallActionsDefined)
                {
                    // error condition where no connection types are specified but PrepareToInstall actions are included
                    errorString = "strErrorNoConnsPrepareToInstActions";
                }
            }

            return errorString;
        }

        private string ValidateCustomICFileName()
        {
            // Returns a literal English sentence rather than a resource key.
            string errorString = null;

            if (this.InvalidCustomICFileName)
            {
                errorString = "The Installer Config file name specified on the command line is invalid or not found.";
            }

            return errorString;
        }

        private LaunchActionItem GetDefaultInstallReportUploaderItem()
        {
            // Null when ProductName is empty; the caller stores that null unless the XML supplies
            // its own item. Example: an installer root of D:\Setup gives CommandPath D:\Setup and
            // CommandOptions "/c D:\Setup\metrics_config.ini".
            LaunchActionItem item = null;

            if (!string.IsNullOrEmpty(m_productInfo.ProductName))
            {
                item = new LaunchActionItem();
                item.Name = "InstallReportAnalytics";
                item.ActionType = LaunchActionItemType.Command;
                item.Command = NewUploaderExecutableName;
                item.CommandPath = m_installerRootPath;
                item.CommandOptions = "/c " + m_installerRootPath + "\\metrics_config.ini";

                m_logger.LogInfo("Default launchItem created for " + item.Name, LogCat.InstallConfig);
            }
            else
            {
                m_logger.LogWarning("Default launchItem not created because ProductName is not specified in InstallerConfig.  Returning null.", LogCat.InstallConfig);
            }

            return item;
        }

        private LaunchActionItem GetDefaultPonyExpressItem()
        {
            // Same ProductName rule as the uploader default. CommandPath is the Program Files
            // folder followed by a fixed relative path with leading and trailing backslashes, and
            // no CommandOptions are set.
            LaunchActionItem item = null;
            string path = "\\IXVEVO\\HPLJUT\\";

            if (!string.IsNullOrEmpty(m_productInfo.ProductName))
            {
                item = new LaunchActionItem();
                item.Name = "PonyExpress";
                item.ActionType = LaunchActionItemType.Command;
                item.Command = PonyExpressExecutableName;
                item.CommandPath = m_programFilesPath + path;

                m_logger.LogInfo("Default launchItem created for " + item.CommandPath, LogCat.InstallConfig);
            }
            else
            {
                m_logger.LogWarning("Default launchItem not created because ProductName is not specified in InstallerConfig.  Returning null.", LogCat.InstallConfig);
            }

            return item;
        }

        #endregion
    }
}
