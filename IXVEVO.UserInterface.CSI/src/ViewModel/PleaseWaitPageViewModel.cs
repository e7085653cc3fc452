using System;
using System.Collections.Generic;
using System.Windows;
using IXVEVO.UserInterface.CSI.Localization;
using Caliburn.PresentationFramework.Actions;
using System.Windows.Controls;
using System.Threading;

using IXVEVO.CommonTools.CSI;
using IXVEVO.CommonTypes.CSI;
using IXVEVO.DeviceCommunication.CSI;

namespace IXVEVO.UserInterface.CSI.ViewModel
{
    /// <summary>
    /// View Model that provides the state, and methods to manage page specific logic 
    /// and data access.
    /// </summary>
    public class PleaseWaitPageViewModel : CSIPageViewModelBase
    {
        #region Types and Constants

        private const int MaxDiscoveryRetries = 4;     //  4 retries every N seconds
        #endregion

        #region Member Variables
        string HiddenSSID;
        private string m_strInstallingSWPathNextPage;
        private string m_strAlreadyOnNetworkPathNextPage;
        private string m_strAutoDetectPathNextPage;
        private string m_strUndirectedScanPathNextPage;
        private string m_strReconnectWirelessNextPage;
        private bool m_bSoftwareInstalled;
        #endregion

        #region Properties

        public string InstallingSWPathNextPage
        {
            get { return m_strInstallingSWPathNextPage; }
            set { m_strInstallingSWPathNextPage = value; }
        }
        public string AlreadyOnNetworkPathNextPage
        {
            get { return m_strAlreadyOnNetworkPathNextPage; }
            set { m_strAlreadyOnNetworkPathNextPage = value; }
        }
        public string AutoDetectPathNextPage
        {
            get { return m_strAutoDetectPathNextPage; }
            set { m_strAutoDetectPathNextPage = value; }
        }
        public string UndirectedScanPathNextPage
        {
            get { return m_strUndirectedScanPathNextPage; }
            set { m_strUndirectedScanPathNextPage = value; }
        }
        public string ReconnectWirelessNextPage
        {
            get { return m_strReconnectWirelessNextPage; }
            set { m_strReconnectWirelessNextPage = value; }
        }
        public bool SoftwareInstalled
        {
            get { return m_bSoftwareInstalled; }
            set { m_bSoftwareInstalled = value; }
        }

        #endregion

        #region Constructor

        public PleaseWaitPageViewModel()
        {
            InstallPhase = InstallPhaseType.Install;
            m_pageName = "PleaseWaitPage";
            HasNextEnabled = false;
            HasBackEnabled = false;
            HasHelpEnabled = false;
            HasCancelEnabled = false;

            InstallingSWPathNextPage = "InstallCompletePage";
            AlreadyOnNetworkPathNextPage = "WifiNetworksFoundPage";
            AutoDetectPathNextPage = "PleaseWaitWifiPage";
            UndirectedScanPathNextPage = "WifiNetworksFoundPage";
            ReconnectWirelessNextPage = "DiscoveryProgressPage";

            //  (optional)  hidden SSID feature string may be set from client's resources.
            HiddenSSID = ResourceManagerService.GetResourceString("Resources", "strHiddenSSID");
            if (String.IsNullOrEmpty(HiddenSSID))
                HiddenSSID = "(Hidden)";
        }
        #endregion

        #region CSIPageViewModelBase Overridden Events

        private IConnectionState m_connectionState;
        public IConnectionState ConnectionState
        {
            get { return m_connectionState; }
            set { m_connectionState = value; }
        }

        /// <summary>
        /// Method is called when the the View the ViewModel is attached to is loaded.
        /// The method will do the initialization for this page.
        /// </summary>
        public override void OnPageLoad()
        {
            if (InstallManager != null)
            {
                //
                // Set binding variables.
                //
                ConnectionState = InstallManager.ConnectionState;

            }
            else
            {
                throw new System.ApplicationException("NetworkPrintersNotFoundPageView: Install Manager not initialized");
            }

            base.OnPageLoad();

        }

        /// <summary>
        /// updates progress on install.  this function will keep
        /// getting remotely called by the system until it is done.
        /// </summary>
        /// <remarks>
        /// This method is called remotely on a thread separate from the UI thread and
        /// asynchronous behavior is guaranteed by the binding at runtime.
        /// </remarks>
        [AsyncAction(BlockInteraction = true)]
        public void UpdateProgress()
        {
            if (InstallManager.ConnectionState.CheckState(ConnectionStatusType.USB_NEEDS_SWITCH))
            {
                // Remove USB_MODE_IS_CURRENTLY_SW state to make sure we get the right power states from the InstallManager.
                InstallManager.ConnectionState.RemoveState(ConnectionStatusType.USB_MODE_IS_CURRENTLY_SW);
                InstallManager.ConnectionState.RemoveState(ConnectionStatusType.USB_MODE_IS_CURRENTLY_HP);
                try
                {
                    UsbSowConfigureDevice();
                }
                catch (Exception ex)
                {
                    Logger.LogVerbose("error encountered: " + ex.Message, LogCat.UserInterface, LogVerb.High);                
                    Logger.LogError(ex, LogCat.UserInterface);

                    NextPage = "ReconnectUSBPage";

                    RaisePropertyChanged("WifiPreConfigComplete");
                }

            }
            else
            {
                //
                // On Install track that when this page exits that we are on the InstallCompletePage
                //
                NextPage = InstallingSWPathNextPage;
                try
                {
                    InstallManager.StopListeningForPnPEvents();
                    SubscribeToInstMgrInstallEvents();
                    ReturnStatusType iResultCode = InstallManager.Install(true, InstallManager.NetworkDeviceToInstall);
                }
                catch (System.Exception ex)
                {
                    Logger.LogError("U/I UpdateProgress Exception: " + ex.Message, LogCat.UserInterface);
                }
            }
        }


        /// <summary>
        /// Prepares the device connected over USB for wireless configuration.
        /// </summary>
        private void UsbSowConfigureDevice()
        {
            InstallManager.ConnectionState.AddState(ConnectionStatusType.WIFI_NEEDS_CONFIGURATION);
            CurrentPercentage = 10;
            RaisePropertyChanged("CurrentPercentage");

            //
            //  remove USB from list, or force reenumeration
            //
            InstallManager.ReLockPort();
            CurrentPercentage = 15;
            RaisePropertyChanged("CurrentPercentage");


            //
            // Check if the device has wireless and connected via an ethernet cable.
            //
            bool bHaveWireless = InstallManager.DoesDeviceHaveWireless;

            CurrentPercentage = 20;
            RaisePropertyChanged("CurrentPercentage");

            Logger.LogVerbose("DoesDeviceHaveWireless: " + bHaveWireless.ToString(), LogCat.DeviceComm, LogVerb.High);
            if (!bHaveWireless)
            {
                NextPage = "DeviceNotWirelessPage";
                RaisePropertyChanged("WifiPreConfigComplete");
                return;
            }

            //
            // Check if ethernet cable is connected.
            //
            bool bEthernetCableConnected = InstallManager.IsEthernetCableConnected;

            Logger.LogVerbose("IsEthernetCableConnected: " + bEthernetCableConnected.ToString(), LogCat.DeviceComm, LogVerb.High);
            if (bEthernetCableConnected)
            {
                Logger.LogVerbose("Ethernet Cable Is Connected. Going to DisconnectEthernetPage.  ", LogCat.DeviceComm, LogVerb.High);

                NextPage = "DisconnectEthernetPage";
                RaisePropertyChanged("WifiPreConfigComplete");
                return;
            }

            //
            // Ok, we have wireless and we are not on an ethernet network.
            //
            CurrentPercentage = 30;
            RaisePropertyChanged("CurrentPercentage");
            if (InstallManager.IsDeviceAssociatedWithWifiNetwork)
            {
                Logger.LogVerbose("Device is already associated with wifi network", LogCat.DeviceComm, LogVerb.High);

                CurrentPercentage = 40;
                RaisePropertyChanged("CurrentPercentage");
                NextPage = AlreadyOnNetworkPathNextPage;
            }
            else
            {
                //  bring wireless radio online           
                CurrentPercentage = 35;
                RaisePropertyChanged("CurrentPercentage");
                ReturnStatusType returnStatus = InstallManager.TurnOnRadio();

                Logger.LogVerbose("TurnOnRadio" + returnStatus.ToString(), LogCat.DeviceComm, LogVerb.High);

                CurrentPercentage = 40;
                RaisePropertyChanged("CurrentPercentage");

                //  start the search for the pre-defined wireless networks
                NextPage = UndirectedScanPathNextPage;
            }

            //  the InstallManager's discovery list is a by-product of the discovery process.
            SetupWiFiDeviceList();

            RaisePropertyChanged("WifiPreConfigComplete");
        }


        #endregion

        #region Class Private methods

        void SetupWiFiDeviceList()
        {
            string EncryptString = null;

            bool ssidWasHidden = false;
            int ssidWasHiddenIndex = 0;

            List<WiFiNetworkArchitecture> discoveredWifiList = new List<WiFiNetworkArchitecture>();
            List<WiFiNetworkArchitecture> discoveredWifiListAreSupported = new List<WiFiNetworkArchitecture>();
            List<WiFiNetworkArchitecture> discoveredWifiListAreNotSupported = new List<WiFiNetworkArchitecture>();

            //  OS scan of local area may take several seconds.
            //  Not so strange that the IXVEVO device would take a similar time to collect its own discovery survey.
            int discoveryRetries = 0;
            do
            {
                discoveredWifiList = InstallManager.GetDiscoveredWifiNetworks();

                CurrentPercentage += 1;
                RaisePropertyChanged("CurrentPercentage");

                discoveryRetries++;

                if ((discoveryRetries <= MaxDiscoveryRetries) && (discoveredWifiList.Count == 0))
                    Thread.Sleep(2000);

            } while ((discoveryRetries <= MaxDiscoveryRetries) && (discoveredWifiList.Count == 0));


            CurrentPercentage = 50;
            RaisePropertyChanged("CurrentPercentage");

            if (discoveredWifiList.Count != 0)
            {
                //
                // Ruleset Categorization Block #1
                //
                foreach (WiFiNetworkArchitecture discoveredWifi in discoveredWifiList)
                {
                    switch (discoveredWifi.AccessPointEncryptionType)
                    {

                        case WiFiEncryptionType.None:
                            EncryptString = ResourceManagerService.GetResourceString("Resources", "strEncTypeNone");
                            if (String.IsNullOrEmpty(EncryptString))
                                EncryptString = "None";
                            break;

                        case WiFiEncryptionType.WEP:
                            EncryptString = ResourceManagerService.GetResourceString("Resources", "strEncTypeWEP");
                            if (String.IsNullOrEmpty(EncryptString))
                                EncryptString = "WEP";
                            break;

                        case WiFiEncryptionType.WPA_Enterprise:
                            EncryptString = ResourceManagerService.GetResourceString("Resources", "strEncTypeWPAEnterprise");
                            if (String.IsNullOrEmpty(EncryptString))
                                EncryptString = "WPA Enterprise";
                            break;

                        case WiFiEncryptionType.WPA_PSK:
                            EncryptString = ResourceManagerService.GetResourceString("Resources", "strEncTypeWPAPSK");
                            if (String.IsNullOrEmpty(EncryptString))
                                EncryptString = "WPA PSK";
                            break;

                        case WiFiEncryptionType.WPA2:
                            EncryptString = ResourceManagerService.GetResourceString("Resources", "strEncTypeWPA2");
                            if (String.IsNullOrEmpty(EncryptString))
                                EncryptString = "WPA2";
                            break;

                        case WiFiEncryptionType.WPA2_Enterprise:
                            EncryptString = ResourceManagerService.GetResourceString("Resources", "strEncTypeWPA2Enterprise");
                            if (String.IsNullOrEmpty(EncryptString))
                                EncryptString = "WPA2 Enterprise";
                            break;

                        default:
                            EncryptString = ResourceManagerService.GetResourceString("Resources", "strEncTypeUnknown");
                            if (String.IsNullOrEmpty(EncryptString))
                                EncryptString = "Unknown";
                            break;
                    }


                    //
                    // Check if we are looking at a hidden network.
                    //

                    if (discoveredWifi.IsSSIDHidden()) //get hidden ssid
                    {
                        discoveredWifi.SSIDDisplayString = HiddenSSID;
                        if (ssidWasHidden)
                        {
                            EncryptString = ResourceManagerService.GetResourceString("Resources", "strEncTypeUnknown");
                            if (String.IsNullOrEmpty(EncryptString))
                                EncryptString = "Unknown";

                            if (discoveredWifiList[ssidWasHiddenIndex].AccessPointSignalStrength < discoveredWifi.AccessPointSignalStrength)
                            {
                                discoveredWifiList[ssidWasHiddenIndex].AccessPointSignalStrength = discoveredWifi.AccessPointSignalStrength;
                            }

                            discoveredWifiList[ssidWasHiddenIndex].AccessPointEncryptionTypeString = EncryptString;
                            if (WiFiCompatibility.NotSupported == discoveredWifiList[ssidWasHiddenIndex].AccessPointCompatibility)
                            {
                                discoveredWifiList[ssidWasHiddenIndex].AccessPointCompatibility =
                                    discoveredWifi.AccessPointCompatibility;
                            }
                        }
                        else
                        {
                            discoveredWifi.AccessPointEncryptionTypeString = EncryptString;
                            ssidWasHiddenIndex = discoveredWifiList.IndexOf(discoveredWifi);
                            ssidWasHidden = true;
                        }
                    }
                    else
                    {
                        discoveredWifi.SSIDDisplayString = discoveredWifi.AccessPointSSID;
                        discoveredWifi.AccessPointEncryptionTypeString = EncryptString;
                        if (WiFiCompatibility.Supported == discoveredWifi.AccessPointCompatibility)
                        {
                            discoveredWifiListAreSupported.Add(discoveredWifi);
                        }
                        else
                        {
                            discoveredWifiListAreNotSupported.Add(discoveredWifi);
                        }
                    }
                }
            }

            // Append the hidden SSID entry after the supported ones if any
            if (ssidWasHidden)
            {
                discoveredWifiListAreSupported.Add(discoveredWifiList[ssidWasHiddenIndex]);
            }

            // Insert supported AP to the start of the list and unsupported ones to the end
            if (discoveredWifiListAreNotSupported.Count > 0)
            {
                discoveredWifiListAreSupported.AddRange(discoveredWifiListAreNotSupported);
            }

            InstallManager.CachedDiscoveredWifiList = discoveredWifiListAreSupported;

            CurrentPercentage = 60;
            RaisePropertyChanged("CurrentPercentage");

            CurrentPercentage = 70;
            RaisePropertyChanged("CurrentPercentage");
            InstallManager.SetCurrentWiFiNetwork();

            CurrentPercentage = 80;
            RaisePropertyChanged("CurrentPercentage");
        }

        #region Overrides

        /// <summary>
        /// Page is about to exit.  You can do cleanup and actions
        /// performed BEFORE you exit from this page.
        /// </summary>
        public override void OnPageExit()
        {
            if (!InstallManager.ConnectionState.CheckState(ConnectionStatusType.USB_NEEDS_SWITCH))
            {

                // Track that the install was successful.
                if (InstallManager.IsRebootNeeded)
                {
                    RaisePropertyChanged("RebootIsNeeded");
                }
                else
                {
                    //DO A TEMPORARY STATE CHANGE to trigger the Reboot OverlayVisibility in order to kick an event.  
                    SoftwareInstalled = true;
                    RaisePropertyChanged("SoftwareInstalled");
                    Thread.Sleep(2000);
                }

            }

            Logger.LogVerbose("Exiting Page: " + m_pageName, LogCat.UserInterface, LogVerb.High);
            base.OnPageExit();
        }

        /// <summary>
        /// Will check the validity of this page and allow any post processing.
        /// 
        /// NOTE: This method is being obsoleted as a safe step to remove its use since
        /// it is not a part of the core technology
        /// </summary>
        /// <returns>
        /// true indicates valid page
        /// false indicates invalid page
        /// </returns>
        internal override bool IsValid()
        {
            return true;
        }
        #endregion

        #endregion
    }

}
