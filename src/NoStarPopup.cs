using Match3;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

/// <summary>
/// Tells the player they need more stars and offers a level to win them: the play button goes to
/// the level entry, or to the lives popup (which comes back here) when no life is left.
/// </summary>
public class NoStarPopup : BasePopup
{
    [Inject] private MockScoreManager _mockScoreManager;
    [Inject] private LevelManager _levelManager;
    [Inject] private LifeManager _lifeManager;

    [SerializeField] private Button PlayButton;
    [SerializeField] private Button CloseButton;

    private void Start()
    {
        if (PlayButton != null) PlayButton.onClick.AddListener(OnPlayButtonClick);
        if (CloseButton != null) CloseButton.onClick.AddListener(() => PopupManager.Hide<NoStarPopup>());
    }

    public void OnPlayButtonClick()
    {
        PopupManager.Hide<NoStarPopup>();

        if (_mockScoreManager.GetLevel() > _levelManager.GetLevelCount(LevelType.Master))
        {
            PopupManager.Show<NoLevelPopup>();
        }
        else if (!_lifeManager.HasLife())
        {
            PopupManager.Show<LivesPopup>().Init(true);
        }
        else
        {
            PopupManager.Show<LevelEnterPopup>().Init(false);
        }
    }

    public override void OnOutsideClick()
    {
        PopupManager.Hide<NoStarPopup>();
    }
}
