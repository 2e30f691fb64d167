/// <summary>
/// The device's language as the game names it in its pages and saves: the two-letter code, with
/// Chinese written "zh-Hans".
/// </summary>
public static class LocalizationContainer
{
    public static string CurSystemLang
    {
        get
        {
            string language = LocalizationInfo.GetLanguage();
            return language == "zh" ? "zh-Hans" : language;
        }
    }
}
