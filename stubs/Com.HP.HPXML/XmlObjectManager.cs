// Stand-in for the vendor's Com.HP.HPXML.XmlObjectManager: reads a device's XML trees into objects.
// No device is reachable on this machine: in TESTFILE mode a tree is read from
// "<TestFileLocation>/<tree name>.xml" with XmlSerializer (this stand-in's own file naming); USBPORT
// and HOSTNAME requests, and the exclusive USB lock, fail with a "no device connection" response.
using System;
using System.Collections;
using System.IO;
using System.Xml.Serialization;

namespace Com.HP.HPXML
{
    public abstract class XmlObjectManager
    {
        public enum ConnectionType
        {
            USBPORT,
            HOSTNAME,
            TESTFILE,
        }

        public ConnectionType DeviceConnectionType { get; set; }
        public string DeviceAddress { get; set; }
        public string DevicePort { get; set; }
        public string TestFileLocation { get; set; }
        public int ConnectionPollingInterval { get; set; }
        public int ConnectionTimeout { get; set; }
        public bool InitiateLogging { get; set; }
        public int CurrentResponseCode { get; private set; }
        public string CurrentResponseCodeMessage { get; private set; }

        /// <summary>The object type of a tree name, or null for a name this manager does not know.</summary>
        protected abstract Type TreeType(string treeName);

        /// <summary>Reads each named tree; the table holds the trees that could be read, by name.</summary>
        public Hashtable GetMultipleTreeObjects(ArrayList treeNames)
        {
            var trees = new Hashtable();
            foreach (string name in treeNames)
            {
                object tree = GetTreeObject(name);
                if (tree != null)
                    trees[name] = tree;
            }
            return trees;
        }

        public bool SetExclusiveUSBLock(string key, ulong seconds)
        {
            return NoDeviceConnection();
        }

        public bool ReleaseExclusiveUSBLock(string port, string key)
        {
            return NoDeviceConnection();
        }

        internal object GetTreeObject(string name)
        {
            Type type = TreeType(name);
            if (type == null)
                return SetResponse(404, "Unknown tree " + name);
            if (DeviceConnectionType != ConnectionType.TESTFILE)
            {
                NoDeviceConnection();
                return null;
            }
            string file = Path.Combine(TestFileLocation ?? string.Empty, name + ".xml");
            if (!File.Exists(file))
                return SetResponse(404, "Not found: " + file);
            using (var stream = File.OpenRead(file))
            {
                object tree = new XmlSerializer(type).Deserialize(stream);
                SetResponse(200, "OK");
                return tree;
            }
        }

        internal bool NoDeviceConnection()
        {
            SetResponse(503, "No device connection on this machine (" + DeviceConnectionType + " " + DeviceAddress + ")");
            return false;
        }

        private object SetResponse(int code, string message)
        {
            CurrentResponseCode = code;
            CurrentResponseCodeMessage = message;
            return null;
        }
    }
}
