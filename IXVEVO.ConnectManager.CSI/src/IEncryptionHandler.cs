/*
 * Declares one contract that turns string key material into key bytes.
 */
namespace IXVEVO.ConnectManager.CSI
{
    public interface IEncryptionHandler
    {
        byte[] DecryptKey(string keyMaterial);
    }
}
