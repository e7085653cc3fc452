using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Security.Principal;
using IXVEVO.CommonTools.CSI;
using IXVEVO.InstallManager.CSI;
using IXVEVO.InstallConfig.CSI;

namespace IXVEVO.PDUObjects.CSI
{
    /// <summary>
    /// Pre-installs and removes driver packages through the DIFx service client and keeps the
    /// chosen .inf per package in driver management so a later uninstall targets the same file.
    /// </summary>
    public class DifxHandler : IDifxHandler
    {
        private ILogger m_logger;
        private IDIFxServiceClient m_difxServiceClient;
        private IDriverManagement m_driverManagement;
        private IKernel32 m_kernel32;
        private ISetupApiMarshaller m_setupApiMarshaller;
        private IUserErrors m_userErrors;
        private IServiceManipulator m_serviceManipulator; 
        private const int ERROR_SUCCESS = 0;
        private const int ERROR_ALREADY_EXISTS = 183;
        private const int ERROR_DRIVER_PACKAGE_NOT_IN_STORE = 770;
        private const int ERROR_FILE_IN_USE = 32;

        private const Int64 m_majorMultiplier = 0x0001000000000000;
        private const Int64 m_minorMultiplier = 0x0000000100000000;  // 2 bytes
        private const Int64 m_buildMultiplier = 0x0000000000010000;  // 2 bytes

        private const string m_newDriverStoreFolder = @"DriverStore\FileRepository";
        private const string m_legacyDriverStoreFolder = @"DrvStore";

        public DifxHandler(ILogger logger, IDIFxServiceClient difxServiceClient, IDriverManagement driverManagement, IKernel32 kernel32, ISetupApiMarshaller setupApiMarshaller, IUserErrors userErrors, IServiceManipulator serviceManipulator)
        {
            m_logger = logger;
            m_difxServiceClient = difxServiceClient;
            m_driverManagement = driverManagement;
            m_kernel32 = kernel32;
            m_setupApiMarshaller = setupApiMarshaller;
            m_userErrors = userErrors;
            m_serviceManipulator = serviceManipulator;
        }

        public ReturnStatusType DriverPackagePreInstall(string infFile, bool isPrinterDriver)
        {
            m_logger.LogInfo("Entry.", LogCat.PDUPrintDriver);
            ReturnStatusType rs = ReturnStatusType.SUCCESS;

            // An empty name fails without calling DIFx, and no inf is recorded for it. A null name
            // throws here instead.
            if (infFile.Equals(String.Empty))
            {
                rs = ReturnStatusType.FAILURE;
            }
            else
            {
                m_logger.LogInfo("Calling DIFxServiceClient.DriverPackagePreInstall(): file = " + infFile, LogCat.PDUPrintDriver);

                // ***  Perform the DIFxDriverPackagePreInstall ***
                m_logger.LogInfo("Calling DIFxDriverPackagePreInstall(): file = " + infFile, LogCat.PDUPrintDriver);
                // DIFx is given the path resolved by driver management, while the recorded inf
                // below is keyed by the name as passed in.
                int errorCode = m_difxServiceClient.DIFxDriverPackagePreInstall(m_driverManagement.GetInfPath(infFile));
                m_logger.LogInfo("DIFxDriverPackagePreInstall(): returned: " + errorCode, LogCat.PDUPrintDriver);

                // If the driver package passed pre-installation or the driver package for the device has already been preinstalled.
                //  ALREADY_EXISTS is can be returned if the driver was previously installed using PnP and is already in our DriverStore.
                //  In those cases we should recognize the driver as the right one, don't need to care if it was installed by an older EXE or a newer Windows method.
                
                switch (errorCode)
                {
                    case ERROR_SUCCESS:
                        m_logger.LogInfo("DIFxServiceClient Preinstall returned success!  code =  " + errorCode, LogCat.PDUPrintDriver);
                        break;
                    // ALREADY_EXISTS counts as success, so a package already in the store still
                    // gets its inf recorded below.
                    case ERROR_ALREADY_EXISTS:
                        m_logger.LogInfo("DIFxServiceClient Preinstall returned success(ALREADY_EXISTS)!  code =  " + errorCode, LogCat.PDUPrintDriver);
                        break;
                    default:
                        m_logger.LogError("DIFxServiceClient Preinstall failed: code = " + errorCode, LogCat.PDUPrintDriver);
                        m_logger.LogError("DIFxServiceClient Preinstall failed: Error string = " + ErrorString.GetErrorString(errorCode), LogCat.PDUPrintDriver);
                        // Both texts are matched as substrings of the formatted error message, so
                        // a change in ErrorString wording stops the certificate hint from being
                        // shown.
                        if (ErrorString.GetErrorString(errorCode).Contains("Unknown error (0xe0000247)") ||
                            ErrorString.GetErrorString(errorCode).Contains("No signature was present"))
                         {
                            m_logger.LogError(" ", LogCat.PDUPrintDriver);
                            m_logger.LogError("Probable cause of error:  MISSING TEST CERTIFICATES.", LogCat.PDUPrintDriver);
                            m_logger.LogError("                          ^^^^^^^^^^^^^^^^^^^^^^^^^", LogCat.PDUPrintDriver);
                            m_logger.LogError(" ", LogCat.PDUPrintDriver);
                            m_userErrors.SetError(UserError.TEST_CERTIFICATES_NOT_INSTALLED, "strErrorDetailClickCancelToCancel");
                            m_logger.InstallReportError(UserError.TEST_CERTIFICATES_NOT_INSTALLED + " : DIFxHandler.DriverPackagePreInstall()");
                        }
                        rs = ReturnStatusType.FAILURE;
                        break;
                }

                // For CSI, driver on 4.X systems might need to have a different inf for install, instead of the inf we
                // want to reference.  This is true for printer and 'vendor-specific' drivers.  It does not apply to
                // the other drivers - scanners, storage, pc camera.  If we get the wrong inf during this call we will be
                // unable to uninstall properly.

                if (ReturnStatusType.SUCCESS == rs)
                {
                    if (isPrinterDriver)
                    {
                        // This run of PDU found a printer driver.  We need to query the driver repository and determine
                        // if there is a specific installation file that we should be using.

                        m_logger.LogInfo("Calling DIFxDriverPackageGetPath(): file = " + infFile, LogCat.PDUPrintDriver);
                        string installFile = m_difxServiceClient.DIFxDriverPackageGetPath(infFile);
                        m_logger.LogInfo("DIFxDriverPackageGetPath(): returned= " + installFile, LogCat.PDUPrintDriver);
                        // An empty path leaves no inf recorded for this printer driver, yet the
                        // call still returns SUCCESS. A null return is not equal to string.Empty
                        // and would be stored.
                        if (string.Empty != installFile)
                        {
                            // If we got a new file name back, store that away
                            m_driverManagement.SetInf(infFile, installFile);
                        }
                    }
                    else
                    {
                        // Not a printer driver.  just use the one originally passed to this instance.
                        m_driverManagement.SetInf(infFile, infFile);
                    }

                }

            }// if file name isn't empty

            m_logger.LogInfo("Returning: " + rs.ToString(), LogCat.PDUPrintDriver);
            return rs;
        }// DriverPackagePreInstall()

        /// <summary>
        /// Returns FAILURE if any single uninstall fails, but keeps going through all remaining
        /// packages. The spooler is stopped once before the loop and started once after it.
        /// </summary>
        public ReturnStatusType DriverPackageUninstall(List<string> infFileNames)
        {
            m_logger.LogInfo("Entry.", LogCat.PDUPrintDriver);
            ReturnStatusType rs = ReturnStatusType.SUCCESS;

            // Stop the spooler to unload printer driver .dll files
            var serviceWasRunning = m_serviceManipulator.StopService("Spooler", 30, 10);
            m_logger.LogInfo("Tried to stop spooler: " + serviceWasRunning, LogCat.PDUPrintDriver);

            try
            {

            foreach (String infFileName in infFileNames)
            {

                m_logger.LogInfo("DIFxHandler.DriverPackageUninstall(): file = " + infFileName, LogCat.PDUPrintDriver);
                var is64BitOS = m_kernel32.OSArchitecture() == (int)OSArchitectureType.OS_64BIT;
                // Redirection is turned off only while the System32 stores are scanned. On 64-bit
                // Windows a 32-bit process would otherwise be sent to SysWOW64 and miss the real
                // stores.
                IntPtr wow64FSRedir = new IntPtr();
                if (is64BitOS)
                {
                    m_logger.LogInfo("Is Wow64Fs Redirection disabled:\t" + m_kernel32.DisableWow64FSRedirect(ref wow64FSRedir), LogCat.PDUPrintDriver);
                }
                // Every copy named like the inf in either store is uninstalled, in the newer
                // FileRepository layout and the older DrvStore one. An empty list for one name is
                // not an error.
                var filesToUninstall = GetMatchingFiles(GetDriverStorePath(m_newDriverStoreFolder), infFileName);
                filesToUninstall.AddRange(GetMatchingFiles(GetDriverStorePath(m_legacyDriverStoreFolder), infFileName));
                if (is64BitOS)
                {
                    m_logger.LogInfo("Is Wow64Fs Redirection reverted:\t" + m_kernel32.RevertWow64FSRedirect(wow64FSRedir), LogCat.PDUPrintDriver);
                }

                foreach (var file in filesToUninstall)
                {
                    // *** Perform the DIFxClientService call ***
                    m_logger.LogInfo("Uninstalling DIFxServiceClient.DIFxDriverPackageUninstall(): " + file.FullName, LogCat.PDUPrintDriver);
                    int errorCode = m_difxServiceClient.DIFxDriverPackageUninstall(file.FullName);

                    switch (errorCode)
                    {
                        case ERROR_SUCCESS:
                            m_logger.LogInfo("DIFxServiceClient Uninstall returned success!  code =  " + errorCode, LogCat.PDUPrintDriver);
                            break;
                        // A package that is already gone is only logged as a warning and does not
                        // set FAILURE.
                        case ERROR_DRIVER_PACKAGE_NOT_IN_STORE:
                            m_logger.LogWarning("DIFxServiceClient Uninstall returned that the Package was not in the Driver Store: " + errorCode, LogCat.PDUPrintDriver);
                            break;
                        default:
                            m_logger.LogInfo("DIFxServiceClient Uninstall failed: " + errorCode, LogCat.PDUPrintDriver);
                            m_logger.LogError("DIFxServiceClient Uninstall failed: " + ErrorString.GetErrorString(errorCode), LogCat.PDUPrintDriver);
                            rs = ReturnStatusType.FAILURE;
                            break;
                    }
                }
            }
            }
            finally
            {
                // Reached on every path, including when an exception is thrown in the loop.
                var serviceRestarted = m_serviceManipulator.StartService("Spooler", 30, 10);
                m_logger.LogInfo("Tried to start spooler: " + serviceRestarted, LogCat.PDUPrintDriver);
            }

            m_logger.LogInfo("Returning: " + rs.ToString(), LogCat.PDUPrintDriver);
            return rs;
        }// DriverPackageUninstall()

        private string GetDriverStorePath(string driverStoreFolder)
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), driverStoreFolder);
        }

        /// <summary>
        /// Records the newest matching inf as the one to use and returns true when that inf is a
        /// store copy rather than the given file.
        /// </summary>
        private bool IsNewerDriverInDriverStore(string infFile)
        {
            bool is64Bit = m_kernel32.OSArchitecture() == (int)OSArchitectureType.OS_64BIT;
            IntPtr wow64FSRedir = new IntPtr();
            if (is64Bit)
            {
                m_logger.LogInfo("Is Wow64Fs Redirection disabled:\t" + m_kernel32.DisableWow64FSRedirect(ref wow64FSRedir), LogCat.PDUPrintDriver);
            }
            var fiList = GetMatchingFiles(GetDriverStorePath(m_newDriverStoreFolder), infFile);
            fiList.AddRange(GetMatchingFiles(GetDriverStorePath(m_legacyDriverStoreFolder), infFile));
            var newestInf = CompareNewest(infFile, fiList);
            // Redirection is reverted only after CompareNewest, because CompareNewest reads
            // versions from the store paths.
            if (is64Bit)
            {
                m_logger.LogInfo("Is Wow64Fs Redirection reverted:\t" + m_kernel32.RevertWow64FSRedirect(wow64FSRedir), LogCat.PDUPrintDriver);
            }
            m_logger.LogInfo("Newest INF:\t" + newestInf, LogCat.PDUPrintDriver);
            m_driverManagement.SetInf(infFile, newestInf); //set the inf file, so that future uninstall will look at the same inf file
            return infFile != newestInf;
        }

        /// <summary>
        /// Ties go to the store copy because of &gt;=, and a later equal copy replaces an earlier
        /// one. When nothing is found, the given inf is returned.
        /// </summary>
        private string CompareNewest(string infFile, List<FileInfo> fiList)
        {
            m_logger.LogInfo("Looking for newer inf: " + infFile, LogCat.PDUPrintDriver);
            var newestInf = infFile; //Let's start with a presumption that what we get in is the newest
            if (fiList.Count > 0 )
            {
                var maxVersion = MakeVersionFromString(m_setupApiMarshaller.GetDriverVersion(infFile));
                foreach (var fi in fiList)
                {
                    m_logger.LogInfo("Comparing driver inf against " + fi.FullName, LogCat.PDUPrintDriver);
                    var tempversion = MakeVersionFromString(m_setupApiMarshaller.GetDriverVersion(fi.FullName));
                    m_logger.LogInfo("Version from this inf in DriverStore = " + tempversion, LogCat.PDUPrintDriver);
                    m_logger.LogInfo("Version of newest found so far       = " + maxVersion, LogCat.PDUPrintDriver);

                    if (tempversion >= maxVersion)
                    {
                        m_logger.LogInfo("DriverStore version is equal or newer, setting newestInf to "+fi.FullName, LogCat.PDUPrintDriver);

                        newestInf = fi.FullName;
                        maxVersion = tempversion;
                    }
                }
            }
            return newestInf;
        }

        /// <summary>
        /// Any input that does not parse yields 0, the lowest version, and so never wins over a
        /// valid one.
        /// </summary>
        private Int64 MakeVersionFromString(string infDriverVer)
        {
            Int64 version = 0;
            String[] tempArray = {""};

            m_logger.LogInfo("Checking Driver version for inf: " + infDriverVer, LogCat.PDUPrintDriver);

            // Split the comma from the string.  Example:
            //   string  = "07/01/2013,64.0.4.100" - Possible that this could be "<date>,64.0.4" or "<date>,64.0.4.100.0.0"
            //   1st Int = "07/01/2013"            - we want to discard, not sure what this is intended to be, its not the version
            //   2nd Int = "64.0.4.100"            - This is what we want to build our 64-bit version number out of.

            String[] array = infDriverVer.Split(',');
            // Exactly one comma is required, as in "date,version". Any other count is treated as
            // unparseable.
            if (2 != array.Length)
            {
                return version;
            }

            // Now split the individual numbers out of the version string.  Parse them into Int64.
            tempArray = array[1].Split('.');
            // Only a four-part version is accepted. A three- or five-part version yields 0.
            if (4 != tempArray.Length)
            {
                return version;
            }

            int Major = 0;
            int Minor = 0;
            int Build = 0;
            int Private = 0;

            if (!int.TryParse(tempArray[0], out Major))
            {
                return version;
            }
            if (!int.TryParse(tempArray[1], out Minor))
            {
                return version;
            }
            if (!int.TryParse(tempArray[2], out Build))
            {
                return version;
            }
            if (!int.TryParse(tempArray[3], out Private))
            {
                return version;
            }

            // Now convert to Int64
            version = Major * m_majorMultiplier;
            version += Minor * m_minorMultiplier;
            version += Build * m_buildMultiplier;
            version += Private;

            m_logger.LogInfo("Driver version= " + version.ToString(), LogCat.PDUPrintDriver);

            return version;

        }

        /// <summary>
        /// Matches on the file name only, across every subfolder. A missing store folder gives an
        /// empty list rather than throwing.
        /// </summary>
        protected virtual List<FileInfo> GetMatchingFiles(string basePath, string infFile)
        {
            m_logger.LogInfo("basePath: " + basePath, LogCat.PDU);
            m_logger.LogInfo("infFile: " + infFile, LogCat.PDU);
            var driverStores = new DirectoryInfo(basePath);
            return !driverStores.Exists ? new List<FileInfo>() : driverStores.GetFiles(Path.GetFileName(infFile), SearchOption.AllDirectories).ToList();
        }

    }//DifxHandler
}//IXVEVO.PDUObjects.CSI
