using System;
using System.Collections.Generic;
using IXVEVO.CommonTools.CSI;
namespace IXVEVO.App.SWChooser.Interfaces 
{
    /// <summary>
    /// Entry point for the helper; Main builds everything and blocks in the UI's Start.
    /// </summary>
    public interface IAppStartup {
		/// <summary>
		/// This is the main uses call that uses EmptyUI type for user interface component
		/// </summary>
		/// <param name="cmdLineArgs"></param>
		void Main( string[] cmdLineArgs );


		/// <summary>
		/// Allows caller to specify the type of UI the app will create
		/// </summary>
		/// <typeparam name="TUI"></typeparam>
		/// <param name="cmdLineArgs"></param>
		void Main<TUI>( string[] cmdLineArgs )
			where TUI : IUserInterface;

		ILoggerProvider LoggerProvider { get; set; }
		IDIContainerProvider ContainerProvider { get; set; }
		List<IDIContainerInitializer> ContainerInitializers { get; set; }
		/// <summary>
		/// Tested in Main before the container exists, so replace it before calling Main.
		/// </summary>
		IApplicationMutex AppMutex { get; set; }
		/// <summary>
		/// Whatever is set here overrides the UI type the initializers register.
		/// </summary>
		Type UIType { get; set; }

		IDIContainer Container { get; }
		ILogger Logger { get;  }
		IUserInterface UI { get;  }
		CmdLineArgs Args { get;  }

		
	}
}
