// Stand-in Windows PC (not product code): WMI's Win32_Printer and Win32_PrintJob, for
// ISystemPrinterProperties (SystemPrinterProperties). The printers are the spooler's queues in
// printers.txt (name, driver, port); no queue has print jobs.
using System.Collections.Generic;
using System.Linq;
using IXVEVO.CommonTools.CSI;

namespace WindowsHost
{
    public class HostSystemPrinterProperties : ISystemPrinterProperties
    {
        public List<string> InstalledPrinters
        {
            get { return HostTable.Read("printers").Select(p => p[0]).ToList(); }
        }

        public string PortName(string printerFriendlyName)
        {
            string[] printer = HostTable.Find("printers", printerFriendlyName);
            return printer == null ? null : printer[2];
        }

        public List<string> GetPrinterInstances(string printDriverName)
        {
            return HostTable.Read("printers").Where(p => HostTable.Same(p[1], printDriverName)).Select(p => p[0]).ToList();
        }

        public List<string> GetPrinterInstancesByPort(string printDriverName, string portName)
        {
            return HostTable.Read("printers").Where(p => HostTable.Same(p[1], printDriverName) && HostTable.Same(p[2], portName)).Select(p => p[0]).ToList();
        }

        public ReturnStatusType CancelAllPrintJobs(string printerFriendlyName)
        {
            return HostTable.Find("printers", printerFriendlyName) == null ? ReturnStatusType.FinishedFailError : ReturnStatusType.FinishedSuccess;
        }

        public List<string> GetPrintJobsCollection(string printerFriendlyName)
        {
            return new List<string>();
        }
    }
}
