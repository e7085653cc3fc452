/*
 * Loads localized strings from the instance resources XML and looks them up by key and locale. The
 * constructor deserializes the stream into the XML types and copies each language and its entries
 * into LanguageResource and StringResource objects kept in a list. GetString then reduces the
 * locale to a language code, scans that list, and falls back to English. Any exception while
 * loading is logged and swallowed, leaving the list null, and then every lookup returns null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using IXVEVO.XMLSchemaObjects.CSI;

namespace IXVEVO.CommonTools.CSI
{
    public class InstanceResources : IInstanceResources
    {
        private readonly ILogger m_logger;
        private List<LanguageResource> m_languageResourceList;

        public InstanceResources(InstanceResourcesFileStream instanceResourcesFileStream, ILogger logger)
        {
            try
            {
                // Assigned first inside the try so the catch block can still log any failure that
                // follows.
                m_logger = logger;
                XmlSerializer serializer = new XmlSerializer(typeof(InstanceResourcesXML));

                var instanceResourcesXML = (InstanceResourcesXML)serializer.Deserialize(instanceResourcesFileStream.GetStream());

                PopulateLanguageResources(instanceResourcesXML);
            }
            catch (Exception e)
            {
                m_logger.LogError("Exception caught in InstanceResources constructor: " + e.Message + ". ", LogCat.Localization);
            }
        }

        /// <summary>
        /// Tries the reduced locale, then "en", and returns null when neither language has a
        /// non-empty value for the key. Example: "zh-HK" becomes "zhtw", "pt-BR" becomes "pt", and
        /// a bare "zh" becomes "zhcn".
        /// </summary>
        public String GetString(String key, String locale)
        {
            if (locale.IsNull() || locale.Equals(String.Empty))
            {
                locale = "en";
            }

            locale = HandleSpecialLocaleCases(locale);

            // Lowercased here because HandleSpecialLocaleCases lowercases only hyphenated input;
            // without this, "FR" would not match a language named "fr".
            String results = GetStringForLocale(key, locale.ToLowerInvariant());
            if (results.IsNull())
            {
                results = GetStringForLocale(key, "en");
            }

            return results;
        }

        /// <summary>
        /// Walks every language whose name equals the locale exactly and every entry in it,
        /// returning the first non-empty value whose name equals the key. An empty value does not
        /// end the search, so a later duplicate key, or a duplicate language, that has a value
        /// still wins.
        /// </summary>
        private String GetStringForLocale(String key, String locale)
        {
            if (m_languageResourceList != null && m_languageResourceList.Count > 0)
            {
                foreach (LanguageResource resource in m_languageResourceList)
                {
                    if (resource.LanguageName.Equals(locale))
                    {
                        if (resource.StringResourceList != null && resource.StringResourceList.Count > 0)
                        {
                            foreach (StringResource curString in resource.StringResourceList)
                            {
                                if (curString.Name.Equals(key))
                                {
                                    if (curString.Value.IsNotNull() && !curString.Value.Equals(String.Empty))
                                    {
                                        return curString.Value;
                                    }
                                    // NOTE: else User has provided empty value. So return default (which is actually the null).
                                }
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// A language with no data elements still gets an entry with an empty string list. A null
        /// or empty language array leaves the list null.
        /// </summary>
        private void PopulateLanguageResources(InstanceResourcesXML instanceResourcesXML)
        {
            if (instanceResourcesXML.language != null)
            {
                if (instanceResourcesXML.language.Length > 0)
                {
                    m_languageResourceList = new List<LanguageResource>();
                    foreach (InstanceResourcesXMLLanguage language in instanceResourcesXML.language)
                    {
                        LanguageResource langResource = new LanguageResource();
                        langResource.LanguageName = language.name;
                        langResource.StringResourceList = new List<StringResource>();
                        if (language.data != null)
                        {
                            if (language.data.Length > 0)
                            {
                                foreach (InstanceResourcesXMLLanguageData xmlData in language.data)
                                {
                                    StringResource strResource = new StringResource();
                                    strResource.Name = xmlData.name;
                                    strResource.Value = xmlData.value;
                                    strResource.Comment = xmlData.comment;
                                    langResource.StringResourceList.Add(strResource);
                                }
                            }
                        }

                        m_languageResourceList.Add(langResource);
                    }
                }
            }
        }

        /// <summary>
        /// Reduces a locale to its language part, except Chinese: "zh" with region tw, hk or mo
        /// becomes "zhtw", and any other zh form becomes "zhcn". Only the first two
        /// hyphen-separated parts are read, so "sr-latn-rs" yields "sr".
        /// </summary>
        private string HandleSpecialLocaleCases(string locale)
        {
            // Check for special case - LANG-Country codes like zh-cn, zh-hk, nn-no
            string firstPart = locale;
            string secondPart = locale;
            if (locale.Contains("-"))
            {
                firstPart = locale.Split('-')[0].ToLowerInvariant();
                secondPart = locale.Split('-')[1].ToLowerInvariant();
            }

            // Special case for Chinese language
            if (firstPart.Equals("zh"))
            {
                // Check for traditional
                if (secondPart.Equals("tw") || secondPart.Equals("hk") || secondPart.Equals("mo"))
                {
                    firstPart = "zhtw";
                }
                else    // Simplified
                {
                    firstPart = "zhcn"; 
                }
            }

            return firstPart;
        }
    }
}
