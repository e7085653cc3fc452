/*
 * Declares a single Exit action for leaving the application.
 */
namespace IXVEVO.CommonTools.CSI
{
    public interface IApplicationMutexExitBehavior
    {
        void Exit();
    }
}
