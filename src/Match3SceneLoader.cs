using System.Collections;
using Match3;
using UnityEngine;
using Zenject;

/// <summary>
/// Starts the board when Match3Scene loads: the level handed over by the editor
/// (LevelManager.editorLevelData, set by EditorLevelManager.StartMatch3) in editor mode, otherwise
/// the player's level with the boosters chosen in LevelEnterPopup; once the level manager has its
/// levels (the scene may be the first one loaded).
/// </summary>
public class Match3SceneLoader : MonoBehaviour
{
    [Inject] private LevelManager _levelManager;

    private IEnumerator Start()
    {
        yield return _levelManager.WaitForActivation();
        if (_levelManager.IsEditorMode())
        {
            _levelManager.LoadFromEditor();
        }
        else
        {
            StateManager.Instance.StartLevel(_levelManager.selectedBoostersToLoad);
        }
    }
}
