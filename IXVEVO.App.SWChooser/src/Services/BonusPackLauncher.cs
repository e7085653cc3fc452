using System.IO;
using System.Linq;
using IXVEVO.App.SWChooser.Interfaces;
using IXVEVO.CommonTools.CSI;
namespace IXVEVO.App.SWChooser.Services {
	/// <summary>
	/// Picks the bonus pack executable from the local folder when allowed, else from the first
	/// optical drive that holds it, and hands it to the process starter.
	/// </summary>
	public class BonusPackLauncher : IBonusPackLauncher
	{
		public BonusPackLauncher( ILogger logger, ISWChooserConfig config, IProcessStart processStart )
		{
			m_logger = logger;
			m_config = config;
			m_processStart = processStart;

			m_logger.LogInfo( "BonusPackLauncher ctor", LogCat.SWChooser );
		}

		/// <summary>
		/// Prefer over CDExecPath if it exists
		/// This was decided based on tests with CopyTests: copy package 171 MB (this local package still had pieces on CD) to local machine
		/// No significant change in total work flow time
		/// 27 minutes, 23 minutes, 24 minutes, 22 minutes
		/// </summary>
		private string LocalPath {
			get {
				string local = Path.Combine( m_config.CurrentDirectory, m_config.BonusPackRelativePath );
				local = Path.Combine( local, m_config.BonusPackExeFileName );

				return local;
			}
		}
		/// <summary>
		/// True whenever the config forbids local launch, so with the current config, which always
		/// returns false, the disc path is always taken.
		/// </summary>
		public bool RequiresCD {
			get {
				if( m_config.AppCanLaunchBonusPack == false ) {
					return true;
				}

				return ( File.Exists( LocalPath ) == false );
			}
		}

		/// <summary>
		/// With no local file and no disc holding the executable, CDExecPath is null and Setup
		/// receives a null path.
		/// </summary>
		public void Exec()
		{
			if( !RequiresCD ) {
				m_processStart.Setup( LocalPath, m_config.BonusPackExeParams );
			}
			else {
				// The bonus pack has not been localized so run it from CD
				m_processStart.Setup( CDExecPath, m_config.BonusPackExeParams );
			}

			m_processStart.Start();
		}

		/// <summary>
		/// Null when no drive of the configured type holds the executable; drives are tried in the
		/// order DriveInfo.GetDrives returns them.
		/// </summary>
		private string CDExecPath {
			get {
				string cdExe =
					DriveInfo.GetDrives()
						.Where( di => di.DriveType == m_config.CDDriveType )
						.Select( di => {
									  // With the defaults "." and "Setup.exe", drive D: gives
									  // D:\.\.\Setup.exe.
									  string cdPath = Path.Combine( di.RootDirectory.FullName, m_config.CDRootPath );
									  cdPath = Path.Combine( cdPath, m_config.BonusPackRelativePath );
									  cdPath = Path.Combine( cdPath, m_config.BonusPackExeFileName );
									  return cdPath;
								  } )
						.FirstOrDefault( p => File.Exists( p ) );

				return cdExe;
			}
		}

		// Requires local or CD code
		public bool CanExec {
			get {
				// Reaching here means the local file existed a moment ago; it is checked again in
				// case it went away in between.
				if( RequiresCD == false ) {
					return File.Exists( LocalPath );
				}

				return !string.IsNullOrEmpty( CDExecPath );
			}
		}


		private readonly ILogger m_logger;
		private readonly ISWChooserConfig m_config;
		private readonly IProcessStart m_processStart;
		
	}
}
