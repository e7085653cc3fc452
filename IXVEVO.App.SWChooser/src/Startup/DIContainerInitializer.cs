/*
 * Registers the services the chooser resolves into the given container, including the container
 * itself so types can depend on IDIContainer. Most registrations use
 * ContainerControlledLifetimeManager, which gives one shared instance per container, so
 * SWChooserApp and both launchers receive the same ISWChooserConfig and see any change to its
 * writable CDRootPath.
 */
using IXVEVO.CommonTools.CSI;
using Unity.Lifetime;
namespace IXVEVO.App.SWChooser.Startup {
    public class DIContainerInitializer : IDIContainerInitializer {

        public void Initialize( IDIContainer container ) {
			container.RegisterInstance( typeof( IDIContainer ), container );

			// Need these services
			container.RegisterType( typeof( IProcessStart ), typeof( ProcessStart ) );
			// IProcessStart, just above, has no lifetime manager, so each launcher is given its
			// own instance rather than sharing one.
			container.RegisterType( typeof( IGetSystemLCID ), typeof( GetSystemLCID ), new ContainerControlledLifetimeManager() );
			container.RegisterType( typeof( ILocalizationInfo ), typeof( LocalizationInfo ), new ContainerControlledLifetimeManager() );

			container.RegisterType(typeof(IXVEVO.InstallConfig.CSI.ILaunchActionItemResolver), typeof(IXVEVO.InstallConfig.CSI.LaunchActionItemResolver), new ContainerControlledLifetimeManager());

			// App specific services
			container.RegisterType( typeof( App.SWChooser.Interfaces.ISWChooserConfig ), typeof( App.SWChooser.Services.SWChooserConfig ), new ContainerControlledLifetimeManager() );
			container.RegisterType( typeof( App.SWChooser.Interfaces.IBonusPackLauncher ), typeof( App.SWChooser.Services.BonusPackLauncher ), new ContainerControlledLifetimeManager() );
			container.RegisterType( typeof( App.SWChooser.Interfaces.IBonusPackWebLauncher ), typeof( App.SWChooser.Services.BonusPackWebLauncher ), new ContainerControlledLifetimeManager() );
			container.RegisterType( typeof( App.SWChooser.Interfaces.ISWChooserApp ), typeof( App.SWChooser.SWChooserApp ), new ContainerControlledLifetimeManager() );

			// Required by presenter
			container.RegisterType(typeof(IInstallerParams), typeof(IXVEVO.CommonTools.CSI.InstallerParams), new ContainerControlledLifetimeManager());
			container.RegisterType( typeof( IXVEVO.InstallConfig.CSI.InstallerConfigFileName ), typeof(IXVEVO.InstallConfig.CSI.InstallerConfigFileName), new ContainerControlledLifetimeManager() );
			// SWChooserConfig's constructor reads its stream from this singleton, so the config
			// XML is parsed once, when ISWChooserConfig is first resolved.
			container.RegisterType( typeof( IXVEVO.InstallConfig.CSI.InstallerConfigFileStream ), typeof(IXVEVO.InstallConfig.CSI.InstallerConfigFileStream), new ContainerControlledLifetimeManager() );
			container.RegisterType( typeof(IUseXmlParamsFile), typeof(UseXmlParamsFileTrue), new ContainerControlledLifetimeManager() );


			// Services for actions
			container.RegisterType( typeof( IWebLinkLauncher ), typeof( WebLinkLauncher ), new ContainerControlledLifetimeManager() );
		}
    }
}
