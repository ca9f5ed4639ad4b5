using System.Collections.Generic;
using com.calnero.localization;
using com.calnero.localization.ui;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zenject;

/// <summary>
/// Translation keys resolve to the shipped texts of the active language (src/Resources/Localization),
/// and a language change redraws the labels and fires LanguageChangedSignal.
/// </summary>
public class LocalizationTests
{
    private static Text MakeLabel(string key)
    {
        // As a popup's prefab holds it: a Text with a LocalizedLabelUI, under the scene's canvas.
        var go = new GameObject("Label");
        go.transform.SetParent(GameObject.Find("MainCanvas").transform, false);
        var text = go.AddComponent<Text>();
        go.AddComponent<LocalizedLabelUI>().localizationKey = key;
        GameFixture.RunSeconds(0.1f);
        return text;
    }

    [Fact]
    public void ChangingLanguageRedrawsLabelsAndFiresSignal()
    {
        GameFixture.Load("MainScene");
        var localization = GameFixture.Resolve<LocalizationManager>();
        var signals = new List<string>();
        var signalBus = GameFixture.Resolve<SignalBus>();
        System.Action<LanguageChangedSignal> onChanged = s => signals.Add(s.LanguageCode);
        signalBus.Subscribe(onChanged);
        try
        {
            Assert.Equal("en", localization.ActiveLanguage);
            var label = MakeLabel("ui.popup.lives.title.full");
            Assert.Equal("Lives are full", label.text);
            // The HUD's life label, lives being full.
            var lives = GameFixture.Resolve<LifeManager>();
            lives.GainLife(lives.GetMaxGainAmount(), 0);
            var hudLabel = GameObject.Find("Hud/Time").GetComponent<TMPro.TextMeshProUGUI>();
            Assert.Equal("Full", hudLabel.text);

            // The player picks Türkçe from the settings' language list (its button is the newest).
            GameFixture.Input("tap SettingsButton");
            GameFixture.Input("tap TranslationButton");
            GameFixture.Input("tap _button");
            Assert.Equal("tr", localization.ActiveLanguage);
            Assert.Equal("Canlar dolu", label.text);
            Assert.Equal("Dolu", hudLabel.text);
            Assert.Equal(new[] { "tr" }, signals);
            var popupManager = GameFixture.Resolve<PopupManager>();
            popupManager.Hide<LanguageSelectPopup>();
            popupManager.Hide<SettingsPopup>();
            GameFixture.RunSeconds(1f);

            // A destroyed label no longer listens; the others still follow the language.
            var other = MakeLabel("full");
            Object.Destroy(label.gameObject);
            GameFixture.RunSeconds(0.1f);
            localization.ChangeLanguage("en");
            Assert.Equal("Full", other.text);
        }
        finally
        {
            signalBus.TryUnsubscribe(onChanged);
            localization.ChangeLanguage("en");
        }
    }

    [Fact]
    public void MissingKeysUnknownLanguagesAndReplacements()
    {
        GameFixture.Load("MainScene");
        var localization = GameFixture.Resolve<LocalizationManager>();

        // A key without a text comes back as itself (names and numbers pass through this way).
        Assert.Equal("no.such.key", localization.GetLocalizedString("no.such.key"));
        Assert.Equal(string.Empty, localization.GetLocalizedString(null));

        // Placeholders are filled, a value that is itself a key is translated.
        Assert.Equal("Downloading... 42%", localization.GetLocalizedString("ui.popup.downloading.progress", "Percentage", "42"));
        Assert.Equal("Full", localization.GetLocalizedString("cooldown", "Time", "full"));

        // An unknown language changes nothing and tells no one.
        var label = MakeLabel("full");
        label.GetComponent<LocalizedLabelUI>().SetReplacementList("Unused", "x");
        localization.ChangeLanguage("xx");
        Assert.Equal("en", localization.ActiveLanguage);
        Assert.Equal("Full", label.text);

        // The chosen language is kept for the next start: a new manager reads it from the saved settings.
        localization.ChangeLanguage("tr");
        var restarted = new GameObject("Restarted");
        try
        {
            PlayerPrefs.Reload();
            var manager = restarted.AddComponent<LocalizationManager>();
            Assert.Equal("tr", manager.ActiveLanguage);
            Assert.Equal("Dolu", manager.GetLocalizedString("full"));
        }
        finally
        {
            Object.DestroyImmediate(restarted);
            localization.ChangeLanguage("en");
        }
    }
}
