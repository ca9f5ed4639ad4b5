using System;
using System.Collections.Generic;

namespace com.calnero.localization
{
    /// <summary>
    /// The texts of one language, as shipped in "translation-&lt;code&gt;.json": a list of key and
    /// text pairs.
    /// </summary>
    [Serializable]
    public class Translation
    {
        [Serializable]
        public class Entry
        {
            public string Key;
            public string Text;
        }

        public string LanguageCode;
        public List<Entry> Entries = new List<Entry>();
    }
}
