/*
 * Enum attribute carrying a language's LCID and its two-letter and four-letter keys, all set by
 * the constructor and writable afterwards.
 */
namespace IXVEVO.CommonTools.CSI
{
    public class HPLocalizationLanguageTypeAttr : EnumAttr
    {
        public HPLocalizationLanguageTypeAttr(int lcid, string twoletterkey, string fourletterkey)
        {
            LCID = lcid;
            TwoLetterKey = twoletterkey;
            FourLetterKey = fourletterkey;
        }

        public int LCID { get; set; }
        public string TwoLetterKey { get; set; }
        public string FourLetterKey { get; set; }
    }
}
