using System;
using System.Linq;
using System.Runtime.Serialization;
using IXVEVO.CommonTools.CSI;

namespace IXVEVO.DeviceCommunication.CSI
{
    /// <summary>
    /// Network scan result Architecture
    /// </summary>
    [DataContract]
    public class WiFiNetworkArchitecture
    {
        private ILogger m_logger = null;
        private string m_className = string.Empty;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="logger"></param>
        public WiFiNetworkArchitecture(ILogger logger)
        {
            // Left null rather than empty, so a caller can tell that no encryption type string has
            // been set yet.
            this.AccessPointEncryptionTypeString = null;
            this.SSIDDisplayString = string.Empty;
            this.AccessPointPassword = string.Empty;
            // Defaults describe a network nobody has vouched for: unsupported, unknown encryption,
            // zero signal and not connected, until scan results overwrite them.
            this.AccessPointCompatibility = WiFiCompatibility.UnSupported;
            this.AccessPointEncryptionType = WiFiEncryptionType.Unknown;
            this.AccessPointSignalStrength = 0;
            this.AccessPointBSSID = string.Empty;
            this.AccessPointSSID = string.Empty;
            this.AccessPointIsConnected = false;
            m_logger = logger;
            // Starts with no password in either form, so IsPasswordSet is false on a new instance.
            this.AccessPointPasswordBytes = null;
            m_className = this.GetType().Name;
        }

        /// <summary>
        /// ServiceSetIdentifier
        /// </summary>
        [DataMember]
        public string AccessPointSSID { get; set; }

        /// <summary>
        /// MAC Address
        /// </summary>
        [DataMember]
        public string AccessPointBSSID { get; set; }

        /// <summary>
        /// Signal strength between 0 to 100.
        /// </summary>
        [DataMember]
        public int AccessPointSignalStrength { get; set; }
        /// <summary>
        /// Encryption Type
        /// </summary>
        [DataMember]
        public WiFiEncryptionType AccessPointEncryptionType { get; set; }


        /// <summary>
        /// Indicate whether the Network is Compatible or not.
        /// </summary>
        [DataMember]
        public WiFiCompatibility AccessPointCompatibility { get; set; }

        /// <summary>
        ///  Store password for the Network.
        /// </summary>
        [DataMember]
        public string AccessPointPassword { get; private set; }

        /// <summary>
        /// Store passwordBytes for the Network.
        /// </summary>
        [DataMember]
        public byte[] AccessPointPasswordBytes { get; private set; }


        /// <summary>
        /// SSID string that has to be printed in the UI. If SSID is hidden and we use P+SSID then SSIDDisplayString contains it.
        /// </summary>
        public string SSIDDisplayString { get; set; }

        /// <summary>
        /// Save the Encryption type from UI for Manual network scan if the networkscan doesnt return Encryption type the we set from UI addnetwork Popup.
        /// </summary>
        public string AccessPointEncryptionTypeString { get; set; }

        /// <summary>
        /// Indicates whether the device is connected to this SSID.
        /// </summary>
        public bool AccessPointIsConnected { get; set; }


        /// <summary>
        /// Indicates the Wifi Connection Band (2.4 GHz or 5 GHz).
        /// </summary>
        public WifiBand AccessPointBand { get; set; }

        /// <summary>
        /// Determines if this network has its name hidden.
        /// </summary>
        /// <returns>true if hidden, false if not.</returns>
        public bool IsSSIDHidden()
        {
            // A null or empty SSID counts as hidden.
            if (String.IsNullOrEmpty(this.AccessPointSSID))
                return true;

            bool containsOnlyNulls = true;

           
            // An SSID made only of '\0' characters also counts as hidden, e.g. "\0\0\0" returns
            // true while "\0A" returns false.
            foreach (char c in this.AccessPointSSID)
            {
                if (c != '\0')
                {
                    containsOnlyNulls = false;
                    break;
                }
            }

            if (containsOnlyNulls)
                return true;

            return false;
        }

        /// <summary>
        /// Determines if the password is set for this network.
        /// </summary>
        /// <returns>true if set, false if not.</returns>
        public bool IsPasswordSet()
        {
            // A password counts as set if either form holds data; an empty byte array counts as
            // not set.
            bool isPasswordSet = !String.IsNullOrEmpty(this.AccessPointPassword)
                || this.AccessPointPasswordBytes != null && this.AccessPointPasswordBytes.Length > 0;
            return isPasswordSet;
        }

        /// <summary>
        /// Clears the password.
        /// </summary>
        public void ClearPasswords()
        {
            // Resets to an empty string rather than null, matching the constructor, so the
            // plaintext check only ever needs String.IsNullOrEmpty.
            this.AccessPointPassword = String.Empty;
            this.AccessPointPasswordBytes = null;
        }

        /// <summary>
        /// Set the password. This sets both, the plaintext and byte array forms of the password. For WPA/WPA2 networks, the plaintext
        /// form will be the actual password, whereas the byte array form is a "hash" of the plaintext form. For WEP networks, the plaintext
        /// form of the password is the actual password, and the byte array form refers to to the HEX key form of the passphrase. These
        /// two different forms of the same thing are used by different parts of the DeviceCommManager.
        /// </summary>
        /// <param name="password">the Plaintext form of the password</param>
        public void SetPassword(string password)
        {
            // Only one form is kept at a time: setting plaintext drops any byte form so the two
            // cannot disagree.
            this.AccessPointPassword = password;
            this.AccessPointPasswordBytes = null;
        }

        /// <summary>
        /// Set the password based on the byte array. This will not set the plaintext representation of the password.
        /// </summary>
        /// <param name="password">the byte array form of the password</param>
        public void SetPassword(byte[] password)
        {
            // A null or zero-length array is treated as clearing the password, not as storing an
            // empty key.
            if (password == null || password.Length == 0)
            {
                this.ClearPasswords();
            }
            else
            {
                // The array is stored by reference, so later changes by the caller to that array
                // are seen here.
                this.AccessPointPasswordBytes = password;
                this.AccessPointPassword = String.Empty;
            }
        }

        /// <summary>
        /// Copies both the plaintext and byte form of the password from another WifiNetwork object.
        /// </summary>
        /// <param name="nw">another WifiNetwork object from which the password should be copied.</param>
        public void SetPassword(WiFiNetworkArchitecture nw)
        {
            // Plaintext takes precedence over bytes; since each setter keeps only one form, at
            // most one branch has data to copy.
            if (!String.IsNullOrEmpty(nw.AccessPointPassword))
            {
                this.SetPassword(nw.AccessPointPassword);
            }
            else if (null != nw.AccessPointPasswordBytes)
            {
                // An empty but non-null byte array reaches here and is cleared by
                // SetPassword(byte[]).
                this.SetPassword(nw.AccessPointPasswordBytes);
            }
            else
            {
                this.ClearPasswords();
            }
        }
    }
}
