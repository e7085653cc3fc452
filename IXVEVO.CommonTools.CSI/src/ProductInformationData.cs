/*
 * Holds one product's settings as plain get/set properties over private fields, with no parsing,
 * validation or behaviour of its own. Values come in through setters and go out unchanged through
 * getters. Several fields start as null rather than as empty objects: every string, the Regex, the
 * lists and the two single LaunchActionItem references. Bool fields start false, and the enum
 * field starts at its zero value. List and object properties hand out the stored reference itself,
 * so changes made through a getter change this object's data.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace IXVEVO.CommonTools.CSI
{
    /// <summary>
    /// Simple class for storing/storing temporarily values read from CAGProductInfo.xml,
    /// prior to CAGProductInformation objects creation.
    ///
    /// All object members must remain public (not protected) for Caliburn persistance of values to work.
    /// </summary>
    public class ProductInformationData
    {
        /// <summary>
        /// String fields have no initializer and stay null until set, so readers must handle null
        /// as well as empty text.
        /// </summary>
        string title;
        string titleLoc;
        string instanceBuildName;
        string instanceID;
        string parentInstanceID;
        string instanceVersion;
        string instanceDateCode;
        string programGroupTitle;
        /// <summary>
        /// The bool flags are all explicitly false, so an unset flag reads as off.
        /// </summary>
        bool showSkipPnPCheckbox = false;
        bool showEPrintText = false;
        bool supportsSmartInstall = false;
        bool supportsAWCInformationElement = false;
        string wsowRegExMatchString;
        string usbBusEnum;
        string finishScreenCommentString;
        string coInstallerFinishEventName;
        string modelSeriesName;
        /// <summary>
        /// Null until set; readers must check for null before calling match methods.
        /// </summary>
        Regex xpUsbDeviceIdRegex = null;
        /// <summary>
        /// The list fields start null, not empty, so iterating one that was never assigned throws.
        /// </summary>
        List<ModelInfoData> models = null;
        List<LaunchActionItem> productLaunchActionItems = null;
        string additionalSWConfigFileName;
        string comments;
        bool documentationOnlyInstall = false;
        bool supportsPostInstallManager = false;
        List<LaunchActionItem> pimAutomaticLaunchActionItems = null;
        List<LaunchActionItem> pimButtonLaunchActionItems = null;
        LaunchActionItem pimEPrintWebSiteLaunchActionItem = null;
        LaunchActionItem pimWebRegLaunchActionItem = null;
        bool showUnReachableActionItems = false;
        /// <summary>
        /// No initializer, so this holds the enum's zero value until assigned.
        /// </summary>
        OptInModelType webServicesOptInType;
        string productName;
       
        /// <summary>
        /// Every property here is a direct pass-through: no trimming, no defaulting and no change
        /// notification on set.
        /// </summary>
        public string Title
        {
            get { return this.title; }
            set { this.title = value; }
        }

        public string TitleLoc
        {
            get { return this.titleLoc; }
            set { this.titleLoc = value; }
        }

        public string InstanceBuildName
        {
            get { return this.instanceBuildName; }
            set { this.instanceBuildName = value; }
        }

        public string InstanceID
        {
            get { return this.instanceID; }
            set { this.instanceID = value; }
        }

        public string ParentInstanceID
        {
            get { return this.parentInstanceID; }
            set { this.parentInstanceID = value; }
        }

        public string InstanceVersion
        {
            get { return this.instanceVersion; }
            set { this.instanceVersion = value; }
        }

        public string InstanceDateCode
        {
            get { return this.instanceDateCode; }
            set { this.instanceDateCode = value; }
        }

        public string ProgramGroupTitle
        {
            get { return this.programGroupTitle; }
            set { this.programGroupTitle = value; }
        }

        public bool ShowSkipPnPCheckbox
        {
            get { return this.showSkipPnPCheckbox; }
            set { this.showSkipPnPCheckbox = value; }
        }

        public bool ShowEPrintText
        {
            get { return this.showEPrintText; }
            set { this.showEPrintText = value; }
        }

        public bool SupportsSmartInstall
        {
            get { return this.supportsSmartInstall; }
            set { this.supportsSmartInstall = value;  }
        }

        public bool SupportsAWCInformationElement
        {
            get { return this.supportsAWCInformationElement; }
            set { this.supportsAWCInformationElement = value; }
        }

        /// <summary>
        /// Kept as raw text only; nothing in this class turns it into a Regex, unlike
        /// XpUsbDeviceIdRegex, which is stored as an object.
        /// </summary>
        public string WsowRegExMatchString
        {
            get { return this.wsowRegExMatchString; }
            set { this.wsowRegExMatchString = value; }
        }

        public string USBBusEnum
        {
            get { return this.usbBusEnum; }
            set { this.usbBusEnum = value; }
        }

        public string FinishScreenCommentString
        {
            get { return this.finishScreenCommentString; }
            set { this.finishScreenCommentString = value; }
        }

        public string CoInstallerFinishEventName
        {
            get { return this.coInstallerFinishEventName; }
            set { this.coInstallerFinishEventName = value; }
        }

        public string ModelSeriesName
        {
            get { return this.modelSeriesName; }
            set { this.modelSeriesName = value; }
        }



        /// <summary>
        /// The getter returns the same Regex instance that was set, and no copy is made.
        /// </summary>
        public Regex XpUsbDeviceIdRegex
        {
            get { return this.xpUsbDeviceIdRegex; }
            set { this.xpUsbDeviceIdRegex = value; }
        }

        /// <summary>
        /// Set stores the given list reference without copying, so later edits to the caller's list
        /// show up here.
        /// </summary>
        public List<ModelInfoData> Models
        {
            get { return this.models; }
            set { this.models = value; }
        }

        /// <summary>
        /// Getters for the list properties return the stored list, so Add or Remove calls through
        /// them modify this object.
        /// </summary>
        public List<LaunchActionItem> ProductLaunchActionItems
        {
            get { return this.productLaunchActionItems; }
            set { this.productLaunchActionItems = value; }
        }

        public string AdditionalSWConfigFileName
        {
            get { return this.additionalSWConfigFileName; }
            set { this.additionalSWConfigFileName = value; }
        }

        public string Comments
        {
            get { return this.comments; }
            set { this.comments = value; }
        }

        public bool DocumentationOnlyInstall
        {
            get { return this.documentationOnlyInstall; }
            set { this.documentationOnlyInstall = value; }
        }

        public bool SupportsPostInstallManager
        {
            get { return this.supportsPostInstallManager; }
            set { this.supportsPostInstallManager = value; }
        }

        /// <summary>
        /// Starts null, like the other LaunchActionItem lists, and is separate from
        /// PimButtonLaunchActionItems; items are not shared unless the same objects are added to
        /// both.
        /// </summary>
        public List<LaunchActionItem> PimAutomaticLaunchActionItems
        {
            get { return this.pimAutomaticLaunchActionItems; }
            set { this.pimAutomaticLaunchActionItems = value; }
        }

        public List<LaunchActionItem> PimButtonLaunchActionItems
        {
            get { return this.pimButtonLaunchActionItems; }
            set { this.pimButtonLaunchActionItems = value; }
        }

        /// <summary>
        /// A single item rather than a list; null until assigned.
        /// </summary>
        public LaunchActionItem PimEPrintWebSiteLaunchActionItem
        {
            get { return this.pimEPrintWebSiteLaunchActionItem; }
            set { this.pimEPrintWebSiteLaunchActionItem = value; }
        }

        public LaunchActionItem PimWebRegLaunchActionItem
        {
            get { return this.pimWebRegLaunchActionItem; }
            set { this.pimWebRegLaunchActionItem = value; }
        }

        /// <summary>
        /// Defaults to false like the other flags.
        /// </summary>
        public bool ShowUnReachableActionItems
        {
            get { return this.showUnReachableActionItems; }
            set { this.showUnReachableActionItems = value; }
        }

        /// <summary>
        /// Reads the enum's zero value when it has never been assigned.
        /// </summary>
        public OptInModelType WebServicesOptInType
        {
            get { return this.webServicesOptInType; }
            set { this.webServicesOptInType = value; }
        }

        /// <summary>
        /// Null until set; nothing here derives it from Title or ModelSeriesName.
        /// </summary>
        public string ProductName
        {
            get { return this.productName; }
            set { this.productName = value; }
        }
    }
}
