namespace IXVEVO.PDUObjects.CSI
{
    /// <summary>
    /// A software PDU for SWInstallPDUEngine: the phase action lists of InstallablePDU, filled by
    /// its Setup.
    /// </summary>
    public class SWInstallPDU : InstallablePDU
    {
    }
}
