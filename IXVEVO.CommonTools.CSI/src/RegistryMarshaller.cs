using System;
using Microsoft.Win32;

namespace IXVEVO.CommonTools.CSI
{
    /// <summary>
    /// Keeps one current key; OpenHKEY fails while a key is already open, so CloseHKEY must run
    /// between uses.
    /// </summary>
    public class RegistryMarshaller : IRegistryMarshaller
    {
        // Current read / writable registry hive/subkey.
        // Do not access this directly other than for creating and deleting the m_registryKey object.
        // 
        // All operations must use m_registryKey to permit push and pop of registry hives/subkeys in nested functions which
        // need to temporarily change levels without causing side effects on the stack.
        private Microsoft.Win32.RegistryKey m_registryKey = null;
        private bool m_writeable = false;

        public enum Hive { CurrentConfig, CurrentUser, LocalMachine, HKEY_LOCAL_MACHINE = LocalMachine }

        public RegistryMarshaller()
        {
        }

        /// <summary>
        /// Open the hive (CURRENT_USER or LOCAL_MACHINE in InstallerConfig syntax)
        /// and then set the current registry key to the subKey.  SubKey can be null, since if a nested command is active, 
        /// it will be necessary to set the key to each as the process command items are run.
        /// </summary>
        /// <param name="openHive"></param>
        /// <param name="subKey"></param>
        /// <param name="writeable"></param>
        public bool OpenHKEY(Hive openHive, string subKey, bool writeable)
        {
            // Returns false without changing anything when a key is already open.
            if (m_registryKey == null)
            {
                m_writeable = writeable;

                switch(openHive)
                {
                    case Hive.CurrentUser:
                        m_registryKey = Registry.CurrentUser;
                        break;
                    case Hive.LocalMachine:
                        m_registryKey = Registry.LocalMachine;
                        break;
                    case Hive.CurrentConfig:
                        m_registryKey = Registry.CurrentConfig;
                        break;
                    default:
                        m_registryKey = Registry.LocalMachine;
                        break;
                }

                // Replaces the hive root with the subkey; a missing subkey leaves m_registryKey
                // null, so the marshaller counts as closed.
                m_registryKey = m_registryKey.OpenSubKey(subKey, m_writeable);

                if (m_registryKey == null)
                {
                    return false;
                }

                return true;
            }

            return false;
        }

        public bool IsRegKeyOpen()
        {
            return m_registryKey.IsNotNull();
        }


        public bool CloseHKEY()
        {
            if (m_registryKey != null) 
            { 
                m_registryKey.Close(); 
            }

            m_registryKey = null;
            m_writeable = false;

            return true;
        }

        /// <summary>
        /// Print any changes to the registry printed since previous flush.  
        /// Note that any DeleteValue calls are cached until the flush is performed.
        /// </summary>
        public void Flush()
        {
            m_registryKey.Flush();
        }

        /// <summary>
        /// Create the specified subkey in the current hive.
        /// </summary>
        /// <param name="subKey"></param>
        public void CreateSubKey(string subKey)
        {
            RegistryKey newSubKey = m_registryKey.CreateSubKey(subKey);
            if (newSubKey != null)
            {
                newSubKey.Close();
            }
        }

        public void MoveToSubKey(string subKey)
        {
            // The parent key is replaced without being closed, and a missing subkey sets the
            // current key to null.
            m_registryKey = m_registryKey.OpenSubKey(subKey, m_writeable);
        }

        public string[] GetSubKeyNames()
        {
            return m_registryKey.GetSubKeyNames();
        }

        public string[] GetValueNames()
        {
            return m_registryKey.GetValueNames();
        }

        public string GetValueString(string name)
        {
            // Throws when the value does not exist, because GetValue then returns null.
            return m_registryKey.GetValue(name).ToString();
        }

        // Recommended by http://msdn.microsoft.com/en-us/library/microsoft.win32.registry.getvalue(VS.80).aspx 
        // for optimizing for performance.
        public object GetValueObject(string name)
        {
            return m_registryKey.GetValue(name);
        }

        public RegistryValueKind GetValueKind(string name)
        {
            return m_registryKey.GetValueKind(name);
        }

        public void SetStringValue(string name, string value)
        {
            m_registryKey.SetValue(name, value, RegistryValueKind.String);
        }

        public void SetExpandStringValue(string name, string value)
        {
            m_registryKey.SetValue(name, value, RegistryValueKind.ExpandString);
        }


        /// <summary>
        /// The registry key storage for DWORD is an unsigned 32 bit number.  Our values are strings.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        public void SetDWordValue(string name, string value)
        {
            // The value is passed as a string with DWord kind, so it must be a numeric string the
            // registry API can convert.
            m_registryKey.SetValue(name, value, RegistryValueKind.DWord);
        }

        /// <summary>
        /// Deleting a key does not by itself flush the registry.  To flush you can explicitly call
        /// Flush or Close or the delete could be flushed by default by any call which modifies the
        /// registry or by the programmatic exit.
        /// 
        /// </summary>
        /// <param name="name"></param>
        public bool DeleteValue(string name)
        {
            // Deletes run only when the key was opened writeable; otherwise false is returned
            // without touching the registry.
            if (m_writeable)
            {
                m_registryKey.DeleteValue(name);
                return true;
            }

            return false;
        }

        public bool DeleteSubKey(string subKey)
        {
            if (m_writeable)
            {
                m_registryKey.DeleteSubKey(subKey);
                return true;
            }

            return false;
        }

        public bool DeleteSubKeyTree(string subKey)
        {
            if (m_writeable)
            {
                m_registryKey.DeleteSubKeyTree(subKey);
                return true;
            }

            return false;
        }
    }
}
