/*
 * Loads and caches task icon sprites by quest id. Once both the asset bundle manager and the
 * extended quest manager report ready, Start preloads icons for active quests that have not
 * completely ended. Only after that does it subscribe to quest refreshes. QuestRefreshed then
 * loads icons for visible quests that are not cached and drops hidden ones from the cache.
 * GetSprite serves both the preload and callers such as the intro items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Calnero.AssetBundles.ConditionalLoader;
using com.calnero;
using com.calnero.quests;
using UnityEngine;
using Zenject;

public class TaskIconProvider : MonoBehaviour, IQuestSubscriber, ISubscriber
{
    [Inject] private AssetBundleManager _assetBundleManager;
    [Inject] private ExtendedQuestManager _extendedQuestManager;
    [Inject] private QuestManager _questManager;

    /// <summary>
    /// A key mapped to null means a load has been started but has not finished yet.
    /// </summary>
    private readonly Dictionary<int, Sprite> _questSpriteCache = new Dictionary<int, Sprite>();

    private IEnumerator Start()
    {
        // Preloading waits for both managers, because asset loads and the quest list depend on
        // them.
        yield return new WaitUntil(() => _assetBundleManager.IsReady() && _extendedQuestManager.IsReady());
        
        var activeQuests = _questManager.activeQuestCollection.GetActiveQuests(
            quest => !quest.IsEndedCompletely());

        foreach (var activeQuest in activeQuests)
        {
            GetSprite(activeQuest.Id, null);
        }

        // Subscribing after preloading means refreshes that happen while the managers are still
        // getting ready are not received.
        Subscribe();
    }

    private void OnDestroy()
    {
        CancelSubscription();
    }
    
    public void Subscribe()
    {
        _questManager.AddDelegate(this);
    }

    public void CancelSubscription()
    {
        if (_questManager != null)
        {
            _questManager.RemoveDelegate(this);
        }
    }

    public void QuestRefreshed(ActiveQuest quest)
    {
        if (quest.IsVisible())
        {
            // Checking for the key, not for a sprite, keeps a load that is still pending from
            // being requested a second time.
            if (!_questSpriteCache.ContainsKey(quest.Id))
            {
                GetSprite(quest.Id, null);
            }
        }
        else
        {
            _questSpriteCache.Remove(quest.Id);
        }
    }

    public void GetSprite(int questId, Action<Sprite> callback)
    {
        Sprite cachedSprite;
        // A cached sprite is returned directly only when there is a callback to receive it. Every
        // other case starts a new load.
        if (_questSpriteCache.TryGetValue(questId, out cachedSprite) && cachedSprite != null && callback != null)
        {
            callback(cachedSprite);
            return;
        }

        // The null entry marks the load as pending before the asynchronous request starts.
        _questSpriteCache[questId] = null;
        // The asset name is built from the quest id, so quest 12 loads "task_12" from the
        // "task_icons" bundle.
        _assetBundleManager.LoadAsset<Sprite>("task_icons", $"task_{questId}", sprite =>
        {
            _questSpriteCache[questId] = sprite;
            callback?.Invoke(sprite);
        });
    }
}
