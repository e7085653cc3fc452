using System;
using IXVEVO.App.SWChooser.Startup;

namespace IXVEVO.App.SWChooser {
	class Program
	{
		/// <summary>
		/// The shortest start: AppStartup with its default UI.
		/// </summary>
		[STAThread]
		static void Main( string[] args )
		{
			new AppStartup().Main( args );
		}
	}
}
