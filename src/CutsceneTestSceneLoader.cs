/*
 * Keeps a curtain active over the test scene until all seven injected managers report ready, then
 * hides it. WaitUntil re-checks their readiness each frame.
 */
using System.Collections;
using Zenject;
using UnityEngine;
using FluxCore.DataGenerator;

public class CutsceneTestSceneLoader : MonoBehaviour
{
    [Inject] private DataManager _dataManager;
    [Inject] private TimeManager _timeManager;
    [Inject] private ItemDataManager _itemDataManager;
    [Inject] private SkinInfoManager _skinInfoManager;
    [Inject] private CutsceneManager _cutsceneManager;
    [Inject] private ExtendedQuestManager _extendedQuestManager;
    [Inject] private BadgeManager _badgeManager;

    public GameObject curtain;

    IEnumerator Start()
    {
        curtain.gameObject.SetActive(true);
        yield return new WaitUntil(IsManagersReady);
        curtain.gameObject.SetActive(false);
    }

    bool IsManagersReady()
    {
        // A new manager dependency needs its readiness check added here as well, or the curtain
        // can lift before that manager is ready.
        return _dataManager.IsReady() &&
               _cutsceneManager.IsReady() &&
               _timeManager.IsReady() &&
               _itemDataManager.IsReady() &&
               _extendedQuestManager.IsReady() &&
               _skinInfoManager.IsReady() &&
               _badgeManager.IsReady() &&
               true;
    }
}
