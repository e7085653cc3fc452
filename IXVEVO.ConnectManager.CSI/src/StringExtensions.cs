using System;

namespace IXVEVO.ConnectManager.CSI
{
    /// <summary>
    /// Class to hold string extensions, such as ContainsIgnorCase for our string containment and capitalization issues
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// Checks whether source contains toCheck, ignoring case
        /// </summary>
        /// <param name="source"></param>
        /// <param name="toCheck"></param>
        /// <returns></returns>
        public static bool ContainsIgnoreCase(this string source, string toCheck)
        {
            // Ordinal comparison is culture-independent. An empty toCheck returns true, and a null
            // argument throws.
            return source.IndexOf(toCheck, StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}
