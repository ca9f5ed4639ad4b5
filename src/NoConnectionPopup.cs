/*
 * Clicking outside or pressing Escape either quits the game or hides the popup, depending on the
 * flag set by Init; the flag defaults to hiding. On close, the popup data's callback runs if one
 * is set.
 */
using UnityEngine;

public class NoConnectionPopup : BasePopup
{
    private bool _closeGame;

    /// <param name="closeGame">true if need to close game application else it will hide popup window</param>
    public void Init(bool closeGame)
    {
        _closeGame = closeGame;
    }

    private void OnInteract()
    {
        if (_closeGame)
        {
            QuitHelper.QuitGame();
        }
        else
        {
            PopupManager.Hide<NoConnectionPopup>();
        }
    }

    public override void OnOutsideClick()
    {
        OnInteract();
    }
    
    public override void OnEscapePressed()
    {
        OnInteract();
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
