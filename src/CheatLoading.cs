/*
 * Helps trace a stuck loading screen: a button finds every active MonoBehaviour implementing
 * IManager and shows the type names of those whose IsReady is false in a confirmation popup.
 * ApplyCheat does nothing.
 */
using FluxCore;
using System;
using System.Collections.Generic;
using System.Linq;
using com.calnero.managers.cheatManager;
using UnityEngine;
using Zenject;

public class CheatLoading : BaseCheat
{
    [Inject] private PopupManager _popupManager;

    public override void ApplyCheat()
    {
    }

    public override void Prepare()
    {
        CheatArgumentHelper.SetButtonArgument(this, "List Waiting Managers", this.OnListWaitingManagersClicked);
    }

    private void OnListWaitingManagersClicked()
    {
        // FindObjectsOfType skips inactive objects, so managers on disabled GameObjects are not
        // counted.
        List<IManager> list = FindObjectsOfType<MonoBehaviour>().Where(m => m is IManager).Cast<IManager>().ToList();
        string remaining = list.Count(m => !m.IsReady()).ToString();
        string managerCount = list.Count.ToString();
        // Names are joined one per line; if every manager is ready, the popup body is empty.
        string managerNames = string.Join("\n", list.Where(m => !m.IsReady()).Select(m => m.GetType().Name).ToArray());

        var confirmationPopupData = new ConfirmationPopupData("Managers", managerNames, null, () =>
        {
        }, "Ok", null);

        _popupManager.Show<ConfirmationPopup>(confirmationPopupData);
    }
}
