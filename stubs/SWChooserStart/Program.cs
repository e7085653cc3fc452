// Start of the SW chooser on this machine (a stand-in start, not product code): it calls the SW
// chooser's own start class exactly as IXVEVO.App.SWChooser.Program.Main does, after adding the
// initializer of the stand-ins that replace Windows here.
using System;
using IXVEVO.App.SWChooser.Startup;

namespace SWChooserStart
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
