/*
 * Current language codes, a settable list of supported languages, and localized file-name lookup
 * with a default name to fall back on.
 */
using System.Collections.Generic;

namespace IXVEVO.CommonTools.CSI
{
    public interface ILocalizationInfo
    {
        List<HPLocalizationLanguageType> SupportedLanguages { get; set; }

        int LCID { get; }
        string TwoLetterISOLanguageName { get; }
        string FourLetterLanguageCountryName { get; }
        string GetLocalizedFileName(string filePath, string fileNameSubString, string fileExtension, string defaultFileName);
    }
}
