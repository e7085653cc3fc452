using System;
using System.Collections.Generic;
using IXVEVO.App.SWChooser.Interfaces;
using IXVEVO.CommonTools.CSI;
using IXVEVO.InstallConfig.CSI;
using Unity;
namespace IXVEVO.App.SWChooser.Startup {
	/// <summary>
	/// Wires logging, the single-instance mutex, the dependency container and the UI, then starts
	/// the UI.
	/// </summary>
	public class AppStartup : IAppStartup
	{
		public AppStartup()
		{
			ContainerProvider = new DIContainerProvider();
			ContainerInitializers = new List<IDIContainerInitializer>();
			ContainerInitializers.Add( new DIContainerInitializer() );
			LoggerProvider = new LoggerProvider();
			AppMutex = new ApplicationMutex();
			// A fixed name so every running copy of this helper shares the same mutex.
			AppMutex.MutexName = "{02917513-2FE5-4425-BCFD-93435DAD607F}"; // msg exchng app SWChooser
			UIType = typeof( EmptyUI );
		}

		/// <summary>
		/// Allows caller to specify the type of UI the app will create
		/// </summary>
		/// <typeparam name="TUI"></typeparam>
		/// <param name="args"></param>
		public void Main<TUI>( string[] args )
			where TUI : IUserInterface
		{
			UIType = typeof( TUI );

			Main( args );
		}


		/// <summary>
		/// This is the main uses call
		/// </summary>
		/// <param name="args"></param>
		public void Main( string[] args )
		{
			Args = new CmdLineArgs( args );

			Logger = LoggerProvider.GetLogger( Args );

			// Runs before the container is built, so a second instance stops before any service is
			// created.
			AppMutex.TestAndExit( Logger );

			Container = ContainerProvider.GetContainer( Logger, Args );

			// Registered before the initializers run so services they register can receive this
			// logger.
			if( Logger != null ) Container.RegisterInstance( typeof( ILogger ), Logger );

			ContainerInitializers.ForEach( init => init.Initialize( Container ) );

			// This looks odd since the above line already initialized the UI type correct type (we do not know TUI here, only the dependency injection does)
			// However.. this overrides (precedence) whatever UiType was specified  in the DIContainerInitializer.
			// UIType was already set by the above Main<TUI> or by the inner IXVEVO.CommonTools.CSI.DIContainerProvider.GetContainer call
			Container.RegisterType( typeof( IUserInterface ), UIType );

			// Resolving the UI pulls in the app object and its services, so the setup file is read
			// here.
			UI = Container.Resolve<IUserInterface>();

			// Subscribers can hook UI events before Start runs.
			if( UICreated != null ) UICreated( this, EventArgs.Empty );

			UI.Start();
		}

		public ILoggerProvider LoggerProvider {
			get;
			set;
		}
		public IDIContainerProvider ContainerProvider {
			get;
			set;
		}
		public List<IDIContainerInitializer> ContainerInitializers {
			get;
			set;
		}
		public IApplicationMutex AppMutex {
			get;
			set;
		}
		public Type UIType {
			get;
			set;
		}

		public IDIContainer Container {
			get;
			private set;
		}
		public ILogger Logger {
			get;
			private set;
		}
		public IUserInterface UI {
			get;
			private set;
		}
		public CmdLineArgs Args {
			get;
			private set;
		}

		public event EventHandler UICreated;
	}
}
