/*
 * Native system queries for disk bytes, OS details and memory, plus reboot-time file moves; the
 * pointer DisableWow64FSRedirect writes through ref is what RevertWow64FSRedirect takes to undo
 * it.
 */
using System;

namespace IXVEVO.CommonTools.CSI
{
    public interface IKernel32
    {
        bool MoveFileEx_DelayUntilReboot(string fileName);

        ulong DiskBytes(string directoryName);
        ulong DiskBytesAvailable(string directoryName);
        
        ushort OSArchitecture();
        byte OSProductType();
        
        string OSServicePackValue();
        
        short OSSuiteMask();
        
        ulong TotalPhysicalMemory();

        bool DisableWow64FSRedirect(ref IntPtr ptr);

        bool RevertWow64FSRedirect(IntPtr ptr);
    }
}
