/*
 * Wires up the dependency injection container for the post-install app by mapping each service
 * interface to its implementation. Most mappings pass Unity's ContainerControlledLifetimeManager,
 * so the container hands every resolver the same instance and any state in that object is shared.
 * The others pass no lifetime manager. The logger is the one service built here up front and
 * registered as a ready instance. Initialize must run on a container before services are resolved
 * from it.
 */
using Com.HP.App.Device.DeviceSearch;
using Com.HP.App.HPTools.LogTools;
using Com.HP.App.HPTools.Registry;
using IXVEVO.CommonTools.CSI;
using IXVEVO.InstallConfig.CSI;
using IXVEVO.InstallTools.CSI;
using System.IO;

namespace IXVEVO.App.PostInstall.Startup {
    public class DIContainerInitializer : IDIContainerInitializer {
        public void Initialize(IDIContainer container) {

            // Registering the container as its own instance lets resolved classes take
            // IDIContainer as a constructor dependency and resolve further services themselves.
            container.RegisterInstance(typeof(IDIContainer), container);
            // The null name makes this the default, unnamed mapping; no lifetime manager is passed
            // here.
            container.RegisterType(typeof(IPostInstallManager), typeof(PostInstallManager), (string)null);
            container.RegisterType(typeof(IProcessStart), typeof(ProcessStart), (string)null);
            container.RegisterType(typeof(IStringLookup), typeof(StringLookup), (string)null);
            container.RegisterType(typeof(IStringLookupResourceManager), typeof(StringLookupResourceManager), (string)null);
            container.RegisterType(typeof(IInstanceResources), typeof(InstanceResources), (string)null);
            container.RegisterType(typeof(IInstallData), typeof(InstallData), (string)null);
            container.RegisterType(typeof(IW2K8ServerDesktopExperienceDetection), typeof(W2K8ServerDesktopExperienceDetection), null, new Unity.Lifetime.ContainerControlledLifetimeManager());
            container.RegisterType(typeof(IInstallerConfig), typeof(InstallerConfig), null, new Unity.Lifetime.ContainerControlledLifetimeManager());
            // These concrete types are mapped to themselves so the container can inject them as
            // dependencies, and it keeps one shared instance of each.
            container.RegisterType(typeof(InstallerConfigFileName), typeof(InstallerConfigFileName), null, new Unity.Lifetime.ContainerControlledLifetimeManager());
            container.RegisterType(typeof(InstallerConfigFileStream), typeof(InstallerConfigFileStream), null, new Unity.Lifetime.ContainerControlledLifetimeManager());
            container.RegisterType(typeof(IUseXmlParamsFile), typeof(UseXmlParamsFileFalse), null, new Unity.Lifetime.ContainerControlledLifetimeManager());
            // This uses the two-argument overload with no name and no lifetime manager.
            container.RegisterType(typeof(IKernel32), typeof(Kernel32Marshaller));
            container.RegisterType(typeof(IConditionChecker), typeof(ConditionChecker), null, new Unity.Lifetime.ContainerControlledLifetimeManager());
            container.RegisterType(typeof(IGetSystemLCID), typeof(GetSystemLCID), null, new Unity.Lifetime.ContainerControlledLifetimeManager());
            container.RegisterType(typeof(ILocalizationInfo), typeof(LocalizationInfo), null, new Unity.Lifetime.ContainerControlledLifetimeManager());
            container.RegisterType(typeof(ILaunchActionItemResolver), typeof(LaunchActionItemResolver), null, new Unity.Lifetime.ContainerControlledLifetimeManager());
            container.RegisterType(typeof(IWebLinkLauncher), typeof(WebLinkLauncher), null, new Unity.Lifetime.ContainerControlledLifetimeManager());
            container.RegisterType(typeof(IWebRegUrlParams), typeof(WebRegUrlParams), null, new Unity.Lifetime.ContainerControlledLifetimeManager());
            // The full namespace pins these names to the CommonTools.CSI types whatever else the
            // imports bring in.
            container.RegisterType(typeof(IXVEVO.CommonTools.CSI.IDeviceQuery), typeof(IXVEVO.CommonTools.CSI.DeviceQuery), null, new Unity.Lifetime.ContainerControlledLifetimeManager());
            container.RegisterType(typeof(ILocalDevices), typeof(LocalDevices), null, new Unity.Lifetime.ContainerControlledLifetimeManager());
            container.RegisterType(typeof(IRegistry), typeof(RegistryImpl), null, new Unity.Lifetime.ContainerControlledLifetimeManager());
            container.RegisterType(typeof(IDeviceList), typeof(DeviceInstanceList),null, new Unity.Lifetime.ContainerControlledLifetimeManager());
            // The adaptor wraps a file logger whose path joins the user's temp folder with a fixed
            // file name, built once at initialization.
            LoggerAdaptor loggerAdaptor = new LoggerAdaptor(new FileLoggerHelper(Path.Combine(Path.GetTempPath(), "hpbCommonLibs.log")));
            // The fully qualified LogTools ILogger is registered as an instance, so every
            // resolution returns this same adaptor.
            container.RegisterInstance(typeof(Com.HP.App.HPTools.LogTools.ILogger), loggerAdaptor);
            container.RegisterType(typeof(ISystemInfo), typeof(SystemInfo), null, new Unity.Lifetime.ContainerControlledLifetimeManager());
        }
    }
}
