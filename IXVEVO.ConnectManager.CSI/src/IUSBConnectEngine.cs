using System;
using IXVEVO.ConnectManager.CSI;
using IXVEVO.CommonTools.CSI;

namespace IXVEVO.ConnectManager.CSI
{
    /// <summary>
    /// interface to provide access to the main capabilities of
    /// the USB connect engine.
    /// </summary>
    public interface IUSBConnectEngine
    {
        /// <summary>
        /// Suppress microsoft USB stuff, the old driver, et cetera
        /// </summary>
        /// <returns></returns>
        ReturnStatusType SuppressPnP();

        /// <summary>
        /// Unsuppress all microsoft USB stuff etc.
        /// </summary>
        /// <returns></returns>
        ReturnStatusType UnsuppressPnP();

        /// <summary>
        /// is there a supported printing device on the USB port?
        /// </summary>
        /// <returns></returns>
        bool IsSupportedDeviceConnectedOnUSB();

        /// <summary>
        /// Removes the USB SOW_IO protocol and all USB printer endpoints
        /// </summary>
        /// <returns></returns>
        ReturnStatusType RemoveAllUSBEndPoints();

        /// <summary>
        /// removes the USB SOW_IO protocol
        /// </summary>
        /// <returns></returns>
        ReturnStatusType RemoveUsbSowIo();

        /// <summary>
        /// removes all the USB printer endpoints used during 
        /// SMI
        /// </summary>
        /// <returns></returns>
        ReturnStatusType RemovePrintEndPointsForSmartInstall();

        /// <summary>
        /// simple way to listen for PnP events
        /// </summary>
        /// <returns></returns>
        ReturnStatusType ListenForPnPEvents();

        /// <summary>
        /// meant to stop listening for PnP events on USB
        /// </summary>
        /// <returns></returns>
        ReturnStatusType StopListeningForPnPEvents();
        
        /// <summary>
        /// the number of seconds to wait for the install thread to end
        /// </summary>
        int ThreadTimeoutSeconds { get; set; }

        /// <summary>
        /// used to store and set the printer port name that this thread is installing, or
        /// that is "current"
        /// </summary>
        string CurrentPrinterPortName { get; set;  }

        /// <summary>
        /// status events
        /// </summary>
        event EventHandler StatusEvent;

        /// <summary>
        /// event that fires on a connect api callback
        /// </summary>
        event EventHandler PnPConnectStart;

        /// <summary>
        /// event that fires on a connect done api callback
        /// </summary>
        event EventHandler PnPConnectComplete;

        /// <summary>
        /// event that fires on a disconnect api callback
        /// </summary>
        event EventHandler PnPDisconnect;

        /// <summary>
        /// cancels the current action
        /// </summary>
        void Cancel();
    }
}
