/*
 * Declares the contracts the chooser wires together: a launcher that runs the bonus-pack
 * executable from a local folder or a CD, a launcher that opens the web pack address, the app
 * object that drives both and reports progress through events, and the configuration both
 * launchers read their paths, URL and title from.
 */
using System;
using System.IO;

namespace IXVEVO.App.SWChooser.Interfaces
{
	public interface IBonusPackLauncher {
		void Exec();
		bool CanExec { get; }
		bool RequiresCD { get; }
	}
}
namespace IXVEVO.App.SWChooser.Interfaces
{
	public interface IBonusPackWebLauncher
	{
		void Launch();
	}
}
namespace IXVEVO.App.SWChooser.Interfaces
{
	public interface ISWChooserApp
	{
		string ApplicationTitle { get; }
		void LaunchBonusPack();
		void LaunchWebPack();
		void Shutdown();
		ISWChooserConfig SWChooserConfig { get; }

		event EventHandler BonusPackWaitForCDInsert;
		event EventHandler BonusPackLaunched;
		event EventHandler WebPackLaunched;
		event EventHandler RequestShutdown;

	}
}
namespace IXVEVO.App.SWChooser.Interfaces
{
	public interface ISWChooserConfig
	{
		string BonusPackExeFileName { get; }
		string BonusPackExeParams { get; }
		string BonusPackRelativePath { get; }
		bool AppCanLaunchBonusPack { get; }
		string CurrentDirectory { get; }
		string WebPackUrl { get; }
		/// <summary>
		/// This is the only settable member; SWChooserConfig starts it at "." and BonusPackLauncher
		/// combines it under each CD drive's root.
		/// </summary>
		string CDRootPath { get; set; }
		DriveType CDDriveType { get; } // Should Probably be CDType

		string ProductTitle { get; }
		string AdditionalSWConfigFileName { get; }
	}
}
