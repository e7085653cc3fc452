/*
 * Looks up a string resource by key for a given locale.
 */
namespace IXVEVO.CommonTools.CSI
{
    public interface IInstanceResources
    {
        string GetString(string key, string locale);
    }
}
