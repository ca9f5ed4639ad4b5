/*
 * Loads the news collection during preloading, then, once NewspaperManager is ready, attaches each
 * item's newspaper data before the manager reports ready. Callers then ask for news filtered by
 * the server's time and by the stored id lists. SetNewsSeen and DeleteNews only append ids, so
 * nothing is ever removed from either list.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.calnero.managers;
using FluxCore.Adaptors;
using UnityEngine;
using Zenject;

/// <summary>
/// Community news in its date window is active until the player deletes it; it is unseen until its
/// popup was shown. Seen and deleted ids are kept in PlayerPrefs.
/// </summary>
public class CommunityNewsManager : ZenjectBaseManager<CommunityNewsManager>
{
    private const string CollectionPath = "CommunityNews";
    private const string SeenKey = "CommunityNews.Seen";
    private const string DeletedKey = "CommunityNews.Deleted";

    [Inject] private NewspaperManager _newspaperManager;

    private CommunityNewsCollection _collection;

    protected override bool CanInitialize()
    {
        // Initialization waits for NewspaperManager because InitializeManager asks it for each
        // item's newspaper data.
        return base.CanInitialize() && _newspaperManager.IsReady();
    }

    protected override IEnumerator PreloadAssets()
    {
        ReadCollection<CommunityNewsCollection>(CollectionPath, collection => { _collection = collection; });
        yield return WaitForAssets();
    }

    protected override IEnumerator InitializeManager()
    {
        // If the collection did not load, the manager still becomes ready and both getters return
        // empty lists.
        if (_collection != null)
        {
            foreach (var news in _collection.News)
            {
                news.NewspaperData = _newspaperManager.GetNewspaperData(news.NewspaperId);
            }
        }

        SetManagerReady();
        yield break;
    }

    public List<CommunityNews> GetActiveCommunityNews()
    {
        if (_collection == null)
        {
            return new List<CommunityNews>();
        }

        // The date windows are checked against the server's time.
        var now = Timestamp.GetServerDateTime();
        var deleted = ReadIds(DeletedKey);
        return _collection.News.Where(n => n.IsShownAt(now) && !deleted.Contains(n.Id)).ToList();
    }

    public List<CommunityNews> GetUnseenCommunityNews()
    {
        var seen = ReadIds(SeenKey);
        return GetActiveCommunityNews().Where(n => !seen.Contains(n.Id)).ToList();
    }

    public void SetNewsSeen(int id)
    {
        AddId(SeenKey, id);
    }

    public void DeleteNews(int id)
    {
        AddId(DeletedKey, id);
    }

    /// <summary>
    /// Ids are stored as one comma-separated string, and parts that do not parse are skipped. An
    /// unset key gives an empty set, and "3,x,7" gives {3, 7}.
    /// </summary>
    private static HashSet<int> ReadIds(string key)
    {
        var ids = new HashSet<int>();
        foreach (var part in PlayerPrefs.GetString(key, string.Empty).Split(','))
        {
            int id;
            if (int.TryParse(part, out id))
            {
                ids.Add(id);
            }
        }

        return ids;
    }

    private static void AddId(string key, int id)
    {
        var ids = ReadIds(key);
        // A duplicate id writes nothing. A new id rewrites the whole list and saves PlayerPrefs at
        // once.
        if (ids.Add(id))
        {
            PlayerPrefs.SetString(key, string.Join(",", ids));
            PlayerPrefs.Save();
        }
    }
}
