// Start of the installer on this machine (a stand-in start, not product code): it calls the
// installer's own start classes exactly as IXVEVO.App.CSI.AppStart.Main does, after adding the
// initializers of the stand-ins that replace Windows here.
using System;
using IXVEVO.App.CSI;
using IXVEVO.CommonTools.CSI;

namespace InstallerStart
{
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            AppStartImpl entry = new AppStartImpl();
            entry.ContainerInitializers.Add(new WindowsHost.WindowsHostInitializer());
            DIContainer diContainer = entry.ProductionInitialize(args);
            return entry.Start(diContainer);
        }
    }
}
