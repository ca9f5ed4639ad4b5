/*
 * Popup that lists every cheat from CheatManager as a button and routes the chosen one to its
 * CheatView. Start logs the opening, then builds the list at once if the manager is ready.
 * Otherwise a coroutine calls GenerateCheatList when the manager reports activation.
 */
using System.Collections.Generic;
using com.calnero.managers.cheatManager;
using FluxCore;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class CheatPopup : BasePopup
{
    [SerializeField] private Button CloseButton;
    [SerializeField] private ScrollRect ScrollView;
    [SerializeField] private CheatView CheatView;
    [SerializeField] private CheatButtonItem CheatListItemPrefab;
    [Inject] private CheatManager _cheatManager;
    [Inject] private LogManager _logManager;

    private List<BaseCheat> _cheatItems;

    private void Start()
    {
        _logManager.logAction(200005, 0, null, null, 0, string.Empty, LogPriority.Critical);
        CloseButton.onClick.AddListener(OnCloseButtonClicked);

        if (_cheatManager.IsReady())
        {
            GenerateCheatList();
        }
        else
        {
            StartCoroutine(_cheatManager.WaitForActivation(GenerateCheatList));
        }
    }

    private void GenerateCheatList()
    {
        // The viewport's first child is used as the scroll content, so new items become part of
        // the scrollable list.
        var listParent = ScrollView.viewport.GetChild(0);

        _cheatItems = _cheatManager.GetCheatList();
        for (int i = 0; i < _cheatItems.Count; i++)
        {
            // Creates one item per cheat, in GetCheatList order, and all items share the same
            // CheatView.
            var cheatItem = Instantiate(CheatListItemPrefab, listParent);
            cheatItem.SetCheat(_cheatItems[i], CheatView);
        }
    }

    private void OnCloseButtonClicked()
    {
        PopupManager.Hide<CheatPopup>();
    }
}
