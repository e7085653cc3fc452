/*
 * Holds one language's name and its list of named strings. InstanceResources compares LanguageName
 * against a lowercased locale code, so the match is case-sensitive.
 */
using System;
using System.Collections.Generic;
using IXVEVO.CommonTools.CSI;

namespace IXVEVO.CommonTools.CSI
{
    public class LanguageResource
    {
        List<StringResource> _stringResourceList;

        public List<StringResource> StringResourceList
        {
            get { return _stringResourceList; }
            set { _stringResourceList = value; }
        }

        String _languageName;

        public String LanguageName
        {
            get { return _languageName; }
            set { _languageName = value; }
        }

    }
}
