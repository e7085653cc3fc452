/*
 * Launches a given URI string and returns nothing.
 */
namespace IXVEVO.CommonTools.CSI
{
    public interface IWebLinkLauncher
    {
        void Launch(string uri);
    }
}
