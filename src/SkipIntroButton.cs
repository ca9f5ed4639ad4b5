/*
 * Shows a cheat button that skips the intro when cheats are allowed. The button starts hidden.
 * After the scene named Preloader unloads, it is shown only if cheats are allowed and the level is
 * 1. A click processes an item exchange, raises and submits the level, destroys the cutscene
 * manager's object and loads the main scene.
 */
using com.calnero.managers.cheatManager;
using com.calnero.managers.exchangeManager;
using com.calnero.managers.inventoryManager;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;

public class SkipIntroButton : MonoBehaviour
{
    [Inject]
    private LoadingManager _loadingManager;
    [Inject]
    private CutsceneManager _cutsceneManager;
    [Inject]
    private MockScoreManager  _mockScoreManager;
    [Inject]
    private InventoryManager _inventoryManager;
    [Inject]
    private CheatManager _cheatManager;

    #region SerializeField

    [SerializeField] private Button Button;

    #endregion

    private void Awake()
    {
        // The static sceneUnloaded event outlives this object, so OnDestroy removes the handler.
        SceneManager.sceneUnloaded += OnSceneUnload;
    }

    private void Start()
    {
        Button.gameObject.SetActive(false);

        if (_cheatManager.CanCheat())
        {
            Button.onClick.AddListener(() =>
            {
                _inventoryManager.Process(new ExchangeData(ExchangeType.Item, 2, 1000), 200004, 0, null);
                _mockScoreManager.IncreaseAndCommitLevel();
                _mockScoreManager.Submit();
                Destroy(_cutsceneManager.gameObject);
                _loadingManager.LoadMainScene();
            });
        }
    }

    private void OnSceneUnload(Scene prev)
    {
        // The name match ignores case, so a scene named "preloader" also counts.
        if (!_cheatManager.CanCheat() || !prev.name.Equals("Preloader", System.StringComparison.OrdinalIgnoreCase)) return;
        Button.gameObject.SetActive(_mockScoreManager.GetLevel() == 1);
    }

    private void OnDestroy()
    {
        SceneManager.sceneUnloaded -= OnSceneUnload;
    }
}
