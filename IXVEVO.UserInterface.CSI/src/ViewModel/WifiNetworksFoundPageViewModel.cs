using IXVEVO.CommonTools.CSI;
using System;
using IXVEVO.DeviceCommunication.CSI;
using IXVEVO.CommonTypes.CSI;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Data;

namespace IXVEVO.UserInterface.CSI.ViewModel
{
    /// <summary>
    /// Page listing the discovered wireless networks. It picks the next page from the selection,
    /// the manual-entry box and the device's current network.
    /// </summary>
    public class WifiNetworksFoundPageViewModel : CSIPageViewModelBase
    {
        private WiFiNetworkArchitecture m_selectedNetwork;
        private String m_lastHeaderClicked = string.Empty;
        private ListSortDirection m_lastDirection;
        private bool m_isManualChecked = false;
        private WiFiNetworkArchitecture m_currentWiFi = null;
        private ObservableCollection<WiFiNetworkArchitecture> m_discoveredNetworks;

        /// <summary>
        /// Viewmodel for the wifi networks found page
        /// </summary>
        public WifiNetworksFoundPageViewModel()
        {

            IndexSelection = 0;
            m_discoveredNetworks = new ObservableCollection<WiFiNetworkArchitecture>();

            HasNextEnabled = true;
            HasBackEnabled = true;
            HasHelpEnabled = true;
            HasCancelEnabled = true;

            InstallPhase = InstallPhaseType.Install;

            m_pageName = "WifiNetworksFoundPage";

            HelpContent = "WirelessHelp";

            DisableWifiNWDeviceSelection = false;
        }

        /// <summary>
        /// Get the list of discovered local networks.
        /// </summary>
        public ObservableCollection<WiFiNetworkArchitecture> DiscoveredNetworks 
        {
            // Each read refills the list from InstallManager's cache, resets the selection index
            // to 0 and refreshes the device's current network.
            get
            {
                UpdateDiscoveredWifiList();
                return m_discoveredNetworks;
            }
        }

        public WiFiNetworkArchitecture SelectedNetwork
        {
            get
            {
                return m_selectedNetwork;
            }
            // Every selection is passed to InstallManager and recomputes the next page.
            set
            {
                m_selectedNetwork = value;
                InstallManager.SelectedWifiNetwork = value;
                DetermineNextPage();
                Logger.LogVerbose("Selected NW: " + (m_selectedNetwork != null ? m_selectedNetwork.AccessPointSSID : string.Empty), LogCat.HPBCSIUI, LogVerb.Entry);
            }
        }

        public bool DisableWifiNWDeviceSelection { get; set; }

        public int IndexSelection { get; set; }

        /// <summary>
        /// Manual entry wins. Next, a match with the network the device is already on skips
        /// credentials. Otherwise an open, visible network goes straight to the wait page.
        /// </summary>
        private void DetermineNextPage()
        {
            // if user asked to specify NW manually then go to Manual page
            if (m_isManualChecked)
            {
                Logger.LogVerbose("User asked to specify NW manually: " + m_isManualChecked, LogCat.HPBCSIUI, LogVerb.Entry);
                NextPage = "WifiManualSSIDPage";
                // Clears the connected state so a network chosen earlier is not treated as already
                // connected.
                InstallManager.ConnectionState.RemoveState(ConnectionStatusType.WIRELESSCONNECTED);
            }
            else
            {
                // else if wifi NW selected is already connected then 
                // Go to connected page else search and go to Manual page.
                if (m_currentWiFi != null)
                {
                    Logger.LogVerbose("Device's BSSID: " + m_currentWiFi.AccessPointBSSID, LogCat.HPBCSIUI, LogVerb.Entry);
                    if (m_selectedNetwork != null)
                    {
                        Logger.LogVerbose("Selected NW's BSSID: " + m_selectedNetwork.AccessPointBSSID, LogCat.HPBCSIUI, LogVerb.Entry);
                        // Networks are matched by BSSID, so another access point with the same
                        // SSID does not count as connected.
                        if (m_currentWiFi.AccessPointBSSID == m_selectedNetwork.AccessPointBSSID)
                        { 
                            NextPage = "PleaseWaitWifiPage";
                            InstallManager.ConnectionState.AddState(ConnectionStatusType.WIRELESSCONNECTED);
                            return;
                        
                        }
                    }
                    InstallManager.ConnectionState.RemoveState(ConnectionStatusType.WIRELESSCONNECTED);
                }

                // goto manual page if selected nw is null or hidden or not open
                if (m_selectedNetwork == null 
                    || m_selectedNetwork.IsSSIDHidden()==true 
                    || m_selectedNetwork.AccessPointEncryptionType != WiFiEncryptionType.WE_None)
                {
                    if (m_selectedNetwork == null)
                    {
                        Logger.LogVerbose("No network selected", LogCat.HPBCSIUI, LogVerb.Entry);
                    }
                    else
                    {
                        Logger.LogVerbose("Is SSID hidden: " + m_selectedNetwork.IsSSIDHidden(), LogCat.HPBCSIUI, LogVerb.Entry);
                        Logger.LogVerbose("AP encryption type: " + m_selectedNetwork.AccessPointEncryptionType, LogCat.HPBCSIUI, LogVerb.Entry);
                    }
                    NextPage = "WifiManualSSIDPage";
                }
                else
                {
                    NextPage = "PleaseWaitWifiPage";
                }
            }
        }

        /// <summary>
        /// Updates discovered wifi list
        /// </summary>
        public void UpdateDiscoveredWifiList()
        {
            m_discoveredNetworks.Clear();

            foreach (var w in InstallManager.CachedDiscoveredWifiList)
            {
                m_discoveredNetworks.Add(w);
            }
            IndexSelection = 0;
            RaisePropertyChanged("IndexSelection");
            m_currentWiFi = InstallManager.CurrentWiFiNetwork;
        }

        /// <summary>
        /// Updates the NW selection to disabled and clears out the NW selected
        /// </summary>
        /// <param name="isManualChecked">Check for Other NW manual check value</param>
        public void ManualSSID(bool isManualChecked)
        {
            m_isManualChecked = isManualChecked;
            if (isManualChecked)
            {
                // The manual page creates a fresh network object when this is null.
                InstallManager.SelectedWifiNetwork = null;
                DisableWifiNWDeviceSelection = true;
                RaisePropertyChanged("DisableWifiNWDeviceSelection");
            }
            else
            {
                // Unchecking restores the network last picked in the list.
                InstallManager.SelectedWifiNetwork = m_selectedNetwork;
                DisableWifiNWDeviceSelection = false;
                RaisePropertyChanged("DisableWifiNWDeviceSelection");
            }
            DetermineNextPage();
      
        }

        public void PreviousPageOverride()
        {
            PreviousPage = "ConnectionChoicePage";  // overrides the page setting in Common viewmodel
        }


        public void SearchWifiAgain()
        {
            RaisePropertyChanged("SearchWifiAgain");
        }

        /// <summary>
        /// Sorts the table elements by SSID.
        /// </summary>
        public void SSIDSort()
        {
            SortColumn("SSIDDisplayString");
        }

        /// <summary>
        /// Sorts the table elements by signal strength.
        /// </summary>
        public void SignalStrengthSort()
        {
            SortColumn("AccessPointSignalStrength");
        }

        /// <summary>
        /// Sorts the table elements by encyrption.
        /// </summary>
        public void EncryptionTypeSort()
        {
            SortColumn("AccessPointEncryptionTypeString");
        }

        /// <summary>
        /// Clicking the same header flips the direction, and a new header starts ascending. For
        /// example, SSID then SSID sorts ascending then descending, and a following signal-strength
        /// click is ascending.
        /// </summary>
        private void SortColumn(string headerClicked)
        {
            ListSortDirection direction;
            if (headerClicked != m_lastHeaderClicked) // different column selected
            {
                direction = ListSortDirection.Ascending;
            }
            else
            {
                if (m_lastDirection == ListSortDirection.Ascending)
                {
                    direction = ListSortDirection.Descending; // reverse the direction
                }
                else
                {
                    direction = ListSortDirection.Ascending;
                }
            }

            // The field is read, not DiscoveredNetworks, whose getter would refill the list and
            // reset the selection. The default view, and so the sort, survives later refills.
            ICollectionView dataView = CollectionViewSource.GetDefaultView(m_discoveredNetworks);

            if (dataView != null)
            {
                dataView.SortDescriptions.Clear();
                SortDescription desc = new SortDescription(headerClicked, direction);
                dataView.SortDescriptions.Add(desc);
                dataView.Refresh();
            }

            m_lastHeaderClicked = headerClicked;
            m_lastDirection = direction;
        }

        /// <summary>
        /// Determine if page content allows it to be exited.
        /// </summary>
        /// <returns>True - Page is valid</returns>
        internal override bool IsValid()
        {
            return true;
        }

        public override void OnPageLoad()
        {
            // Manual entry is unchecked on each visit and the list is enabled again.
            m_isManualChecked = false;
            DisableWifiNWDeviceSelection = false;
            RaisePropertyChanged("DisableWifiNWDeviceSelection");
            base.OnPageLoad();
        }
    }
}
