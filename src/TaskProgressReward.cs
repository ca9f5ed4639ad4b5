/*
 * A marker on the tasks progress bar that grants a reward pack once the progress reaches
 * RequiredPercentage. The popup it opens receives the rewards and the log reason, along with the
 * marker's position.
 */
using FluxCore.Adaptors;
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using com.calnero.managers.exchangeManager;

public class TaskProgressReward : MonoBehaviour
{
    [Inject] PopupManager _popupManager;

    #region Serialized Fields

    [Range(0f, 100f)]
    [SerializeField] private int RequiredPercentage;

    #endregion

    private int _initialValue;
    private int _activeEpisodeId;
    private List<ExchangeData> _rewards;
    private int _logReason;

    public void Init(int initialValue, List<ExchangeData> rewards, int logReason)
    {
        _rewards = rewards;
        _initialValue = initialValue;
        _logReason = logReason;
        // Shown only when there are rewards and the threshold is still ahead: with a threshold of
        // 50 and an initial value of 30, it shows.
        this.gameObject.SetActive(rewards.Count > 0 && RequiredPercentage > _initialValue);
    }

    public void ValueChanged(float newValue)
    {
        if (gameObject.activeSelf && newValue >= RequiredPercentage)
        {
            // Deactivating first makes the reward fire once, because activeSelf is false for any
            // later value.
            gameObject.SetActive(false);
            _popupManager.Hide<TasksPopup>();
            _popupManager.Show<TaskProgressRewardPopup>().Init(_rewards, _logReason, transform.position);
        }
    }
}
