// Stand-in for the vendor's Com.HP.HPXML.DD value types (LEDM data dictionary), only the members the
// code names.
namespace Com.HP.HPXML.DD
{
    public enum Severity
    {
        Debug,
        Error,
        Fatal,
        Info,
        StrictWarning,
        Warning,
    }
}

namespace Com.HP.HPXML.DD.DDWifi
{
    public enum EncryptionType
    {
        NONE,
        WEP,
        WPAPSK,
        WPA2PSK,
        WPAENTERPRISE,
        WPA2ENTERPRISE,
    }

    public enum Compatibility
    {
        Unknown,
    }
}
