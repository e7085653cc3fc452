/*
 * View model for the page where the user types or confirms a Wi-Fi network's SSID, encryption type
 * and passkey. OnPageLoad fills the fields from InstallManager.SelectedWifiNetwork, decides
 * whether SSID and encryption type are locked, and builds the list of VSA messages. IsValid gates
 * leaving the page by checking the passkey against the chosen encryption type. OnPageExit writes
 * the entered values back into SelectedWifiNetwork, creating one if none exists. The
 * encryption-type dictionary, built once in the constructor, supplies the localized name shown for
 * each type.
 */
using IXVEVO.CommonTools.CSI;
using System.Collections.Generic;
using IXVEVO.DeviceCommunication.CSI;
using IXVEVO.CommonTypes.CSI;
using IXVEVO.UserInterface.CSI.Localization;
using System;

namespace IXVEVO.UserInterface.CSI.ViewModel
{
    public class WifiManualSSIDPageViewModel : CSIPageViewModelBase
    {
        /// <summary>
        /// Passkey length limits checked by IsPassKeyValid: WPA accepts 8 to 64 characters, and a
        /// key of exactly 64 must be all hex digits.
        /// </summary>
        const int wpaMaxLength = 64;
        const int wpaMinLength = 8;
        /// <summary>
        /// WEP keys are accepted only at these lengths: 5 or 13 characters of any kind, or 10 or 26
        /// hex digits.
        /// </summary>
        const int wep64asciiLength = 5;
        const int wep64HexLength = 10;
        const int wep128asciiLength = 13;
        const int wep128HexLength = 26;

        private string m_textSSID = String.Empty;
        private WiFiEncryptionType m_wifiSecType = WiFiEncryptionType.WE_None;
        /// <summary>
        /// Holds only the latest resource lookup made in GetLocalizedEncryptionType; nothing else
        /// reads it.
        /// </summary>
        private string m_localizedVersion;

        /// <summary>
        /// Maps each encryption type to its display name; it is filled once in the constructor,
        /// where a duplicate key would make Add throw.
        /// </summary>
        private IDictionary<WiFiEncryptionType, string> m_encryptionList = new Dictionary<WiFiEncryptionType, string>();

        private List<string> m_vsaList = new List<string>();
        
        /// <summary>
        /// Get connection state for device communication 
        /// </summary>
        public IConnectionState ConnectionState { get; set; }

        public WifiManualSSIDPageViewModel()
        {
            HasNextEnabled = true;
            HasBackEnabled = true;
            HasHelpEnabled = true;
            HasCancelEnabled = true;

            InstallPhase = InstallPhaseType.Install;

            m_pageName = "WifiManualSSIDPage";

            HelpContent = "WirelessHelp";

            PassKeyInvalid = false;
            LockSSIDAndEncType = false;

            // Possible wireless security types/ technologies  
            m_encryptionList.Add(WiFiEncryptionType.WE_None, GetLocalizedEncryptionType("None"));
            m_encryptionList.Add(WiFiEncryptionType.WE_Unknown, GetLocalizedEncryptionType("Unknown"));
            m_encryptionList.Add(WiFiEncryptionType.WEP, GetLocalizedEncryptionType("WEP"));
            m_encryptionList.Add(WiFiEncryptionType.WPAEnterprise, GetLocalizedEncryptionType("WPA Enterprise"));
            m_encryptionList.Add(WiFiEncryptionType.WPAPSK, GetLocalizedEncryptionType("WPA PSK"));
            m_encryptionList.Add(WiFiEncryptionType.WPA2PSK, GetLocalizedEncryptionType("WPA2"));
            m_encryptionList.Add(WiFiEncryptionType.WPA2Enterprise, GetLocalizedEncryptionType("WPA2 Enterprise"));
        }

        /// <summary>
        /// Looks up the resource named strEncType plus the English name with spaces removed, so
        /// "WPA2 Enterprise" becomes key strEncTypeWPA2Enterprise. A null or empty lookup falls
        /// back to the English text, while a null or empty argument throws ApplicationException.
        /// </summary>
        private string GetLocalizedEncryptionType(string EnglishVersion)
        {
            if (String.IsNullOrEmpty(EnglishVersion))
            {
                throw new ApplicationException("English version of string is null");
            }

            // Replace with a null new value removes every space.
            m_localizedVersion = ResourceManagerService.GetResourceString("Resources", "strEncType" + EnglishVersion.Replace(" ", null));
            if (String.IsNullOrEmpty(m_localizedVersion))
            {
                return EnglishVersion;
            }
            else
            {
                return m_localizedVersion;
            }
        }

        /// <summary>
        /// PassKeyInvalid drives the passkey error display and is set by IsValid;
        /// LockSSIDAndEncType is decided in OnPageLoad.
        /// </summary>
        public bool PassKeyInvalid { get; set; }
        public bool LockSSIDAndEncType { get; set; }

        public IDictionary<WiFiEncryptionType, string> EncryptionList
        {
            get { return m_encryptionList; }
            set { m_encryptionList = value; }
        }

        /// <summary>
        /// Never returns null: a null assignment is stored as an empty string.
        /// </summary>
        public string SSIDUserInput 
        { 
            get
            {
                if(m_textSSID == null)
                    m_textSSID = string.Empty;
                return m_textSSID;                
            }
            set
            {
                if (value != null)
                {
                    m_textSSID = value;
                }
                else
                {
                    m_textSSID = String.Empty;
                }
            }
        }

        public WiFiEncryptionType SecTypeUserInput 
        {
            get
            {
                return m_wifiSecType;
            }
            set
            {
                m_wifiSecType = value;
            }
        }

        public string PasswordUserInput { get; set; }

        public List<string> VSAStringList
        {
            get { return m_vsaList; }
            set { m_vsaList = value; }
        }

        /// <summary>
        /// True whenever the VSA message list built in OnPageLoad has entries; the setter ignores
        /// its value.
        /// </summary>
        public bool HaveVSACodes
        {
            get
            {
                if (m_vsaList.Count == 0)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            set
            {
                //just so binding doesn't break
            }
        }

        public bool IsShowTextCheckBoxChecked
        {
            get { return m_isShowTextCheckBoxChecked; }
            set { m_isShowTextCheckBoxChecked = value; }
        }

        private bool m_isShowTextCheckBoxChecked = false;


        /// <summary>
        /// Stores the checkbox state and raises IsShowTextCheckBoxChecked so bindings read it
        /// again.
        /// </summary>
        public void ToggleShowTextCheckBox(bool isShowTextChecked)
        {
            if (isShowTextChecked)
            {
                IsShowTextCheckBoxChecked = true;
                RaisePropertyChanged("IsShowTextCheckBoxChecked");
            }
            else if(isShowTextChecked == false)
            {
                IsShowTextCheckBoxChecked = false;
                RaisePropertyChanged("IsShowTextCheckBoxChecked");
            }
        }

        /// <summary>
        /// Sets PleaseWaitPage as this page's back target.
        /// </summary>
        public void PreviousPageOverride()
        {
            PreviousPage = "PleaseWaitPage";
        }

        public override void OnPageLoad()
        {
            // Every load starts unchecked and unlocked; the lock is applied again below only when
            // the stored network has a visible SSID and a known encryption type.
            IsShowTextCheckBoxChecked = false;
            LockSSIDAndEncType = false;
            RaisePropertyChanged("LockSSIDAndEncType");

            if (InstallManager != null)
            {
                ConnectionState = InstallManager.ConnectionState;
                
                if (InstallManager.SelectedWifiNetwork != null)
                {
                    m_wifiSecType = InstallManager.SelectedWifiNetwork.AccessPointEncryptionType;

                    // A hidden SSID leaves the SSID box empty and unlocked for typing, while the
                    // stored encryption type is still carried over.
                    if (InstallManager.SelectedWifiNetwork.IsSSIDHidden() == true)
                    {
                        m_textSSID = String.Empty;
                    }
                    else
                    {
                        m_textSSID = InstallManager.SelectedWifiNetwork.AccessPointSSID;
                        // Example: a visible network using WPA2PSK locks both fields, while one
                        // reported as WE_Unknown stays editable so the user can choose the type.
                        if(m_wifiSecType != WiFiEncryptionType.WE_Unknown)
                        {
                            LockSSIDAndEncType = true;
                            RaisePropertyChanged("LockSSIDAndEncType");
                        }
                    }
                }

                // The passkey is cleared on each load that has an InstallManager, so it is not
                // carried over from an earlier visit.
                PasswordUserInput = String.Empty;

                // Cleared before rebuilding so repeated loads do not duplicate messages.
                m_vsaList.Clear();

                if (InstallManager.VsaCodes != null)
                {
                    if (InstallManager.VsaCodes.Count > 0)
                    {
                        // Any VSA codes override the lock set above, leaving SSID and encryption
                        // type editable.
                        LockSSIDAndEncType = false;
                        RaisePropertyChanged("LockSSIDAndEncType");
                        foreach (var code in InstallManager.VsaCodes)
                        {
                            // Each code's message comes from the resource vsaCode plus its
                            // RuleNumber, so rule 3 reads vsaCode3.
                            string tempstring = ResourceManagerService.GetResourceString("Resources", "vsaCode" + code.RuleNumber);
                            m_vsaList.Add(tempstring);
                            Logger.LogVerbose("VSA string: " + tempstring, LogCat.HPBCSIUI, LogVerb.Entry);
                        }
                    }
                }
            }
            // A passkey error left from an earlier visit is hidden on load.
            PassKeyInvalid = false;
            base.OnPageLoad();
        }

        public override void OnPageExit()
        {
            // If no network was chosen earlier, a new WiFiNetworkArchitecture is created to carry
            // the manually entered values.
            if (InstallManager.SelectedWifiNetwork == null)
            {
                InstallManager.SelectedWifiNetwork = new WiFiNetworkArchitecture(Logger);
            }

            InstallManager.SelectedWifiNetwork.AccessPointSSID = m_textSSID;
            InstallManager.SelectedWifiNetwork.AccessPointEncryptionType = m_wifiSecType;
            InstallManager.SelectedWifiNetwork.SetPassword(PasswordUserInput);

            // only show vsa page once
            if (InstallManager.VsaCodes != null)
            {
                // Clearing the shared list makes the next OnPageLoad build an empty VSA list, so
                // HaveVSACodes turns false.
                InstallManager.VsaCodes.Clear();
            }

            base.OnPageExit();
        }

        /// <summary>
        /// Determine if page content allows it to be exited.
        /// </summary>
        /// <returns>True - Page is valid</returns>
        internal override bool IsValid()
        {
            // PassKeyInvalid is set and announced on both paths, so the error display follows the
            // latest check.
            if (!IsPassKeyValid())
            {
                PassKeyInvalid = true;
                RaisePropertyChanged("PassKeyInvalid");
                return false;
            }
            else
            {
                PassKeyInvalid = false;
                RaisePropertyChanged("PassKeyInvalid");
                // An unknown encryption type blocks leaving the page without flagging the passkey
                // as invalid.
                if (m_wifiSecType == WiFiEncryptionType.WE_Unknown)
                {
                    return false;
                }
                else
                {
                    return true;
                }

            }

        }

        /// <summary>
        /// Determine if page wifi security and passkey are correct
        /// </summary>
        /// <returns>True - Passkey is valid</returns>
        private bool IsPassKeyValid()
        {
            // PasswordUserInput must be non-null here; OnPageLoad sets it to an empty string when
            // InstallManager exists.
            int nPasswordLength = PasswordUserInput.Length;

            // Most common case
            if (m_wifiSecType == WiFiEncryptionType.WEP)
            {
                // Any 5 or 13 characters pass, so "abc12" is a valid 64-bit ASCII key.
                if (wep64asciiLength == nPasswordLength || wep128asciiLength == nPasswordLength)
                {
                    Logger.LogInfo("WEP Passkey valid. Ascii, Length = " + nPasswordLength, LogCat.HPBCSIUI);
                    return true;
                }
                else if (wep64HexLength == nPasswordLength || wep128HexLength == nPasswordLength)
                {
                    // For 10 or 26 characters, every one must be a hex digit (0-9, a-f, A-F);
                    // "12AB34CD5Z" fails on Z.
                    foreach (char c in PasswordUserInput)
                    {
                        if (!Uri.IsHexDigit(c))
                        {
                            Logger.LogInfo("WEP Passkey invalid. Non-Hex Character in wep Key. Length = " + nPasswordLength, LogCat.HPBCSIUI);
                            return false;
                        }
                    }
                    Logger.LogInfo("WEP Passkey valid. Hex, Length = " + nPasswordLength, LogCat.HPBCSIUI);
                    return true;
                }
                else
                {
                    Logger.LogInfo("WEP Passkey invalid. Length = " + nPasswordLength, LogCat.HPBCSIUI);
                    return false;
                }
            }
            // Other possible security settings
            if (m_wifiSecType == WiFiEncryptionType.WPAPSK || m_wifiSecType == WiFiEncryptionType.WPA2PSK || m_wifiSecType == WiFiEncryptionType.WPA2Enterprise || m_wifiSecType == WiFiEncryptionType.WPAEnterprise)
            {
                // Example: 7 characters fail, 20 characters of any kind pass, and 64 pass only if
                // all are hex digits.
                if (nPasswordLength < wpaMinLength || nPasswordLength > wpaMaxLength)
                {
                    Logger.LogInfo("WPA Passkey invalid. Length = " + nPasswordLength, LogCat.HPBCSIUI);
                    return false;
                }
                else if (nPasswordLength == wpaMaxLength)
                {
                    // A 64-character WPA key is checked as a raw hex key, so a single non-hex
                    // character rejects it.
                    foreach (char c in PasswordUserInput)
                    {
                        if (!Uri.IsHexDigit(c))
                        {
                            Logger.LogInfo("WPA Passkey invalid. Hex Character in wep Key. Length = " + nPasswordLength, LogCat.HPBCSIUI);
                            return false;
                        }
                    }
                }
            }
            // WE_None and WE_Unknown reach here with any passkey, including an empty one; IsValid
            // separately rejects WE_Unknown.
            return true;
        }
    }
}
