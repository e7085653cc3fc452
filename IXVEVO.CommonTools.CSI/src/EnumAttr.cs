using System;

namespace IXVEVO.CommonTools.CSI
{
    /// <summary>
    /// Base of the attributes that carry data on enum members; read back with GetAttr().
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public abstract class EnumAttr : Attribute
    {
    }
}
