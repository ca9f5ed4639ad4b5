/*
 * Supplies the game-specific rules and popups behind IRateAppHandler: the level thresholds for
 * asking for a rating, the cooldown between asks, and the like and rate confirmation popups. Both
 * popup methods read the shared _selectedCharacter, so the like popup must be shown first for the
 * two popups to display the same character.
 */
using System;
using System.Collections.Generic;
using com.calnero.RateApp;
using FluxCore.Adaptors;
using UnityEngine;
using UnityEngine.Events;
using Utils = com.calnero.utils.Utils;
using Zenject;

public class RateAppHandler : IRateAppHandler
{
    [Inject] private PopupManager _popupManager;
    [Inject] private ConnectionManager _connectionManager;

    public const string TriggerLevelUp = "LevelUp";
    /// <summary>
    /// Three hours in seconds: 3 * 60 * 60 = 10800.
    /// </summary>
    private const int TriggerActionCooldown = 3 * 60 * 60;
    private const int FirstAskPoint = 9;
    private const int OtherAskPoint = 40;
    private const int TaskAskPoint = 10;

    private readonly List<RateTriggerAction> _actionList = new List<RateTriggerAction>
    {
        new RateTriggerAction(TriggerLevelUp, 1, 0), 
    };

    private RateAppPopupData.Character _selectedCharacter;

    public int GetTaskTriggerParameters()
    {
        return TaskAskPoint;
    }

    public RateAppCooldownData GetCooldownParameters(int cooldownIndex)
    {
        // A cooldownIndex of 0 selects FirstAskPoint (9); any positive index, for example 2,
        // selects OtherAskPoint (40); a negative index also falls back to FirstAskPoint.
        return new RateAppCooldownData(_actionList, cooldownIndex > 0 ? OtherAskPoint : FirstAskPoint, TriggerActionCooldown);
    }

    public RateAppTriggerData GetTriggerParameters(int cooldownIndex)
    {
        return new RateAppTriggerData(_actionList, cooldownIndex > 0 ? OtherAskPoint : FirstAskPoint);
    }

    public void RedirectToStorePage()
    {
        StoreHelper.OpenStoreLink();
    }

    public void ShowLikeConfirmationPopup(UnityAction yesCallback, UnityAction noCallback)
    {
        // Without both connections no popup is queued and the no callback runs at once, so the
        // caller carries on as if the player had declined.
        if (!_connectionManager.HasFluxAndNetworkConnection())
        {
            noCallback();
            return;
        }

        // Stored so the following rate popup reuses this character; if ShowRateConfirmationPopup
        // runs first, it gets the field's default value.
        _selectedCharacter = Utils.GetRandomEnum<RateAppPopupData.Character>();
        
        _popupManager.Queue<RateAppPopup>(new RateAppPopupData {
            Type = RateAppPopupData.ContentType.Like,
            DisplayCharacter = _selectedCharacter,
            YesAction = yesCallback,
            NoAction = noCallback,
            QueuePriority = PopupManager.Priotiy.VeryHigh
        });
    }

    public void ShowRateConfirmationPopup(UnityAction yesCallback, UnityAction noCallback)
    {
        if (!_connectionManager.HasFluxAndNetworkConnection())
        {
            noCallback();
            return;
        }
        
        // Unlike the like popup, no QueuePriority is set here, so the priority comes from
        // RateAppPopupData's default.
        _popupManager.Queue<RateAppPopup>(new RateAppPopupData {
            Type = RateAppPopupData.ContentType.Rate,
            DisplayCharacter = _selectedCharacter,
            YesAction = yesCallback,
            NoAction = noCallback
        });
    }

    public int GetServerTimeInSec()
    {
        return (int)Timestamp.GetServerTimeInSeconds();
    }
}
