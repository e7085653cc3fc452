/*
 * Holds the settings for one device connection option: display names, the assembly and class that
 * implement it, version and date strings, the connection type and a default flag. Each property
 * reads and writes its backing field directly, with no validation or change notification.
 */
using System;
using IXVEVO.CommonTools.CSI;

namespace IXVEVO.InstallConfig.CSI
{
    #region ConnectionItem Class

    public class ConnectionItem
    {
        #region Data Members Private

        /// <summary>
        /// The fields start as null strings, false and the enum's default value, so a new instance
        /// describes nothing until its properties are set.
        /// </summary>
        private string name;
        private string nameLoc;
        private string assemblyName;
        private string className;
        private string version;
        private string dateCode;
        private DeviceConnectionType connectionType;
        private bool isDefaultConnection;

        #endregion

        #region Properties Public

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string NameLoc
        {
            get { return nameLoc; }
            set { nameLoc = value; }
        }

        public string AssemblyName
        {
            get { return assemblyName; }
            set { assemblyName = value; }
        }

        public string ClassName
        {
            get { return className; }
            set { className = value; }
        }

        public string Version
        {
            get { return version; }
            set { version = value; }
        }

        public string DateCode
        {
            get { return dateCode; }
            set { dateCode = value; }
        }

        public DeviceConnectionType ConnectionType
        {
            get { return connectionType; }
            set { connectionType = value; }
        }

        public bool IsDefaultConnection
        {
            get { return isDefaultConnection; }
            set { isDefaultConnection = value; }
        }
        #endregion
    }

    #endregion
}
