/*
 * Clicking outside this popup quits the game.
 */
using UnityEngine;

public class ConnectionFailPopup : BasePopup
{
    public override void OnOutsideClick()
    {
        QuitHelper.QuitGame();
    }
}
