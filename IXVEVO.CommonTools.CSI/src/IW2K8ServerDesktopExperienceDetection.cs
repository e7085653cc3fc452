/*
 * Checks for Server 2008 or later and for Desktop Experience.
 */
namespace IXVEVO.CommonTools.CSI
{
    public interface IW2K8ServerDesktopExperienceDetection
    {
        bool IsServer2k8OrGreater();

        bool IsDesktopExperienceInstalled();
    }
}
