/*
 * Fills the inbox news list with an optional cross-promotion item and, above a configured level,
 * the active community news. It then shows the empty placeholder when nothing was added.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class InboxFacebookNewsArea : MonoBehaviour
{
    [Inject]
    private CommunityNewsManager _communityNewsManager;

    [Inject]
    private GameConfigurationManager _configManager;

    [Inject]
    private MockScoreManager _scoreManager;

    [SerializeField]
    private InboxItemCommunityNews CommunityNewsPrefab;

    [SerializeField]
    private InboxItemMoreGames InboxItemMoreGamesPrefab;

    [SerializeField]
    private ScrollRect ScrollList;

    [SerializeField]
    private GameObject EmptyContainer;

    private int _weekNumber;
    
    private void Start()
    {
        if (IsCrossPromotionReady())
        {
            Instantiate(InboxItemMoreGamesPrefab, ScrollList.content).Init(_weekNumber);
        }

        if (_scoreManager.GetLevel() >= _configManager.GetIntConfiguration("CommunityNews.MinLevel", 27))
        {
            foreach (var newsData in _communityNewsManager.GetActiveCommunityNews())
            {
                Instantiate(CommunityNewsPrefab, ScrollList.content).Init(newsData);
            }
        }

        // This counts every child of the content, so both kinds of item decide whether the
        // placeholder shows.
        EmptyContainer.SetActive(ScrollList.content.childCount == 0);
    }

    private bool IsCrossPromotionReady()
    {
        var startTime = new DateTime(2018, 12, 3, 0, 0, 0, DateTimeKind.Utc); //Monday
        var today = DateTime.Now;
        
        // 0 = Sunday, after day = plus 1
        _weekNumber = (int)(today - startTime).TotalDays / 7 + 1;
        var curDay = today.DayOfWeek;

        // Ready only at the configured level, on Monday to Wednesday, and in weeks whose number
        // mod 4 is 1 or 3. That makes it every other week: week 5 qualifies and week 6 does not.
        return _scoreManager.GetLevel() >= _configManager.GetIntConfiguration("UnlockLevel.CrossPromotion", 25) &&
               (curDay == DayOfWeek.Monday || curDay == DayOfWeek.Tuesday || curDay == DayOfWeek.Wednesday) &&
               (_weekNumber % 4 == 1 || _weekNumber % 4 == 3);
    }
}
