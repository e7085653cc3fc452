/*
 * Drives the printer selection page. It lists the printers that InstallManager discovered, sorts
 * them by column on request and, on validation, hands the chosen printer to InstallManager for
 * install. On each load NextPage starts on the network path. It switches to the USB disconnect
 * page when the shared connection state demands an interactive USB switch that has not happened
 * yet, or when a SmartInstall device is seen during a network setup. In that second case a thread
 * pool check restores the earlier page if the device turns out to be gone. ContinueWifiSetup marks
 * the connection state and routes either to the wireless direct-connect page or back to the
 * network path.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Data;
using System.Threading;

using IXVEVO.CommonTools.CSI;
using IXVEVO.CommonTypes.CSI;


namespace IXVEVO.UserInterface.CSI.ViewModel
{
    /// <summary>
    /// Encapsulate and handle all logic for printer selection UI.
    /// </summary>
    public class NetworkPrintersFoundPageViewModel : CSIPageViewModelBase
    {
        /// <summary>
        /// Direct page for Wireless
        /// </summary>
        public string WirelessPathNextPage { get; set; }
        /// <summary>
        /// Direct page for Network Wired
        /// </summary>
        public string NetworkPathNextPage { get; set; }
        /// <summary>
        /// Direct page for Disconnect
        /// </summary>
        public string USBDisconnectNextPage { get;private set; }

        /// <summary>
        /// m_discoveredDevices holds the last list read from InstallManager, while
        /// m_discoveredPrinters is the bound collection that UpdateDiscoveredList rebuilds from it.
        /// </summary>
        private List<Installer_NetworkPrinter> m_discoveredDevices;
        private ObservableCollection<Installer_NetworkPrinter> m_discoveredPrinters =
            new ObservableCollection<Installer_NetworkPrinter>();
        private Installer_NetworkPrinter m_selectedDevice;
        /// <summary>
        /// This stays NetworkWired until OnPageLoad copies InstallManager.ConnectionSelection into
        /// it.
        /// </summary>
        private DeviceConnectionType m_DeviceConnectionType = DeviceConnectionType.NetworkWired;

        private int m_selectedIndex;
        /// <summary>
        /// The last sorted column and direction let a repeated click on the same header reverse the
        /// order.
        /// </summary>
        private string m_lastHeaderClicked;
        private ListSortDirection m_lastDirection;
        /// <summary>
        /// This holds the NextPage value saved before it is switched to the USB disconnect page, so
        /// the background check can put it back.
        /// </summary>
        private string m_previousNextPage;


        /// <summary>
        /// Constructor
        /// </summary>
        public NetworkPrintersFoundPageViewModel()
            : base()
        {
            m_selectedIndex = 0;
            HasBackEnabled = true;
            HasCancelEnabled = true;
            HasHelpEnabled = true;
            HasNextEnabled = true;
            InstallPhase = InstallPhaseType.ConnectTheDevice;
            m_pageName = "NetworkPrintersFoundPage";
            HelpContent = "WiredHelp";
            WirelessPathNextPage = "DirectConnectPage";
            NetworkPathNextPage = "PleaseWaitPage";
            USBDisconnectNextPage = "DisconnectUSBPage"; 
            // This starts on the network path and is overwritten whenever the SmartInstall switch
            // happens.
            m_previousNextPage = NetworkPathNextPage;
            DisableDeviceSelection = false;
        }

        /// <summary>
        /// property to use to disable device select list box when waiting
        /// for printer to connect when in network wired mode
        /// </summary>
        public bool DisableDeviceSelection { get; set; }

        /// <summary>
        /// Collection of devices available
        /// </summary>
        public ObservableCollection<Installer_NetworkPrinter> DiscoveredPrinters
        {
            // No notification is needed here because the collection itself raises change events.
            get { return m_discoveredPrinters; }
        }

        /// <summary>
        /// Device that is selected.
        /// </summary>
        public Installer_NetworkPrinter SelectedDevice
        {
            get
            {
                return m_selectedDevice;
            }
            set
            {
                // No change notification is raised; IsValid reads this field to decide what gets
                // installed.
                m_selectedDevice = value;
            }
        }

        /// <summary>
        /// Returns the index of the current device.
        /// </summary>
        public int IndexSelection
        {
            get
            {
                return m_selectedIndex;
            }
            set
            {
                // No notification is raised here; UpdateDiscoveredList raises IndexSelection
                // itself after resetting it.
                m_selectedIndex = value;
            }
        }

        /// <summary>
        /// Returns the connection type
        /// </summary>
        public DeviceConnectionType DeviceConnType
        {
            get
            {
                return m_DeviceConnectionType;
            }
            set
            {
                m_DeviceConnectionType = value;
            }
        }
        /// <summary>
        /// Instance of status state machine
        /// </summary>
        public IConnectionState ConnectionState { get; set; } 

        /// <summary>
        /// Invoked to configure view model for display
        /// </summary>
        public override void OnPageLoad()
        {
            // NextPage and the selection lock are reset on every load, so choices from an earlier
            // visit or from ContinueWifiSetup do not carry over.
            NextPage = NetworkPathNextPage;
            DisableDeviceSelection = false;
            if(InstallManager != null)
            {
                // Example: when the state has FORCE_INTERACTIVE but not USBSW_DISCONNECTED, Next
                // leads to DisconnectUSBPage. When USBSW_DISCONNECTED is set, as SwitchToUSBSOW
                // does, that flag is removed here instead.
                if (!InstallManager.ConnectionState.CheckState(ConnectionStatusType.CS_SC_USBSW_DISCONNECTED) &&
                    InstallManager.ConnectionState.CheckState(ConnectionStatusType.CS_HS_PBC_FORCE_INTERACTIVE)
                    )
                {
                    Logger.LogVerbose("setting Next page to DisconnectUSBPage", LogCat.UserInterfaceModel, LogVerb.Result);
                    NextPage = USBDisconnectNextPage;
                }
                else
                {
                    InstallManager.ConnectionState.RemoveState(ConnectionStatusType.CS_SC_USBSW_DISCONNECTED);
                }
                m_DeviceConnectionType = InstallManager.ConnectionSelection;

                ConnectionState = InstallManager.ConnectionState;
                Logger.LogVerbose("ConnectionState= " + ConnectionState, LogCat.UserInterfaceModel, LogVerb.Result);
            }
            else
                throw new ApplicationException("NetworkPrintersFoundPageView: Install Manager not initialized");

            // The wireless target is restored on each load.
            WirelessPathNextPage = "DirectConnectPage";

            if(IsSmartInstallDeviceConnectedOnNetwork())
            {
                ChangeSmartInstallNextPageOnlyIfStillConnected();
            }
            base.OnPageLoad();
        }

        /// <summary>
        /// The switch to the disconnect page happens at once. A thread pool worker then asks again
        /// with IsSmartInstallDeviceConnected(true) and, if the device is gone, sets NextPage back
        /// to the saved value, so NextPage can change after this method returns.
        /// </summary>
        private void ChangeSmartInstallNextPageOnlyIfStillConnected()
        {
            m_previousNextPage = NextPage;
            NextPage = USBDisconnectNextPage;
            Logger.LogVerbose("changing next page because SmartInstall device was connected", LogCat.UserInterfaceModel, LogVerb.Result);
            ThreadPool.QueueUserWorkItem(
                delegate(object o)
                {
                    if(!InstallManager.IsSmartInstallDeviceConnected(true))
                    {
                        NextPage = m_previousNextPage;
                        Logger.LogVerbose("SmartInstall device no longer connected. Changing to previousPage: " + m_previousNextPage, LogCat.UserInterfaceModel, LogVerb.Result);
                    }
                });
        }

        private bool IsSmartInstallDeviceConnectedOnNetwork()
        {
            // The && operators short-circuit in order, so the connection query runs first and the
            // page and connection checks only follow when it reports true.
            return InstallManager.IsSmartInstallDeviceConnected(false) && NextPage != USBDisconnectNextPage && IsWiredorWireless();
        }

        private bool IsWiredorWireless()
        {
            return InstallManager.ConnectionSelection == DeviceConnectionType.NetworkWired ||
                   InstallManager.ConnectionSelection == DeviceConnectionType.NetworkWireless;
        }
        /// <summary>
        /// This sets the switch-to-USB state and then adds USBSW_DISCONNECTED. The added flag is
        /// what OnPageLoad later removes instead of routing to the disconnect page.
        /// </summary>
        public void SwitchToUSBSOW()
        {
            InstallManager.ConnectionState.SetState(ConnectionStatusType.CS_SC_SWITCH_TO_USBSW);
            InstallManager.ConnectionState.AddState(ConnectionStatusType.CS_SC_USBSW_DISCONNECTED);
        }

        /// <summary>
        /// True locks the device list and heads to the wireless direct-connect page. False records
        /// a USB switch failure, unlocks the list and returns to the network path. Both branches
        /// notify the view of the lock change.
        /// </summary>
        public void ContinueWifiSetup(Boolean continueWifiSetup)
        {
            if(continueWifiSetup)
            {
                SwitchToUSBSOW();
                DisableDeviceSelection = true;
                
                RaisePropertyChanged("DisableDeviceSelection");
                NextPage = WirelessPathNextPage;
            }
            else
            {
                InstallManager.ConnectionState.SetState(ConnectionStatusType.CS_SC_USBSW_FAILED);
                DisableDeviceSelection = false;
                RaisePropertyChanged("DisableDeviceSelection");
                NextPage = NetworkPathNextPage;
            }
        }

        /// <summary>
        /// The bound collection is emptied and refilled from InstallManager, skipping any printer
        /// that Contains reports as already added. The selection then goes back to the first row
        /// and the view is notified.
        /// </summary>
        public void UpdateDiscoveredList()
        {
            m_discoveredPrinters.Clear();
            m_discoveredDevices = InstallManager.DiscoveredDevices;
            foreach(Installer_NetworkPrinter printer in m_discoveredDevices)
            {
                if (!m_discoveredPrinters.Contains(printer))
                {
                    m_discoveredPrinters.Add(printer);
                }
            }
            IndexSelection = 0;
            RaisePropertyChanged("IndexSelection");
        }

        public void PreviousPageOverride()
        {
            PreviousPage = "ConnectionChoicePage";
        }

        /// <summary>
        /// Only a SearchAgain notification is raised; the view side acts on it.
        /// </summary>
        public void SearchAgain()
        {
            RaisePropertyChanged("SearchAgain");
        }

        /// <summary>
        /// Each sort method passes the Installer_NetworkPrinter property name that the
        /// SortDescription sorts by.
        /// </summary>
        public void ModelNameSort()
        {
            SortColumn("ModelName");
        }

        public void IPAddressSort()
        {
            SortColumn("IPv4Address");
        }

        public void HardwareAddressSort()
        {
            SortColumn("HardwareAddress");
        }

        public void HostnameSort()
        {
            SortColumn("HostName");
        }

        /// <summary>
        /// Example: a first ModelName click sorts ascending, a second ModelName click descending, a
        /// third ascending again. Clicking HostName after that starts again at ascending.
        /// </summary>
        private void SortColumn(string headerClicked)
        {
            ListSortDirection direction;

            if (headerClicked != m_lastHeaderClicked)
            {
                direction = ListSortDirection.Ascending;
            }
            else
            {
                if (m_lastDirection == ListSortDirection.Ascending)
                {
                    direction = ListSortDirection.Descending;
                }
                else
                {
                    direction = ListSortDirection.Ascending;
                }
            }

            // Sort the active items
            ICollectionView view = CollectionViewSource.GetDefaultView(DiscoveredPrinters);
            if (view != null)
            {
                // Earlier descriptions are cleared, so only the most recently clicked column sorts
                // the list.
                view.SortDescriptions.Clear();
                SortDescription descr = new SortDescription(headerClicked, direction);
                view.SortDescriptions.Add(descr);
                view.Refresh();
            }

            // The column and direction are stored even when no view exists, so toggling still
            // continues on the next click.
            m_lastHeaderClicked = headerClicked;
            m_lastDirection = direction;
        }

        /// <summary>
        /// Handles validation of user input in the page.
        /// </summary>
        /// <returns>valid or not</returns>
        internal override bool IsValid()
        {
            // Validation has a side effect: when a device is selected it is handed to
            // InstallManager as the network device to install. The result is false when there is
            // no manager or no selection.
            if ((InstallManager != null) && (m_selectedDevice != null))
            {
                InstallManager.NetworkDeviceToInstall = m_selectedDevice;
                return true;
            }
            return false;
        }
    }
}
