// Stand-in for the vendor's device setting values (Com.HP.App.Device.DeviceSettings), only the
// members the code names.
namespace Com.HP.App.Device.DeviceSettings
{
    public enum OnOff { On = 1 }

    public enum EnableDisable { Enable = 1 }

    public enum EncryptionType { None, Wep, WpaPsk, Wpa2Psk, WpaEnterprise, Wpa2Enterprise }

    public enum Compatibility { UNSUPPORTED = 1 }

    public enum CommunicationMode { Infrastructure }

    public enum WEPKeyIndex { _1 = 1 }

    public enum RsnEncryption { AES }

    public enum RsnAuthorization { _8021X, Psk }

    public enum WEPBitDepth { WEP40, WEP104 }

    public enum AuthenticationMode { Open, WpaPsk }

    public enum Severity { DEBUG, ERROR, FATAL, INFO, STRICT_WARNING, WARNING }
}
