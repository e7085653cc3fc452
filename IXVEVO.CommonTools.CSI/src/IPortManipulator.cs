/*
 * Deletes a port by name and reports success as a bool.
 */
namespace IXVEVO.CommonTools.CSI
{
    public interface IPortManipulator
    {
        bool DeletePort(string portName);
    }
}
