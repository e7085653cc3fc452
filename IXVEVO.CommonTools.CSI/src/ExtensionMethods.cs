using System;
using System.Linq;
using System.Reflection;

namespace IXVEVO.CommonTools.CSI
{
    public static class ExtensionMethods
    {
        public static bool IsNull(this object o)
        {
            return o == null;
        }

        public static bool IsNotNull(this object o)
        {
            return o != null;
        }

        public static bool ContainsCaseInsensitive(this string s, string sub)
        {
            return s.IndexOf(sub, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// Returns the EnumAttr on the enum member, or null. Aliases share a value with the member
        /// that carries the attribute, so every field of that value is searched.
        /// </summary>
        public static EnumAttr GetAttr(this Enum e)
        {
            return e.GetType().GetFields(BindingFlags.Public | BindingFlags.Static)
                .Where(f => f.GetValue(null).Equals(e))
                .SelectMany(f => f.GetCustomAttributes(typeof(EnumAttr), false).Cast<EnumAttr>())
                .FirstOrDefault();
        }
    }
}
