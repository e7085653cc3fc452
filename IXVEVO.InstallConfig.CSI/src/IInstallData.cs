/*
 * Defines how a printer install is recorded to a file and how an earlier record is read back. A
 * writer sets the selection properties and then calls CreateData, which stores them together with
 * its arguments. Exists, Delete, InstallDataFileName and InstallDataArguments locate that file and
 * pass it on. A reader calls SetupReadData on a file first, and only then the GetLastInstall
 * methods and GetAllPrinterPortNames.
 */
using System.Collections.Generic;
using IXVEVO.CommonTools.CSI;

namespace IXVEVO.InstallConfig.CSI
{
    public interface IInstallData
    {
        void CreateData(DeviceConnectionType deviceConnectionType, Installer_NetworkPrinter networkPrinter, string printerPortName, string printerFriendlyName);
        bool Exists();
        void Delete();
        string InstallDataFileName { get; }
        string InstallDataArguments { get; }
        void Store(string printDriverModelName, string printPortName, string printerFriendlyName);
        OptInModelType WebServicesOptInSelection { get; set; }
        string PrinterPortName { get; set; }
        string ProductName { get; set; }
        string SiConnectionsParam { get; set; }
        bool UploadInstallReportSelection { get; set; }
        bool PonyExpressSelection { get; set; }
        bool PonyExpressAvailable { get; set; }

        /// <summary>
        /// Returns false when nothing could be read; in InstallData the readers below throw until a
        /// call to this has succeeded.
        /// </summary>
        bool SetupReadData(string filename);
        DeviceConnectionType GetLastInstallConnectionType();
        string GetLastInstallPrinterFriendlyName();
        string GetLastInstallUSBPrinterPort();
        string GetLastInstallIpAddress();
        string GetLastInstallMacAddress();
        string GetLastInstallHostName();
        OptInModelType GetLastInstallWebServicesOptInSelection();
        string GetLastInstallPrinterPortName();
        string GetLastInstallProductName();
        string GetLastInstallSiConnectionsParam();
        bool GetLastInstallUploadInstallReportSelection();
        bool GetLastInstallPonyExpressSelection();
        bool GetLastInstallPonyExpressAvailable();
        List<string> GetAllPrinterPortNames();
    }
}
