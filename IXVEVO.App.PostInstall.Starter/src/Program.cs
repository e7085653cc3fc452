using System;
using IXVEVO.App.PostInstall.WPFUI;
using IXVEVO.App.PostInstall.Startup;


namespace IXVEVO.App.PostInstall.Starter {
  class Program
  {
    /// <summary>
    /// WPF needs a single-threaded apartment thread, or creating UI objects throws.
    /// </summary>
    [STAThread]
    static void Main( string [] args )
    {
      AppStartup startup = new AppStartup( );
      startup.Main<PostInstallProductionUI>( args );
    }
  }
}
