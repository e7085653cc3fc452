// Start of the post-install step on this machine (a stand-in start, not product code): it calls the
// post-install host's own start class as IXVEVO.App.PostInstall.Starter.Program.Main does, after
// adding the initializer of the stand-ins that replace Windows here. The WPF window
// (PostInstallProductionUI) cannot run here, so the host keeps its default user interface, EmptyUI.
using System;
using IXVEVO.App.PostInstall.Startup;

namespace PostInstallStart
{
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            AppStartup startup = new AppStartup();
            startup.ContainerInitializers.Add(new WindowsHost.WindowsHostInitializer());
            startup.Main(args);
        }
    }
}
