/*
 * Cheat that hides the cheat popup and instantiates the CheatAnimation UI prefab from Resources
 * under the popup manager's default canvas.
 */
using com.calnero.managers.cheatManager;
using UnityEngine;
using Zenject;

public class CheatCharacterAnimation : BaseCheat
{
    [Inject]
    private PopupManager _popupManager;
    
    public override void Prepare()
    {
    }

    public override void ApplyCheat()
    {
        _popupManager.Hide<CheatPopup>();
        CheatAnimation cheatAnimationUIPrefab = Resources.Load<CheatAnimation>("Prefabs/CheatAnimationUI");
        GameObject.Instantiate(cheatAnimationUIPrefab, _popupManager.DefaultCanvas);
    }
}
