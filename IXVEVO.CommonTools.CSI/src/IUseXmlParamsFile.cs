/*
 * Reports through UseFile whether an XML parameters file is used.
 */
namespace IXVEVO.CommonTools.CSI
{
    public interface IUseXmlParamsFile
    {
        bool UseFile { get; }
    }
}
