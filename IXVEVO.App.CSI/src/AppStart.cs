using System;
using System.Security.Principal;
using System.Windows.Forms;

using IXVEVO.CommonTools.CSI;
using IXVEVO.InstallConfig.CSI;

namespace IXVEVO.App.CSI
{
    /// <summary>
    /// Class exposing the interface to the Main function
    /// </summary>
    public static class AppStart
    {
        /// <summary>
        /// Main function. The entry point of the executable.
        /// </summary>
        /// <param name="args">The command line arguments passed to the executable</param>
        /// <returns>Process return code</returns>
        [STAThread]
        public static int Main(string[] args)
        {
            AppStartImpl entry = new AppStartImpl();
            // The container is built from the raw command line before Start runs.
            DIContainer diContainer = entry.ProductionInitialize(args);

            // Whatever Start returns becomes the process exit code.
            return entry.Start(diContainer);
        }
    }
}
