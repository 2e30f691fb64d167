/*
 * Checks the localization setup in two ways. The first test builds a scene with a Localization
 * component that holds only the English table, a label with a UILocalize key and a
 * LanguageSelection popup, then ticks the engine once. It checks that the popup lists that one
 * language, that choosing a name with no table leaves both the language and the text unchanged,
 * and that switching to the language-bundle mode and resetting keeps the shipped text. The second
 * test scans source, asset and server files for quoted IDS_ keys, checks that each has a line in
 * English.txt, and checks that every key passed to Format carries placeholders matching the values
 * the code passes.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class LanguageSelectionTests
{
    [Fact]
    public void PopupListsTheLanguagesAndAChoiceWithoutTextKeepsTheCurrentOne()
    {
        // Starts from a reset engine loop before any object is created, so the tick below drives
        // the components made in this test.
        EngineLoop.Reset();
        EngineSettings.AssetsFolder = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../assets"));
        // A new prefs folder for each run means no language saved by an earlier run can change
        // which one is selected.
        EngineSettings.PrefsFolder = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid());
        Localization loc = new GameObject("Localization").AddComponent<Localization>();
        // Only the English table is given, so the popup's item list must be exactly { "English" }.
        loc.languages = new[] { Resources.Load<TextAsset>("Localization/English") };
        GameObject label = new GameObject("Label");
        label.AddComponent<UILabel>();
        label.AddComponent<UILocalize>().key = "IDS_BUTTON_START";
        // The UIPopupList is fetched from the same object LanguageSelection was added to.
        UIPopupList popup = new GameObject("Languages").AddComponent<LanguageSelection>().GetComponent<UIPopupList>();
        // One tick lets the components start: the popup fills from the languages and the label
        // gets its localized text.
        EngineLoop.Tick(0.03f);

        Assert.Equal(new[] { "English" }, popup.items);
        Assert.Equal("English", popup.selection);
        Assert.Equal("Start", label.GetComponent<UILabel>().text);

        // There is no table named "Elvish", so the selection must not change the current language
        // or any text.
        popup.selection = "Elvish";
        Assert.Equal("English", loc.currentLanguage);
        Assert.Equal("Start", label.GetComponent<UILabel>().text);
        // An unknown key comes back unchanged rather than empty.
        Assert.Equal("IDS_NO_SUCH_KEY", Localization.Localize("IDS_NO_SUCH_KEY"));

        // GluonManager's switch to the language bundle: with no bundled table the shipped one stays.
        loc.Mode = Localization.EnumResourcePath.language_bundle;
        // Reset reloads the tables under the new Mode; the assertion shows the English text is
        // still found.
        loc.Reset();
        Assert.Equal("Start", Localization.Localize("IDS_BUTTON_START"));
    }

    // Every text key src, the data assets and the server stand-in name has an English line, and a key src formats
    // carries the placeholders up to the last value the code fills in.
    [Fact]
    public void EveryNamedKeyHasEnglishTextWithThePlaceholdersTheCodeFills()
    {
        // The repository root is four levels above the test output folder.
        string root = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../.."));
        // A line counts only if it has '=' and does not start with "//". The key is the text
        // before the first '=', trimmed, and the value is everything after it, untrimmed.
        // ToDictionary throws on a repeated key, so a duplicated key fails the test.
        var english = File.ReadAllLines(Path.Combine(root, "assets/Localization/English.txt")).Where(l => l.Contains('=') && !l.StartsWith("//"))
            .ToDictionary(l => l.Substring(0, l.IndexOf('=')).Trim(), l => l.Substring(l.IndexOf('=') + 1));
        // Only .cs and .json files are read, and paths containing /bin/ or /obj/ are skipped so
        // build output is not scanned.
        foreach (string file in new[] { "src", "assets", "stubs/GameServer" }.SelectMany(d => Directory.GetFiles(Path.Combine(root, d), "*.*", SearchOption.AllDirectories))
            .Where(f => (f.EndsWith(".cs") || f.EndsWith(".json")) && !f.Contains("/bin/") && !f.Contains("/obj/")))
        {
            string code = File.ReadAllText(file);
            // The key must end in a letter or digit, so a quoted prefix built on at run time is
            // not matched. For example, "IDS_BUTTON_START" matches but "IDS_LEVEL_" does not.
            foreach (Match m in Regex.Matches(code, "\"(IDS_[A-Z0-9_]*[A-Z0-9])\""))
                Assert.True(english.ContainsKey(m.Groups[1].Value), m.Groups[1].Value + " (" + file + ") has no English line");
            // The match ends just after Get's closing parenthesis, so the scan below starts inside
            // Format's own argument list.
            foreach (Match m in Regex.Matches(code, @"Format\(\s*Localization\.instance\.Get\(\s*""(IDS_\w+)""\s*\)"))
            {
                // depth 1 means directly inside Format's parentheses, and values counts the commas
                // at that depth.
                int depth = 1, values = 0;
                // The loop walks forward one character at a time and stops at the parenthesis that
                // brings depth back to 0, which is Format's closing one.
                for (int i = m.Index + m.Length; depth > 0; i++)
                {
                    // Both '(' and '{' open and both ')' and '}' close, so commas inside nested
                    // calls or initializers are not counted.
                    depth += "({".Contains(code[i]) ? 1 : ")}".Contains(code[i]) ? -1 : 0;
                    values += code[i] == ',' && depth == 1 ? 1 : 0;
                }
                string text = english[m.Groups[1].Value];
                // N commas mean N filled values, so the highest placeholder must be {N-1} and {N}
                // must be absent. For example, Format(Get("IDS_X"), a, b) has 2 commas, so its
                // text must contain {1} and not {2}.
                Assert.True(text.Contains("{" + (values - 1) + "}") && !text.Contains("{" + values + "}"), m.Groups[1].Value + " = " + text);
            }
        }
    }
}
