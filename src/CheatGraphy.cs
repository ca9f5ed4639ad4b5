/*
 * Toggles the Graphy performance overlay. Prepare instantiates the Graphy prefab from Resources
 * once per process and shows the current enabled state. ApplyCheat acts only when the checkbox
 * differs from that state. While the overlay is enabled, a scene-change handler sets FPS
 * thresholds for each scene.
 */
using com.calnero.managers.cheatManager;
using Tayx.Graphy;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

public class CheatGraphy : BaseCheat
{
    /// <summary>
    /// These are static so the state outlives each cheat instance, which keeps the prefab single
    /// and the event subscribe and unsubscribe calls paired.
    /// </summary>
    private static bool _isEnabled;
    private static bool _isCreated;

    public override void ApplyCheat()
    {
        bool? value = CheatArgumentHelper.GetBoolArgument(this, "Enabled");
        if (value.HasValue && value.Value != _isEnabled)
        {
            if(value.Value)
            {
                GraphyManager.Instance.Enable();
                // Applies thresholds for the scene already active, because activeSceneChanged only
                // fires on later changes.
                OnActiveSceneChanged(new Scene(), SceneManager.GetActiveScene());
                SceneManager.activeSceneChanged += OnActiveSceneChanged;
            }
            else
            {
                GraphyManager.Instance.Disable();
                SceneManager.activeSceneChanged -= OnActiveSceneChanged;
            }

            _isEnabled = value.Value;
        }
    }

    public override void Prepare()
    {
        if (!_isCreated)
        {
            GraphyManager graphy = Resources.Load<GraphyManager>("Graphy");
            GameObject.Instantiate(graphy);
            _isCreated = true;
        }

        CheatArgumentHelper.SetBoolArgument(this, "Enabled", _isEnabled);
    }

    private static void OnActiveSceneChanged(Scene previousActiveScene, Scene newActiveScene)
    {
        // Only these two scene names set thresholds (60/45 for match-3, 30/25 for main); any other
        // scene keeps the last values set.
        switch (newActiveScene.name)
        {
            case "Match3Scene":
                GraphyManager.Instance.GoodFPSThreshold = 60;
                GraphyManager.Instance.CautionFPSThreshold = 45;
                break;
            case "MainScene":
                GraphyManager.Instance.GoodFPSThreshold = 30;
                GraphyManager.Instance.CautionFPSThreshold = 25;
                break;
        }
    }
}
