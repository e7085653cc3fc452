/*
 * Declares the same Setup-then-Execute pattern as INetPrintWrapper, but with scan-specific
 * arguments.
 */
namespace IXVEVO.PDUObjects.CSI
{
    using IXVEVO.CommonTools.CSI;

    /// <summary>
    /// An interface for invoking NetScan SetTopC tool
    /// </summary>
    public interface INetScanWrapper
    {
        #region Public Properties

        string ExecutableName { get; }

        string ExecutablePath { get; }

        string Command { get; }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Arguments are positional and ordered differently from INetPrintWrapper.Setup.
        /// NetScanInstallHandler passes the driver-store INF path and the literal "&amp;IP_SCAN",
        /// and calls Execute only after FinishedSuccess.
        /// </summary>
        ReturnStatusType Setup(string executablePath,
                               string executableName,
                               string scanDriverInf,
                               string usbID,
                               string hostName,
                               string ipV4Address,
                               string hardwareAddress,
                               string ipScanValue);

        ReturnStatusType Execute();

        #endregion Public Methods
    }
}
