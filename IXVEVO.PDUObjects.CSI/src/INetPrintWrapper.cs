/*
 * Declares a two-step wrapper around an external executable. Setup takes the executable and
 * printer details and builds a command, and Execute runs it. The properties expose what Setup
 * stored.
 */
namespace IXVEVO.PDUObjects.CSI
{
    using IXVEVO.CommonTools.CSI;

    public interface INetPrintWrapper
    {
        string ExecutableName { get; }

        string ExecutablePath { get; }

        string Command { get; }

        ReturnStatusType Setup(string executablePath,
                               string executableName,
                               string printerPortName,
                               string printDriverInf,
                               string printDriverName,
                               string ipV4Address,
                               string usbID,
                               string hardwareAddress,
                               string hostName);

        ReturnStatusType Execute();
    }
}
