/*
 * Contract for install options: initialize first, then read usage text and option values.
 */
namespace IXVEVO.CommonTools.CSI
{
    public interface IInstallOptions
    {
        void Initialize();
        bool IsInitialized { get;}
        string GetUsage { get;}
        bool CheckOption(string option);
        string GetOption(string option);
    }
}
