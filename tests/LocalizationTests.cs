using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using com.calnero.localization;
using com.calnero.localization.ui;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json.Linq;
using Xunit;
using Zenject;
using Object = UnityEngine.Object;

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

    /// <summary>
    /// The shipped data's fields that hold keys (JSON paths into its files), each key of which the game shows
    /// through the localization.
    /// </summary>
    private static readonly (string File, string Path)[] DataKeys =
    {
        ("AssetBundles/collections/Quests.json", "QuestList[*].Name"), ("AssetBundles/collections/Quests.json", "QuestList[*].Tasks[*].Description"),
        ("AssetBundles/collections/Dialogues.json", "Dialogs[*].speechs[*].text"),
        ("AssetBundles/collections/Dialogues.json", "Dialogs[*].speechs[*].speakersList[*].speakerName"),
        ("AssetBundles/collections/Episodes.json", "episodeList[*].name"), ("AssetBundles/collections/Areas.json", "areaList[*].name"),
        ("AssetBundles/collections/Items.json", "itemList[*].name"), ("AssetBundles/collections/Skins.json", "skinSets[*].name"),
        ("AssetBundles/collections/SkinGroups.json", "skinGroups[*].skinList[*].name"),
        ("AssetBundles/collections/Characters.json", "Characters[*]['Name','Job','Zodiac','Likes','Dislikes','Motto','Description']"),
        ("AssetBundles/collections/Foods.json", "Foods[*]['Name','Description','Title']"), ("AssetBundles/collections/Foods.json", "Foods[*].Tips[*]"),
        ("AssetBundles/collections/Newspapers.json", "Newspapers[*]['Title','Text']"),
        ("AssetBundles/collections/CommunityNews.json", "News[*]['Title','Text']"),
        ("AssetBundles/collections/SpecialOffers.json", "SpecialOffers[*]['Name','Description']"),
        ("AssetBundles/collections/SpeechBubbles.json", "SpeechBubble[*].SpeechBubbleData[*].Text"),
    };

    /// <summary>Every key that the code names (literally or from enum names) or that the shipped data holds.</summary>
    private static HashSet<string> NamedKeys()
    {
        string src = Path.GetDirectoryName(Environment.GetEnvironmentVariable("UNITY_RESOURCES_PATH"));
        var keys = new HashSet<string> { "cooldown", "full", "character_5_name", "character_6_name" };
        // The code of the game, and of the start, which holds the keys of the prefabs' labels.
        foreach (string file in new[] { src, Path.Combine(src, "..", "player") }.SelectMany(d => Directory.GetFiles(d, "*.cs", SearchOption.AllDirectories))
            .Where(f => !f.Contains("/obj/") && !f.Contains("/bin/")))
        {
            keys.UnionWith(Regex.Matches(File.ReadAllText(file), "\"((?:ui|localnotification|puzzle)\\.[\\w.]*\\w)\"").Select(m => m.Groups[1].Value));
        }
        foreach (Match3.BoosterType booster in Enum.GetValues(typeof(Match3.BoosterType)).Cast<Match3.BoosterType>().Skip(1))
        {
            keys.UnionWith(new[] { "ui.popup.levelenter.boosterUnlockAt.", "ui.popup.boostershop.title.", "ui.popup.boostershop.info.",
                "ui.popup.boosterrecommendation.info." }.Select(prefix => prefix + booster));
        }
        foreach (SelectionPopUpTypes type in Enum.GetValues(typeof(SelectionPopUpTypes)))
        {
            keys.Add("ui.popup.dataselection." + type.ToString().ToLower() + ".title");
            keys.Add("ui.popup.dataselection." + type.ToString().ToLower() + ".description");
        }
        keys.UnionWith(Enum.GetValues(typeof(LoadingHintType)).Cast<LoadingHintType>().Skip(1).Select(h => LoadingHintManager.HintKeyPrefix + h.ToString().ToLowerInvariant()));
        keys.UnionWith(new[] { "like", "rate" }.SelectMany(c => new[] { "ui.popup.rateapp." + c + ".title", "ui.popup.rateapp." + c + ".message" }));
        keys.UnionWith(new[] { VendorType.Facebook, VendorType.An_Game_Connector }.Select(v => "VendorType." + v));

        foreach ((string file, string path) in DataKeys)
        {
            JToken data = JToken.Parse(File.ReadAllText(Path.Combine(src, file)));
            keys.UnionWith(data.SelectTokens(path).Select(t => t.Value<string>()));
        }
        foreach (JToken parameters in JToken.Parse(File.ReadAllText(Path.Combine(src, "AssetBundles/collections/Cutscenes.json"))).SelectTokens("Cutscenes[*].data[*].parameters"))
        {
            // A cutscene's speech balloon shows the text of its TranslationKey.
            int at = parameters["keys"].Values<string>().ToList().IndexOf("TranslationKey");
            if (at >= 0)
            {
                keys.Add(parameters["values"][at].Value<string>());
            }
        }
        keys.UnionWith(JArray.Parse(File.ReadAllText(Path.Combine(src, "Resources/Packages.json")))
            .Select(p => JObject.Parse(p.Value<string>("appData")).Value<string>("Title")));
        foreach (string level in Directory.GetFiles(Path.Combine(src, "AssetBundles/levels"), "*_*.json", SearchOption.AllDirectories))
        {
            JToken data = JToken.Parse(File.ReadAllText(level));
            foreach (var target in data["targets"].Select(t => (Match3.TargetType)t.Value<int>("type")))
            {
                keys.Add(Match3.Match3TranslationKeyService.GetSingularTargetKey(target));
                keys.Add(Match3.Match3TranslationKeyService.GetPluralTargetKey(target));
            }
            keys.UnionWith(data["tutorials"].Select(t => t.Value<string>("bubbleTranslationKey")));
        }
        return keys;
    }

    [Fact]
    public void BothTranslationsHoldTheSameKeysAndEveryKeyTheCodeAndDataName()
    {
        string folder = Path.Combine(Environment.GetEnvironmentVariable("UNITY_RESOURCES_PATH"), "Localization");
        Func<string, HashSet<string>> keysOf = code => new HashSet<string>(JToken.Parse(File.ReadAllText(Path.Combine(folder, "translation-" + code + ".json")))["Entries"]
            .Select(e => e.Value<string>("Key")));
        HashSet<string> english = keysOf("en"), turkish = keysOf("tr");
        Assert.Empty(english.Except(turkish));
        Assert.Empty(turkish.Except(english));
        Assert.Empty(NamedKeys().Except(english).OrderBy(k => k, StringComparer.Ordinal));
    }

    /// <summary>The texts of the labels under an object, in their order.</summary>
    private static List<string> Texts(string name)
    {
        GameObject root = GameObject.Find(name);
        return root.GetComponentsInChildren<TMPro.TMP_Text>().Select(t => t.text).Concat(root.GetComponentsInChildren<Text>().Select(t => t.text)).ToList();
    }

    /// <summary>What the HUD and the level, tasks and settings popups show, each popup opened from the HUD and closed; then the rewards' popups.</summary>
    private static List<string> ShownTexts()
    {
        var popups = GameFixture.Resolve<PopupManager>();
        List<string> shown = Texts("Hud");
        GameFixture.Input("tap PlayButton");
        GameFixture.RunSeconds(1f);
        shown.AddRange(Texts("LevelEnterPopup"));
        popups.Hide<LevelEnterPopup>();
        GameFixture.RunSeconds(1f);
        GameFixture.Input("tap TasksButton");
        GameFixture.RunSeconds(3f);
        Assert.NotEmpty(Object.FindObjectsOfType<TaskItem>());
        shown.AddRange(Texts("TasksPopup"));
        popups.Hide<TasksPopup>();
        GameFixture.RunSeconds(1f);
        GameFixture.Input("tap SettingsButton");
        GameFixture.RunSeconds(1f);
        shown.AddRange(Texts("SettingsPopup"));
        popups.Hide<SettingsPopup>();
        GameFixture.RunSeconds(1f);

        // The rewards' popups: the spin wheel; the daily gift, shown until it gives its pack with unlimited life (closed by
        // its taps); the active special offer's saving and its life cell; the comeback popup's unlimited life.
        popups.Show<SpinPopup>();
        GameFixture.RunSeconds(1f);
        shown.AddRange(Texts("SpinPopup"));
        popups.Hide<SpinPopup>();
        popups.Show<DailyGiftPopup>();
        GameFixture.RunSeconds(1f);
        while (!GameObject.Find("DailyGiftPopup").GetComponentsInChildren<RewardsAreaItem>().Any(i => i.GetRewardData().IsTimeSpanValue()))
        {
            CloseDailyGift();
            popups.Show<DailyGiftPopup>();
            GameFixture.RunSeconds(1f);
        }
        shown.AddRange(Texts("DailyGiftPopup"));
        CloseDailyGift();
        // Its unlimited life used up, the HUD shows the lives again.
        GameFixture.Resolve<UnlimitedTypeManager>().End(UnlimitedType.Life);
        popups.Show<SpecialOfferPopup>();
        GameFixture.RunSeconds(1f);
        shown.AddRange(new[] { "OffAmount", "SpecialOfferCoinAndLifeLayoutDouble1" }.SelectMany(Texts));
        popups.Hide<SpecialOfferPopup>();
        popups.Show<ComebackPopup>();
        GameFixture.RunSeconds(1f);
        shown.AddRange(Texts("ComebackPopup"));
        popups.Hide<ComebackPopup>();
        GameFixture.RunSeconds(1f);
        return shown;
    }

    /// <summary>The daily gift popup closed by the player's two taps (the first opens its box).</summary>
    private static void CloseDailyGift()
    {
        GameFixture.Input("tap DailyGiftPopup");
        GameFixture.RunSeconds(2f);
        GameFixture.Input("tap DailyGiftPopup");
        GameFixture.RunSeconds(2f);
    }

    [Fact]
    public void HudAndPopupsShowWordsNotKeysInEnglishAndInTurkish()
    {
        // A player past the first level, so a quest runs and its task is listed; lives full, so the level popup opens.
        GameFixture.Load("MainScene");
        var score = GameFixture.Resolve<MockScoreManager>();
        int level = score.GetLevel();
        score.SetLevelCheat(Math.Max(level, 2));
        MainSceneTests.SpunToday();
        GameFixture.Load("MainScene");
        var lives = GameFixture.Resolve<LifeManager>();
        lives.GainLife(lives.GetMaxGainAmount(), 0);
        var localization = GameFixture.Resolve<LocalizationManager>();
        var offers = GameFixture.Resolve<SpecialOfferManager>();
        // Boosters and an hour of unlimited life.
        offers.ActivateSpecialOffer(offers.SpecialOfferCollection.SpecialOffers.Single(o => o.Id == 2));
        try
        {
            var keyShaped = new Regex("^[A-Za-z]\\w*([._]\\w+)+$");
            HashSet<string> keys = NamedKeys();
            List<string> english = ShownTexts();
            Assert.DoesNotContain(english, t => keyShaped.IsMatch(t) || keys.Contains(t));
            // Durations in words (the daily gift's and comeback's half hour, the offer's hour), the offer's saving in a sentence.
            Assert.Subset(english.ToHashSet(), new HashSet<string> { "Lives: 15 minutes", "30 minutes", "1 hour", "You save 30% with this offer!" });

            GameFixture.Input("tap SettingsButton");
            GameFixture.Input("tap TranslationButton");
            GameFixture.Input("tap _button");
            Assert.Equal("tr", localization.ActiveLanguage);
            GameFixture.Resolve<PopupManager>().Hide<LanguageSelectPopup>();
            GameFixture.Resolve<PopupManager>().Hide<SettingsPopup>();
            GameFixture.RunSeconds(1f);
            List<string> turkish = ShownTexts();
            Assert.DoesNotContain(turkish, t => keyShaped.IsMatch(t) || keys.Contains(t));
            // The same labels, each with words now in Turkish (numbers stay; the spin wheel's slices show their words as
            // SpinPackages.json writes them, but for the minutes).
            Assert.Equal(english.Count, turkish.Count);
            var asWritten = GameFixture.Resolve<SpinManager>().SpinPackageCollection.Packages.Select(p => p.Text).ToList();
            Assert.All(english.Zip(turkish).Where(p => p.First.Any(char.IsLetter) && !asWritten.Contains(p.First)), p => Assert.NotEqual(p.First, p.Second));
        }
        finally
        {
            offers.DeactivateActiveOffer();
            localization.ChangeLanguage("en");
            score.SetLevelCheat(level);
        }
    }

    [Fact]
    public void SettingsShowVersionAndPlayerIdAndTheQuitConfirmationItsTexts()
    {
        var popups = GameFixture.Resolve<PopupManager>();
        // Signed in, at the connection check, to the game's server that the start runs.
        GameFixture.Load("MainScene", 6f);
        string playerId = GameFixture.Resolve<FluxCore.FluxManager>().GetFluxAppUID();
        Assert.False(string.IsNullOrEmpty(playerId));
        GameFixture.Input("tap SettingsButton");
        GameFixture.RunSeconds(1f);
        Assert.StartsWith("Version " + FluxCore.BuildMetaInfo.LoadInfo().GeneratedVersion + "-", Texts("SettingsPopup/Version").Single());
        Assert.Equal("Player ID: " + playerId, Texts("SettingsPopup/PlayerId").Single());
        popups.Hide<SettingsPopup>();
        GameFixture.RunSeconds(1f);

        // Back on the main screen, the back key asks whether to quit.
        GameFixture.Input("key Escape");
        GameFixture.RunSeconds(1f);
        Assert.Equal("Quit game", Texts("ConfirmationPopup/TitleLabel").Single());
        Assert.Equal("Do you want to leave the game?", Texts("ConfirmationPopup/InformationLabel").Single());
        Assert.Equal("Cancel", Texts("ConfirmationPopup/TwoButtonModeAcceptLabel").Single());
        Assert.Equal("Quit", Texts("ConfirmationPopup/TwoButtonModeDeclineLabel").Single());
        GameFixture.Input("tap TwoButtonModeAccept");
        GameFixture.RunSeconds(1f);
        Assert.False(popups.IsOpen<ConfirmationPopup>());
    }
}
