/*
 * Debug canvas that shows the current task command index as "Command : n". The index starts at -1,
 * and ResetCanvas sets it back to -1.
 */
using com.calnero.puzzlecafe;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class TaskProgressCanvasController : MonoBehaviour
{
    public Text CurrentCommandIndex;
    public Text JumpCommandIndex;
    public Button NextCommand;
    public Button ResetButton;

    [Inject] private AreaLoader areaLoader;

    /// <summary>
    /// Start and ResetCanvas display this value; -1 is both its initial and its reset value, shown
    /// as "Command : -1".
    /// </summary>
    private int currentTaskCommandIndex = -1;

    private bool isEnabled = true;
    // Start is called before the first frame update
    void Start()
    {
        SetCommandText(currentTaskCommandIndex);
    }

    private void SetCommandText(int index)
    {
        CurrentCommandIndex.text = "Command : " + index;
    }

    public void OnClickNextCommand()
    {
    }

    public void OnClickReset()
    {
    }

    public void OnClickJumpToCommand()
    {
    }

    void ResetCanvas()
    {
        currentTaskCommandIndex = -1;
        SetCommandText(currentTaskCommandIndex);
    }
}
