namespace IXVEVO.CommonTools.CSI
{
	#region ErrorString
	/// <summary>
	/// Error string management functions and wrappers.
	/// </summary>
	public class ErrorString
	{
		/// <summary>
		/// Get the last Win32 handled error.
		/// </summary>
		public static int GetLastWin32Error()
		{
			// This holds a value only for P/Invoke calls declared with SetLastError, and it must
			// be read before any other such call.
			return System.Runtime.InteropServices.Marshal.GetLastWin32Error();
		}

		/// <summary>
		/// Get a Win32 error string associatd with a specific error handle.
		/// </summary>
		public static string GetErrorString(int win32Error)
		{
			// Win32Exception looks up the system message text for the given error code.
			return new System.ComponentModel.Win32Exception(win32Error).Message;
		}
	}

	#endregion ErrorString
}
