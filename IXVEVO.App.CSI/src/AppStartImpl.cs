using System.Collections.Generic;

using IXVEVO.CommonTools.CSI;
using IXVEVO.InstallConfig.CSI;
using IXVEVO.InstallTools.CSI;
using IXVEVO.InstallManager.CSI;
using IXVEVO.PDUObjects.CSI;
using Unity;
using Unity.Lifetime;

namespace IXVEVO.App.CSI
{
    /// <summary>
    /// Builds the installer: single-instance guard, logger and container with its registrations,
    /// then runs ApplicationLaunch.
    /// </summary>
    public class AppStartImpl
    {
        /// <summary>
        /// Starts empty; callers add initializers between construction and ProductionInitialize,
        /// which reads the list once, at its end.
        /// </summary>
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
            // This comes first, so nothing is logged or registered before the single-instance
            // check.
            new ApplicationMutex().TestAndExit();

            var cmdLineArgs = new CmdLineArgs(args);
            // The logger is built from the command line before the container because the container
            // provider takes it.
            ILogger logger = new LoggerProvider().GetLogger(cmdLineArgs);
            // The cast throws InvalidCastException if the provider returns another IDIContainer.
            // The concrete type is needed for UnityContainer below.
            var container = (DIContainer)new DIContainerProvider().GetContainer(logger, cmdLineArgs);

            container.RegisterInstance(typeof(ILogger), logger);
            // The container registers itself, so components taking IDIContainer get this same
            // instance, along with the registrations the initializers add later.
            container.RegisterInstance(typeof(IDIContainer), container);
            // ContainerControlledLifetimeManager keeps one instance per container, created on
            // first resolve. Registrations without it build a new instance on every resolve.
            container.RegisterType(typeof(IInstallerParams), typeof(InstallerParams), null, new ContainerControlledLifetimeManager());

            // InstallConfig and InstallTools
            container.RegisterType(typeof(IUseXmlParamsFile), typeof(UseXmlParamsFileTrue), null, new ContainerControlledLifetimeManager());
            // These concrete types are mapped to themselves and shared, so one file name object
            // and one stream object serve every consumer.
            container.RegisterType(typeof(InstallerConfigFileName), typeof(InstallerConfigFileName), null, new ContainerControlledLifetimeManager());
            container.RegisterType(typeof(InstallerConfigFileStream), typeof(InstallerConfigFileStream), null, new ContainerControlledLifetimeManager());
            container.RegisterType(typeof(IInstallerConfig), typeof(InstallerConfig), null, new ContainerControlledLifetimeManager());
            // (string)null selects the default, unnamed registration. With no lifetime manager,
            // each resolve builds a new instance.
            container.RegisterType(typeof(IStringLookup), typeof(StringLookup), (string)null);
            container.RegisterType(typeof(IStringLookupResourceManager), typeof(StringLookupResourceManager), (string)null);
            container.RegisterType(typeof(IInstanceResources), typeof(InstanceResources), (string)null);
            container.RegisterType(typeof(IInstallData), typeof(InstallData), (string)null);
            container.RegisterType(typeof(IKernel32), typeof(Kernel32Marshaller));
            container.RegisterType(typeof(ISystemInfo), typeof(SystemInfo), null, new ContainerControlledLifetimeManager());
            container.RegisterType(typeof(IW2K8ServerDesktopExperienceDetection), typeof(W2K8ServerDesktopExperienceDetection), null, new ContainerControlledLifetimeManager());
            container.RegisterType(typeof(IConditionChecker), typeof(ConditionChecker), null, new ContainerControlledLifetimeManager());
            container.RegisterType(typeof(IGetSystemLCID), typeof(GetSystemLCID), null, new ContainerControlledLifetimeManager());
            container.RegisterType(typeof(ILocalizationInfo), typeof(LocalizationInfo), null, new ContainerControlledLifetimeManager());
            container.RegisterType(typeof(ILaunchActionItemResolver), typeof(LaunchActionItemResolver), null, new ContainerControlledLifetimeManager());
            container.RegisterType(typeof(IUserErrors), typeof(UserErrors), null, new ContainerControlledLifetimeManager());
            container.RegisterType(typeof(IElevationTools), typeof(ElevationTools), null, new ContainerControlledLifetimeManager());
            // The system checks take their three condition lists from the loaded config.
            container.UnityContainer.RegisterFactory<ISystemChecksManager>(c =>
            {
                // Resolves the concrete class, not ISystemChecksManager, which would re-enter this
                // factory.
                var systemChecksManager = c.Resolve<SystemChecksManager>();
                // IInstallerConfig is resolved when this factory first runs, not at registration.
                // A config without conditions falls back to a new default
                // SystemCheckConditionData, and the lifetime manager keeps this single result.
                SystemCheckConditionData conditions = c.Resolve<IInstallerConfig>().SystemCheckConditions ?? new SystemCheckConditionData();
                systemChecksManager.BlockCondtions = conditions.BlockCondtions;
                systemChecksManager.SupportedConditions = conditions.SupportedConditions;
                systemChecksManager.MinimumOnlyCondtions = conditions.MinimumOnlyCondtions;
                return systemChecksManager;
            }, new ContainerControlledLifetimeManager());

            // PDU objects
            container.RegisterType(typeof(IPDUProvider), typeof(PDUProvider), null, new ContainerControlledLifetimeManager());
            // Engines and PDUs are registered only under names, so a plain Resolve of
            // InstallPDUEngine or InstallablePDU finds none. Lookups must pass the name or use
            // ResolveAll.
            container.RegisterType(typeof(InstallPDUEngine), typeof(DriverPDUEngine), "DriverPDUEngine");
            container.RegisterType(typeof(InstallPDUEngine), typeof(SWInstallPDUEngine), "SWInstallPDUEngine");
            container.RegisterType(typeof(InstallablePDU), typeof(PrintDriverPDU), "PrintDriverPDU");
            container.RegisterType(typeof(InstallablePDU), typeof(SWInstallPDU), "SWInstallPDU");
            // One driver management for DIFx, printui and the network plug-ins: it carries the
            // driver store INF from the pre-install to the later steps.
            container.RegisterType(typeof(IDriverManagement), typeof(DriverManagement), null, new ContainerControlledLifetimeManager());
            container.RegisterType(typeof(IDifxHandler), typeof(DifxHandler), (string)null);
            container.RegisterType(typeof(IDIFxServiceClient), typeof(DIFxServiceClient), (string)null);
            container.RegisterType(typeof(ISetupApiMarshaller), typeof(SetupApiMarshaller), (string)null);
            container.RegisterType(typeof(IPrintUIDLLCommand), typeof(PrintUIDLLCommand), (string)null);
            container.RegisterType(typeof(IPrintUIAPI), typeof(PrintUIAPIMarshaller), (string)null);
            container.RegisterType(typeof(INetPrintInstallHandler), typeof(NetPrintInstallHandler), (string)null);
            container.RegisterType(typeof(INetPrintWrapper), typeof(NetPrintWrapper), (string)null);
            container.RegisterType(typeof(INetScanInstallHandler), typeof(NetScanInstallHandler), (string)null);
            container.RegisterType(typeof(INetScanWrapper), typeof(NetScanWrapper), (string)null);
            container.RegisterType(typeof(IServiceManipulator), typeof(ServiceManipulator), (string)null);
            container.RegisterType(typeof(ISystemPrinterProperties), typeof(SystemPrinterProperties), (string)null);
            container.RegisterType(typeof(IPortManipulator), typeof(PortManipulator), (string)null);
            container.RegisterType(typeof(IPortMarshaller), typeof(PortMarshaller), (string)null);
            container.RegisterType(typeof(IRegistryManipulator), typeof(RegistryManipulator), (string)null);
            container.RegisterType(typeof(IRegistryMarshaller), typeof(RegistryMarshaller), (string)null);
            container.RegisterType(typeof(IFileManipulator), typeof(FileManipulator), (string)null);
            container.RegisterType(typeof(IShortcut), typeof(Shortcut), (string)null);
            container.RegisterType(typeof(IProcessStart), typeof(ProcessStart), (string)null);
            container.RegisterType(typeof(IMSIExecWrapper), typeof(MSIExecWrapper), (string)null);
            // Unlike the transient manipulators above, the device query is shared for the
            // container's lifetime.
            container.RegisterType(typeof(IDeviceQuery), typeof(DeviceQuery), null, new ContainerControlledLifetimeManager());

            // DeviceCommunication and ConnectManager
            // The wireless data models are named by the config's wireless communication model.
            container.RegisterType(typeof(IXVEVO.ConnectManager.CSI.IConnectionManager), typeof(IXVEVO.ConnectManager.CSI.ConnectionManager), null, new ContainerControlledLifetimeManager());
            container.RegisterType(typeof(IXVEVO.ConnectManager.CSI.IConnectionEngineProvider), typeof(IXVEVO.ConnectManager.CSI.ConnectionEngineProvider), (string)null);
            container.RegisterType(typeof(IXVEVO.ConnectManager.CSI.INetworkConnectEngine), typeof(IXVEVO.ConnectManager.CSI.NetworkConnectEngine), (string)null);
            container.RegisterType(typeof(IXVEVO.ConnectManager.CSI.IUSBConnectEngine), typeof(IXVEVO.ConnectManager.CSI.USBConnectEngine), (string)null);
            container.RegisterType(typeof(IXVEVO.ConnectManager.CSI.IWirelessConnectEngine), typeof(IXVEVO.ConnectManager.CSI.WirelessConnectEngine), (string)null);
            container.RegisterType(typeof(IXVEVO.ConnectManager.CSI.ISdiSdk), typeof(IXVEVO.ConnectManager.CSI.SdiSdk), (string)null);
            container.RegisterType(typeof(IXVEVO.ConnectManager.CSI.IWifiApi), typeof(IXVEVO.ConnectManager.CSI.WifiApi), (string)null);
            container.RegisterType(typeof(IXVEVO.ConnectManager.CSI.IManagedWiFi), typeof(IXVEVO.ConnectManager.CSI.ManagedWiFi), (string)null);
            container.RegisterType(typeof(IXVEVO.ConnectManager.CSI.IEncryptionHandler), typeof(IXVEVO.ConnectManager.CSI.EncryptionHandler), (string)null);
            container.RegisterType(typeof(INetworkIPChecker), typeof(IXVEVO.ConnectManager.CSI.NetworkIPChecker), (string)null);
            container.RegisterType(typeof(IXVEVO.DeviceCommunication.CSI.IDataModelAccessorProvider), typeof(IXVEVO.DeviceCommunication.CSI.DataModelAccessorProvider), (string)null);
            // These two names are the lookup keys; a model name in the config with no matching
            // registration here cannot be resolved.
            container.RegisterType(typeof(IXVEVO.DeviceCommunication.CSI.IWirelessDataModel), typeof(IXVEVO.DeviceCommunication.CSI.JCLWirelessDataModelAccessor), "JCLWirelessDataModelAccessor");
            container.RegisterType(typeof(IXVEVO.DeviceCommunication.CSI.IWirelessDataModel), typeof(IXVEVO.DeviceCommunication.CSI.WirelessDataModelAccessor), "WirelessDataModelAccessor");
            container.RegisterType(typeof(Com.HP.App.Device.DeviceSearch.ILocalDevices), typeof(Com.HP.App.Device.DeviceSearch.LocalDevices), (string)null);
            // There is one device list per container, so every consumer sees the same found
            // devices.
            container.RegisterType(typeof(Com.HP.App.Device.DeviceSearch.IDeviceList), typeof(Com.HP.App.Device.DeviceSearch.DeviceInstanceList), null, new ContainerControlledLifetimeManager());

            // InstallManager and user interfaces
            container.RegisterType(typeof(IInstallOptions), typeof(InstallOptions), null, new ContainerControlledLifetimeManager());
            // A singleton, so every resolve shares one connection state object.
            container.RegisterType(typeof(IConnectionState), typeof(ConnectionState), null, new ContainerControlledLifetimeManager());
            container.RegisterType(typeof(IInstallManager), typeof(IXVEVO.InstallManager.CSI.InstallManager), null, new ContainerControlledLifetimeManager());
            // The user interfaces are named "SILENT" and "GUI"; whatever picks one must use these
            // exact strings.
            container.RegisterType(typeof(IUserInterface), typeof(IXVEVO.UserInterface_Silent.CSI.SilentInstall), "SILENT");
            container.RegisterType(typeof(IUserInterface), typeof(IXVEVO.UserInterface.CSI.ProductionGUI), "GUI");

            // These run last, so an initializer registering the same type and name replaces the
            // mapping made above.
            ContainerInitializers.ForEach(init => init.Initialize(container));
            return container;
        }

        public int Start(DIContainer container)
        {
            // ILogger and IInstallerParams must already be registered, so ProductionInitialize or
            // equal registrations must come first.
            var launch = new ApplicationLaunch(container.Resolve<ILogger>(), container, container.Resolve<IInstallerParams>());
            return launch.Start();
        }
    }
}
