/*
 * Describes application startup. It offers two Main entry points, one generic over an
 * IUserInterface type, settable collaborators such as the logger provider, container provider,
 * initializers, mutex and UI type, and read-only access to the container, logger, UI and parsed
 * arguments.
 */
using IXVEVO.CommonTools.CSI;
using System;
using System.Collections.Generic;

namespace IXVEVO.App.PostInstall.Startup {
    public interface IAppStartup {
        #region Methods
        void Main(string[] cmdLineArgs);
        void Main<TUI>(string[] cmdLineArgs) where TUI : IUserInterface;
        #endregion
        #region Properties
        ILoggerProvider LoggerProvider { get; set; }
        IDIContainerProvider ContainerProvider { get; set; }
        List<IDIContainerInitializer> ContainerInitializers { get; set; }
        IApplicationMutex AppMutex { get; set; }
        Type UIType { get; set; }

        IDIContainer Container { get; }
        ILogger Logger { get; }
        IUserInterface UI { get; }
        CmdLineArgs Args { get; }
        #endregion
    }
}
