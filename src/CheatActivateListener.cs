/*
 * Watches for a secret sequence of taps on an invisible grid over the screen and opens the cheat
 * popup once the whole sequence is entered in time. Update turns each new touch into a cell number
 * starting at 1 and compares it with the next expected entry of CheatKey. A match moves forward, a
 * miss starts over, and a pause longer than TimeoutDuration since the last match also starts over.
 */
using UnityEngine;
using Zenject;

public class CheatActivateListener : MonoBehaviour
{
    [Inject]
    private PopupManager _popupManager;
    [Inject]
    private com.calnero.managers.cheatManager.CheatManager _cheatManager;

    [Inject]
    public float TimeoutDuration;
    [Inject]
    public int[] CheatKey;
    [Inject]
    public Vector2Int CheatRegion;

    /// <summary>
    /// Count of CheatKey entries matched so far; _lastInputTime holds the real time of the last
    /// match.
    /// </summary>
    int _iterator;
    float _lastInputTime;

    protected void Start()
    {
        // Update reads both managers, so a missing one disables the component and Update never
        // runs.
        if (_cheatManager == null)
        {
            Debug.LogError("Cannot find Cheat Manager");
            enabled = false;
        }

        if (_popupManager == null)
        {
            Debug.LogError("Cannot find Popup Manager");
            enabled = false;
        }
    }

    protected void Update()
    {
        if (CheatKey.Length == 0)
            return;

        if (!_cheatManager.CanCheat())
            return;

        if (_iterator != 0)
        {
            // realtimeSinceStartup ignores Time.timeScale, so the timeout is the same at any game
            // speed.
            if (Time.realtimeSinceStartup - _lastInputTime > TimeoutDuration)
            {
                _iterator = 0;
            }
        }

        if (InputHelper.TouchCount > 0)
        {
            Touch touch = InputHelper.GetTouch(0);

            // Only the first frame of a touch counts, so holding a finger down is a single tap.
            if (touch.phase != TouchPhase.Began)
                return;

            Vector2 touchPos = touch.position;
            // Converts the position to a 0..1 fraction of the screen, then to grid units. Example:
            // CheatRegion (3,3) and a touch at 90% width, 10% height give (2.7,0.3), cell (2,0),
            // index 0*3+2+1 = 3. Screen positions start at the bottom-left, so the bottom row is
            // numbered first.
            touchPos.x /= Screen.width;
            touchPos.y /= Screen.height;
            touchPos.Scale(CheatRegion);

            Vector2Int cell = Vector2Int.FloorToInt(touchPos);
            int index = cell.y * CheatRegion.x + cell.x;
            index++;

            if (CheatKey[_iterator] == index)
            {
                _iterator++;
                _lastInputTime = Time.realtimeSinceStartup;

                if (_iterator == CheatKey.Length)
                {
                    // Progress resets after a full match so the code can be entered again.
                    _iterator = 0;

                    if (!_popupManager.IsOpen<CheatPopup>())
                    {
                        _popupManager.Show<CheatPopup>();
                    }
                }
            }
            else
            {
                _iterator = 0;
            }
        }
    }
}
