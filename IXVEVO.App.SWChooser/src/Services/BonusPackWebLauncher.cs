/*
 * Opens the configured web pack address by handing the URL to the process-start service, which
 * lets the shell pick the handler; an empty URL is logged and rejected instead.
 */
using System;
using IXVEVO.App.SWChooser.Interfaces;
using IXVEVO.CommonTools.CSI;
using System.Diagnostics;

namespace IXVEVO.App.SWChooser.Services
{
	public class BonusPackWebLauncher : IBonusPackWebLauncher
	{
		private ISWChooserConfig m_swChooserConfig;
		private readonly ILogger m_logger;
		private readonly IProcessStart m_processStart;

		public BonusPackWebLauncher( ILogger logger, ISWChooserConfig config, IProcessStart processStart )
		{
			m_swChooserConfig = config;
			m_logger = logger;
			m_processStart = processStart;
		}

		#region IBonusPackWebLauncher Members

		public void Launch()
		{
			string url = m_swChooserConfig.WebPackUrl;

			// This fails before anything starts; SWChooserConfig sets the URL only when the config
			// has launch action items, and otherwise it stays null.
			if( string.IsNullOrEmpty( url ) ) {
				m_logger.LogError( "WebPackUrl was NOT supplied.  InstallerConfig.xml is invalid.", LogCat.InstallConfig );
				throw new InvalidOperationException( "WebPackUrl was NOT supplied.  InstallerConfig.xml is invalid." );
			}
			
			// IXVEVO.CommonTools.CSI.WebLinkLauncher can't handle params so a launching service of our own must be used
			m_logger.LogInfo( string.Format( "Launching web url at {0}", url ), LogCat.WebLink );
			// A ProcessStartInfo with only a file name carries no arguments, so the URL itself is
			// the whole target.
			m_processStart.Setup( new ProcessStartInfo( url ) );
			m_processStart.Start();
		}

		#endregion
	}
}
