// Stand-in for the vendor's Com.HP.HPXML.XmlObjectManager: reads a device's XML trees into objects.
// A tree is "<tree name>.xml" (XmlSerializer, this stand-in's own naming): in TESTFILE mode a file in
// TestFileLocation, in HOSTNAME mode a GET of http://<DeviceAddress>:<DevicePort>/<tree name>.xml (an
// address with its own port keeps it); a setting is a PUT of its object there. USBPORT requests and
// the exclusive USB lock fail with a "no device connection" response (no USB device here).
using System;
using System.Collections;
using System.IO;
using System.Net;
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
            if (DeviceConnectionType == ConnectionType.HOSTNAME)
            {
                return Request("GET", name, null, type);
            }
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

        /// <summary>Sends a setting to the device (HOSTNAME mode); true when the device accepts it.</summary>
        internal bool SendTreeObject(string name, object tree)
        {
            if (DeviceConnectionType != ConnectionType.HOSTNAME)
                return NoDeviceConnection();
            Request("PUT", name, tree, null);
            return CurrentResponseCode == 200;
        }

        private object Request(string method, string name, object body, Type type)
        {
            var address = new Uri("http://" + DeviceAddress);
            string url = "http://" + address.Host + ":" + (address.IsDefaultPort ? DevicePort : address.Port.ToString()) + "/" + name + ".xml";
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = method;
            request.Timeout = ConnectionTimeout > 0 ? ConnectionTimeout : 30000;
            request.Proxy = null;
            try
            {
                if (body != null)
                {
                    request.ContentType = "text/xml";
                    using (var stream = request.GetRequestStream())
                        new XmlSerializer(body.GetType()).Serialize(stream, body);
                }
                using (var response = (HttpWebResponse)request.GetResponse())
                using (var stream = response.GetResponseStream())
                {
                    object tree = type == null ? null : new XmlSerializer(type).Deserialize(stream);
                    SetResponse((int)response.StatusCode, response.StatusDescription);
                    return tree;
                }
            }
            catch (WebException ex)
            {
                var response = ex.Response as HttpWebResponse;
                return SetResponse(response == null ? 503 : (int)response.StatusCode, ex.Message + " (" + url + ")");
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
