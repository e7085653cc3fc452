/*
 * Creates a shortcut in a folder, and deletes one given a number of folderLevels.
 */
namespace IXVEVO.CommonTools.CSI
{
    public interface IShortcut
    {
        bool CreateShortcut(string folderPath, string linkName, string targetPath, string arguments, string desc);

        bool DeleteShortcut(string folderPath, string linkName, int folderLevels);
    }
}
