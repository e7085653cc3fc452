/*
 * Builds the URL for a launch action from its cfgLaunchActionItem. Without URLBase, URLDefault is
 * returned unchanged, or null. With URLBase, language, country and client pieces are appended,
 * each only when its Specified flag and its value flag are both true. Language comes from the
 * injected localization info, while country comes from the current thread's culture. Every piece
 * begins with "&" and no "?" is added, so URLBase has to carry the start of the query itself.
 */
using System;
using System.Globalization;
using System.Text;
using System.Threading;
using IXVEVO.CommonTools.CSI;
using CommonToolsCSI = IXVEVO.CommonTools.CSI;
using XMLSchemaCSI = IXVEVO.XMLSchemaObjects.CSI;

namespace IXVEVO.InstallConfig.CSI {
    public class LaunchActionItemResolver: ILaunchActionItemResolver {
        private CommonToolsCSI.ILocalizationInfo m_localizationInfo;

        public LaunchActionItemResolver(CommonToolsCSI.ILocalizationInfo localizationInfo) {
            m_localizationInfo = localizationInfo;
        }

        #region ILaunchActionItemResolver Members
        public string ResolveUrl(XMLSchemaCSI.cfgLaunchActionItem cfgLaunchItem) {
            string urlFinal = null;

            if(string.IsNullOrEmpty(cfgLaunchItem.URLBase)) {
                if(cfgLaunchItem.URLDefault.IsNotNull()) {
                    // Default, non-HUB single URL
                    urlFinal = cfgLaunchItem.URLDefault;

                }
            } else {
                StringBuilder urlSB = new StringBuilder(cfgLaunchItem.URLBase);

                // Is language supposed to be added?
                if(cfgLaunchItem.URLAddLangParamsSpecified) {
                    if(cfgLaunchItem.URLAddLangParams) {
                        urlSB.Append(this.GetHubLangParams());
                    }
                }

                // Is country codes supposed to be added?
                if(cfgLaunchItem.URLAddCCParamsSpecified) {
                    if(cfgLaunchItem.URLAddCCParams) {
                        urlSB.Append(this.GetHubCountryParams());
                    }
                }

                // Is client supposed to be added?
                if(cfgLaunchItem.URLAddClientParamSpecified) {
                    if(cfgLaunchItem.URLAddClientParam) {
                        // The client piece is appended only when a value exists;
                        // GetHubClientParams supplies just "&h_client=" and the value follows
                        // directly.
                        if(cfgLaunchItem.URLClientParamValue.IsNotNull()) {
                            urlSB.Append(this.GetHubClientParams());
                            urlSB.Append(cfgLaunchItem.URLClientParamValue);
                        }
                    }
                }

                // Example: base "x?a=1", language "en", culture "en-US", client "abc" gives
                // "x?a=1&h_lang=en&lang=en&h_cc=us&cc=us&h_client=abc".
                urlFinal = urlSB.ToString();
            }

            return urlFinal;
        }
        #endregion

        private string GetHubLangParams() {
            StringBuilder hubSB = new StringBuilder();
            string lang = m_localizationInfo.TwoLetterISOLanguageName;
            hubSB.Append("&").Append("h_lang=").Append(lang).Append("&").Append("lang=").Append(lang);
            return hubSB.ToString();
        }

        private string GetHubCountryParams() {
            StringBuilder hubSB = new StringBuilder();
            string cc = this.GetCountryString();
            // A null country yields an empty string, so nothing is appended for the country.
            if(cc.IsNotNull()) {
                hubSB.Append("&").Append("h_cc=").Append(cc).Append("&").Append("cc=").Append(cc);
            }
            return hubSB.ToString();
        }

        private string GetHubClientParams() {
            StringBuilder hubSB = new StringBuilder();
            hubSB.Append("&").Append("h_client=");
            return hubSB.ToString();
        }

        private string GetCountryString() {
            CultureInfo cultInfo = Thread.CurrentThread.CurrentCulture;
            string country = cultInfo.Name;
            // "en-US" splits into "en" and "US" and returns "us"; a name without "-", such as the
            // invariant culture's "", returns null; "zh-Hans-CN" returns "hans".
            string[] countryParts = country.Split(new char[] { '-' });
            if(countryParts.Length < 2) {
                return null;
            }
            string cc0 = countryParts[1].ToLowerInvariant();
            return cc0;
        }
    }
}
