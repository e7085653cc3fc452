using System.Collections.Generic;

using IXVEVO.CommonTools.CSI;
using Unity.Lifetime;

namespace IXVEVO.App.CSI
{
    /// <summary>
    /// Builds the installer: single-instance guard, logger and container with its registrations,
    /// then runs ApplicationLaunch.
    /// </summary>
    public class AppStartImpl
    {
        public AppStartImpl()
        {
            ContainerInitializers = new List<IDIContainerInitializer>();
        }

        /// <summary>
        /// Further registrations, run after the installer's own.
        /// </summary>
        public List<IDIContainerInitializer> ContainerInitializers { get; private set; }

        public DIContainer ProductionInitialize(string[] args)
        {
            new ApplicationMutex().TestAndExit();

            var cmdLineArgs = new CmdLineArgs(args);
            ILogger logger = new LoggerProvider().GetLogger(cmdLineArgs);
            var container = (DIContainer)new DIContainerProvider().GetContainer(logger, cmdLineArgs);

            container.RegisterInstance(typeof(ILogger), logger);
            container.RegisterInstance(typeof(IDIContainer), container);
            container.RegisterType(typeof(IInstallerParams), typeof(InstallerParams), null, new ContainerControlledLifetimeManager());

            // InstallConfig and InstallTools

            // PDU objects

            // DeviceCommunication and ConnectManager

            // InstallManager and user interfaces

            ContainerInitializers.ForEach(init => init.Initialize(container));
            return container;
        }

        public int Start(DIContainer container)
        {
            var launch = new ApplicationLaunch(container.Resolve<ILogger>(), container, container.Resolve<IInstallerParams>());
            return launch.Start();
        }
    }
}
