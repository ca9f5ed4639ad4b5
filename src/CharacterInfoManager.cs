/*
 * Loads the character collection and the speaker sprite bundle during preload, then answers
 * lookups by id or template name, tracks which character ids tasks have unlocked, and hands out
 * sprites. Thumbnails come from a sprite atlas loaded from Resources on first use; it is unloaded
 * when the active scene changes away from MainScene, so the next request loads it again. The
 * bundle-based getters return null until the bundle callback has run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.calnero.managers;
using com.calnero.quests;
using FluxCore;
using DG.Tweening;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.U2D;
using Zenject;
using Object = UnityEngine.Object;

public sealed class CharacterInfoManager : ZenjectBaseManager<CharacterInfoManager>
{
    [Inject] private QuestManager _questManager;
    [Inject] private BadgeManager _badgeManager;

    private const string CollectionPath = ("Characters");
    private const string AtlasPath = ("Atlases/CharacterThumbnailAtlas");
    private const string DuckId = "50";

    protected override IEnumerator PreloadAssets()
    {
        // Both loads report through callbacks, and the fields stay null until those callbacks run.
        ReadCollection<CharacterInfoCollection>(CollectionPath, (collection) => { _characterCollection = collection; });
        GetAssetBundleLocked("character_sprites", nameof(CharacterInfoManager),
            (bundle) => { _speakerSpriteBundle = bundle; });

        yield return WaitForAssets();
    }

    protected override IEnumerator InitializeManager()
    {
        // Unsubscribed again in Dispose.
        UnityEngine.SceneManagement.SceneManager.activeSceneChanged += OnActiveSceneChanged;
        this.SetManagerReady();
        yield break;
    }

    #region External Functions

    /// <summary>
    /// Uses the dictionary indexer, so an unknown id throws KeyNotFoundException instead of
    /// returning null.
    /// </summary>
    public CharacterInfo GetCharacterById(string id)
    {
        return _characterCollection.CharacterDic[id];
    }

    /// <summary>
    /// Linear search that returns null when no template name matches and the first match when
    /// several do.
    /// </summary>
    public CharacterInfo GetCharacterByTemplateName(string templateName)
    {
        return _characterCollection.Characters.Find(i => i.TemplateName == templateName);
    }

    /// <summary>
    /// Returns the collection's own list, so changes made by callers change the collection.
    /// </summary>
    public List<CharacterInfo> GetCharacters()
    {
        return _characterCollection.Characters;
    }

    /// <summary>
    /// Only ids passed to AddTaskUnlockedCharacter count as unlocked.
    /// </summary>
    public bool IsUnlocked(string id)
    {
        return _taskUnlockedCharacters.Any((c) => c == id);
    }

    /// <summary>
    /// Ids are appended without a duplicate check. Badges are added only when firstTime is true;
    /// the last one is keyed by the id, e.g. id 7 adds taskpopup.contacts.character7.
    /// </summary>
    public void AddTaskUnlockedCharacter(string id, bool firstTime)
    {
        _taskUnlockedCharacters.Add(id);

        if (firstTime)
        {
            _badgeManager.AddBadge("taskpopup.contacts");
            _badgeManager.AddBadge("taskpopup.asset");
            _badgeManager.AddBadge("taskpopup.contacts.character" + id);
        }
    }

    public Sprite GetSprite(CharacterInfo info, bool isLocked)
    {
        // Unity's object check also treats a destroyed or unloaded atlas as missing, so it is
        // loaded again here.
        if (!_characterUnlockAtlas)
        {
            _characterUnlockAtlas = Resources.Load<SpriteAtlas>(AtlasPath);
        }

        // The tag combines the prefix, the template name and, for locked characters, the Inactive
        // suffix.
        string tag = FluxUtils.stringArrayToString(new string[] { "UI_friends_image_", info.TemplateName, isLocked ? "Inactive" : string.Empty });
        return _characterUnlockAtlas.GetSprite(tag);
    }

    public Sprite GetSpeakerSprite(string spriteName)
    {
        if (_speakerSpriteBundle == null)
        {
            return null;
        }
        return _speakerSpriteBundle.LoadAsset<Sprite>(spriteName);
    }

    public Material GetSpeakerSpriteMaterial(string spriteName)
    {
        if (_speakerSpriteBundle == null)
        {
            return null;
        }
        // The material shares the sprite name, with a _SplitMatUI suffix.
        Material material = _speakerSpriteBundle.LoadAsset<Material>(spriteName + "_SplitMatUI");
        return material;
    }

    public Sprite GetBioSprite(string characterTemplateName)
    {
        if (_speakerSpriteBundle == null)
        {
            return null;
        }
        // Bio backgrounds are found by the template name appended to a fixed prefix.
        return _speakerSpriteBundle.LoadAsset<Sprite>("UI_friends_bg_bio" + characterTemplateName);
    }

    public bool IsDuckUnlocked()
    {
        return IsUnlocked(DuckId);
    }

    public override void Dispose()
    {
        SceneManager.activeSceneChanged -= OnActiveSceneChanged;
        base.Dispose();
    }

    private void OnActiveSceneChanged(Scene prev, Scene next)
    {
        // Only leaving MainScene unloads the atlas; clearing the field makes GetSprite load it
        // again.
        if (prev.name == "MainScene" && _characterUnlockAtlas)
        {
            Resources.UnloadAsset(_characterUnlockAtlas);
            _characterUnlockAtlas = null;
        }
    }

    #endregion

    #region Asset Group

    private CharacterInfoCollection _characterCollection;

    private List<string> _taskUnlockedCharacters = new List<string>();
    private SpriteAtlas _characterUnlockAtlas;
    private AssetBundle _speakerSpriteBundle;
    #endregion
}
