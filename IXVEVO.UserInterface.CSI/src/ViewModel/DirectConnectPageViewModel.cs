/*
 * Backs the direct (USB) connection page, plus a binding converter for connection state flags.
 * OnPageLoad copies the selection and state from InstallManager, then SetupForPnP takes one of
 * three paths by PnP progress: complete, in progress, or not started, which subscribes to PnP
 * events. OnDirectConnectPagePartLoaded switches an already connected smart install device over,
 * and OnPageExit drops both PnP subscriptions and resets the flags so the next visit starts fresh.
 */
using System;
using System.Windows.Data;
using Caliburn.PresentationFramework.Actions;
using IXVEVO.CommonTools.CSI;
using IXVEVO.CommonTypes.CSI;

namespace IXVEVO.UserInterface.CSI.ViewModel
{
    /// <summary>
    /// One-way converter: the binding parameter holds ConnectionStatusType names joined by '|',
    /// which are OR'ed into one flag value and checked against the bound state. Example:
    /// "Network|SelectedWireless" combines both flags before CheckState is called.
    /// </summary>
    [ValueConversion(typeof(IConnectionState), typeof(bool))]
    public class ConnectionStateConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            IConnectionState connectionState = (IConnectionState)value;
            ConnectionStatusType connType = (ConnectionStatusType) 0;
            // A null or non-string parameter, or a name that is not a ConnectionStatusType member
            // (Enum.Parse throws ArgumentException), makes the conversion throw.
            String[] paraStringArray = ((String)parameter).Split('|');
            foreach (String s in paraStringArray)
            {
                connType = connType | (ConnectionStatusType)Enum.Parse(typeof(ConnectionStatusType), s);
            }

            return connectionState.CheckState(connType);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Returning null means the converter supports only one-way bindings.
            return null;
        }
    }

    public class DirectConnectPageViewModel : CSIPageViewModelBase
    {
        /// <summary>
        /// Starts as USB, but OnPageLoad overwrites it with InstallManager.ConnectionSelection.
        /// </summary>
        private DeviceConnectionType m_deviceConnectionType = DeviceConnectionType.USB;
        private IConnectionState m_connectionState;
        
        /// <summary>
        /// Constructor
        /// </summary>
        public DirectConnectPageViewModel()
        {
            HasNextEnabled = false;
            HasBackEnabled = true;
            InstallPhase = InstallPhaseType.ConnectTheDevice;
            DeviceConnectionDetected = false;
            m_pageName = "DirectConnectPage";
        }

        public void SkipConnectUSB(bool skipConnectUSB)
        {
            // Checked shows and enables Next; unchecked hides it (opacity 0) and disables it.
            // SetupForPnP calls this with false while PnP is in progress.
            if (skipConnectUSB)
            {
                NextButtonOpacity = 1.0f;
                HasNextEnabled = true;
                RaisePropertyChanged("SkipConnectUSB");
                RaisePropertyChanged("EnableNext");
            }
            else
            {
                NextButtonOpacity = 0.0f;
                HasNextEnabled = false;
                RaisePropertyChanged("NoSkipConnectUSB");
                RaisePropertyChanged("DisableNext");
            }
        }

        public bool ShouldSkipCheckBoxBeVisibile
        {
            get
            {
                // Shown only when the product allows skipping PnP and no device connection has
                // been detected yet.
                if (InstallManager.ProductInfo.ShowSkipPnPCheckbox && !DeviceConnectionDetected)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        public bool ShouldUSBSOWTextBeVisibile
        {
            get
            {
                // True only for a wireless selection with no smart install device connected; the
                // device check runs again on every read.
                if (m_deviceConnectionType == DeviceConnectionType.Wireless)
                {
                    if (!InstallManager.IsSmartInstallDeviceConnected(false))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public DeviceConnectionType DeviceConnType
        {
            get { return m_deviceConnectionType; }
            set { m_deviceConnectionType = value; }
        }

        #region Properties
        public IConnectionState ConnectionState
        {
            get { return m_connectionState; }
            set { m_connectionState = value; }
        }
        #endregion
        internal override bool IsValid()
        {
            return true;
        }

        public void PreviousPageOverride()
        {
            PreviousPage = "ConnectionChoicePage";
        }

        public override void OnPageExit()
        {
            // Both PnP events are unsubscribed and detection and buttons are reset, so the page
            // starts from scratch when shown again.
            UnSubscribeToPnPDisconnectEvents();
            UnSubscribeToPnPConnectEvents();

            DeviceConnectionDetected = false;
            RaisePropertyChanged("DeviceConnectionDetected");
            HasBackEnabled = true;
            HasNextEnabled = false;
            base.OnPageExit();
        }

        public override void OnPageLoad()
        {
            try
            {
                if (InstallManager != null)
                {
                    m_deviceConnectionType = InstallManager.ConnectionSelection;
                    ConnectionState = InstallManager.ConnectionState;
                    
                    // A detected smart install device marks the choice as wireless before PnP
                    // setup runs.
                    if (ConnectionState.CheckState(ConnectionStatusType.SmartInstallDetected))
                    {
                        ConnectionState.AddState(ConnectionStatusType.SelectedWireless);
                    }

                    SetupForPnP();

                    // Back is disabled when the manager reports USB as the only connection.
                    if (InstallManager.HasOnlyUSBConnection)
                    {
                        HasBackEnabled = false;
                        RaisePropertyChanged("DisableBack");
                    }
                }
                else
                {
                    // Thrown inside the try, so it is caught just below and only logged;
                    // base.OnPageLoad still runs.
                    throw new ApplicationException("DirectConnectPageView: " + "Install Manager not initialized");
                }
            }
            catch (Exception exception)
            {
                Logger.LogError(exception, LogCat.UserInterface);
            }

            base.OnPageLoad();
        }

        /// <summary>
        /// Caliburn runs this as an asynchronous action and blocks interaction until it ends.
        /// DeviceConnectionDetected takes the switch result, while any exception sets
        /// DeviceConnectionFailure instead; both are raised through the expression overload.
        /// </summary>
        [AsyncAction(BlockInteraction = true)]
        public void OnDirectConnectPagePartLoaded()
        {
            if (InstallManager.IsSmartInstallDeviceConnected(false))
            {
                try
                {
                    Logger.LogVerbose("Smart install device was connected", LogCat.UserInterface, LogVerb.Verbose);
                    DeviceConnectionDetected = InstallManager.SwitchConnectedSmartInstallDevice();
                    this.RaisePropertyChanged(m_ => m_.DeviceConnectionDetected);
                    Logger.LogVerbose("Smart install device switch = " + DeviceConnectionDetected, LogCat.UserInterface, LogVerb.Verbose);
                }
                catch
                {
                    DeviceConnectionFailure = true;
                    this.RaisePropertyChanged(m_ => m_.DeviceConnectionFailure);
                }
            }
        }

        private void SetupForPnP()
        {
            // Complete shows 100 percent and success; in progress marks the device detected and
            // disables Next through SkipConnectUSB(false); not started subscribes to both events
            // and, only for USB-only installs, asks the manager to start listening.
            if (InstallManager.IsPnPComplete)
            {
                //Plug and Play has completed
                Logger.LogVerbose("Plug and Play is already complete.", LogCat.UserInterface, LogVerb.Verbose);
                CurrentPercentage = 100;
                RaisePropertyChanged("CurrentPercentage");
                DeviceConnectionCompleteSuccess = true;
                RaisePropertyChanged("DeviceConnectionCompleteSuccess");
                RaisePropertyChanged("PnPCompleteAutoContinue");
            }
            else if (InstallManager.IsPnPStarted && !InstallManager.IsPnPComplete)
            {
                // PnP has started, but has not completed.  Continue to Listen for PnP Events.
                Logger.LogVerbose("Plug and Play has started, but has not completed.  Continue to Listen for PnP Events.", LogCat.UserInterface, LogVerb.Verbose);
                DeviceConnectionDetected = true;
                SkipConnectUSB(false);
                RaisePropertyChanged("DeviceConnectionDetected");
                RaisePropertyChanged("DisableBack");
            }
            else
            {
                // PnP has not Started.  Listen for PnP Events to begin.
                Logger.LogVerbose("Plug and Play has not started.  Listen for PnP Events.", LogCat.UserInterface, LogVerb.Verbose);
                SubscribeToPnPConnectEvents();
                SubscribeToPnPDisconnectEvents();

                if (InstallManager.HasOnlyUSBConnection)
                {
                    InstallManager.ListenForPnPEvents();
                }
            }
        }

        public void ListenForPnPEvents()
        {
            try
            {
                // Subscribes to connect events only, not disconnect, and discards the manager's
                // return status; exceptions are logged, not rethrown.
                Logger.LogVerbose("YOU SHOULD NEVER SEE THIS IN A LOG FROM A NORMAL INSTALL", LogCat.UserInterface, LogVerb.Verbose);
                Logger.LogVerbose("ListenForPnPEvents() started", LogCat.UserInterface, LogVerb.Verbose);
                SubscribeToPnPConnectEvents();
                ReturnStatusType pnpRet = InstallManager.ListenForPnPEvents();
            }
            catch (Exception exception)
            {
                Logger.LogError(exception, LogCat.UserInterface);
            }
        }
    }
}
