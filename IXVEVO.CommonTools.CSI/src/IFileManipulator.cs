/*
 * File and directory operations that each report success as a bool: copy, delete, existence test,
 * removal only when empty, and two RunOnce variants that queue removal for reboot; OverWrite is
 * instance state, not a per-call argument.
 */
namespace IXVEVO.CommonTools.CSI
{
    public interface IFileManipulator
    {
        bool Copy(string sourceFile, string targetFile);
        bool Copy(string source, string target, string include);
        bool DeleteDir(string directory, bool alwaysDeleteOnReboot, bool adjustFileAttributes);
        bool DeleteFile(string sourceFile);
        
        bool OverWrite { set; get; }
        bool Exists(string sourceFile);
        bool DeleteDirIfEmpty(string directoryName);

        bool RunOnceRmDirOnReboot(string directoryToRemove);
        bool RunOnceExRmDirOnReboot(string directoryToRemove);
    }
}
