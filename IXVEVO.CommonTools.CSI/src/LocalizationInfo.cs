/*
 * Chooses localization settings from the current thread's culture and a list of supported
 * languages. LCID maps the system LCID onto a supported one, accepting regional variants through
 * MatchCompatibleLCID and otherwise falling back to 1033. TwoLetterISOLanguageName and
 * FourLetterLanguageCountryName build short codes from the culture with a few language
 * substitutions, and GetLocalizedFileName uses those codes to pick a localized file on disk.
 * SupportedLanguages must be assigned first; otherwise the three properties, and
 * GetLocalizedFileName through them, throw ApplicationException.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using IXVEVO.CommonTools.CSI;

namespace IXVEVO.CommonTools.CSI
{
    public class LocalizationInfo : ILocalizationInfo
    {
        private ILogger m_logger;
        /// <summary>
        /// May be null; LCID then creates a GetSystemLCID on first use and keeps it.
        /// </summary>
        private IGetSystemLCID m_getSysLCID;

        public LocalizationInfo(ILogger logger, IGetSystemLCID getSysLCID)
        {
            m_logger = logger;
            m_getSysLCID = getSysLCID;
        }

        List<HPLocalizationLanguageType> _supportedLanguages;

        public List<HPLocalizationLanguageType> SupportedLanguages
        {
            get { return _supportedLanguages; }
            set { _supportedLanguages = value; }
        }

        /// <summary>
        /// An exact match with any supported LCID returns at once. Otherwise every non-zero result
        /// from MatchCompatibleLCID overwrites the fallback, so the last compatible entry in list
        /// order wins; with none, or with an empty list, 1033 is returned. Example: system 2055
        /// with supported {1033, 1031}: 1033 neither matches nor is compatible, then 1031 accepts
        /// 2055, so 1031 is returned.
        /// </summary>
        public int LCID
        {
            get
            {
                if (SupportedLanguages.IsNotNull())
                {
                    if (m_getSysLCID == null)
                    {
                        m_getSysLCID = new GetSystemLCID();
                    }
                    int currentLCID = m_getSysLCID.GetSysLCID();
                    int defaultLCID = 1033; // en

                    m_logger.LogInfo("CurrentLCID of the System: " + currentLCID, LogCat.Localization);

                    foreach (HPLocalizationLanguageType supportedLanguage in SupportedLanguages)
                    {
                        // The cast is checked at run time; a GetAttr result of another type throws
                        // InvalidCastException.
                        HPLocalizationLanguageTypeAttr attribute = (HPLocalizationLanguageTypeAttr) supportedLanguage.GetAttr();
                        int suppLCID = attribute.LCID;
                        if (currentLCID == suppLCID)
                        {
                            m_logger.LogInfo("Found an exact match in the Localization Language List: " + currentLCID, LogCat.Localization);
                            return currentLCID; // Found exact match.  Return.
                        }

                        int matchedLCID = MatchCompatibleLCID(currentLCID, suppLCID);
                        if (matchedLCID != 0)
                        {
                            defaultLCID = matchedLCID;
                        }
                    }

                    m_logger.LogInfo("Returning LCID: " + defaultLCID, LogCat.Localization);
                    return defaultLCID;
                }
                else
                {
                    throw new ApplicationException("SupportedLanguages List is not set.");
                }
            }
        }

        /// <summary>
        /// Only checks that SupportedLanguages is set; the code comes from the current thread
        /// culture, not from the list, so it can name a language the list lacks.
        /// </summary>
        public String TwoLetterISOLanguageName
        {
            get
            {
                if (SupportedLanguages.IsNotNull())
                {
                    return GetLanguageString();
                }
                else
                {
                    throw new ApplicationException("SupportedLanguages List is not set.");
                }
            }
        }

        /// <summary>
        /// Joins the language and country codes without a separator: de-DE gives "deww", zh-SG
        /// gives "zhcn" and zh-HK gives "zhtw".
        /// </summary>
        public String FourLetterLanguageCountryName
        {
            get
            {
                if (SupportedLanguages.IsNotNull())
                {
                    return GetLanguageString() + GetCountryString();
                }
                else
                {
                    throw new ApplicationException("SupportedLanguages List is not set.");
                }
            }
        }

        /// <summary>
        /// Searches filePath and all subfolders for names containing fileNameSubString, then takes
        /// the first that ends with fileExtension and contains "_" plus the four-letter code, else
        /// the first containing "_" plus the two-letter code, else defaultFileName. Example: with
        /// culture fr-FR the markers are "_frww" and "_fr". The tests apply to the full path,
        /// folders included, and which of several matches comes first follows the order
        /// Directory.GetFiles returns.
        /// </summary>
        public String GetLocalizedFileName(String filePath, String fileNameSubString, String fileExtension, String defaultFileName)
        {
            // Both codes are computed before any argument check, so an unset SupportedLanguages
            // throws here even when defaultFileName is empty.
            String locFour = "_" + FourLetterLanguageCountryName;
            String locTwo = "_" + TwoLetterISOLanguageName;
            String fileNameToUse = defaultFileName;

            if (!String.IsNullOrEmpty(defaultFileName))
            {
                if (filePath.IsNotNull() && fileNameSubString.IsNotNull() && fileExtension.IsNotNull())
                {
                    try
                    {
                        // Only DirectoryNotFoundException is caught below; other I/O or argument
                        // errors from the search reach the caller.
                        String[] allFilesNames = Directory.GetFiles(filePath, "*" + fileNameSubString + "*", SearchOption.AllDirectories);

                        // first find localized with four letter code
                        bool localizedFound = false;
                        foreach (String fn in allFilesNames)
                        {
                            // EndsWith with a single string argument is case-sensitive, so ".TXT"
                            // does not match ".txt".
                            if (fn.EndsWith(fileExtension))
                            {
                                if (fn.Contains(locFour))
                                {
                                    fileNameToUse = fn;
                                    localizedFound = true;
                                    break;
                                }
                            }
                        }

                        // then try two letter code
                        if (!localizedFound)
                        {
                            foreach (String fn in allFilesNames)
                            {
                                if (fn.EndsWith(fileExtension))
                                {
                                    if (fn.Contains(locTwo))
                                    {
                                        fileNameToUse = fn;
                                        localizedFound = true;
                                        break;
                                    }
                                }
                            }
                        }

                        if (!localizedFound)
                        {
                            m_logger.LogWarning("    Localized file not found.  Using default.", LogCat.Unknown);
                        }
                    }
                    catch (DirectoryNotFoundException)
                    {
                        m_logger.LogWarning("Exception occured searching for localized file.  Check path specification.", LogCat.Unknown);
                    }
                }
                else
                {
                    // At least one of the parameters was null
                    m_logger.LogWarning("Invalid file name search parameters.  Using default file.", LogCat.Unknown);
                }
                // Every path through this branch that does not throw ends here, returning either a
                // localized match or defaultFileName.
                return fileNameToUse;
            }
            else
            {
                // Unlike a null search parameter, which falls back to the default, a null or empty
                // default is logged as an error and thrown.
                m_logger.LogError("Default file name can not be null or empty.", LogCat.Unknown);
                throw new ApplicationException("Default file name can not be null or empty.");
            }
        }

        /// <summary>
        /// Lowercases the current culture's two-letter ISO language name, mapping both Norwegian
        /// codes nb and nn to "no" and Ukrainian "uk" to "ru".
        /// </summary>
        private String GetLanguageString()
        {
            CultureInfo currentCulture = Thread.CurrentThread.CurrentCulture;
            String twoLetterISOLanguageName = currentCulture.TwoLetterISOLanguageName.ToLowerInvariant();

            if (twoLetterISOLanguageName.Equals("nb") || twoLetterISOLanguageName.Equals("nn"))
            {
                m_logger.LogInfo("Special case for Norweigian encountered.  Using lang=no", LogCat.Unknown);
                twoLetterISOLanguageName = "no";
            }
            else if (twoLetterISOLanguageName.Equals("uk"))
            {
                m_logger.LogInfo("Special case for Ukrainian encountered.  Using lang=ru", LogCat.Unknown);
                twoLetterISOLanguageName = "ru";
            }
            return twoLetterISOLanguageName;
        }

        /// <summary>
        /// Returns "ww" for every language except Chinese. For zh it defaults to "tw" and switches
        /// to "cn" only when the culture's region part is cn, chs, sg or sgp, so zh-HK and zh-MO
        /// stay "tw".
        /// </summary>
        private String GetCountryString()
        {
            String country = "ww";

            // Check for language special cases
            // Special case for "zh"
            if (GetLanguageString().Equals("zh"))
            {
                country = "tw";
                // GetCurrentCountry is evaluated again for each comparison; it depends only on the
                // current culture, so every call gives the same answer.
                if (GetCurrentCountry().ToLowerInvariant().Equals("cn") || (GetCurrentCountry().ToLowerInvariant().Equals("chs")) || 
                    GetCurrentCountry().ToLowerInvariant().Equals("sg") || GetCurrentCountry().ToLowerInvariant().Equals("sgp"))
                {
                    country = "cn";
                }
            }

            return country;
        }

        /// <summary>
        /// Takes the text after the first hyphen of the culture name, so "zh-CN" gives "cn". The
        /// name must contain a hyphen, because reading index 1 of the split throws
        /// IndexOutOfRangeException otherwise.
        /// </summary>
        private String GetCurrentCountry()
        {
            String currentCountry = String.Empty;
            CultureInfo currentCulture = Thread.CurrentThread.CurrentCulture;
            String cultureName = currentCulture.Name;
            currentCountry = cultureName.Split('-')[1].ToLowerInvariant();
            return currentCountry;
        }

        /// <summary>
        /// Returns supportedLCID when currentLCID is one of the variants listed for it, and 0
        /// otherwise, including for any supportedLCID without a branch here, such as 1033. The
        /// branches list only variants, not supportedLCID itself, because LCID handles exact
        /// matches before calling this. Example: supported 1036 with current 3084 returns 1036;
        /// with current 1031 it returns 0.
        /// </summary>
        private Int32 MatchCompatibleLCID(int currentLCID, int supportedLCID)
        {
            int defaultLCID = 0;
            // Arabic
            if (supportedLCID == 1025)
            {
                // Fifteen variant LCIDs map onto 1025.
                if (currentLCID == 2049 || currentLCID == 3073 || currentLCID == 4097 ||
                    currentLCID == 5121 || currentLCID == 6145 || currentLCID == 7169 ||
                    currentLCID == 8193 || currentLCID == 9217 || currentLCID == 10241 ||
                    currentLCID == 11265 || currentLCID == 12289 || currentLCID == 13313 ||
                    currentLCID == 14337 || currentLCID == 15361 || currentLCID == 16385)
                {
                    defaultLCID = supportedLCID;
                }
            }
            // Italian
            else if (supportedLCID == 1040)
            {
                if (currentLCID == 2064)
                {
                    defaultLCID = supportedLCID;
                }
            }
            // Portuguese
            // Brazilian
            else if (supportedLCID == 1046)
            {
                if (currentLCID == 2070)
                {
                    defaultLCID = supportedLCID;
                }
            }
            // Romanian
            else if (supportedLCID == 1048)
            {
                if (currentLCID == 2072)
                {
                    defaultLCID = supportedLCID;
                }
            }
            // Russian
            else if (supportedLCID == 1049)
            {
                if (currentLCID == 2073 || (currentLCID == 1058))
                {
                    defaultLCID = supportedLCID;
                }
            }
            // Serbian
            else if (supportedLCID == 3098)
            {
                if (currentLCID == 2074)
                {
                    defaultLCID = supportedLCID;
                }
            }
            // Spanish
            else if (supportedLCID == 1034)
            {
                // Twenty-one LCIDs map onto 1034.
                if (currentLCID == 3082 || currentLCID == 2058 ||
                    currentLCID == 4106 || currentLCID == 5130 || currentLCID == 6154 ||
                    currentLCID == 7178 || currentLCID == 8202 || currentLCID == 9226 || 
                    currentLCID == 10250 || currentLCID == 11274 || currentLCID == 12298 || 
                    currentLCID == 13322 || currentLCID == 14346 || currentLCID == 15370 || 
                    currentLCID == 16394 || currentLCID == 17418 || currentLCID == 18442 || 
                    currentLCID == 19466 || currentLCID == 20490 || currentLCID == 1110 ||
                    currentLCID == 1069)
                {
                    defaultLCID = supportedLCID;
                }
            }
            /*
             German
            1031 - de_DE - German (Germany)
            2055 - de_CH - German (Switzerland)
            3079 - de_AT - German (Austria)
            4103 - de_LU - German (Luxembourg)
            5127 - de_LI - German (Liechtenstein)
             */ 
            else if (supportedLCID == 1031)
            {
                if (currentLCID == 2055 || currentLCID == 3079 ||
                    currentLCID == 4103 || currentLCID == 5127)
                {
                    defaultLCID = supportedLCID;
                }
            }
            /*
             French
             1036 - fr_FR - French (France)
             2060 - fr_BE - French (Belgium)
             3084 - fr_CA - French (Canada)
             4108 - fr_CH - French (Switzerland)
             5132 - fr_LU - French (Luxembourg)
             6156 - fr_MC - French (Monaco)
             */ 
            else if (supportedLCID == 1036)
            {
                if (currentLCID == 2060 || currentLCID == 3084 ||
                    currentLCID == 5132 || currentLCID == 4108 || currentLCID == 6156)
                {
                    defaultLCID = supportedLCID;
                }
            }
            /*
             Dutch
            1043	nl_NL	Dutch - Netherlands
            2067	nl_BE	Dutch - Belgium
             */ 
            else if (supportedLCID == 1043)
            {
                if (currentLCID == 2067)
                {
                    defaultLCID = supportedLCID;
                }
            }
            /*
             Norwegian
            1044	nb_NO	Norwegian, Bokmål - Norway
            2068	nn_NO	Norwegian, Nynorsk - Norway
             */
            else if (supportedLCID == 1044)
            {
                if (currentLCID == 2068)
                {
                    defaultLCID = supportedLCID;
                }
            }
            // Swedish
            // 1053	sv_SE	Swedish - Sweden
            // 2077	sv_FI	Swedish - Finland
            else if (supportedLCID == 1053)
            {
                if (currentLCID == 2077)
                {
                    defaultLCID = supportedLCID;
                }
            }
            // Korean
            else if (supportedLCID == 1042)
            {
                if (currentLCID == 2066)
                {
                    defaultLCID = supportedLCID;
                }
            }
            /*
             Simplified Chinese
            2052	zh_CN	Chinese - People's Republic of China
            4100	zh_SG	Chinese - Singapore
             */ 
            else if (supportedLCID == 2052)
            {
                if (currentLCID == 4100)
                {
                    defaultLCID = supportedLCID;
                }
            }
            /*
             Traditional Chinese
            1028	zh_TW	Chinese - Taiwan
            3076	zh_HK	Chinese - Hong Kong SAR
            5124	zh_MO	Chinese - Macao SAR
            */ 
            else if (supportedLCID == 1028)
            {
                if (currentLCID == 3076 || currentLCID == 5124)
                {
                    defaultLCID = supportedLCID;
                }
            }

            return defaultLCID;
        }
    }
}
