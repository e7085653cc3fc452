/*
 * Returns web registration URL parameters for a printer friendly name.
 */
namespace IXVEVO.CommonTools.CSI
{
    public interface IWebRegUrlParams
    {
        string GetWebRegUrlParams(string printerFiendlyName);
    }
}
