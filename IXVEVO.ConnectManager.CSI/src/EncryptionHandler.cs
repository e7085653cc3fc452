using System;
using System.Security.Cryptography;

namespace IXVEVO.ConnectManager.CSI
{
    /// <summary>
    /// Decrypts the protected key material of a WLAN profile (hex of a machine DPAPI blob).
    /// </summary>
    public class EncryptionHandler : IEncryptionHandler
    {
        public byte[] DecryptKey(string keyMaterial)
        {
            byte[] blob = new byte[keyMaterial.Length / 2];
            for (int i = 0; i < blob.Length; i++)
            {
                blob[i] = Convert.ToByte(keyMaterial.Substring(2 * i, 2), 16);
            }
            return ProtectedData.Unprotect(blob, null, DataProtectionScope.LocalMachine);
        }
    }
}
