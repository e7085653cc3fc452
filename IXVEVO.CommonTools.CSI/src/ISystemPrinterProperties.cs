using System.Collections.Generic;

namespace IXVEVO.CommonTools.CSI
{
    /// <summary>
    /// Printers are identified by friendly name, except where a method asks for a driver or port
    /// name.
    /// </summary>
    public interface ISystemPrinterProperties
    {
        List<string> InstalledPrinters { get; }

        string PortName(string printerFriendlyName);

        /// <summary>
        /// Takes a driver name, not a printer name. Several printer instances can share one driver.
        /// </summary>
        List<string> GetPrinterInstances(string printDriverName);

        /// <summary>
        /// Gets a list of printers for specified port
        /// </summary>
        /// <param name="printDriverName">Print driver name</param>
        /// <param name="portName">Port name to check</param>
        /// <returns>A list of printer/model currently installed for the specified port</returns>
        List<string> GetPrinterInstancesByPort(string printDriverName, string portName);

        /// <summary>
        /// Cancel all print jobs for given printer
        /// </summary>
        /// <param name="printerFriendlyName">Printer friendly name</param>
        /// <returns>Return status</returns>
        ReturnStatusType CancelAllPrintJobs(string printerFriendlyName);

        /// <summary>
        /// Gets the print jobs for given printer
        /// </summary>
        /// <param name="printerFriendlyName">Printer friendly name</param>
        /// <returns>A list of print jobs</returns>
        List<string> GetPrintJobsCollection(string printerFriendlyName);
    }
}
