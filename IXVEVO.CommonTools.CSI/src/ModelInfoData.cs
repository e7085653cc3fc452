/*
 * Holds one model's name, two identifier strings and a device-node count as plain get/set
 * properties.
 */
namespace IXVEVO.CommonTools.CSI
{
    public class ModelInfoData
    {
        string deviceModelName;
        string usbID;
        string parbID;
        /// <summary>
        /// Only numDevNodes has an explicit initial value, 0; the strings start null until set.
        /// </summary>
        int numDevNodes = 0;


        public string DeviceModelName
        {
            get { return this.deviceModelName; }
            set { this.deviceModelName = value; }
        }

        public string UsbID
        {
            get { return this.usbID; }
            set { this.usbID = value; }
        }

        public string ParbID
        {
            get { return this.parbID; }
            set { this.parbID = value; }
        }

        public int NumDevNodes
        {
            get { return this.numDevNodes; }
            set { this.numDevNodes = value; }
        }

    }
}
