/*
 * Lets the player choose between local and cloud save data, showing level and coin counts for each
 * side. The chosen side goes to chooseFunction as true for local and false for remote, and closing
 * without a choice counts as local. Choosing remote also turns cloud sync off, deletes the stored
 * user ID key and shows a confirmation that quits the game. The display and each choice are logged
 * with a flag telling whether the remote save came from another device.
 */
using UnityEngine;
using UnityEngine.UI;
using com.calnero.localization.ui;
using FluxCore;
using FluxCore.DataGenerator;
using Zenject;

public class DataSelectionPopup : BasePopup
{
    [Inject]
    private LogManager _logManager;

    [Inject]
    private DataManager _dataManager;

    [SerializeField]
    private Button ChooseButton;

    [SerializeField]
    private Button CloseButton;

    [SerializeField]
    private Text LocalLevel;

    [SerializeField]
    private Text RemoteLevel;

    [SerializeField]
    private Text LocalCoin;

    [SerializeField]
    private Text RemoteCoin;

    [SerializeField]
    private Toggle LocalToggle;

    [SerializeField]
    private Toggle RemoteToggle;

    [SerializeField]
    private LocalizedLabelUI title;

    [SerializeField]
    private LocalizedLabelUI description;

    private LoadDataSelectionPopupData Data;

    private bool _isDifferentDevice;

    private void Start()
    {
        Data = base.Data as LoadDataSelectionPopupData;


        // Both toggles start off and Choose starts disabled, so the player must pick a side before
        // confirming.
        _isDifferentDevice = false;
        RemoteToggle.isOn = false;
        LocalToggle.isOn = false;

        ChooseButton.interactable = false;

        // The toggles act as a radio pair: turning one on turns the other off. The other toggle's
        // off branch briefly disables Choose, and then this branch re-enables it.
        LocalToggle.onValueChanged.AddListener(delegate(bool state)
        {
            if (state)
            {
                RemoteToggle.isOn = false;
                ChooseButton.interactable = true;
            }
            else
            {
                ChooseButton.interactable = false;
            }
            
        });
        RemoteToggle.onValueChanged.AddListener(delegate(bool state)
        {
            if (state)
            {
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
            Data.chooseFunction(LocalToggle.isOn);
            // Log codes are 200171 for local and 200172 for remote; the value is 1 when the remote
            // save came from another device.
            _logManager.logAction(LocalToggle.isOn ? 200171 : 200172, _isDifferentDevice ? 1 : 0);

            Close();

            // Choose is interactable only while one toggle is on, so LocalToggle being off here
            // means remote was chosen.
            if (!LocalToggle.isOn)
            {
                _dataManager.EnableCloudSync = false;

                PlayerPrefs.DeleteKey("FluxAppUserID");

                PopupManager.Show<ConfirmationPopup>(new ConfirmationPopupData(
                    "ui.popup.confirmation.vendor.connection.restart.title",
                    "ui.popup.confirmation.vendor.connection.restart.definition",
                    null,
                    QuitHelper.QuitGame,
                    "ui.popup.confirmation.vendor.connection.button.ok", null, "", false, null, null));
            }
        });

        CloseButton.onClick.AddListener(() =>
        {
            // Closing the popup is treated as keeping the local data.
            Data.chooseFunction(true);
            Close();
        });
        title.SetLocalizationTextKey("ui.popup.dataselection.load.title");
        description.SetLocalizationTextKey("ui.popup.dataselection.load.description");

        // A side shows 0 when its dictionary lacks the entry or the coin score.
        LocalLevel.text = "0";
        LocalCoin.text = "0";
        RemoteLevel.text = "0";
        RemoteCoin.text = "0";

        if (Data.dataLocal.ContainsKey("Common"))
            LocalLevel.text = ((FluxCommonData) Data.dataLocal["Common"]).Level.ToString();

        if (Data.dataLocal.ContainsKey("Inventory"))
        {
            var localData = (FluxInventoryData)Data.dataLocal["Inventory"];
            if (localData != null)
            {
                if (localData.Score.ContainsKey(((int)ShopInventoryItems.Coin).ToString()))
                    LocalCoin.text = localData.Score[((int)ShopInventoryItems.Coin).ToString()].ToString();
            }
            
        }

        if (Data.dataRemote.ContainsKey("Common"))
        {
            var remoteData = (FluxCommonData) Data.dataRemote["Common"];
            RemoteLevel.text = remoteData.Level.ToString();
            // The remote save counts as coming from another device only when it names a last
            // device that differs from this one; an empty name counts as the same device.
            _isDifferentDevice = !string.IsNullOrEmpty(remoteData.LastDevice) &&
                                 remoteData.LastDevice != FluxManager.GetUserDeviceID();
        }

        if (Data.dataRemote.ContainsKey("Inventory"))
        {
            var remoteData = (FluxInventoryData)Data.dataRemote["Inventory"];
            if (remoteData != null)
            {
                if (remoteData.Score.ContainsKey(((int)ShopInventoryItems.Coin).ToString()))
                    RemoteCoin.text = remoteData.Score[((int)ShopInventoryItems.Coin).ToString()].ToString();
            }
            
        }

        _logManager.logAction(200170, _isDifferentDevice ? 1 : 0);
    }

    private void Close()
    {
        PopupManager.Hide<DataSelectionPopup>();
    }
}
