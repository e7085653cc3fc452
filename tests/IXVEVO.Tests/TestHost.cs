using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using IXVEVO.App.CSI;
using IXVEVO.CommonTools.CSI;
using IXVEVO.InstallConfig.CSI;
using IXVEVO.InstallManager.CSI;
using IXVEVO.InstallTools.CSI;
using IXVEVO.PDUObjects.CSI;
using Unity.Lifetime;

namespace IXVEVO.Tests
{
    /// <summary>
    /// The installer as the start on this machine builds it. AppStartImpl takes the installer's
    /// single-instance mutex, so one test process builds its container once; runs with their own
    /// command line start the installer as a separate process.
    /// </summary>
    static class TestHost
    {
        static readonly Lazy<DIContainer> s_container = new Lazy<DIContainer>(() =>
        {
            var entry = new AppStartImpl();
            entry.ContainerInitializers.Add(new WindowsHost.WindowsHostInitializer());
            return entry.ProductionInitialize(new string[0]);
        });

        public static DIContainer Container { get { return s_container.Value; } }

        /// <summary>
        /// A child of the installer's container on a fresh stand-in PC, run from the installer's folder,
        /// with its own config (install data in the PC's state folder), PDUs, user errors, connection
        /// manager and install manager.
        /// </summary>
        public static DIContainer NewInstallerContainer()
        {
            string state = NewHostState();
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            var container = new DIContainer(Container.UnityContainer.CreateChildContainer());
            container.RegisterInstance<IDIContainer>(container);
            var singletons = new Dictionary<Type, Type>
            {
                { typeof(IConditionChecker), typeof(ConditionChecker) }, { typeof(IInstallerConfig), typeof(InstallerConfig) },
                { typeof(IPDUProvider), typeof(PDUProvider) }, { typeof(IDriverManagement), typeof(DriverManagement) },
                { typeof(IUserErrors), typeof(UserErrors) }, { typeof(IConnectionState), typeof(ConnectionState) },
                { typeof(IXVEVO.ConnectManager.CSI.IConnectionManager), typeof(IXVEVO.ConnectManager.CSI.ConnectionManager) },
                { typeof(IInstallManager), typeof(IXVEVO.InstallManager.CSI.InstallManager) },
            };
            foreach (var singleton in singletons)
            {
                container.RegisterType(singleton.Key, singleton.Value, null, new ContainerControlledLifetimeManager());
            }
            container.Resolve<IInstallerConfig>().InstallationInfo.InstallDataPathPrefix = state;
            return container;
        }

        /// <summary>A fresh state folder for the stand-in PC, set for this process and its children.</summary>
        public static string NewHostState()
        {
            string folder = Path.Combine(Path.GetTempPath(), "ixvevo-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable(WindowsHost.HostState.Variable, folder);
            return folder;
        }

        /// <summary>Runs InstallerStart.exe with the arguments under Mono and returns its exit code.</summary>
        public static int RunInstaller(params string[] args)
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            var psi = new ProcessStartInfo("mono", "InstallerStart.exe " + string.Join(" ", args))
            {
                WorkingDirectory = dir,
                UseShellExecute = false,
            };
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            // The run's log ($TMPDIR/jalrevioInstaller.log) goes to the stand-in PC's state folder.
            psi.EnvironmentVariables["TMPDIR"] = Environment.GetEnvironmentVariable(WindowsHost.HostState.Variable) ?? Path.GetTempPath();
            using (var process = Process.Start(psi))
            {
                if (!process.WaitForExit(300000))
                {
                    process.Kill();
                    throw new TimeoutException("InstallerStart " + string.Join(" ", args));
                }
                return process.ExitCode;
            }
        }
    }
}
