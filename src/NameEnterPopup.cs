/*
 * Start reads the popup data to decide between the pet's name and the player's name. It fills the
 * input with the current saved value and wires the confirm button. Confirm trims the text, cuts it
 * to MaxNameLength and writes it into the "Common" data. It then fires the matching signal and
 * hides the popup.
 */
using FluxCore.DataGenerator;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

/// <summary>
/// Asks for the player's (or the pet's) name. Confirming a name that is not blank stores it in the
/// saved common data, announces it and closes; closing runs the data's callback.
/// </summary>
public class NameEnterPopup : BasePopup
{
    public const int MaxNameLength = 16;
    private const string CommonDataKey = "Common";

    [Inject] private DataManager _dataManager;
    [Inject] private SignalBus _signalBus;

    [SerializeField] private TMP_InputField NameInput;
    [SerializeField] private Button ConfirmButton;

    private bool _isPetName;

    private void Start()
    {
        // Missing data, or data of another type, means the player's own name is edited.
        var data = Data as NameEnterPopupData;
        _isPetName = data != null && data.IsPetName;

        var common = _dataManager.GetData<FluxCommonData>(CommonDataKey);
        if (NameInput != null)
        {
            NameInput.text = _isPetName ? common.PetName : common.Name;
        }

        if (ConfirmButton != null)
        {
            ConfirmButton.onClick.AddListener(Confirm);
        }
    }

    public void Confirm()
    {
        var name = NameInput != null ? NameInput.text.Trim() : string.Empty;
        if (name.Length == 0)
        {
            return;
        }

        // A trimmed name of 20 characters is cut to its first 16.
        if (name.Length > MaxNameLength)
        {
            name = name.Substring(0, MaxNameLength);
        }

        var common = _dataManager.GetData<FluxCommonData>(CommonDataKey);
        if (_isPetName)
        {
            common.PetName = name;
        }
        else
        {
            common.Name = name;
        }

        _dataManager.SetData(CommonDataKey, common);
        // The cast to object lets the conditional pick between the two signal types.
        _signalBus.TryFire(_isPetName ? (object)new PetNameEnterSignal() : new NameEnterSignal());
        PopupManager.Hide<NameEnterPopup>();
    }

    public override void OnClose()
    {
        base.OnClose();
        if (Data.Callback != null)
        {
            Data.Callback();
        }
    }
}
