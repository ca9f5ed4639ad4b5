/*
 * The entry popup of the delivery event, which hides the HUD and characters while open and
 * restores them on close. Its play button closes the popup and then routes the player to the next
 * popup depending on whether levels remain and whether a life is available.
 */
using com.calnero.managers.inventoryManager;
using DG.Tweening;
using Match3;
using UnityEngine;
using Zenject;

public class DeliveryEventPopup : BasePopup
{
    [Inject] private WeeklyEventManager _weeklyEventManager;
    [Inject] private InventoryManager _inventoryManager;
    [Inject] private MockScoreManager _mockScoreManager;
    [Inject] private LevelManager _levelManager;
    [Inject] private LifeManager _lifeManager;
    [Inject] private PopupManager _popupManager;
    [Inject] private LogManager _logManager;
    [Inject] private SceneResourceHolder _sceneResourceHolder;
    [Inject] private CharacterManager _characterManager;

    public DeliveryEventArea eventArea;

    protected void Start()
    {
        // The HUD is hidden under the "DeliveryEventPopup" name, and OnClose shows it again with
        // the same name, so the two strings must match.
        _sceneResourceHolder.Hud.Hide("DeliveryEventPopup");
        _characterManager.HideCharacters(Data.Name);

        eventArea.SetView(false);
        
        _logManager.logAction(200506, 0);
    }

    public void OnPlayButtonClick()
    {
        _logManager.logAction(200507, 0);
        
        // The popup is closed before the next popup is shown, so the new popup opens without this
        // one still on screen.
        OnCloseButtonClick();

        // A player past the last master level has nothing to play. Example: with 500 master
        // levels, a player on level 501 gets NoLevelPopup, while one on level 500 goes on to the
        // life check.
        if (_mockScoreManager.GetLevel() > _levelManager.GetLevelCount(LevelType.Master))
        {
            _popupManager.Show<NoLevelPopup>();
        }
        else
        {
            if (!_lifeManager.HasLife())
            {
                _popupManager.Show<LivesPopup>();
            }
            else
            {
                // Only reached when a level exists and a life is available.
                _popupManager.Show<LevelEnterPopup>().Init(false);
            }
        }
    }

    public override void OnClose()
    {
        base.OnClose();

        _characterManager.ShowCharacters(Data.Name);
        _sceneResourceHolder.Hud.Show("DeliveryEventPopup");
    }

    public void OnCloseButtonClick()
    {
        PopupManager.Hide<DeliveryEventPopup>();
    }
}
