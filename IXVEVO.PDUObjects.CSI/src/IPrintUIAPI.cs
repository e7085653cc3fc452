/*
 * Declares one call that takes a command-line string and returns an int.
 */
namespace IXVEVO.PDUObjects.CSI
{
    public interface IPrintUIAPI
    {
        int PrintUIEntry(string commandLine);
    }
}
