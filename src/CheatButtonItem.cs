/*
 * One entry in the cheat list: it shows a cheat's name and, when clicked, hands that cheat to the
 * shared CheatView.
 */
using com.calnero.managers.cheatManager;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class CheatButtonItem:MonoBehaviour
{
    [SerializeField] private Text Label;
    [SerializeField] private Button Button;

    private BaseCheat _cheatInstance;
    private CheatView _cheatViewer;

    public void SetCheat(BaseCheat cheatInstance,CheatView cheatViewer)
    {
        _cheatInstance = cheatInstance;
        _cheatViewer = cheatViewer;
        Label.text = cheatInstance.GetCheatName();
        // Listeners are cleared first, so calling SetCheat again binds the button to a single
        // cheat.
        Button.onClick.RemoveAllListeners();
        Button.onClick.AddListener(OnCheatSelected);
    }

    private void OnCheatSelected()
    {
        print("active cheat changed " + Label.text);
        _cheatViewer.SetCheat(_cheatInstance);
    }
}
