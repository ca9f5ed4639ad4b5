using UnityEngine.SceneManagement;
using Zenject;

/// <summary>
/// Moves between the main and Match3 scenes behind the loading panel. A scene with a loader (the
/// main scene) counts as loaded when it fires SceneReadySignal; other scenes once they are active.
/// </summary>
public class LoadingManager
{
    public const string MainSceneName = "MainScene";
    public const string Match3SceneName = "Match3Scene";

    private readonly SignalBus _signalBus;
    private string _loadingScene;

    public string PreviousScene { get; private set; }

    /// <summary>
    /// Progress of the scene being loaded, from 0 to 1, as its ProgressTracker reports it.
    /// </summary>
    public float Progress { get; private set; }

    public LoadingManager(SignalBus signalBus)
    {
        _signalBus = signalBus;
        _signalBus.Subscribe<ProgressTracker>(OnProgress);
        _signalBus.Subscribe<SceneReadySignal>(OnSceneReady);
        SceneManager.activeSceneChanged += OnActiveSceneChanged;
    }

    public bool IsLoading()
    {
        return _loadingScene != null;
    }

    public void LoadMainScene()
    {
        LoadScene(MainSceneName);
    }

    public void LoadMatch3Scene()
    {
        LoadScene(Match3SceneName);
    }

    private void LoadScene(string sceneName)
    {
        if (IsLoading())
        {
            return;
        }

        _loadingScene = sceneName;
        PreviousScene = SceneManager.GetActiveScene().name;
        Progress = 0f;
        LoadingPanel.Show();
        SceneManager.LoadSceneAsync(sceneName);
    }

    private void OnProgress(ProgressTracker tracker)
    {
        Progress = tracker.GetProgress();
    }

    private void OnActiveSceneChanged(Scene previous, Scene next)
    {
        if (_loadingScene != null && next.name == _loadingScene && _loadingScene != MainSceneName)
        {
            Finish();
        }
    }

    private void OnSceneReady()
    {
        Finish();
    }

    private void Finish()
    {
        _loadingScene = null;
        Progress = 1f;
        LoadingPanel.Hide();
        _signalBus.Fire(new LoadingSceneAnimationFinishedSignal());
    }
}
