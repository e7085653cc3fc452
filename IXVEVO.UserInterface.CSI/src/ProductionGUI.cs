/*
 * Entry point the install flow calls to show the installer interface. Start skips the interface
 * when the install manager reports both a relaunch and a hardware-first state; otherwise it
 * constructs App, whose constructor runs the window until it closes. Both paths return 0.
 */
using IXVEVO.CommonTools.CSI;
using IXVEVO.InstallManager.CSI;

namespace IXVEVO.UserInterface.CSI
{
    public class ProductionGUI : IUserInterface
    {
        private readonly ILogger m_logger;
        private readonly IInstallManager m_installManager;
        private readonly IInstallOptions m_options;
        private readonly IProcessStart m_processStart;

        public ProductionGUI(ILogger logger, IInstallManager installManager, IInstallOptions options, IProcessStart processStart)
        {
            m_logger = logger;
            m_installManager = installManager;
            m_options = options;
            m_processStart = processStart;
        }

        public string Name
        {
            get
            {
                // Uses the object's ToString result as the interface name.
                return ToString();
            }
        }
        public int Start()
        {
            m_logger.LogVerbose("Starting up.", LogCat.BootCulture, LogVerb.Starts);
            if (m_installManager.IsReLaunch && m_installManager.IsHWFirst)
            {
                m_logger.LogVerbose("We're in ReLaunch and HWFirst so this is probably a device being added - Returning 0.",
                    LogCat.BootCulture, LogVerb.Starts);
                return 0;
            }
            // The App instance is not used afterwards; its constructor itself runs the window, so
            // this line blocks until the interface closes.
            var app = new App(m_logger, m_installManager, m_options, m_processStart);

            m_logger.LogVerbose("Returning 0.", LogCat.BootCulture, LogVerb.Starts);
            return 0;
        }
    }
}
