/*
 * Describes one launch action: display names and descriptions, the action type, the URL, file or
 * command it points to, command options and flags, and the device connection types it supports.
 * Every property is a plain field with no validation. The only logic is IsReachable, which decides
 * from ActionType whether the target can currently be found on disk; it reads only FileName,
 * CommandPath and Command, and no other property affects the answer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using IXVEVO.CommonTools.CSI;

namespace IXVEVO.CommonTools.CSI
{
    /// <summary>
    /// Called LaunchActionItem instead of OptionalAction to distinguish
    /// this item from other uses of the word OptionalAction in the installer
    /// (e.g., install actions).
    /// </summary>
    public class LaunchActionItem
    {
        String _name;

        public String Name
        {
            get { return _name; }
            set { _name = value; }
        }

        String _nameLoc;

        public String NameLoc
        {
            get { return _nameLoc; }
            set { _nameLoc = value; }
        }

        String _description;

        public String Description
        {
            get { return _description; }
            set { _description = value; }
        }

        String _descriptionLoc;

        public String DescriptionLoc
        {
            get { return _descriptionLoc; }
            set { _descriptionLoc = value; }
        }

        LaunchActionItemType _actionType;

        public LaunchActionItemType ActionType
        {
            get { return _actionType; }
            set { _actionType = value; }
        }

        String _URL;

        public String URL
        {
            get { return _URL; }
            set { _URL = value; }
        }

        String _fileName;

        public String FileName
        {
            get { return _fileName; }
            set { _fileName = value; }
        }

        String _command;

        public String Command
        {
            get { return _command; }
            set { _command = value; }
        }

        String _commandPath;

        public String CommandPath
        {
            get { return _commandPath; }
            set { _commandPath = value; }
        }

        String _commandOptions;

        public String CommandOptions
        {
            get { return _commandOptions; }
            set { _commandOptions = value; }
        }

        bool _commandAppendInstallDataParams;

        public bool CommandAppendInstallDataParams
        {
            get { return _commandAppendInstallDataParams; }
            set { _commandAppendInstallDataParams = value; }
        }

        bool _commandAppendDefaultParams;

        public bool CommandAppendDefaultParams
        {
            get { return _commandAppendDefaultParams; }
            set { _commandAppendDefaultParams = value; }
        }

        List<DeviceConnectionType> _supportedConnections;

        public List<DeviceConnectionType> SupportedConnections
        {
            get { return _supportedConnections; }
            set { _supportedConnections = value; }
        }

        /// <summary>
        /// URL actions count as reachable without any check. File actions need FileName to name an
        /// existing file, and Command actions need the file at CommandPath combined with Command to
        /// exist. Any other ActionType value throws ArgumentOutOfRangeException rather than
        /// returning false.
        /// </summary>
        public bool IsReachable
        {
            get
            {
                switch (ActionType)
                {
                    case LaunchActionItemType.URL:
                        return true;
                    case LaunchActionItemType.File:
                        return FileExists(FileName);
                    case LaunchActionItemType.Command:
                        // Path.Combine throws ArgumentNullException when CommandPath or Command is
                        // null, and returns Command unchanged when Command is already a rooted
                        // path.
                        String fullCommandName = Path.Combine(CommandPath, Command);
                        return FileExists(fullCommandName);
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// Treats null or empty as not existing. File.Exists also returns false for directories and
        /// inaccessible paths instead of throwing.
        /// </summary>
        private bool FileExists(String file)
        {
            if (!String.IsNullOrEmpty(file))
            {
                return File.Exists(file);
            }
            else
            {
                return false;
            }
        }
    }
}
