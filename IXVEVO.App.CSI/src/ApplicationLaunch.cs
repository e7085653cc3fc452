/*
 * Logs a snapshot of the run environment, then starts the installer's user interface. It records
 * how long ago recent extraction folders and the bootstrap log were created, plus assembly,
 * runtime, OS, user, memory and disk data, to the general log and as key=value lines to the
 * install report. Start then initializes the installer parameters and handles a help request. It
 * checks the UI option against a fixed list and resolves the matching IUserInterface from the
 * container by its upper-cased name. The UI's return code is returned unchanged as the process
 * return code.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Security.Principal;
using System.Collections.Generic;

using IXVEVO.InstallConfig.CSI;
using IXVEVO.CommonTools.CSI;

namespace IXVEVO.App.CSI
{
    /// <summary>
    /// Class that logs system information and starts the selected user interface.
    /// </summary>
    class ApplicationLaunch
    {
        private readonly ILogger m_logger;
        private readonly IDIContainer m_container;
        private readonly IInstallerParams m_installerParams;
        /// <summary>
        /// Accepted values for the UI command line option, matched case-insensitively. The
        /// upper-cased form of the accepted value becomes the container key, so a new UI needs an
        /// entry here and a container registration under that upper-case key.
        /// </summary>
        private readonly List<string> m_uiOptions;

        /// <summary>
        /// Class constructor. Takes reference objects as parameters.
        /// </summary>
        /// <param name="logger">Logger implementation</param>
        /// <param name="container">Dependancy injection container</param>
        public ApplicationLaunch(ILogger logger, IDIContainer container, IInstallerParams installerParams)
        {
            m_logger = logger;
            m_container = container;
            m_installerParams = installerParams;

            m_uiOptions = new List<string> { "GUI", "BourneUI", "TestUI", "Silent" };
        }

        /// <summary>
        /// Main method used to start the Installer.
        /// </summary>
        /// <returns>Return code of the installer process.</returns>
        public int Start()
        {
            m_logger.LogInfo("-------- Installer Entry --------", LogCat.SYSTEM);
            // System data is written before the parameters are initialized, so it reaches the log
            // whatever the command line holds.
            PrintSystemData();

            // this is our install params initialization point, in case we are passed
            // a command line that is invalid we need to fail fast, before anything else
            m_installerParams.Initialize(true);

            // test for a request to show command line usage
            if (m_installerParams.CheckOption("?") || m_installerParams.CheckOption("help"))
            {
                m_logger.LogInfo("Usage string passed on commandLine, displaying usage info.", LogCat.SYSTEM);
                MessageBox.Show("usage: " + m_installerParams.GetUsage, "IXVEVO Installer");
                m_logger.LogWarning("User Closed Message Box. Exiting Installer", LogCat.SYSTEM);
                // A help request ends the run with code 0 once the message box closes; no UI is
                // resolved or started.
                return 0;
            }

            var installerConfig = m_container.Resolve<IInstallerConfig>();
            string uiOption = m_installerParams.GetOption("UI");
            // Both sides are upper-cased with the invariant culture, so "gui", "Gui" and "GUI" all
            // match the "GUI" entry.
            if (!m_uiOptions.Exists(x => x.ToUpperInvariant() == uiOption.ToUpperInvariant()))
            {
                m_logger.LogError("Invalid UI option specified, displaying usage info.", LogCat.SYSTEM);
                MessageBox.Show("Invalid UI option specified" + "\r\n\r\n" + "usage: " + m_installerParams.GetUsage, "IXVEVO Installer");
                // An unrecognized UI value ends the run with code 1 after showing the usage text.
                return 1;
            }

            // Paired with the PerfReportTrace call after the UI returns (true here, false there),
            // bracketing the whole UI run in the performance trace.
            m_logger.PerfReportTrace("Enter Starting UI", true);
            // The key is always upper-case, so "silent" on the command line resolves the
            // registration named "SILENT".
            var ui = m_container.Resolve<IUserInterface>(uiOption.ToUpperInvariant());
            int retVal = ui.Start();
            m_logger.LogInfo(string.Format("-------- Installer Exit {0} --------", retVal), LogCat.SYSTEM);
            m_logger.PerfReportTrace("Application Exit", false);
            return retVal;
        }

        /// <summary>
        /// Writes one "~~~"-prefixed log line per item, then a shorter set of key=value lines to
        /// the install report.
        /// </summary>
        private void PrintSystemData()
        {
            CultureInfo lclTC = System.Threading.Thread.CurrentThread.CurrentCulture;
            Assembly lclAssembly = Assembly.GetExecutingAssembly();
            AssemblyName lclAssemblyName = lclAssembly.GetName();
            WindowsPrincipal principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());

            // A single timestamp is taken so the pre-launch elapsed times and the printed date and
            // time are measured from the same instant.
            DateTime currentTime = DateTime.Now;
            LogPreLaunchInformation(currentTime);
            LogSystemInfo("CSI Installer Application Start", "");
            LogSystemInfo("Date and Time", currentTime.ToShortDateString() + " " + currentTime.ToShortTimeString());
            LogSystemInfo("Assembly Version", lclAssemblyName.Version.ToString());
            LogSystemInfo("Assembly Compiled to", lclAssemblyName.ProcessorArchitecture.ToString());
            LogSystemInfo("JIT tracking ", IsJitTrackingEnabled(lclAssembly).ToString());
            // A 4-byte pointer means the process runs as 32-bit; any other size is reported as
            // 64bit.
            LogSystemInfo("Assembly Pointer Size", IntPtr.Size == 4 ? "32bit" : "64bit");
            LogSystemInfo("CLR Version", System.Environment.Version.ToString());
            LogSystemInfo("Thread Current Culture", lclTC.ToString() + ", " + lclTC.EnglishName);
            LogSystemInfo("Machine Name", System.Environment.MachineName);
            // Windows sets PROCESSOR_ARCHITEW6432 only for a 32-bit process on 64-bit Windows, so
            // its presence marks a WOW64 run and its absence a native one.
            LogSystemInfo("Processor Architecture", 
                            System.Environment.GetEnvironmentVariable("PROCESSOR_ARCHITECTURE") +
                            (System.Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432") == null ? " native" : " WOW64"));
            LogSystemInfo("User Name", System.Environment.UserName);
            LogSystemInfo("User Identity Name", principal.Identity.Name);
            LogSystemInfo("User Authentication", 
                            principal.Identity.IsAuthenticated ? 
                                principal.Identity.AuthenticationType : "not authenticated");
            LogSystemInfo("User Roles", GetUserRoles(principal));
            LogSystemInfo("Current Directory", System.Environment.CurrentDirectory);
            LogSystemInfo("OS VersionString", System.Environment.OSVersion.VersionString);
            LogSystemInfo("OS Version.Major", System.Environment.OSVersion.Version.Major.ToString());
            LogSystemInfo("OS Version.MajorRevision", System.Environment.OSVersion.Version.MajorRevision.ToString());
            LogSystemInfo("OS Version.Minor", System.Environment.OSVersion.Version.Minor.ToString());
            LogSystemInfo("OS Version.MinorRevision", System.Environment.OSVersion.Version.MinorRevision.ToString());
            LogSystemInfo("OS Version.Revision", System.Environment.OSVersion.Version.Revision.ToString());
            LogSystemInfo("OS Service Pack", System.Environment.OSVersion.ServicePack);
            LogSystemInfo("OS Platform", System.Environment.OSVersion.Platform.ToString());
            LogSystemInfo("OS Architecture", new Kernel32Marshaller().OSArchitectureString());
            LogSystemInfo("OS Up-time (mSec) TickCount", System.Environment.TickCount.ToString());
            LogSystemInfo("Physical Memory reported", new Kernel32Marshaller().TotalPhysicalMemory().ToString());
            LogSystemInfo("Hard disk bytes available", new Kernel32Marshaller()
                             .DiskBytesAvailable(System.Environment.CurrentDirectory).ToString());

            // Report lines use key=value form, separate from the padded human-readable log lines
            // above.
            m_logger.InstallReportInfo("InstallerVersion=" + lclAssemblyName.Version);
            m_logger.InstallReportInfo("OSVersion=" + System.Environment.OSVersion.Version.Major + "." + System.Environment.OSVersion.Version.Minor);
            m_logger.InstallReportInfo("OSArchitecture=" + new Kernel32Marshaller().OSArchitectureString());
            m_logger.InstallReportInfo("OSServicePack=" + System.Environment.OSVersion.ServicePack);
            m_logger.InstallReportInfo("OSVersionString=" + System.Environment.OSVersion.VersionString);
        }

        private void LogSystemInfo(string description, string info)
        {
            // The description is padded to 30 characters so values line up in one column. For
            // example "Machine Name" (12 characters) gets 18 spaces. Longer descriptions are not
            // truncated, they just push the value right.
            m_logger.LogInfo("~~~" + description.PadRight(30, ' ') + info, LogCat.SYSTEM);
        }

        /// <summary>
        /// Tests every WindowsBuiltInRole value and joins the names of those the principal holds,
        /// each followed by a space. The result is an empty string when none match.
        /// </summary>
        private string GetUserRoles(WindowsPrincipal principal)
        {
            string roles = "";
            foreach (WindowsBuiltInRole role in Enum.GetValues(typeof(WindowsBuiltInRole)))
            {
                if (principal.IsInRole(role))
                {
                    roles += role + " ";
                }
            }

            return roles;
        }

        //<summary>
        //   Checks to see whether JIT tracking is enabled
        //</summary>
        private bool IsJitTrackingEnabled(Assembly assembly)
        {
            // True when any DebuggableAttribute on the assembly has JIT tracking enabled. False
            // when the assembly carries no such attribute.
            return (assembly.GetCustomAttributes(false).Any( // Get the attributes for the assembly
                       x => x is DebuggableAttribute ?       // Look for DebuggableAttribute
                        (x as DebuggableAttribute).IsJITTrackingEnabled : false)); // Check the JIT tracking flag of the attribute
        }

        /// <summary>
        /// Log pre-launch information - if any existent
        /// </summary>
        private void LogPreLaunchInformation(DateTime timeNow)
        {
            // Everything sits in one try block, so any file-system failure only skips the
            // remaining pre-launch lines and startup continues.
            try
            {
                String homeDrive = String.Empty;
                homeDrive = System.Environment.GetEnvironmentVariable("HomeDrive");

                if (String.IsNullOrEmpty(homeDrive))
                {
                    m_logger.LogInfo("HomeDrive is null or empty", LogCat.LIFECYCLE);
                    // With no HomeDrive variable the search falls back to the c: drive root.
                    homeDrive = "c:";
                }

                String rootPath = homeDrive + "\\";
                String hpDirectoryNamePrefix = rootPath + "HP_SI_";
                // GetDirectories returns full paths, so the prefix compared below includes the
                // root. StartsWith here is case-sensitive.
                String[] homeDrives = System.IO.Directory.GetDirectories(rootPath);

                DateTime currentCreationTime;
                TimeSpan timeSpanFromThenWhen;
                foreach (String drive in homeDrives)
                {
                    if (drive.StartsWith(hpDirectoryNamePrefix))
                    {
                        currentCreationTime = System.IO.Directory.GetCreationTime(drive);
                        timeSpanFromThenWhen = timeNow.Subtract(currentCreationTime);

                        // Only entries created less than an hour before timeNow are reported,
                        // since Days and Hours must both be zero. A 45-second span has Minutes 0
                        // and logs "45.00 seconds ago". A 90-second span has Minutes 1 and logs
                        // "1.50 minutes ago".
                        if (timeSpanFromThenWhen.Days.Equals(0) && timeSpanFromThenWhen.Hours.Equals(0))
                        {
                            if (timeSpanFromThenWhen.Minutes.Equals(0))
                            {
                                m_logger.LogInfo("SmartInstall Extraction started " + string.Format("{0:0.00}",timeSpanFromThenWhen.TotalSeconds) + " seconds ago.", LogCat.SYSTEM);
                            }
                            else
                            {
                                m_logger.LogInfo("SmartInstall Extraction started " + string.Format("{0:0.00}",timeSpanFromThenWhen.TotalMinutes) + " minutes ago.", LogCat.SYSTEM);
                            }
                            // The report always gets the span in seconds, whichever unit was
                            // logged. Each matching directory adds its own line, so several recent
                            // folders give several entries.
                            m_logger.InstallReportInfo("SmartInstallExtractionTimeSeconds=" + timeSpanFromThenWhen.TotalSeconds);
                        }
                    }
                }

                // Same one-hour window as above, applied to the creation time of the bootstrap log
                // file in the user's temp folder. Nothing is logged if the folder or file is
                // missing.
                String tempPath = System.IO.Path.GetTempPath();
                String logFileName = "hpbcsiInstallerBootstrap.log";
                if (System.IO.Directory.Exists(tempPath))
                {
                    String bootstrapLogFilePath = System.IO.Path.Combine(tempPath, logFileName);
                    if (System.IO.File.Exists(bootstrapLogFilePath))
                    {
                        DateTime bootstrapRunningTime = System.IO.File.GetCreationTime(bootstrapLogFilePath);
                        TimeSpan bootstrapTimeSpan = timeNow.Subtract(bootstrapRunningTime);

                        if (bootstrapTimeSpan.Days.Equals(0) && bootstrapTimeSpan.Hours.Equals(0))
                        {
                            if (bootstrapTimeSpan.Minutes.Equals(0))
                            {
                                m_logger.LogInfo("Bootstrap was initially launched " + string.Format("{0:0.00}",bootstrapTimeSpan.TotalSeconds) + " seconds ago.", LogCat.SYSTEM);
                            }
                            else
                            {
                                m_logger.LogInfo("Bootstrap was initially launched " + string.Format("{0:0.00}",bootstrapTimeSpan.TotalMinutes) + " minutes ago.", LogCat.SYSTEM);
                            }
                            m_logger.InstallReportInfo("BootstrapFirstLaunchTimeSeconds=" + bootstrapTimeSpan.TotalSeconds);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // A failure is logged as info under LIFECYCLE rather than as an error, because the
                // pre-launch data is optional.
                m_logger.LogInfo("Unable to determine any pre-launch information due to exception: " + e.Message, LogCat.LIFECYCLE);
            }
        }
    }
}
