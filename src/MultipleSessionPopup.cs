/*
 * Outside clicks on this popup quit the game instead of closing it.
 */
using UnityEngine;

public class MultipleSessionPopup : BasePopup
{
    public override void OnOutsideClick()
    {
        QuitHelper.QuitGame();
    }
}
