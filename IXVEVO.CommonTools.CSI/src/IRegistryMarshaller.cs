/*
 * Wraps one registry key held as instance state: OpenHKEY opens a subkey of a Hive for reading or
 * writing, MoveToSubKey moves below it, and CloseHKEY releases it. The value and subkey methods
 * take only names, so they act on whichever key is open; SetDWordValue takes its value as a
 * string.
 */
namespace IXVEVO.CommonTools.CSI
{
    public interface IRegistryMarshaller
    {
        bool CloseHKEY();

        void CreateSubKey(string subKey);

        bool DeleteSubKey(string subKey);

        bool DeleteSubKeyTree(string subKey);

        bool DeleteValue(string name);

        void Flush();

        string[] GetSubKeyNames();

        string[] GetValueNames();

        object GetValueObject(string name);

        string GetValueString(string name);

        void MoveToSubKey(string subKey);

        bool OpenHKEY(RegistryMarshaller.Hive openHive,
                         string subKey,
                         bool writeable);

        void SetExpandStringValue(string name, string value);

        void SetStringValue(string name, string value);

        void SetDWordValue(string name, string value);

        bool IsRegKeyOpen();
    }
}
