/*
 * Declares printer-management operations: installing a printer on a port, deleting driver or
 * printer instances, removing a driver, printing a test page, running a raw command, and setting
 * the default printer or a comment. It also exposes a retry delay setting.
 */
namespace IXVEVO.PDUObjects.CSI
{
    using IXVEVO.CommonTools.CSI;

    /// <summary>
    /// This interface simplifies usage of printui.dll commands and unit testing
    /// the CS code that uses printui.dll
    /// </summary>
    public interface IPrintUIDLLCommand
    {
        ReturnStatusType InstallPrinterToPort(string printerFriendlyName,
                                              string printDriverName,
                                              string portName,
                                              string infName);

        ReturnStatusType DeletePrintDriverInstances(string printDriverName);

        ReturnStatusType DeletePrintInstance(string printDriverModelName, string portName);

        /// <summary>
        /// Unlike its siblings, this operation returns a raw int rather than a ReturnStatusType.
        /// </summary>
        int RemovePrinterDriver(string printDriverName);

        ReturnStatusType PrintWindowsTestPage(string printerFriendlyName);

        ReturnStatusType RunCommand(string commandParams);

        ReturnStatusType SetDefaultPrinter(string printerFriendlyName);

        ReturnStatusType SetPrinterComment(string printerFriendlyName, string commentText);

        int SleepDelayBeforeRetry { get; set; }
    }
}
