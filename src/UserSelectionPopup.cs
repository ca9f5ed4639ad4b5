/*
 * Lets the player choose between the device's save and the remote account's save when connecting a
 * vendor account, showing the level and the inventory value keyed "1" for each side. Exactly one
 * of two toggles can be on, and the choose button is enabled only while one is. Choosing opens a
 * confirmation popup whose text depends on the popup type and side; confirming calls the caller's
 * choose callback with true for the device side or false for the remote side and closes this
 * popup. The close button calls the cancel callback instead.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UserSelectionPopup : BasePopup
{
    [SerializeField] private Button ChooseButton;
    [SerializeField] private Button CloseButton;
    
    [SerializeField] private TextMeshProUGUI LocalLevel;
    [SerializeField] private TextMeshProUGUI LocalCoin;
    [SerializeField] private TextMeshProUGUI RemoteLevel;
    [SerializeField] private TextMeshProUGUI RemoteCoin;

    [SerializeField] private Toggle LocalToggle;
    [SerializeField] private Toggle RemoteToggle;

    [SerializeField] private com.calnero.localization.ui.LocalizedLabelUI title;
    [SerializeField] private com.calnero.localization.ui.LocalizedLabelUI description;

    private UserSelectionPopupData _userSelectionPopupData;

    protected void Start()
    {
        // Requires Data to be a UserSelectionPopupData; everything below reads from it.
        _userSelectionPopupData = Data as UserSelectionPopupData;
        
        // Both toggles start off, so the player has to pick a side before choosing is possible.
        RemoteToggle.isOn = false;
        LocalToggle.isOn = false;
        ChooseButton.interactable = false;

        LocalToggle.onValueChanged.AddListener((state) =>
        {
            if (state)
            {
                // Clearing the other toggle first can fire its handler, which disables the button;
                // setting interactable afterwards keeps it enabled. Example: with Remote on,
                // turning Local on disables then re-enables the button.
                RemoteToggle.isOn = false;
                ChooseButton.interactable = true;
            }
            else
            {
                // Turning the selected toggle off leaves neither side selected, so choosing is
                // blocked.
                ChooseButton.interactable = false;
            }
        });
        
        RemoteToggle.onValueChanged.AddListener((state) =>
        {
            if (state)
            {
                // Mirrors the local toggle's order for the same reason.
                LocalToggle.isOn = false;
                ChooseButton.interactable = true;
            }
            else
            {
                ChooseButton.interactable = false;
            }
        });
        
        ChooseButton.onClick.AddListener(() =>
        {
            // The popup type picks the confirmation texts; the vendor type is passed as the
            // "VendorType" text parameter.
            if (_userSelectionPopupData.type == SelectionPopUpTypes.Merge)
            {
                if (LocalToggle.isOn)
                {
                    PopupManager.Show<ConfirmationPopup>(new ConfirmationPopupData(
                        "ui.popup.confirmation.vendor.connection.merge.choose.device.title",
                        "ui.popup.confirmation.vendor.connection.merge.choose.device.definition",
                        new[] {"VendorType", "VendorType." + _userSelectionPopupData.vt},
                        () =>
                        {
                            // true means the device data was chosen.
                            _userSelectionPopupData.chooseFunction.Invoke(true);
                            Close();
                        },
                        "ui.popup.confirmation.vendor.connection.choose.button.ok", () => { },
                        "ui.popup.confirmation.vendor.connection.choose.button.no", false));
                }
                else
                {
                    PopupManager.Show<ConfirmationPopup>(new ConfirmationPopupData(
                        "ui.popup.confirmation.vendor.connection.merge.choose.remote.title",
                        "ui.popup.confirmation.vendor.connection.merge.choose.remote.definition",
                        new[] {"VendorType", "VendorType." + _userSelectionPopupData.vt},
                        () =>
                        {
                            // false means the remote data was chosen.
                            _userSelectionPopupData.chooseFunction.Invoke(false);
                            Close();
                        },
                        "ui.popup.confirmation.vendor.connection.choose.button.ok", () => { },
                        "ui.popup.confirmation.vendor.connection.choose.button.no", false));
                }
            }
            else if (_userSelectionPopupData.type == SelectionPopUpTypes.Switch)
            {
                // Switch with the device side passes no cancel callback and an empty cancel label,
                // unlike the other cases.
                if (LocalToggle.isOn)
                {
                    PopupManager.Show<ConfirmationPopup>(new ConfirmationPopupData(
                        "ui.popup.confirmation.vendor.connection.switch.choose.device.title",
                        "ui.popup.confirmation.vendor.connection.switch.choose.device.definition",
                        new[] {"VendorType", "VendorType." + _userSelectionPopupData.vt},
                        () =>
                        {
                            _userSelectionPopupData.chooseFunction.Invoke(true);
                            Close();
                        },
                        "ui.popup.confirmation.vendor.connection.choose.button.ok", null, string.Empty, false));
                }
                else
                {
                    PopupManager.Show<ConfirmationPopup>(new ConfirmationPopupData(
                        "ui.popup.confirmation.vendor.connection.switch.choose.remote.title",
                        "ui.popup.confirmation.vendor.connection.switch.choose.remote.definition",
                        new[] {"VendorType", "VendorType." + _userSelectionPopupData.vt},
                        () =>
                        {
                            _userSelectionPopupData.chooseFunction.Invoke(false);
                            Close();
                        },
                        "ui.popup.confirmation.vendor.connection.choose.button.ok", () => { },
                        "ui.popup.confirmation.vendor.connection.choose.button.no", false));
                }
            }
            else if (_userSelectionPopupData.type == SelectionPopUpTypes.MergeSplit)
            {
                // MergeSplit uses the merge texts for the device side but the switch texts for the
                // remote side.
                if (LocalToggle.isOn)
                {
                    PopupManager.Show<ConfirmationPopup>(new ConfirmationPopupData(
                        "ui.popup.confirmation.vendor.connection.merge.choose.device.title",
                        "ui.popup.confirmation.vendor.connection.merge.choose.device.definition",
                        new[] {"VendorType", "VendorType." + _userSelectionPopupData.vt},
                        () =>
                        {
                            _userSelectionPopupData.chooseFunction.Invoke(true);
                            Close();
                        },
                        "ui.popup.confirmation.vendor.connection.choose.button.ok", () => { },
                        "ui.popup.confirmation.vendor.connection.choose.button.no", false));
                }
                else
                {
                    PopupManager.Show<ConfirmationPopup>(new ConfirmationPopupData(
                        "ui.popup.confirmation.vendor.connection.switch.choose.remote.title",
                        "ui.popup.confirmation.vendor.connection.switch.choose.remote.definition",
                        new[] {"VendorType", "VendorType." + _userSelectionPopupData.vt},
                        () =>
                        {
                            _userSelectionPopupData.chooseFunction.Invoke(false);
                            Close();
                        },
                        "ui.popup.confirmation.vendor.connection.choose.button.ok", () => { },
                        "ui.popup.confirmation.vendor.connection.choose.button.no", false));
                }
            }
        });
        
        CloseButton.onClick.AddListener(() =>
        {
            // Cancel is reported to the caller before the popup closes.
            _userSelectionPopupData.cancelFunction.Invoke();
            Close();
        });
        
        // Keys are built from the lower-cased type name. Example: type Merge gives
        // "ui.popup.dataselection.merge.title" and MergeSplit gives
        // "ui.popup.dataselection.mergesplit.title".
        title.SetLocalizationTextKey("ui.popup.dataselection." + _userSelectionPopupData.type.ToString().ToLower() + ".title",
            new[] {"VendorType", "VendorType." + _userSelectionPopupData.vt});
        description.SetLocalizationTextKey("ui.popup.dataselection." + _userSelectionPopupData.type.ToString().ToLower() + ".description",
            new[] {"VendorType", "VendorType." + _userSelectionPopupData.vt});

        // Both data sets must contain "Common" and "Inventory" entries of these types, and the
        // inventory score must have the key "1".
        LocalLevel.text = ((FluxCommonData) _userSelectionPopupData.dataLocal["Common"]).Level.ToString();
        LocalCoin.text = ((FluxInventoryData) _userSelectionPopupData.dataLocal["Inventory"]).Score[1.ToString()].ToString();
        RemoteLevel.text = ((FluxCommonData) _userSelectionPopupData.dataRemote["Common"]).Level.ToString();
        RemoteCoin.text = ((FluxInventoryData) _userSelectionPopupData.dataRemote["Inventory"]).Score[1.ToString()].ToString();
    }

    private void Close()
    {
        PopupManager.Hide<UserSelectionPopup>();
    }
}
