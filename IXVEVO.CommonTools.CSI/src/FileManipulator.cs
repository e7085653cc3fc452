/*
 * Deletes and copies files and directories. When an immediate delete fails, or the folder contains
 * the process's current directory, it falls back to scheduling the delete for the next reboot
 * through the injected kernel wrapper. Directory deletes go through the recursive DeleteOperation,
 * which removes files, then subdirectories, then the folder itself, and keeps one combined success
 * flag. Pattern copies go through CopyOperation, after Copy has split the include pattern into a
 * directory part and a file mask. Reboot-time rmdir commands are registered through the registry
 * wrapper as RunOnce or RunOnceEx entries, and the OverWrite setting, true by default, is shared
 * by both copy paths.
 */
using System;
using System.IO;

namespace IXVEVO.CommonTools.CSI
{
	public class FileManipulator : IFileManipulator
	{
		private readonly ILogger m_logger;
		private readonly IKernel32 m_kernal32;
		private readonly IRegistryManipulator m_registryManipulator;

		private bool overWrite;
		/// <summary>
		/// Command stored in the RunOnce entries. {0} is the full directory path, wrapped in quotes
		/// so a path with spaces stays one argument, and /S /Q makes rmdir remove the whole tree
		/// without prompting.
		/// </summary>
		private const string m_rmDirCmdStringFormat = @"cmd /C ""rmdir /S /Q ""{0}""""";

		public FileManipulator(ILogger logger, IKernel32 kernal32, IRegistryManipulator registryManipulator)
		{
			m_registryManipulator = registryManipulator;
			// Both Copy overloads pass this to the underlying copy calls, so by default existing
			// target files are replaced.
			OverWrite = true;
			m_logger = logger;
			m_kernal32 = kernal32;
		}

		public bool OverWrite
		{
			get
			{
				return overWrite;
			}
			set
			{
				overWrite = value;
			}
		}

		/// <summary>
		/// A missing file counts as success and only logs a warning. Attributes are reset to Normal
		/// first so that read-only files can be deleted. If the delete throws, the result becomes
		/// whether MoveFileEx could schedule the file for removal at reboot.
		/// </summary>
		public bool DeleteFile(string sourceFile)
		{
			FileInfo source = new FileInfo(sourceFile);
			try
			{
				if(source.Exists)
				{
					source.Attributes = FileAttributes.Normal;
					source.Delete();
				}
				else
				{
					m_logger.LogWarning(string.Format("SourceFile not found: {0}", sourceFile), LogCat.FileManipulator);
					return true;
				}
			}
			catch (Exception ex)
			{
				m_logger.LogError(ex, LogCat.FileManipulator);
				return DeleteOnReboot(source.FullName);
			}
			return !source.Exists;
		}
		
		/// <summary>
		/// A missing directory counts as success. If an exception escapes DeleteOperation's own
		/// handler, the result falls back to whether the directory is gone on disk.
		/// </summary>
		public bool DeleteDir(string directory, bool alwaysDeleteOnReboot, bool adjustFileAttributes)
		{
			DirectoryInfo target = new DirectoryInfo(directory);
			try
			{
				if (target.Exists)
					return DeleteOperation(target, alwaysDeleteOnReboot, adjustFileAttributes);
				else
				{
					m_logger.LogWarning(string.Format("Directory not found: {0}", directory), LogCat.FileManipulator);
					return true;
				}
			}
			catch (Exception ex)
			{
				m_logger.LogError(ex, LogCat.FileManipulator);
			}
			return !Directory.Exists(directory);
		}
		
		/// <summary>
		/// Returns true only when the directory is absent, or had no files or subdirectories and
		/// was removed. A non-empty directory or any exception gives false.
		/// </summary>
		public bool DeleteDirIfEmpty(string directoryName)
		{
			try
			{
				DirectoryInfo target = new DirectoryInfo(directoryName);
				if (!target.Exists)
				{
					m_logger.LogInfo("directory already removed, returning true: " + target.FullName, LogCat.FileManipulator);
					return true;
				}

				if (0 == target.GetFileSystemInfos().Length)
				{
					m_logger.LogInfo("removing Empty dir, returning true: " + target.FullName, LogCat.FileManipulator);
					target.Delete();
					return true;
				}
				else
					m_logger.LogInfo("Dir Not empty, Not removing, returning false: " + target.FullName, LogCat.FileManipulator);
			}
			catch(Exception ex)
			{
				m_logger.LogInfo("caught exception trying to delete directory, returning false: " + ex.Message, LogCat.FileManipulator);
				m_logger.LogError(ex, LogCat.FileManipulator);
			}
			return false;
		}

		/// <summary>
		/// Registers a recursive rmdir of the directory as a RunOnce value whose name ends in a new
		/// GUID, so repeated calls never collide. Returns false without writing anything when the
		/// full path is 3 characters or shorter.
		/// </summary>
		public bool RunOnceRmDirOnReboot(string directoryToRemove)
		{
			string fullDirectoriesToRemove = Path.GetFullPath(directoryToRemove);
			bool result = false;
			// The length check and the command both use the full path.
			if (DirectoryIsNotRootLength(fullDirectoriesToRemove))
			{
				result = m_registryManipulator.CreateRunOnceEntry("HP_" + Guid.NewGuid(), String.Format(m_rmDirCmdStringFormat, fullDirectoriesToRemove));				
			}
			return result;
		}

		/// <summary>
		/// Works like RunOnceRmDirOnReboot, but registers the command as the single entry HP_0000
		/// inside a new RunOnceEx key.
		/// </summary>
		public bool RunOnceExRmDirOnReboot(string directoryToRemove)
		{
			string fullDirectoriesToRemove = Path.GetFullPath(directoryToRemove);
			bool result = false;
			if (DirectoryIsNotRootLength(fullDirectoriesToRemove))
			{
				var entryKeyName = "HP_" + Guid.NewGuid();
				var cmds = new System.Collections.Generic.Dictionary<string, string>();
				cmds.Add("HP_0000", String.Format(m_rmDirCmdStringFormat, fullDirectoriesToRemove));
				result = m_registryManipulator.CreateRunOnceExEntry(entryKeyName, cmds);
			}
			return result;
		}

		/// <summary>
		/// Treats any full path of at most 3 characters as a drive root. For example "C:\" has
		/// length 3 and is refused, while "C:\a" has length 4 and is allowed.
		/// </summary>
		bool DirectoryIsNotRootLength(string directoryToRemove)
		{
			if (directoryToRemove.Length <= 3)
			{
				m_logger.LogError("Cannot remove root directories (shorter than 3): " + directoryToRemove, LogCat.FileManipulator);
				return false;
			}
			else
				return true;
		}
		
		/// <summary>
		/// Creates the target's parent directory when it is missing. A missing source or any
		/// exception gives false; otherwise the result is whether the target file exists after the
		/// copy.
		/// </summary>
		public bool Copy(string sourceFile, string targetFile)
		{
			try
			{
				if (!File.Exists(sourceFile))
				{
					m_logger.LogError(string.Format("SourceFile not found: {0}", sourceFile), LogCat.FileManipulator);
					return false;
				}
				string directoryName = Path.GetDirectoryName(targetFile);
				if (!Directory.Exists(directoryName))
				{
					Directory.CreateDirectory(directoryName);
				}
				m_logger.LogInfo(string.Format("Copying {0} to {1}", sourceFile, targetFile), LogCat.FileManipulator);
				File.Copy(sourceFile, targetFile, this.OverWrite);
			}
			catch (Exception ex)
			{
				m_logger.LogError(ex, LogCat.FileManipulator);
				return false;
			}
			return File.Exists(targetFile);
		}
		
		/// <summary>
		/// The include pattern is split with Path.GetDirectoryName and Path.GetFileName. For
		/// "**\*.dll" the directory part is exactly "**", so *.dll is copied from source to target
		/// recursively. For "bin\*.dll" only source\bin is searched, into target\bin, without
		/// recursion. For "*.dll" the directory part is empty and the two roots are used directly.
		/// Any other directory part containing "**" is rejected.
		/// </summary>
		public bool Copy(string source, string target, string include)
		{
			// This is a plain substring test: with source C:\src, a target of C:\src\out is
			// refused, so a tree is never copied into itself.
			if (target.Contains(source))
			{
				m_logger.LogError(string.Format("Cannot copy into yourself. \n\tsource: {0}\n\ttarget: {1}", source, target), LogCat.FileManipulator);
				return false;
			}
			DirectoryInfo sourceDir;
			DirectoryInfo targetDirInfo;
			string filename;
			string basePath;
			try
			{
				filename = Path.GetFileName(include);
				basePath = Path.GetDirectoryName(include);
			}
			catch (Exception ex)
			{
				m_logger.LogError(ex, LogCat.FileManipulator);
				return false;
			}
			// GetDirectoryName returns null for a null include or a root path, and neither can be
			// turned into a source folder.
			if (basePath == null)
			{
				m_logger.LogError("basePath is null", LogCat.FileManipulator);
				return false;
			}
			bool recurse;
			if (basePath.Contains("**"))
			{
				if (basePath != "**")
				{
					m_logger.LogError(string.Format("Include does not support appending multiple directories with **. include= {0}", include), LogCat.FileManipulator);
					return false;
				}
				sourceDir = new DirectoryInfo(source);
				targetDirInfo = new DirectoryInfo(target);
				recurse = true;
			}
			else
			{
				sourceDir = new DirectoryInfo(Path.Combine(source, basePath));
				targetDirInfo = new DirectoryInfo(Path.Combine(target, basePath));
				recurse = false;
			}
			if (!sourceDir.Exists)
			{
				m_logger.LogError(string.Format("Source Directory does not exist {0}", source), LogCat.FileManipulator);
				return false;
			}
			m_logger.LogInfo(string.Format("Copying {0} to {1} include: {2}. Recurse = {3}", sourceDir.ToString(), targetDirInfo.ToString(), filename, recurse.ToString()), LogCat.FileManipulator);
			return CopyOperation(sourceDir, targetDirInfo, filename, recurse);
		}

		public bool Exists(string sourceFile)
		{
			return File.Exists(sourceFile);
		}

		#region Private Member

		/// <summary>
		/// Files are handled before subdirectories and the folder last, because the folder can only
		/// go once it is empty or scheduled. The comparison uses upper-cased full paths. With a
		/// current directory of C:\APP\BIN, deleting C:\APP or C:\APP\BIN\X sets
		/// deletingRunningFolder, and every item is then scheduled for reboot instead of deleted
		/// now.
		/// </summary>
		private bool DeleteOperation(DirectoryInfo target, bool alwaysDeleteOnReboot, bool adjustFileAttributes)
		{
			bool ok = true;
			bool deletingRunningFolder = false;
			var deletingFolder = target.FullName.ToUpperInvariant();
			var runningFolder = System.Environment.CurrentDirectory.ToUpperInvariant();
			m_logger.LogInfo(string.Format("Deleting folder {0}", deletingFolder), LogCat.FileManipulator);

			// if we're trying to delete this exe process's serving directory, be careful.
			if (runningFolder.StartsWith(deletingFolder) || deletingFolder.StartsWith(runningFolder))
			{
				deletingRunningFolder = true;
			}

			try
			{
				if (!target.Exists)
					return true;
				foreach (FileInfo file in target.GetFiles())
				{
					if (alwaysDeleteOnReboot || deletingRunningFolder)
					{
						if (adjustFileAttributes)
						{
							file.Attributes = FileAttributes.Normal;
						}
						ok &= DeleteOnReboot(file.FullName);
					}
					else
					{
						try
						{
							if (adjustFileAttributes)
							{
								file.Attributes = FileAttributes.Normal;
							}
							file.Delete();
						}
						catch (Exception ex)
						{
							m_logger.LogError(ex, LogCat.FileManipulator);
							ok &= DeleteOnReboot(file.FullName);
						}
					}
				}
				foreach (DirectoryInfo subDirectory in target.GetDirectories())
				{
					if (adjustFileAttributes)
					{
						subDirectory.Attributes = FileAttributes.Normal;
					}
					// The recursion passes the same flags, so deferred mode and attribute
					// resetting apply to the whole tree, while deletingRunningFolder is worked out
					// again for each subdirectory.
					ok &= DeleteOperation(subDirectory, alwaysDeleteOnReboot, adjustFileAttributes);
				}

				if (alwaysDeleteOnReboot || deletingRunningFolder)
				{
					ok &= DeleteOnReboot(target.FullName);
				}
				else
				{
					try
					{
						// If this throws, for example because a file above could only be
						// scheduled, the folder itself is scheduled for reboot.
						target.Delete(true);
					}
					catch (Exception ex)
					{
						m_logger.LogError(ex, LogCat.FileManipulator);
						ok &= DeleteOnReboot(target.FullName);
					}
				}
			}
			catch (Exception ex)
			{
				ok = false;
				m_logger.LogError(ex, LogCat.FileManipulator);
				return ok;
			}
			// In immediate mode the result is just the combined flag. In deferred mode it also
			// requires that the directory no longer exists on disk.
			return ok && ((!deletingRunningFolder && !alwaysDeleteOnReboot) || !Directory.Exists(target.FullName));
		}

		/// <summary>
		/// Returns whether MoveFileEx accepted the delay-until-reboot request. On failure, the
		/// Win32 error code and its message text are read through ErrorString and logged.
		/// </summary>
		private bool DeleteOnReboot(string fileName)
		{
			try
			{
				m_logger.LogInfo("MoveFileEx used to delete " + fileName, LogCat.FileManipulator);
				if (m_kernal32.MoveFileEx_DelayUntilReboot(fileName))
				{
					return true;
				}
				// Read right after the failing call, before any other call can change the thread's
				// last error.
				int errno = ErrorString.GetLastWin32Error();
				m_logger.LogError("MoveFileEx returned error: " + errno, LogCat.FileManipulator);
				m_logger.LogError("ErrorString: " + ErrorString.GetErrorString(errno), LogCat.FileManipulator);
				return false;
			}
			catch (Exception ex)
			{
				m_logger.LogError(ex, LogCat.FileManipulator);
				return false;
			}
		}

		/// <summary>
		/// Copies the files matching the mask into target, creating it if needed. With recurse set,
		/// it then mirrors every source subdirectory, even one with no matching files, and repeats
		/// there. The first exception at any level stops that level and returns false, which
		/// reaches the top through ok.
		/// </summary>
		private bool CopyOperation(DirectoryInfo source, DirectoryInfo target, string include, bool recurse)
		{
			bool ok = true;
			try
			{
				if (!Directory.Exists(target.FullName))
				{
					Directory.CreateDirectory(target.FullName);
				}
				foreach (FileInfo file in source.GetFiles(include))
				{
					m_logger.LogInfo(string.Format("Copying {0}\\{1}", target.FullName, file.Name), LogCat.FileManipulator);
					string destination = System.IO.Path.Combine(target.ToString(), file.Name);
					file.CopyTo(destination, OverWrite);
					// Each copy gets Normal attributes, so a read-only flag carried over from the
					// source does not block a later overwrite or delete.
					System.IO.File.SetAttributes(destination, FileAttributes.Normal);
				}
				if (recurse)
				{
					foreach(DirectoryInfo subDir in source.GetDirectories())
					{
						DirectoryInfo subTarget = target.CreateSubdirectory(subDir.Name);
						ok &= CopyOperation(subDir, subTarget, include, recurse);
					}
				}
			}
			catch (Exception ex)
			{
				ok = false;
				m_logger.LogError(ex, LogCat.FileManipulator);
				return ok;
			}
			return ok;
		}

		#endregion Private Member
	}
}
