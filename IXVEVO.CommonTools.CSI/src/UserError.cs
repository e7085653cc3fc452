namespace IXVEVO.CommonTools.CSI
{
    /// <summary>
    /// Errors shown to the user; each carries its English text, its string-table key and its kind.
    /// </summary>
    public enum UserError
    {
        /// <summary>
        /// Each attribute holds the English text, the string-table key and the classification.
        /// Values count up from 0 in declaration order, so inserting a member renumbers every later
        /// one.
        /// </summary>
        [UserErrorAttr("An unknown error occurred.", "strErrorUnknown", ErrorClassificationType.Error)]Unknown = 0,
        [UserErrorAttr("You must have administrator rights to install this software.", "strErrorNoAdminPrivileges", ErrorClassificationType.Error)]NoAdminPrivileges,
        [UserErrorAttr("The test certificates are not installed.", "strErrorTestCertificatesNotInstalled", ErrorClassificationType.Error)]TEST_CERTIFICATES_NOT_INSTALLED,
        [UserErrorAttr("The search for printers could not be started.", "strErrorStartDeviceDiscovery", ErrorClassificationType.Error)]StartDeviceDiscoveryError,
        /// <summary>
        /// This is the only member classified as Warning rather than Error.
        /// </summary>
        [UserErrorAttr("The computer must be restarted before the installation can continue.", "strErrorRebootRequired", ErrorClassificationType.Warning)]Reboot_Required_Error,
        [UserErrorAttr("The USB cable was disconnected.", "strErrorCableDisconnect", ErrorClassificationType.Error)]CableDisconnect,
        [UserErrorAttr("The operation timed out.", "strErrorThreadTimeout", ErrorClassificationType.Error)]ThreadTimeout,
        [UserErrorAttr("The network printer port could not be created.", "strErrorBuildIPPrintPath", ErrorClassificationType.Error)]CimErrConnectionsBuildIPPrintPath,
        [UserErrorAttr("The connection could not be started.", "strErrorConnectionsFailedToStart", ErrorClassificationType.Error)]CimErrConnectionsFailedToStart,
        [UserErrorAttr("The printer is in direct print mode.", "strErrorConnectionsInDirectPrintMode", ErrorClassificationType.Error)]CimErrConnectionsInDirectPrintMode,
        [UserErrorAttr("No connection was specified.", "strErrorConnectionsNotSpecified", ErrorClassificationType.Error)]CimErrConnectionsNotSpecified,
        [UserErrorAttr("An error occurred while searching for printers.", "strErrorDiscoveryErrorOccurred", ErrorClassificationType.Error)]CimErrDiscoveryErrorOccurred,
        [UserErrorAttr("An error occurred while stopping the search for printers.", "strErrorDiscoveryStopErrorOccured", ErrorClassificationType.Error)]CimErrDiscoveryStopErrorOccured
    }
}
