using System;
using System.Collections.Generic;

namespace IXVEVO.CommonTools.CSI
{
    /// <summary>
    /// Setup settings for the installer, covering paths, registry base, launch arguments, timeouts
    /// and launch items. The class is a plain holder with no validation, so unset strings and items
    /// stay null and unset timeouts stay 0.
    /// </summary>
    public class InstallationInfoData
    {
        /// <summary>  Gets or sets the install path prefix. </summary>
        public String InstallPathPrefix { get; set; }

        /// <summary>  Gets or sets the install Data path prefix. </summary>
        public String InstallDataPathPrefix { get; set; }

        /// <summary>  Gets or sets the install Data name. </summary>
        public String InstallDataFileName { get; set; }

        /// <summary>  Gets or sets the base registry key. </summary>
        public String RegKeyBase { get; set; }

        /// <summary>  Gets or sets the manufacturer. </summary>
        public String Manufacturer { get; set; }

        /// <summary>  Gets or sets the preload exe string. </summary>
        public String PreloadExeString { get; set; }

        /// <summary>  Gets or sets the uninstall arguments string. </summary>
        public String UninstallArgsString { get; set; }

        /// <summary>  Gets or sets the forced uninstall arguments string. </summary>
        public String ForcedUninstallArgsString { get; set; }

        /// <summary>  Gets or sets the wireless reconfig arguments string. </summary>
        public String WirelessReconfigArgsString { get; set; }

        /// <summary>  Gets or sets the connect another arguments string. </summary>
        public String ConnectAnotherArgsString { get; set; }

        /// <summary>  Gets or sets the name of the installer event. </summary>
        public String InstallerEventName { get; set; }

        /// <summary>  Gets or sets the maximum number of thread timeout seconds. </summary>
        public int ThreadTimeoutSeconds { get; set; }

        /// <summary>  Gets or sets the maximum number of prepare to install thread timeout seconds. </summary>
        public int PrepareToInstallThreadTimeoutSeconds { get; set; }

        /// <summary>  Gets or sets the maximum number of pn p thread time out seconds. </summary>
        public int PnPThreadTimeOutSeconds { get; set; }

        /// <summary>  Gets or sets the maximum number of install thread timeout seconds. </summary>
        public int InstallThreadTimeoutSeconds { get; set; }

        /// <summary>  Gets or sets a value indicating whether show the customer friendly exception message. </summary>
        public bool ShowCustomerFriendlyExceptionMessage { get; set; }

        /// <summary>  Gets or sets the eula launch item. </summary>
        public LaunchActionItem EulaLaunchItem { get; set; }

        /// <summary>  Gets or sets the privacy info launch item. </summary>
        public LaunchActionItem PrivacyInfoLaunchItem { get; set; }

        /// <summary>  Gets or sets the internet info launch item. </summary>
        public LaunchActionItem InternetInfoLaunchItem { get; set; }

        /// <summary>  Gets or sets the prepare to install content launch item. </summary>
        public LaunchActionItem PrepareToInstallContentLaunchItem { get; set; }

        /// <summary>  Gets or sets the help launch items. </summary>
        public System.Collections.Generic.List<LaunchActionItem> HelpLaunchItems { get; set; }

        /// <summary>  Gets or sets the install report uploader item. </summary>
        public LaunchActionItem InstallReportUploaderItem { get; set; }

        /// <summary>  Gets or sets the PonyExpress selection item. </summary>
        public LaunchActionItem PonyExpressSelectionItem { get; set; }
    }
}
