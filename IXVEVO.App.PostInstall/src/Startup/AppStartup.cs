/*
 * Sets up and runs the post-install program. The constructor fills in defaults for the container
 * provider, one container initializer, the logger provider, a named application mutex and an empty
 * UI type, and any of these can be replaced through the setters before Main is called. Main parses
 * the arguments and gets a logger, then tests the mutex and builds the container. It registers the
 * logger and installer parameters, runs each initializer and maps the UI type. Finally it resolves
 * and runs the post-install manager, resolves the UI, raises UICreated and starts the UI.
 */
namespace IXVEVO.App.PostInstall.Startup
{
    using System;
    using System.Collections.Generic;


    using IXVEVO.CommonTools.CSI;
    using IXVEVO.CommonTools.CSI.UI;


    public class AppStartup : IAppStartup
    {
        public AppStartup()
        {
            ContainerProvider = new IXVEVO.CommonTools.CSI.DIContainerProvider();
            
            ContainerInitializers = new List<IDIContainerInitializer>();   
            ContainerInitializers.Add(new IXVEVO.App.PostInstall.Startup.DIContainerInitializer());
            
            LoggerProvider = new LoggerProvider();
            
            AppMutex = new ApplicationMutex();
            AppMutex.MutexName = "{C4C923E8-04E4-41e7-878C-DA7F48B37D79}";
            
            // Main uses this default unless the setter or Main<TUI> replaces it first.
            UIType = typeof(IXVEVO.CommonTools.CSI.EmptyUI);
        }
        

        /// <summary>
        /// Replaces UIType with TUI, then runs the same sequence as Main(args).
        /// </summary>
        public void Main<TUI>(string [] args) where TUI : IUserInterface
        {
            UIType = typeof(TUI);
           
            this.Main(args);
        }

         
        public void Main(string [] args)
        {
            Args = new CmdLineArgs(args);
            
            Logger = LoggerProvider.GetLogger(Args);
            Logger.InstallReportInfo("PostInstallManagerLaunched=true");
            Logger.PerfReportTrace("Enter PostInstallManager", false);
            
            AppMutex.TestAndExit(Logger);

            Container = ContainerProvider.GetContainer(Logger, Args);

            // When GetLogger returns null, neither ILogger nor IInstallerParams is registered
            // here.
            if (Logger != null)
            {
                Container.RegisterInstance(typeof(ILogger), Logger);

                Params = new InstallerParams(Logger, Args);
                Container.RegisterInstance(typeof(IInstallerParams), Params);
            }
               
            //for each one run initialize...  
            ContainerInitializers.ForEach(init => init.Initialize(Container));
            
            
            // This registration comes after the initializers have run.
            Container.RegisterType(typeof(IUserInterface), UIType);
                   
            
                               
            
            //actually resolve the app IPostInstallManager object.
            IPostInstallManager instance = Container.Resolve<IPostInstallManager>();
            
            //run the managed post install in the app...
            instance.ManagedPostInstall();
            
            // The UI is resolved only after ManagedPostInstall returns.
            UI = Container.Resolve<IUserInterface>();
        
            
            // Handlers can already read UI at this point, but Start has not yet been called.
            if (UICreated != null)
                UICreated(this, EventArgs.Empty);
            
            if (Logger != null)
            {
                Logger.PerfReportTrace("Enter Display PostInstallManager U/I", false);
            }
            
            UI.Start();
        }

        public ILoggerProvider LoggerProvider { get; set; }
        public IDIContainerProvider ContainerProvider { get; set; }
        public List<IDIContainerInitializer> ContainerInitializers { get; set; }
        public IApplicationMutex AppMutex { get; set; }
        
        public Type UIType { get; set; }
        
        
        public IDIContainer Container { get; private set; }
        public ILogger Logger { get; private set; }
        public IUserInterface UI { get; private set; }
        public CmdLineArgs Args { get; private set; }
        public InstallerParams Params { get; private set; }


        
        /// <summary>
        /// Raised at most once per Main call, just before UI.Start.
        /// </summary>
        public event EventHandler UICreated;  
     
     
     }



}
