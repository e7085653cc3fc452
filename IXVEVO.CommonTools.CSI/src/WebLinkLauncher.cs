/*
 * Opens the given string through Process.Start, which hands it to the system to launch.
 */
using System.Diagnostics;

namespace IXVEVO.CommonTools.CSI
{
   public class WebLinkLauncher : IWebLinkLauncher
   {
      #region Public Methods
      public void Launch(string uri)
      {
         Process.Start(uri);
      }
      #endregion
   }
}
