/*
 * Creates a named, optionally owned mutex given an ApplicationMutex.CreatedMutex argument, and
 * releases a Mutex.
 */
using System.Threading;

namespace IXVEVO.CommonTools.CSI
{
    public interface IMutexFactory
    {
        void CreateMutex(bool initiallyOwned, string name, ApplicationMutex.CreatedMutex mutex);

        void ReleaseMutex(Mutex mutex);
    }
}
