/*
 * Gathers integer result codes as public constants, so callers compare against names instead of
 * literals.
 */
namespace IXVEVO.CommonTools.CSI
{
    public class PrintUIDLLErrorCodes
    {
        public const int ERROR_SUCCESS = 0;
        public const int ERROR_UNKNOWN_PRINTER_DRIVER = 1797;
        public const int ERROR_PRINTER_DRIVER_IN_USE = 3001;
        public const int ERROR_REMOTE_PROCEDURE_CALL_FAILED = 0x6BE;
        public const int ERROR_RPC_SERVER_UNAVAILABLE = 0x6BA;
    }
}
