/*
 * Generic factory that produces a T through CreateInstance.
 */
namespace IXVEVO.CommonTools.CSI
{
    public interface ISingletonInstanceCreator<T>
    {
        T CreateInstance();
    }
}
