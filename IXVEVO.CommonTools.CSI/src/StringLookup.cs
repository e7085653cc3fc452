using System;
using System.Globalization;
using System.Resources;
using System.Threading;
using HPTools.Logging;

namespace IXVEVO.CommonTools.CSI
{
    // Purpose:  Gets a string from a resx file
    // Typical Use Cases:
    //      1.  UI or Logic code needs a string
    //      2.  UI or Logic sends a key,
    //      3.  We look up the resource using the .NET ResourceManager class
    //          and the current culture (i.e., locale)
    //      4.  We return the string
    //      5.  If an error occurs or the key doesn't exist, we return null

    public class StringLookup : IStringLookup
    {
        #region Member Variables

        private readonly ILogger m_logger;
        private readonly ResourceManager m_resourceManager;
        private readonly IInstanceResources m_instanceResources;

        #endregion

        #region Public Properties

        /// <summary>
        /// Lowercase culture name used for every lookup. It changes only inside GetString.
        /// </summary>
        public string CurrentLocale { get; private set; }

        /// <summary>
        /// A requested locale. It takes effect on the next GetString call, compared without regard
        /// to case.
        /// </summary>
        public string NewLocale { get; set; }

        #endregion


        #region Construction and Initialization

        public StringLookup(IStringLookupResourceManager stringLookupRm, IInstanceResources instanceResources, ILogger logger)
        {
            // Both start from the thread culture at construction and do not follow later changes
            // to it. An empty culture name becomes "en" on the first lookup.
            CurrentLocale = Thread.CurrentThread.CurrentCulture.Name.ToLowerInvariant();
            NewLocale = Thread.CurrentThread.CurrentCulture.Name.ToLowerInvariant();
            m_resourceManager = stringLookupRm.ResourceManager;
            m_instanceResources = instanceResources;
            m_logger = logger;
        }

        #endregion


        #region Public Methods

        /// <summary>
        /// Built-in resources win over app-specific ones. Returns null for a null key, or when
        /// neither source has it. A resource manager exception is logged and the app-specific
        /// lookup is tried next.
        /// </summary>
        public string GetString(string key)
        {
            string string_result = null;

            CheckForNewLocale();

            if (key != null)
            {
                // First, look in the main Core localization file included in the assembly
                if (m_resourceManager != null)
                {
                    try
                    {
                        // A neutral name such as "en" becomes a specific culture, and
                        // ResourceManager then falls back through the parent cultures.
                        CultureInfo culture = CultureInfo.CreateSpecificCulture(CurrentLocale);
                        string_result = m_resourceManager.GetString(key, culture);
                    }
                    catch (Exception ex)
                    {
                        m_logger.LogError("Exception thrown when calling ResourceManager.GetString()" + ex.Message, LogCat.Localization);
                    }
                }

                // ... and then look in the app-specific localization file, if necessary
                if (string_result == null)
                {
                    if (m_instanceResources != null)
                    {
                        string_result = m_instanceResources.GetString(key, CurrentLocale);

                        if (string_result == null)
                        {
                            // Logged only when app-specific resources exist, so a miss with none
                            // configured returns null without a warning.
                            m_logger.LogWarning("Key not found in either localization file: " + key, LogCat.Localization);
                        }
                    }
                }
            }

            return string_result;
        }
        #endregion


        #region Private Methods

        /// <summary>
        /// A null or empty NewLocale resets both locales to "en". Otherwise CurrentLocale takes the
        /// lowercased NewLocale.
        /// </summary>
        private void CheckForNewLocale()
        {
            if (NewLocale.IsNotNull() && !NewLocale.Equals(string.Empty))
            {
                if (!NewLocale.ToLowerInvariant().Equals(CurrentLocale.ToLowerInvariant()))
                {
                    CurrentLocale = NewLocale.ToLowerInvariant();
                }
            }
            else
            {
                // When we get to this point a default locale wasn't defined in 
                // the environment so we use a default one now..
                NewLocale = "en";
                CurrentLocale = "en";
            }
        }

        #endregion
    }
}
