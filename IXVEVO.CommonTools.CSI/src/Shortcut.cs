/*
 * Creates and removes shell shortcut files on disk, logging each step through the injected logger.
 * CreateShortcut makes sure the target folder exists, fills in a ShellShortcut and saves it.
 * DeleteShortcut removes the matching link files and can then remove up to two emptied folder
 * levels above them, handing the outer one to the file manipulator. Both methods catch every
 * exception and report failure as a false return instead of throwing.
 */
using System;
using System.IO;
using System.Linq;
using HPTools.Logging;
using MSjogren.Samples.ShellLink;

namespace IXVEVO.CommonTools.CSI
{
    public class Shortcut : IShortcut
    {
        private readonly ILogger m_logger;
        /// <summary>
        /// Used only by DeleteShortcut, and only for the parent folder when folderLevels is 2 or
        /// more.
        /// </summary>
        private IFileManipulator m_fileManipulator;

        public Shortcut(ILogger logger, IFileManipulator fileManipulator)
        {
            m_logger = logger;
            m_fileManipulator = fileManipulator;
        }

        /// <summary>
        /// Returns true once the link is saved and false if any step throws; the full exception
        /// text goes to the error log.
        /// </summary>
        public bool CreateShortcut(string folderPath, string linkName, string targetPath, string arguments, string desc)
        {
            try
            {
                m_logger.LogInfo("Creating Shortcut: " + folderPath + " \\" + linkName, LogCat.Unknown);

                DirectoryInfo directory = new DirectoryInfo(folderPath);
                m_logger.LogInfo("We were able to create the DirectoryInfo object", LogCat.Unknown);
                // Create builds any missing folders along the path and does nothing if the folder
                // already exists, so the link can be saved into a new nested folder.
                directory.Create();
                m_logger.LogInfo("We were able to call create on the the DirectoryInfo object", LogCat.Unknown);
                // Path.Combine returns linkName unchanged when it is a rooted path, so the link
                // would then be written outside folderPath.
                string linkpath = Path.Combine(directory.FullName, linkName);
                m_logger.LogInfo("linkpath = " + linkpath, LogCat.Unknown);
                ShellShortcut shortcut = new ShellShortcut(linkpath);

                m_logger.LogInfo("Setting up target path = " + targetPath, LogCat.Unknown);
                shortcut.Path = targetPath;
                m_logger.LogInfo("Setting up arguments = " + arguments, LogCat.Unknown);
                shortcut.Arguments = arguments;
                m_logger.LogInfo("Setting up description = " + desc, LogCat.Unknown);
                // Description is skipped only for the exact empty string; a null desc still
                // reaches the setter.
                if (string.Empty != desc)
                {
                    shortcut.Description = desc;
                }
                m_logger.LogInfo("Saving Link", LogCat.Unknown);
                // Nothing is written to disk before Save; a bad path or a denied write surfaces
                // here and ends in the catch below.
                shortcut.Save();
                m_logger.LogInfo("In CreateShortcut (), no exceptions ", LogCat.Unknown);
                m_logger.LogInfo("Saved the link successfully.", LogCat.Unknown);
            }
            catch (Exception e)
            {
                m_logger.LogError("Caught an exception in Shortcut.CreateShortcut: " + e, LogCat.Unknown);
                return false;
            }
            return true;
        }

        /// <summary>
        /// folderLevels 0 deletes only the matching files, 1 also removes folderPath if it is left
        /// empty, and 2 or more also passes an emptied parent to the file manipulator.
        /// </summary>
        public bool DeleteShortcut(string folderPath, string linkName, int folderLevels)
        {
            bool result = true;
            try
            {
                m_logger.LogInfo("Deleting Shortcut: " + folderPath + "\\" + linkName, LogCat.Unknown);

                var workingDirectory = new DirectoryInfo(folderPath);

                // A missing folder is not an error: nothing is deleted and the method still
                // returns true.
                if (workingDirectory.Exists)
                {
                    // linkName is used as a search pattern, so wildcards can delete several files;
                    // no match deletes nothing, yet success is still logged.
                    var shortcuts = workingDirectory.GetFiles(linkName).ToList();
                    shortcuts.ForEach(fi => fi.Delete());
                    m_logger.LogInfo("Successfully deleted Shortcut: " + folderPath + "\\" + linkName, LogCat.PDUEngine);

                    if (folderLevels > 0)
                    {
                        // The check runs after the deletions above, so a folder that held only the
                        // removed links now counts as empty.
                        if (workingDirectory.GetFiles().Length == 0 && workingDirectory.GetDirectories().Length == 0)
                        {
                            m_logger.LogInfo(string.Format("Deleting folder: {0}", folderPath), LogCat.PDUEngine);
                            workingDirectory.Delete(); // Delete the working directory
                            m_logger.LogInfo(string.Format("Successfully deleted  folder: {0}", folderPath), LogCat.PDUEngine);
                            if (folderLevels > 1)
                            {
                                var parent = workingDirectory.Parent;

                                if (parent != null)
                                {
                                    var parentPath = parent.FullName;

                                    // Runs after the working folder is gone, so it no longer
                                    // counts here: a parent that held only that folder is empty
                                    // and is handed on.
                                    if (parent.GetFiles().Length == 0 && parent.GetDirectories().Length == 0)
                                    {
                                        m_logger.LogInfo(string.Format("Calling into FileManipulator to mark the folder for deletion at reboot: {0}", parentPath), LogCat.PDUEngine);
                                        // Version 6.2 passes false as the last argument and every
                                        // other version passes true; per the log text, this flag
                                        // decides whether directory attributes are set.
                                        if (Environment.OSVersion.Version.Major == 6 && Environment.OSVersion.Version.Minor == 2)
                                        {
                                            m_logger.LogInfo("Running on Win8, so NOT setting file attributes for directory: " + parentPath, LogCat.PDUEngine);
                                            m_fileManipulator.DeleteDir(parentPath, true, false);
                                        }
                                        else
                                        {
                                            m_logger.LogInfo("NOT running on Win8, so setting file attributes for directory: " + parentPath, LogCat.PDUEngine);
                                            m_fileManipulator.DeleteDir(parentPath, true, true);
                                        }
                                    }
                                    else
                                    {
                                        m_logger.LogInfo(string.Format("Will not delete folder b/c it is not empty: {0}", parentPath), LogCat.PDUEngine);
                                    }
                                }
                            }
                        }
                        else
                        {
                            m_logger.LogInfo(string.Format("Unable to delete folder b/c it is not empty: {0}", folderPath), LogCat.PDUEngine);
                        }
                    }
                }
                else
                {
                    m_logger.LogInfo(string.Format("Folder for shortcut does NOT exist: {0}. No action taken.", folderPath), LogCat.Unknown);
                }
                
            }
            catch (Exception e)
            {
                m_logger.LogError("Deleting shortcut failed:  LinkName = " + linkName, LogCat.PDUEngine);

                m_logger.LogError("Caught an exception in Shortcut.DeleteShortcut: " + e, LogCat.Unknown);
                // Deletions done before the exception are not rolled back; the caller only sees
                // false.
                result = false;
            }
            return result;
        }
    }
}
