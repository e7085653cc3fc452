/*
 * Performs installer registry tasks through an IRegistryMarshaller that holds one current key:
 * Add/Remove Programs entries, RunOnce and RunOnceEx commands, printer cache cleanup, a printer
 * alert setting and the network prompt key. Each method opens a key with OpenHKEY, sometimes
 * creates and moves into a subkey, and then reads or writes values on that current key. It then
 * flushes and closes the key, closing it from catch or finally blocks as well. Because the open
 * key lives inside the shared marshaller, one method's open-work-close sequence must not overlap
 * another's. Exceptions are logged and turned into a status or false rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Security;
using System.Linq;
using Microsoft.Win32;

namespace IXVEVO.CommonTools.CSI
{
    /// <summary>
    /// Performs RegistryManipulations based on the inputs 
    /// </summary>
    public class RegistryManipulator : IRegistryManipulator
    {
        #region Constants
        private const string m_uninstallLocation = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
        private const string m_softwareRunoncePath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\RunOnce";
        private const string m_softwareRunonceExPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\RunOnceEx";
        private const string m_softwareRunonceParentPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion";
        /// <summary>
        /// The two cache-removal methods open this path under CurrentConfig, but
        /// SetSNPAlertsSettingToDisabled opens it under LocalMachine, so the same relative path
        /// addresses two different keys.
        /// </summary>
        private const string m_currentConfigPrinterCachePath = @"System\CurrentControlSet\Control\Print\Printers";
        private const string m_disableNetworkPrompt = @"System\CurrentControlSet\Control\Network";
        private const string m_printerDriverDataKeyName = "PrinterDriverData";
        private const string m_ssnpDriverUISetting = "SSNPDriverUISetting";
        /// <summary>
        /// Treated as a subkey name, not a value name: it is looked up among the subkeys, and
        /// created and deleted as a key.
        /// </summary>
        private const string m_networkWindowOffKey = "NewNetworkWindowOff";
        #endregion

        #region private fields

        /// <summary>
        /// Instance of Logger to be used by this application
        /// </summary>
        private ILogger m_logger;
        private IRegistryMarshaller m_registryMarshaller;
        /// <summary>
        /// The last segments of the RunOnce paths, used to create the key under the CurrentVersion
        /// parent when it cannot be opened.
        /// </summary>
        private readonly string m_runOnceKeyName = @"RunOnce";
        private readonly string m_runOnceExKeyName = @"RunOnceEx";

        #endregion

        #region Constructor

        public RegistryManipulator(ILogger logger, IRegistryMarshaller registryMarshaller)
        {
            m_logger = logger;
            m_registryMarshaller = registryMarshaller;
        }

        #endregion
        #region Implements IRegisryManipulator

        /// <summary>
        /// Creates a add and remove program registry key so the pc is un-installable
        /// </summary>
        public ReturnStatusType CreateARP(string key, string displayName, string uninstallExe, 
            string uninstallArgs, string publisher, string version)
        {
            // Started is never returned, because the try ends by setting success and the catch
            // sets error.
            ReturnStatusType result = ReturnStatusType.Started;
            m_logger.LogInfo("Creating ARP entry: " + m_uninstallLocation, LogCat.RegistryManipulator);
            m_logger.LogInfo("\tkey: " + key, LogCat.RegistryManipulator);
            m_logger.LogInfo("\tUninstallExe: " + uninstallExe, LogCat.RegistryManipulator);
            m_logger.LogInfo("\tUninstallArgs: " + uninstallArgs, LogCat.RegistryManipulator);
            m_logger.LogInfo("\tDisplayName: " + displayName, LogCat.RegistryManipulator);
            m_logger.LogInfo("\tPublisher: " + publisher, LogCat.RegistryManipulator);
            // Append the exe to the UninstallString
            string uninstallString = uninstallExe + " " + uninstallArgs;
            m_logger.LogInfo("\tUninstallString: " + uninstallString, LogCat.RegistryManipulator);

            try
            {
                m_registryMarshaller.OpenHKEY(RegistryMarshaller.Hive.LocalMachine, m_uninstallLocation, true);
                // Creating and then moving makes the product key current, so the following Set
                // calls write into it rather than into Uninstall itself.
                m_registryMarshaller.CreateSubKey(key);
                m_registryMarshaller.MoveToSubKey(key);
                // Stored as an expandable string, so environment references in the command are
                // expanded by whoever reads it.
                m_registryMarshaller.SetExpandStringValue("UninstallString", uninstallString);
                m_registryMarshaller.SetStringValue("DisplayName", displayName);
                m_registryMarshaller.SetStringValue("Publisher", publisher);
                m_registryMarshaller.SetStringValue("HelpLink", "http://www.vendor.example");
                // The icon shown for the entry is taken from the uninstall executable.
                m_registryMarshaller.SetStringValue("DisplayIcon", uninstallExe);
                m_registryMarshaller.SetStringValue("DisplayVersion", version);
                m_registryMarshaller.CloseHKEY();

                result = ReturnStatusType.FinishedSuccess;
            }
            catch ( Exception e )
            {
                m_registryMarshaller.CloseHKEY();
                m_logger.LogError(e, LogCat.RegistryManipulator);
                result = ReturnStatusType.FinishedFailError;
            }

            return result;
        }
        /// <summary>
        /// Removes the add and remove program registry key
        /// </summary>
        public ReturnStatusType DeleteARP(string key )
        {
            ReturnStatusType result = ReturnStatusType.Started;
            m_logger.LogInfo("Removing ARP entry: " + m_uninstallLocation, LogCat.RegistryManipulator);
            m_logger.LogInfo("\tkey: " + key, LogCat.RegistryManipulator);
            
            try
            {
                m_registryMarshaller.OpenHKEY(RegistryMarshaller.Hive.LocalMachine, m_uninstallLocation, true);
                // Lists the subkeys of Uninstall so the key's existence can be checked before
                // deleting it.
                string[] arpKeyNames = m_registryMarshaller.GetSubKeyNames();
                // The match ignores case, as registry key names do, so key "myapp" finds a subkey
                // named "MyApp".
                if (arpKeyNames.Contains(key, StringComparer.OrdinalIgnoreCase))
                {
                    // Removes the product key together with all its values and subkeys.
                    m_registryMarshaller.DeleteSubKeyTree(key);
                    result = ReturnStatusType.FinishedSuccess;
                }
                else
                {
                    // A missing key yields a warning rather than an error, so callers can tell an
                    // already-removed entry from a failure.
                    result = ReturnStatusType.FinishedFailWarning;
                    m_logger.LogInfo("ARP Key not found in Registry: " + key, LogCat.RegistryManipulator);
                }
                m_registryMarshaller.CloseHKEY();
            }
            catch ( Exception e )
            {
                m_registryMarshaller.CloseHKEY();
                m_logger.LogError(e, LogCat.RegistryManipulator);
                result = ReturnStatusType.FinishedFailError;
            }

            return result;
        }

        /// <summary>
        /// Creates a RunOnce registry entry
        /// </summary>
        public bool CreateRunOnceEntry(string keyName , string keyValue)
        {
            bool result = false;
            try
            {
                // If RunOnce cannot be opened and the marshaller has no key left open, the
                // CurrentVersion parent is opened and RunOnce is created beneath it. Otherwise the
                // method closes the key and returns false.
                if ( !m_registryMarshaller.OpenHKEY(
                    RegistryMarshaller.Hive.LocalMachine, 
                    m_softwareRunoncePath, 
                    true))
                {
                    //if the runonce key doesn't exist, create it and open it
                    if ( !m_registryMarshaller.IsRegKeyOpen()  && m_registryMarshaller.OpenHKEY(
                       RegistryMarshaller.Hive.LocalMachine,
                       m_softwareRunonceParentPath,
                       true) )
                    {
                        m_logger.LogInfo("Could Not Open RunOnce Key - opened parent and attempting to create subkey: " + m_runOnceKeyName, LogCat.RegistryManipulator);
                        // Leaves RunOnce as the current key, so the value written below lands
                        // there in both branches.
                        this.CreateAndMoveToSubKey(m_runOnceKeyName);
                    }
                    else
                    {
                        m_logger.LogInfo("Could Not Open RunOnce Key. Returning False", LogCat.RegistryManipulator); 
                        m_registryMarshaller.CloseHKEY(); 
                        return false;
                    }
                }
                // keyName becomes the value name and keyValue the command. Windows runs each
                // RunOnce command once and then removes it.
                m_registryMarshaller.SetStringValue(keyName, keyValue);
                // Flush commits the write before the key is closed.
                m_registryMarshaller.Flush();
                result = true;
                m_registryMarshaller.CloseHKEY();
            }
            catch ( Exception e )
            {
                m_logger.LogError("exception trying to create RunOnce Entry", LogCat.RegistryManipulator);
                m_logger.LogError(e, LogCat.FileManipulator);
                m_registryMarshaller.CloseHKEY();
            }
            return result;
        }

        /// <summary>
        /// Creates a RunOnceEx registry entry with title provided and items in the Dictionary added as sub entries
        /// </summary>
        /// <param name="title">Title of the RunOnceEx entry</param>
        /// <param name="entries">Array of processes to add as sub entries</param>
        /// <returns></returns>
        public bool CreateRunOnceExEntry(string title, Dictionary<string,string> entries )
        {
            bool result = false;

            // When IsNull reports the dictionary, or it has no entries, false is returned before
            // any key is opened.
            if ( entries.IsNull() || entries.Count < 1 )
            {
                m_logger.LogInfo("no entries to add to RunOnceEx", LogCat.RegistryManipulator);
                return false;
            }
            try
            {
                if ( !m_registryMarshaller.OpenHKEY( RegistryMarshaller.Hive.LocalMachine, 
                    m_softwareRunonceExPath, 
                    true) )
                {
                    //if the RunOnceEx key doesn't exist, create it and open it
                    if ( !m_registryMarshaller.IsRegKeyOpen() && m_registryMarshaller.OpenHKEY( 
                        RegistryMarshaller.Hive.LocalMachine, 
                        m_softwareRunonceParentPath,
                        true) )
                    {
                        m_logger.LogInfo("Could Not Open RunOnceEx Key - opened parent and attempting to create subkey: " + m_runOnceExKeyName, LogCat.RegistryManipulator);
                        // The same recovery as in CreateRunOnceEntry: RunOnceEx becomes the
                        // current key before the Title is written.
                        this.CreateAndMoveToSubKey(m_runOnceExKeyName);
                    }
                    else
                    {
                        m_logger.LogInfo("Could Not Open RunOnceEx Key. Returning False", LogCat.RegistryManipulator); 
                        m_registryMarshaller.CloseHKEY(); 
                        return false;
                    }
                }

                m_registryMarshaller.SetStringValue("Title", title);
                m_logger.LogInfo("Set RunOnceEntry Title: " + title, LogCat.RegistryManipulator);

                // The title is used both as the Title value on RunOnceEx and as the name of the
                // subkey for the entries. For example, title "Setup" writes Title=Setup and then
                // creates and enters RunOnceEx\Setup.
                string  guid = title; 
                this.CreateAndMoveToSubKey(guid);

                // Each dictionary pair becomes a string value in that subkey, with the pair's key
                // as the value name.
                foreach ( KeyValuePair<string,string> entry in entries )
                {
                    m_registryMarshaller.SetStringValue(entry.Key, entry.Value);
                    m_logger.LogInfo(string.Format("added RunOnceExEntry: {0}, key: {1}, value: {2}",
                        guid, entry.Key, entry.Value), LogCat.RegistryManipulator);
                }
                m_registryMarshaller.Flush();
                result = true;
                m_registryMarshaller.CloseHKEY();
            }
            catch ( Exception e )
            {
                m_logger.LogError("exception trying to create RunOnceEx Entry", LogCat.RegistryManipulator);
                m_logger.LogError(e, LogCat.FileManipulator);  
                m_registryMarshaller.CloseHKEY();
            }
            return result;
        }

        /// <summary>
        /// Deletes the cached keys whose names appear in printerNames, ignoring case. It returns
        /// true once any match has been passed to DeleteSubKey, whatever that call returns. No
        /// match or an empty list gives false, and a null list makes Intersect throw, which is
        /// logged and also gives false.
        /// </summary>
        public bool RemovePrinterOfflineRegistryCache(List<string> printerNames)
        {
            var result = false;

            //open group
            try
            {
                m_logger.LogInfo("OpenRegKey (CurrentConfig): " + m_currentConfigPrinterCachePath, LogCat.RegistryManipulator);

                // When the Printers key cannot be opened, nothing is deleted and the method
                // returns false.
                if (m_registryMarshaller.OpenHKEY(RegistryMarshaller.Hive.CurrentConfig, m_currentConfigPrinterCachePath, true))
                {
                    var collection = m_registryMarshaller.GetSubKeyNames().ToList();
                    // Intersect yields names from the registry list without duplicates. So
                    // "printer a" given twice deletes the subkey "Printer A" once, under its
                    // stored spelling.
                    var commonPrinters = collection.Intersect(printerNames, StringComparer.InvariantCultureIgnoreCase);
                    foreach (var printerName in commonPrinters)
                    {
                        var retVal = m_registryMarshaller.DeleteSubKey(printerName);//with tree throws exception that it doesn't exis
                        m_logger.LogInfo("DeleteSubKey: " + printerName + " returned: " + retVal, LogCat.RegistryManipulator);
                        result = true;
                    }
                }
                m_registryMarshaller.Flush();
            }
            catch (Exception e)
            {
                m_logger.LogError("exception trying to create RunOnce Entry", LogCat.RegistryManipulator);
                m_logger.LogError(e, LogCat.RegistryManipulator);
            }
            finally
            {
                m_registryMarshaller.CloseHKEY();
            }

            return result;
        }

        /// <summary>
        /// Unlike the list-based method, this one picks subkeys by testing each name against one
        /// model string with ContainsCaseInsensitive, so a single call can delete several printers.
        /// True means at least one key was passed to DeleteSubKey.
        /// </summary>
        public bool RemoveAllPrinterOfflineRegistryCache(string printerModelName)
        {
            var result = false;

            //open group
            try
            {
                m_logger.LogInfo("OpenRegKey (CurrentConfig): " + m_currentConfigPrinterCachePath, LogCat.RegistryManipulator);

                if (m_registryMarshaller.OpenHKEY(RegistryMarshaller.Hive.CurrentConfig, m_currentConfigPrinterCachePath, true))
                {
                    // Every subkey is tested, and non-matches are only logged.
                    var installedPrinters = m_registryMarshaller.GetSubKeyNames();

                    foreach (var installedPrinter in installedPrinters)
                    {
                        if (installedPrinter.ContainsCaseInsensitive(printerModelName))
                        {
                            var retVal = m_registryMarshaller.DeleteSubKey(installedPrinter);
                            m_logger.LogInfo("DeleteSubKey: " + printerModelName + " returned: " + retVal, LogCat.RegistryManipulator);
                            result = true;
                        }
                        else
                        {
                            m_logger.LogInfo("not a matching printer: " + printerModelName, LogCat.RegistryManipulator);
                        }
                    }
                    // Here the flush runs only when the key was opened.
                    m_registryMarshaller.Flush();
                }
            }
            catch (Exception e)
            {
                m_logger.LogError("exception trying to create RunOnce Entry", LogCat.RegistryManipulator);
                m_logger.LogError(e, LogCat.FileManipulator);
            }
            finally
            {
                m_registryMarshaller.CloseHKEY();
            }

            return result;
        }

        /// <summary>
        /// Sets relevant registry settings to disable SNP alerts for the printer with the provided friendly name
        /// </summary>
        /// <returns>True if successful.  False otherwise.</returns>
        public bool SetSNPAlertsSettingToDisabled(string printerFriendlyName)
        {
            bool result = false;

            // Returns false before the registry is touched.
            if (string.IsNullOrEmpty(printerFriendlyName))
            {
                m_logger.LogWarning("printerFriendlyName is null or empty.  No action take.", LogCat.RegistryManipulator);
                return result;
            }
            
            // For friendly name "Office" this gives
            // System\CurrentControlSet\Control\Print\Printers\Office\PrinterDriverData, which is
            // opened under LocalMachine.
            string fullPath = m_currentConfigPrinterCachePath + @"\" + printerFriendlyName + @"\" + m_printerDriverDataKeyName;
            m_logger.LogInfo(string.Format("Opening registry key: {0}", fullPath), LogCat.RegistryManipulator);
                                   
            try
            {
                if (m_registryMarshaller.OpenHKEY(RegistryMarshaller.Hive.LocalMachine, fullPath, true))
                {
                    var hpnpUISettingsValue = m_registryMarshaller.GetValueObject(m_ssnpDriverUISetting);

                    // The setting is only overwritten when it already exists. A missing value
                    // writes nothing and returns false.
                    if( hpnpUISettingsValue != null )
                    {
                        m_registryMarshaller.SetDWordValue(m_ssnpDriverUISetting, "0");
                        m_logger.LogInfo("Set SSNPDriverUISetting to 0", LogCat.RegistryManipulator);
                        result = true;
                    }
                }
                m_registryMarshaller.Flush();
            }
            catch (Exception e)
            {
                m_logger.LogError("Exception caught while trying to set SNP Alerts Setting.", LogCat.RegistryManipulator);
                m_logger.LogError(e, LogCat.RegistryManipulator);
            }
            finally
            {
                  m_registryMarshaller.CloseHKEY();
            }

            return result;
        }


        /// <summary>
        /// Returns true only when it created NewNetworkWindowOff. An existing key, a failed open or
        /// an exception all return false. If this result is what is passed to
        /// ReEnableNetowrkTypePromptWindow, the key is deleted later only when this method created
        /// it.
        /// </summary>
        public bool DisableNetworkTypePromptWindow()
        {
            try
            {
                if(m_registryMarshaller.OpenHKEY(RegistryMarshaller.Hive.LocalMachine, m_disableNetworkPrompt, true))
                {
                    var subKeyNames = m_registryMarshaller.GetSubKeyNames();
                    foreach (var subKeyName in subKeyNames)
                    {
                        // Subkey names are compared ignoring case, matching how the registry
                        // treats them.
                        if (subKeyName.Equals(m_networkWindowOffKey, StringComparison.InvariantCultureIgnoreCase))
                        {
                            //key exists - so nothing more needs to be done - return and keep setting as is
                            m_logger.LogInfo("Found existing registry key NewNetworkWindowOff. Returning false.", LogCat.RegistryManipulator);
                            // Returning inside the try still runs the finally block, so the key is
                            // closed on this path too.
                            return false; 
                        }
                    }
                    //Create the key if we have not returned
                    m_registryMarshaller.CreateSubKey(m_networkWindowOffKey);
                    m_logger.LogInfo("Created NewNetworkWindowOff subkey", LogCat.RegistryManipulator);
                    return true;
                }
            }
            catch(Exception e)
            {
                m_logger.LogError("Exception trying to DisableNetworkTypePromptWindow", LogCat.RegistryManipulator);
                m_logger.LogError(e, LogCat.RegistryManipulator);
            }
            finally
            {
                m_registryMarshaller.CloseHKEY();
            }

            return false;// if we havent returned true yet... we failed!
        }


        public void ReEnableNetowrkTypePromptWindow(bool wasDisabledOriginally)
        {
            // Returns before the try, so nothing is opened or closed when the flag is false.
            if ( !wasDisabledOriginally ) return; // nothing to do - never disabled

            try
            {
                if( m_registryMarshaller.OpenHKEY(RegistryMarshaller.Hive.LocalMachine, m_disableNetworkPrompt, true) )
                {
                    // The outcome of the delete is only logged, and the method returns nothing
                    // either way.
                    var deletedKey = m_registryMarshaller.DeleteSubKey(m_networkWindowOffKey);
                    m_logger.LogInfo("Attempted to delete " + m_networkWindowOffKey + ": " + deletedKey, LogCat.RegistryManipulator);
                    return;
                }
            }
            catch(Exception e)
            {
                m_logger.LogError("exception trying to ReEnableNetowrkTypePromptWindow", LogCat.RegistryManipulator);
                m_logger.LogError(e, LogCat.RegistryManipulator);
            }
            finally
            {
                m_registryMarshaller.CloseHKEY();
            }
        }

        #endregion

        #region private Functions

        /// <summary>
        /// Order matters: after this call the subkey is the marshaller's current key, so later Set
        /// calls write into it. It is used both for the RunOnce keys and for the RunOnceEx entry
        /// subkey.
        /// </summary>
        private void CreateAndMoveToSubKey( string subKeyName )
        {
            m_registryMarshaller.CreateSubKey(subKeyName);
            m_registryMarshaller.MoveToSubKey(subKeyName);
        }

        #endregion
    }
}
