using Match3;
using Zenject;

/// <summary>
/// The orange event's window from the HUD button: its progress bar and a play button that goes
/// on to the next level (or to the lives or no-level popup).
/// </summary>
public class OrangeEventPopup : BasePopup
{
    [Inject] private MockScoreManager _mockScoreManager;
    [Inject] private LevelManager _levelManager;
    [Inject] private LifeManager _lifeManager;
    [Inject] private SceneResourceHolder _sceneResourceHolder;
    [Inject] private CharacterManager _characterManager;

    public OrangeEventArea eventArea;

    protected void Start()
    {
        _sceneResourceHolder.Hud.Hide("OrangeEventPopup");
        _characterManager.HideCharacters(Data.Name);
        eventArea.SetView(false);
    }

    public void OnPlayButtonClick()
    {
        OnCloseButtonClick();

        if (_mockScoreManager.GetLevel() > _levelManager.GetLevelCount(LevelType.Master))
        {
            PopupManager.Show<NoLevelPopup>();
        }
        else if (!_lifeManager.HasLife())
        {
            PopupManager.Show<LivesPopup>();
        }
        else
        {
            PopupManager.Show<LevelEnterPopup>().Init(false);
        }
    }

    public void OnCloseButtonClick()
    {
        PopupManager.Hide<OrangeEventPopup>();
    }

    public override void OnClose()
    {
        base.OnClose();
        _characterManager.ShowCharacters(Data.Name);
        _sceneResourceHolder.Hud.Show("OrangeEventPopup");
    }
}
