/*
 * Asset that pairs a language name with a list of named UI fonts for that language.
 */
using UnityEngine;

public class LocalizationFontDataSet : ScriptableObject
{
    [System.Serializable]
    public class FontData
    {
        public string _name;
        public UIFont _font;
    }
    [System.Serializable]
    public class FontDataList
    {
        public FontData[] _fonts;
        public UIFont GetFont(string name)
        {
            // Scans in array order and compares names ignoring case, so with duplicate names the
            // earlier entry wins, and no match gives null.
            foreach (FontData font in _fonts)
            {
                if (name.ToLower() == font._name.ToLower())
                    return font._font;
            }
            return null;
        }
    }

    public string _langName;
    public FontDataList _fonts;

    public string LangName { get { return _langName; } }
    public FontDataList Fonts { get { return _fonts; } }
}
