namespace IXVEVO.CommonTools.CSI
{
    /// <summary>
    /// Provides look-up capabilities based on one key to another key's string value
    /// </summary>
    public interface IStringLookup
    {
        /// <summary>
        /// Gets the specified string (value).
        /// This method also handles nested string values (a value which contains another set of keys within itself)
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>string</returns>
        string GetString(string key);

        /// <summary>
        /// Gets the current locale string
        /// </summary>
        /// <value></value>
        string CurrentLocale { get; }

        /// <summary>
        /// Gets/Sets the new locale to use to find the string value
        /// </summary>
        /// <value></value>
        string NewLocale { set; get; }
    }
}
