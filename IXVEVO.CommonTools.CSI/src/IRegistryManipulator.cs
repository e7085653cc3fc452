using System.Collections.Generic;

namespace IXVEVO.CommonTools.CSI
{
    /// <summary>
    /// CreateARP and DeleteARP must use the same key.
    /// </summary>
    public interface IRegistryManipulator
    {
        ReturnStatusType CreateARP(
            string key,
            string displayName,
            string uninstallExe,
            string uninstallArgs,
            string publisher,
            string version);

        ReturnStatusType DeleteARP(string key);

        /// <summary>
        /// RunOnce entries run once at the next logon and are then removed by Windows.
        /// </summary>
        bool CreateRunOnceEntry(string keyName, string keyValue);
        
        bool CreateRunOnceExEntry(string title, Dictionary<string, string> entries);

        /// <summary>
        /// Takes a list of printer friendly names, while RemoveAllPrinterOfflineRegistryCache takes
        /// a single model name.
        /// </summary>
        bool RemovePrinterOfflineRegistryCache(List<string> printerNames);

		/// <summary>
		/// Removes offline registry cache from "HKLM\Software\Microsoft\Windows NT\CurrentVersion\Print\Printers\<printer friendly name>\DevModePerUser"
		/// HKLM\Software\Microsoft\Windows NT\CurrentVersion\Print\Providers\LanMan Print Services\Servers\<Server FriendlyName>\Printers\<printer friendly name>\DsDriver
		/// HKLM\Software\Microsoft\Windows NT\CurrentVersion\Print\Printers\<printer friendly name>\DsPropertyData
		/// HKLM\Software\Microsoft\Windows NT\CurrentVersion\Print\Providers\LanMan Print Services\Servers\<Server FriendlyName>\Printers\<printer friendly name>DsSpoolerPerUser.
		/// </summary>
		/// <param name="printerModelName"> Printer/Model Name to be used to remove reg cache</param>
		bool RemoveAllPrinterOfflineRegistryCache(string printerModelName);

        /// <summary>
        /// Identifies the printer by its friendly name, the same name used throughout the printer
        /// interfaces.
        /// </summary>
        bool SetSNPAlertsSettingToDisabled(string printerFriendlyName);

        /// <summary>
        /// Temporarily disables network type prompt window for VISTA,Win7,Win8(32&64), Win Server 2008(32&64), Win Server 2012(64)
        /// prior to network type selection.
        /// 
        /// Disabled through undocumented KEY_HKLM_PROMPTLESS so not encouraged to use (obviously).
        /// </summary>
        /// <returns>True if this method disabled the lock-down otherwise false.</returns>
        bool DisableNetworkTypePromptWindow();

        /// <summary>
        /// Resets HKLM_PROMPTLESS reg key to pre network type lock down state.
        /// </summary>
        /// <param name="wasDisabledOriginally">True indicates that this method needs to re-enable otherwise false.</param>
        void ReEnableNetowrkTypePromptWindow(bool wasDisabledOriginally);
    }
}
