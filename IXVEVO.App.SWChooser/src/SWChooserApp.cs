/*
 * Coordinates the two launch paths for the UI and reports each outcome through events rather than
 * return values. LaunchBonusPack either raises BonusPackWaitForCDInsert when the launcher needs
 * the CD, or runs the launcher on a background thread and raises BonusPackLaunched afterwards, so
 * handlers may run off the calling thread. LaunchWebPack opens the URL synchronously, raises
 * WebPackLaunched, then requests shutdown. Shutdown only raises RequestShutdown and leaves the
 * actual closing to subscribers.
 */
using System;
using IXVEVO.App.SWChooser.Interfaces;
using IXVEVO.CommonTools.CSI;
namespace IXVEVO.App.SWChooser {
	public class SWChooserApp : ISWChooserApp
	{
		public SWChooserApp( ILogger logger, ISWChooserConfig config, IBonusPackLauncher bpLauncher, IBonusPackWebLauncher bpWebLauncher )
		{
			logger.LogInfo( "SWChooserApp() ctor called", LogCat.SWChooser );

			m_logger = logger;
			m_config = config;
			m_bpLauncher = bpLauncher;
			m_bpWebLauncher = bpWebLauncher;

			logger.LogInfo( "SWChooserApp() ctor - found app title = '" + m_config.ProductTitle + "'", LogCat.SWChooser );
		}
		#region ISWChooserApp Members

		public string ApplicationTitle {
			get {
				return m_config.ProductTitle;
			}
		}

		public void LaunchBonusPack()
		{
			// RequiresCD is checked on every call; with SWChooserConfig, AppCanLaunchBonusPack
			// returns false, so this branch is always the one taken.
			if( m_bpLauncher.RequiresCD ) {
				DoWaitForBonusPackCDInsert();
			}
			else {
				DoAsync(DoLaunchBonusPack );
			}
		}
		private void DoAsync( Action action )
		{
			// Fire and forget: nothing waits for completion, so the caller returns before Exec
			// finishes.
			action.BeginInvoke( null, null );
		}

		// Runs on background thread. Notify UI when finished
		private void DoLaunchBonusPack()
		{
			m_bpLauncher.Exec();

			if( BonusPackLaunched != null ) {
				BonusPackLaunched( this, EventArgs.Empty );
			}
		}
		
		
		public void LaunchWebPack()
		{
			m_bpWebLauncher.Launch();

			if( WebPackLaunched != null ) WebPackLaunched( this, EventArgs.Empty );

			// Web link launched quickly. No need to run UI in the background

			Shutdown();
		}

		public void Shutdown()
		{
			if( RequestShutdown != null ) RequestShutdown( this, EventArgs.Empty );
		}

		public event EventHandler BonusPackWaitForCDInsert;
		private void DoWaitForBonusPackCDInsert()
		{
			if( BonusPackWaitForCDInsert != null ) {

				// Call async to return control to app's initialize sequence
				BonusPackWaitForCDInsert.BeginInvoke( this, EventArgs.Empty, null, null );
			}
		}

		public event EventHandler BonusPackLaunched;
		public event EventHandler WebPackLaunched;
		public event EventHandler RequestShutdown;

		public ISWChooserConfig SWChooserConfig {
			get {
				return m_config;
			}
		}

		#endregion

		private readonly ILogger m_logger;
		private readonly ISWChooserConfig m_config;
		private readonly IBonusPackLauncher m_bpLauncher;
		private readonly IBonusPackWebLauncher m_bpWebLauncher;
	}
}
