using System;
using System.IO;
using UnityEngine;
using Xunit;

public class LanguageSelectionTests
{
    [Fact]
    public void PopupListsTheLanguagesAndAChoiceWithoutTextKeepsTheCurrentOne()
    {
        EngineLoop.Reset();
        EngineSettings.AssetsFolder = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../assets"));
        EngineSettings.PrefsFolder = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid());
        Localization loc = new GameObject("Localization").AddComponent<Localization>();
        loc.languages = new[] { Resources.Load<TextAsset>("Localization/English") };
        GameObject label = new GameObject("Label");
        label.AddComponent<UILabel>();
        label.AddComponent<UILocalize>().key = "IDS_BUTTON_START";
        UIPopupList popup = new GameObject("Languages").AddComponent<LanguageSelection>().GetComponent<UIPopupList>();
        EngineLoop.Tick(0.03f);

        Assert.Equal(new[] { "English" }, popup.items);
        Assert.Equal("English", popup.selection);
        Assert.Equal("Start", label.GetComponent<UILabel>().text);

        popup.selection = "Elvish";
        Assert.Equal("English", loc.currentLanguage);
        Assert.Equal("Start", label.GetComponent<UILabel>().text);
        Assert.Equal("IDS_NO_SUCH_KEY", Localization.Localize("IDS_NO_SUCH_KEY"));

        // GluonManager's switch to the language bundle: with no bundled table the shipped one stays.
        loc.Mode = Localization.EnumResourcePath.language_bundle;
        loc.Reset();
        Assert.Equal("Start", Localization.Localize("IDS_BUTTON_START"));
    }
}
