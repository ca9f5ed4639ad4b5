/*
 * Waits until the item, asset bundle and area data managers all report ready, then loads every
 * area listed by the area data manager into the scene.
 */
using System.Collections;
using Calnero.AssetBundles.ConditionalLoader;
using Zenject;
using UnityEngine;

public class CutsceneEditorSceneLoader : MonoBehaviour
{
    [Inject] private ItemDataManager _itemDataManager;
    [Inject] private com.calnero.puzzlecafe.AreaLoader _areaLoader;
    [Inject] private AreaDataManager _areaDataManager;
    [Inject] private CharacterInfoManager _characterInfoManager;
    [Inject] private AssetBundleManager _assetBundleManager;
    [Inject] private DialogManager _dialogManager;

    private IEnumerator Start()
    {
        // WaitUntil re-checks every frame, so no area loads until all three managers are ready.
        yield return new WaitUntil(() => IsManagersReady());

        foreach (var areaData in _areaDataManager.GetAreaList())
        {
            _areaLoader.LoadArea(areaData);
        }
    }

    private bool IsManagersReady()
    {
        return _itemDataManager.IsReady() &&
               _assetBundleManager.IsReady() &&
               _areaDataManager.IsReady();
    }
}
