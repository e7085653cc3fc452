/*
 * A named user interface whose Start returns an int.
 */
namespace IXVEVO.CommonTools.CSI
{
    public interface IUserInterface
    {
        string Name {get;}
        int Start();
    }
}
