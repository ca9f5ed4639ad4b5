using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.calnero.managers;
using UnityEngine;

/// <summary>
/// Looks up reward packs by id and picks one at random out of a list of ids.
/// </summary>
public class RewardPackManager : ZenjectBaseManager<RewardPackManager>
{
    private const string CollectionPath = "RewardPacks";

    private readonly Dictionary<string, RewardPack> _packs = new Dictionary<string, RewardPack>();

    protected override IEnumerator PreloadAssets()
    {
        ReadCollection<RewardPackCollection>(CollectionPath, collection =>
        {
            if (collection == null)
            {
                return;
            }

            foreach (var pack in collection.RewardPacks)
            {
                _packs[pack.Id] = pack;
            }
        });
        yield return WaitForAssets();
    }

    protected override IEnumerator InitializeManager()
    {
        SetManagerReady();
        yield break;
    }

    /// <summary>
    /// The pack with this id, or null (logged) when there is none.
    /// </summary>
    public RewardPack Get(string id)
    {
        RewardPack pack;
        if (id == null || !_packs.TryGetValue(id.Trim(), out pack))
        {
            Debug.LogError("Reward pack not found: " + id);
            return null;
        }

        return pack;
    }

    /// <summary>
    /// One of the named packs, each as likely; unknown or empty names are left out. Null when
    /// none is known.
    /// </summary>
    public RewardPack Pick(string[] ids)
    {
        var known = ids.Select(id => id.Trim()).Where(id => _packs.ContainsKey(id)).Select(id => _packs[id]).ToList();
        return known.GetRandomElement();
    }
}
