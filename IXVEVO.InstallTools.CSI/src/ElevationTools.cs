using System.Security.Principal;

namespace IXVEVO.InstallTools.CSI
{
    /// <summary>
    /// With UAC the Administrators group is enabled only in an elevated token, so the role check
    /// of the current identity answers both questions.
    /// </summary>
    public class ElevationTools : IElevationTools
    {
        public bool IsElevated()
        {
            return new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator);
        }

        public bool IsElevatedAndAdministrator()
        {
            return IsElevated();
        }
    }
}
