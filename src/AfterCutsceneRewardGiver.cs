/*
 * Holds rewards granted during a cutscene and pays them out afterwards. AddRewards commits each
 * batch to ExchangeManager right away and also queues it. GiveRewards later submits every queued
 * exchange, plays the HUD coin animation for each positive soft-currency subtype 1 entry, and then
 * empties the queue.
 */
using System.Collections.Generic;
using com.calnero.managers.exchangeManager;
using UnityEngine;
using Zenject;

public class AfterCutsceneRewardGiver : MonoBehaviour
{
    [Inject] private ExchangeManager _exchangeManger;
    
    [SerializeField] private HudController HudController;
    
    public static AfterCutsceneRewardGiver Instance;
    private List<ExchangeData> _rewards = new List<ExchangeData>();


    private void Awake()
    {
        Instance = this;
    }

    public void AddRewards(List<ExchangeData> rewards)
    {
        _exchangeManger.CommitExchanges(rewards, 200223);
        _rewards.AddRange(rewards);
    }

    public void GiveRewards()
    {
        foreach (var reward in _rewards)
        {
            if (reward.Type == ExchangeType.SoftCurrency && reward.SubType == 1 && reward.Value > 0)
            {
                HudController.PlayCoinAnimation();
            }
            _exchangeManger.SubmitExchange(reward, 200223);
        }
        // Because the queue is cleared here, a second call to GiveRewards submits nothing until
        // AddRewards queues more.
        _rewards.Clear();
    }
    
    [ContextMenu("AddRewards")]
    public void DebugAddRewards()
    {
        Instance.AddRewards(new List<ExchangeData>
        {
            new ExchangeData(ExchangeType.SoftCurrency, 1, 500)
        });
    }


}
