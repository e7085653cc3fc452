/*
 * Backs the page where the user picks a direct, wired or wireless connection, and for wired, how
 * to find the device (all, IP, host name or MAC). The radio handlers store the choice and next
 * page on the shared InstallManager and clear the text boxes. The input setters raise no change
 * notification, so the handlers raise them. IsValid gates Next: it fails when no IPv4 or IPv6
 * network exists for a non-USB choice. On the wired route it runs validateSelection, which writes
 * the accepted value into InstallManager.DiscoverySelection. OnPageLoad sets next pages and
 * supported radios from the connection state; OnPageExit decides whether PnP subscriptions stay.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using IXVEVO.CommonTools.CSI;
using IXVEVO.CommonTypes.CSI;

namespace IXVEVO.UserInterface.CSI.ViewModel
{
    public class ConnectionChoicePageViewModel : CSIPageViewModelBase
    {
        /// <summary>
        /// Raw text of the three discovery boxes; validateIP, validateHost and validateMac read
        /// these fields directly rather than through the properties.
        /// </summary>
        private string m_textIP;
        private string m_textHost;
        private string m_textMac;
        private string m_messageText;

        /// <summary>
        /// Backs ValidField; ValidIPAddress, ValidHostName, ValidHardwareAddress and
        /// NetworkDetected each have their own flag.
        /// </summary>
        private bool m_validated = true;
        private bool m_validIP = true;
        private bool m_validHost = true;
        private bool m_validMac = true;
        private bool m_networkDetected = true;
        /// <summary>
        /// These three start false and are set only by OnPageLoad from
        /// InstallManager.ConnectionsSupported, so no connection radio counts as supported until
        /// the page has loaded.
        /// </summary>
        private bool m_directSupported;
        private bool m_wiredSupported;
        private bool m_wirelessSupported;

        /// <summary>
        /// Created once, on the first validateSelection call, and handed to
        /// InstallManager.DiscoverySelection; later calls skip the creation even if the manager's
        /// selection has since been replaced.
        /// </summary>
        private DeviceDiscoverySelection m_discoveryInit;
        /// <summary>
        /// Chooses which typed field validateSelection checks; set by the discovery radios and
        /// reset to All by RadioAllSelected, RadioWirelessSelected and OnPageLoad when wired is
        /// supported.
        /// </summary>
        private DeviceDiscoveryType m_currentDiscoverySelection;


        /// <summary>
        /// Constructor
        /// </summary>
        public ConnectionChoicePageViewModel()
        {
            // Default next pages; OnPageLoad overwrites all three, and IsValid recognises the
            // wired route by comparing NextPage with WiredNWNextPage.
            DirectNextPage = "DirectConnectPage";
            WiredNWNextPage = "DiscoveryProgressPage";
            WirelessNWNextPage = "PleaseWaitPage";
            m_directSupported = false;
            m_wiredSupported = false;
            m_wirelessSupported = false;

            HasCancelEnabled = true;
            HasHelpEnabled = false;
            // Next starts disabled; the connection radio handlers raise EnableNext once a
            // connection is picked.
            HasNextEnabled = false;
            NetworkDetected = true;
            InstallPhase = InstallPhaseType.ConnectTheDevice;
            m_pageName = "ConnectionChoicePage";
        }

        public void RadioDirectSelected(bool directSelected)
        {
            // A false call returns at once, so only the radio being checked changes any state.
            if (!directSelected) return;

            Logger.LogInfo("Direct connect selected", LogCat.UserInterface);

            RaisePropertyChanged("EnableNext");
            // USB needs no discovery check, so the field is marked valid directly, and
            // SelectedWireless is dropped so an earlier wireless choice does not carry over.
            InstallManager.ConnectionSelection = DeviceConnectionType.USB;
            NextPage = DirectNextPage;
            ValidField = true;
            InstallManager.ConnectionState.RemoveState(ConnectionStatusType.SelectedWireless);
            ResetRadioWired();
        }

        public void RadioWiredSelected(bool wiredSelected)
        {
            if (!wiredSelected) return;
            Logger.LogInfo("Wired network connect selected", LogCat.UserInterface);

            RaisePropertyChanged("EnableNext");
            // ValidField is left to ResetRadioWired (true) here; the typed value is checked later
            // in IsValid, which runs validateSelection because NextPage now equals
            // WiredNWNextPage.
            InstallManager.ConnectionSelection = DeviceConnectionType.Network;
            NextPage = WiredNWNextPage;
            InstallManager.ConnectionState.RemoveState(ConnectionStatusType.SelectedWireless);
            ResetRadioWired();
        }

        public void RadioWirelessSelected(bool wirelessSelected)
        {
            if (!wirelessSelected) return;

            Logger.LogInfo("Wireless network connect selected", LogCat.UserInterface);

            RaisePropertyChanged("EnableNext");
            // Forcing All means validateSelection only makes sure DiscoverySelection exists, sets
            // its type to All and sets ValidField to true.
            m_currentDiscoverySelection = DeviceDiscoveryType.All;
            validateSelection();

            InstallManager.ConnectionSelection = DeviceConnectionType.Wireless;
            NextPage = WirelessNWNextPage;
            ValidField = true; //connect to wireless net

            // SelectedWireless is added only when the device already has the Network state;
            // otherwise the connection state is left untouched.
            if (InstallManager.ConnectionState.CheckState(ConnectionStatusType.Network))
            {
                InstallManager.ConnectionState.AddState(ConnectionStatusType.SelectedWireless);
            }
            ResetRadioWired();
        }

        /// <summary>
        /// reset textboxes and radio buttons after connectionChoice radio buttom changed
        /// </summary>
        private void ResetRadioWired()
        {
            // Flags go back to true so no error shows on the emptied boxes; the flag setters
            // notify on their own, but the input setters do not, which is why the three text
            // properties are raised explicitly below.
            ValidField = true;
            ValidIPAddress = true;
            ValidHostName = true;
            ValidHardwareAddress = true;

            MacUserInput = string.Empty;
            HostUserInput = string.Empty;
            IPUserInput = string.Empty;
            RaisePropertyChanged("MacUserInput");
            RaisePropertyChanged("HostUserInput");
            RaisePropertyChanged("IPUserInput");
            RaisePropertyChanged("ValidHardwareAddress");
            RaisePropertyChanged("ValidHostName");
            RaisePropertyChanged("ValidIPAddress");

        }

        public void RadioAllSelected(bool allSelected)
        {
            if (!allSelected) return;
            // All needs no typed value, so every box is cleared and every flag reset.
            m_currentDiscoverySelection = DeviceDiscoveryType.All;
            ResetRadioWired();
        }

        public void RadioIPSelected(bool IPSelected)
        {
            if (!IPSelected) return;
            // The IP box keeps its text and only the host and MAC boxes are cleared, so switching
            // to IP does not lose what was typed there.
            m_currentDiscoverySelection = DeviceDiscoveryType.IP;
            MacUserInput = string.Empty;
            HostUserInput = string.Empty;
            RaisePropertyChanged("MacUserInput");
            RaisePropertyChanged("HostUserInput");

            //reset hardware address and hostname as valid 
            //to give blank string to installmanager
            ValidHardwareAddress = true;
            ValidHostName = true;
            RaisePropertyChanged("ValidHardwareAddress");
            RaisePropertyChanged("ValidHostName");

        }

        public void RadioHostSelected(bool hostSelected)
        {
            if (!hostSelected) return;
            // Same pattern as the IP radio: the host box keeps its text while the IP and MAC boxes
            // are cleared and marked valid.
            m_currentDiscoverySelection = DeviceDiscoveryType.Hostname;
            MacUserInput = string.Empty;
            IPUserInput = string.Empty;
            RaisePropertyChanged("MacUserInput");
            RaisePropertyChanged("IPUserInput");

            //reset hardware address and IPAdress as valid 
            //to give blank string to installmanager
            ValidHardwareAddress = true;
            ValidIPAddress = true;
            RaisePropertyChanged("ValidHardwareAddress");
            RaisePropertyChanged("ValidIPAddress");

        }

        public void RadioMacSelected(bool macSelected)
        {
            if (!macSelected) return;
            // Same pattern for MAC: the MAC box keeps its text while the IP and host boxes are
            // cleared and marked valid.
            m_currentDiscoverySelection = DeviceDiscoveryType.MacAddress;
            IPUserInput = string.Empty;
            HostUserInput = string.Empty;
            RaisePropertyChanged("IPUserInput");
            RaisePropertyChanged("HostUserInput");

            //reset hostname and IPAdress as valid 
            //to give blank string to installmanager
            ValidIPAddress = true;
            ValidHostName = true;
            RaisePropertyChanged("ValidIPddress");
            RaisePropertyChanged("ValidHostName");
        }

        #region Properties

        public string DirectNextPage
        {
            get;
            set;
        }

        public string WiredNWNextPage
        {
            get;
            set;
        }

        public string WirelessNWNextPage
        {
            get;
            set;
        }

        /// <summary>
        /// Null writes are ignored and the getter turns a null field into an empty string, so
        /// bindings never receive null; the setter raises no change notification.
        /// </summary>
        public string IPUserInput
        {
            get { return m_textIP ?? (m_textIP = string.Empty); }
            set
            {
                if (value != null)
                {
                    m_textIP = value;
                }
            }
        }

        public string HostUserInput
        {
            get { return m_textHost ?? (m_textHost = string.Empty); }
            set
            {
                if (value != null)
                {
                    m_textHost = value;
                }
            }
        }

        public string MacUserInput
        {
            get { return m_textMac ?? (m_textMac = string.Empty); }
            set
            {
                if (value != null)
                {
                    m_textMac = value;
                }
            }
        }

        /// <summary>
        /// Unlike the input properties, this setter notifies the view, but only when the value is
        /// not null.
        /// </summary>
        public string MessageText
        {
            get { return m_messageText ?? (m_messageText = string.Empty); }
            set
            {
                if (value != null)
                {
                    m_messageText = value;
                    RaisePropertyChanged("MessageText");
                }
            }
        }

        /// <summary>
        /// Reads its own flag, so it reports only the validity of the IP input.
        /// </summary>
        public bool ValidIPAddress
        {
            get { return m_validIP; }
            set
            {
                m_validIP = value;
                RaisePropertyChanged("ValidIPAddress");
            }
        }

        public bool ValidHostName
        {
            get { return m_validHost; }
            set
            {
                m_validHost = value;
                RaisePropertyChanged("ValidHostName");
            }
        }

        public bool ValidHardwareAddress
        {
            get { return m_validMac; }
            set
            {
                m_validMac = value;
                RaisePropertyChanged("ValidHardwareAddress");
            }
        }

        /// <summary>
        /// Overall result shown to the view and returned by IsValid on the wired route; set by
        /// validateSelection and forced to true by the direct and wireless radio handlers and
        /// ResetRadioWired.
        /// </summary>
        public bool ValidField
        {
            get { return m_validated; }
            set
            {
                m_validated = value;
                RaisePropertyChanged("ValidField");
            }
        }

        /// <summary>
        /// Set false by IsValid when no IPv4 or IPv6 network is available for a non-USB choice, and
        /// back to true on the next check that passes.
        /// </summary>
        public bool NetworkDetected
        {
            get { return m_networkDetected; }
            set
            {
                m_networkDetected = value;
                RaisePropertyChanged("NetworkDetected");
            }
        }

        public bool DirectSupported
        {
            get
            {
                return m_directSupported;
            }
            set
            {
                m_directSupported = value;
                RaisePropertyChanged("DirectSupported");
            }
        }

        public bool WiredSupported
        {
            get
            {
                return m_wiredSupported;
            }
            set
            {
                m_wiredSupported = value;
                RaisePropertyChanged("WiredSupported");
            }
        }

        public bool WirelessSupported
        {
            get
            {
                return m_wirelessSupported;
            }
            set
            {
                m_wirelessSupported = value;
                RaisePropertyChanged("WirelessSupported");
            }
        }

        public bool ShowEPrintText
        {
            get { return InstallManager.ProductInfo.ShowEPrintText; }
        }

        /// <summary>
        /// Reading this getter has a side effect: when the manager's selection is USB it replays
        /// RadioDirectSelected(true), so a binding that reads it restores NextPage and clears the
        /// text boxes.
        /// </summary>
        public bool DefaultConnectionUSB
        {
            get
            {
                if (InstallManager.ConnectionSelection != DeviceConnectionType.USB)
                {
                    return false;
                }
                else
                {
                    RadioDirectSelected(true);
                    return true;
                }
            }
        }

        /// <summary>
        /// Same read-time replay for the wired choice, restoring NextPage to WiredNWNextPage.
        /// </summary>
        public bool DefaultConnectionNetworkWired
        {
            get
            {
                if (InstallManager.ConnectionSelection != DeviceConnectionType.Network)
                {
                    return false;
                }
                else
                {
                    RadioWiredSelected(true);
                    return true;
                }
            }
        }

        /// <summary>
        /// Same read-time replay for wireless, which also runs validateSelection through
        /// RadioWirelessSelected.
        /// </summary>
        public bool DefaultConnectionNetworkWireless
        {
            get
            {
                if (InstallManager.ConnectionSelection != DeviceConnectionType.Wireless)
                {
                    return false;
                }
                else
                {
                    RadioWirelessSelected(true);
                    return true;
                }
            }
        }
        #endregion

        /// <summary>
        /// Tries IPv4 first, then IPv6; a string that fails the IPv4 check but passes the IPv6 one
        /// is stored as IPv6Address with type IPv6. On no match nothing is written and false is
        /// returned, so DiscoverySelection keeps its previous type and address.
        /// </summary>
        private bool validateIP()
        {

            if (InstallManager.IsValidIPAddress(m_textIP))
            {
                InstallManager.DiscoverySelection.DiscoverySelectionType = DeviceDiscoveryType.IP;
                InstallManager.DiscoverySelection.IPv4Address = m_textIP;
                return true;
            }
            else
            {
                if (InstallManager.IsValidIPv6Address(m_textIP))
                {
                    InstallManager.DiscoverySelection.DiscoverySelectionType = DeviceDiscoveryType.IPv6;
                    InstallManager.DiscoverySelection.IPv6Address = m_textIP;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Writes the type and HostName only when the hostname check passes; a failing value leaves
        /// DiscoverySelection as it was.
        /// </summary>
        private bool validateHost()
        {
            if (InstallManager.IsValidIPHostname(m_textHost))
            {
                InstallManager.DiscoverySelection.DiscoverySelectionType = DeviceDiscoveryType.Hostname;
                InstallManager.DiscoverySelection.HostName = m_textHost;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same pattern for the hardware address: written only when the MAC check passes.
        /// </summary>
        private bool validateMac()
        {
            if (InstallManager.IsValidMACAddress(m_textMac))
            {
                InstallManager.DiscoverySelection.DiscoverySelectionType = DeviceDiscoveryType.MacAddress;
                InstallManager.DiscoverySelection.HardwareAddress = m_textMac;
                return true;
            }
            return false;
        }

        private void validateSelection()
        {
            // DiscoverySelection is created here with type All, so the switch below always has an
            // object to write into after the first call.
            if (m_discoveryInit == null)
            {
                m_discoveryInit = new DeviceDiscoverySelection
                {
                    DiscoverySelectionType = DeviceDiscoveryType.All
                };
                InstallManager.DiscoverySelection = m_discoveryInit;
            }

            // Each case writes its own valid flag and ValidField, which IsValid reads.
            switch (m_currentDiscoverySelection)
            {
                case DeviceDiscoveryType.All:
                    InstallManager.DiscoverySelection.DiscoverySelectionType = DeviceDiscoveryType.All;
                    ValidField = true;
                    break;
                case DeviceDiscoveryType.IP:
                case DeviceDiscoveryType.IPv6:
                    // The chained assignment stores one result in both the field's own flag and
                    // ValidField, each setter raising its change; IP and IPv6 share this case and
                    // validateIP decides which address type is stored.
                    ValidField = ValidIPAddress = validateIP();
                    break;
                case DeviceDiscoveryType.Hostname:
                    ValidField = ValidHostName = validateHost();
                    break;
                case DeviceDiscoveryType.MacAddress:
                    ValidField = ValidHardwareAddress = validateMac();
                    break;
                // Any other discovery type leaves ValidField at its previous value.
                default:
                    break;
            }
        }

        internal override bool IsValid()
        {
            // The network check covers wired and wireless alike; USB passes even with no IP stack.
            // Example: IPv4 and IPv6 both unavailable with Wireless selected sets NetworkDetected
            // to false and returns false.
            if (!InstallManager.IsIPv4Available && !InstallManager.IsIPv6Available && InstallManager.ConnectionSelection != DeviceConnectionType.USB)
            {
                NetworkDetected = false;
                RaisePropertyChanged("NetworkDetected");
                return false;
            }
            else
            {
                NetworkDetected = true;
                RaisePropertyChanged("NetworkDetected");
                // Only the wired route checks typed input; direct and wireless pass once the
                // network check succeeds. The test compares page-name strings, so it relies on
                // WiredNWNextPage differing from the other two next pages.
                if (NextPage == WiredNWNextPage)
                {
                    validateSelection();
                    return ValidField;
                }
            }
            return true;
        }

        public override void OnPageLoad()
        {
            Logger.LogPerfMark("Loading Page: " + m_pageName, LogCat.UserInterface);
            // When the supported list is null, no next page or supported flag changes and only
            // base.OnPageLoad runs.
            List<DeviceConnectionType> list = InstallManager.ConnectionsSupported;

            if (list != null)
            {
                // Already networked: the stale wireless and pre-connect flags are dropped, and the
                // direct and wireless routes both lead to PleaseWaitPage, so direct no longer goes
                // to DirectConnectPage.
                if (InstallManager.ConnectionState.CheckState(ConnectionStatusType.Network))
                {
                    InstallManager.ConnectionState.RemoveState(ConnectionStatusType.SelectedWireless);
                    InstallManager.ConnectionState.RemoveState(ConnectionStatusType.PreConnectSmartInstall);

                    DirectNextPage = "PleaseWaitPage";
                    WiredNWNextPage = "DiscoveryProgressPage";
                    WirelessNWNextPage = "PleaseWaitPage";
                    if (InstallManager.ConnectionState.CheckState(ConnectionStatusType.WasWireless))
                    {
                        // The page name (written "PleaseWaitPageViewModel", which is no page name).
                        WirelessNWNextPage = "PleaseWaitPage";
                    }
                }
                else
                {
                    // Not yet networked: if PnP was already started and USB is offered, the
                    // manager is asked to listen for PnP events again; the connection state is
                    // then set to WasDevNotConnected.
                    if (InstallManager.ConnectionState.CheckState(ConnectionStatusType.StartedPNP))
                    {
                        if (list.Contains(DeviceConnectionType.USB))
                        {
                            InstallManager.ListenForPnPEvents();
                        }
                    }
                    InstallManager.ConnectionState.SetState(ConnectionStatusType.WasDevNotConnected);
                }

                if (list.Contains(DeviceConnectionType.USB))
                {
                    Logger.LogVerbose("Start to Listen for PnP Events.", LogCat.UserInterface, LogVerb.Verbose);
                    //Listen Events if radio button for usb is showing
                    if (!InstallManager.ConnectionState.CheckState(ConnectionStatusType.Network))
                    {
                        Logger.LogVerbose("Inside ConnectionChoicePageVM, subscribing to PNPDisconnectEvents()", LogCat.UserInterface, LogVerb.Verbose);
                        SubscribeToPnPConnectEvents();
                        SubscribeToPnPDisconnectEvents();
                    }
                    DirectSupported = true;
                }
                if (list.Contains(DeviceConnectionType.Network))
                {
                    // Offering wired resets discovery to All, so a reload does not keep an earlier
                    // IP, host or MAC mode.
                    m_currentDiscoverySelection = DeviceDiscoveryType.All;
                    WiredSupported = true;
                }
                if (list.Contains(DeviceConnectionType.Wireless))
                {
                    WirelessSupported = true;
                }
            }
            base.OnPageLoad();
        }

        public override void OnPageExit()
        {
            // Subscriptions are removed only when the device is not networked and PnP has either
            // never started or has completed; in the other cases they stay in place.
            if (InstallManager.ConnectionState.CheckState(ConnectionStatusType.Network))
            {
                Logger.LogVerbose("Device is already connected via USBSOW.", LogCat.UserInterface, LogVerb.Verbose);
            }
            else
            {
                if (InstallManager.IsPnPStarted && !InstallManager.IsPnPComplete)
                {
                    // PnP has started, but has not completed.  Continue to Listen for PnP Events.
                    Logger.LogVerbose("Plug and Play has started, but has not completed.  Continue to Listen for PnP Events.", LogCat.UserInterface, LogVerb.Verbose);
                }
                else
                {
                    if (!InstallManager.IsPnPStarted)
                    {
                        Logger.LogVerbose("Plug and Play never started.  Stop Listening for PnP Events.", LogCat.UserInterface, LogVerb.Verbose);
                    }

                    if (InstallManager.IsPnPComplete)
                    {
                        Logger.LogVerbose("Plug and Play has completed.  Stop Listening for PnP Events.", LogCat.UserInterface, LogVerb.Verbose);
                    }
                    UnSubscribeToPnPDisconnectEvents();
                    UnSubscribeToPnPConnectEvents();
                }
            }
            base.OnPageExit();
        }
    }
}
