/*
 * Wraps one external process: a Setup overload or PSI supplies the ProcessStartInfo, Start
 * launches it, and the wait, exit and stop methods and the getters report its state, output, error
 * text and return value.
 */
namespace IXVEVO.CommonTools.CSI
{
    public interface IProcessStart
    {
        string GetError();
        string GetOutput();
        int GetReturnValue();
        bool HasExited();

        System.Diagnostics.ProcessStartInfo PSI { set; get; }

        void Start();
        void Setup(string processName, string arguments);
        void Setup(string path, string processName, string arguments);

        void Setup(System.Diagnostics.ProcessStartInfo psi);

        bool StopProcess();
        void WaitForCompletion();
        void WaitForCompletion(int milliseconds);
    }
}
