/*
 * Shows one community news item taken from the popup's first parameter, marks it seen, and lets
 * the user open its link or close. Start builds a Newspaper from the item's data to fill the image
 * and both labels, then hides the HUD and characters under the key "CommunityNewsPopup". OnClose
 * shows them again under that same key, so the two strings must stay equal.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using UI = com.calnero.localization.ui;

public class CommunityNewsPopup : BasePopup
{
    [Inject]
    private SceneResourceHolder _sceneResourceHolder;

    [Inject]
    private CommunityNewsManager _communityNewsManager;

    [Inject]
    private NewspaperManager _newspaperManager;

    [Inject]
    private CharacterManager _characterManager;

    [SerializeField]
    private Button GoToFacebookButton;

    [SerializeField]
    private Image ContentImage;

    [SerializeField]
    private UI.LocalizedLabelUI TitleLabel;

    [SerializeField]
    private UI.LocalizedLabelUI ContentLabel;

    [SerializeField]
    private Button CloseButton;

    private CommunityNews _communityNews;
    private Newspaper _newspaper;

    private string _url;

    void Start()
    {
        // The first parameter must be a CommunityNews, because the lines below read it with no
        // null check.
        _communityNews = Data.Parameters[0] as CommunityNews;
        _url = _communityNews.Url;
        // The item counts as seen as soon as the popup starts, before the user taps anything.
        _communityNewsManager.SetNewsSeen(_communityNews.Id);
        _newspaper = _newspaperManager.CreateNewspaperFromData(_communityNews.NewspaperData);
        ContentImage.sprite = _newspaper.Sprite;
        TitleLabel.SetLocalizationTextKey(_newspaper.Title);
        ContentLabel.SetLocalizationTextKey(_newspaper.Text);
        GoToFacebookButton.onClick.AddListener(OnGoToFacebook);
        CloseButton.onClick.AddListener(()=> { PopupManager.Hide<CommunityNewsPopup>(); });
        _sceneResourceHolder.Hud.Hide("CommunityNewsPopup");
        _characterManager.HideCharacters("CommunityNewsPopup");
    }

    private void OnGoToFacebook()
    {
        // Opens the stored link, then closes this popup the same way the close button does.
        Application.OpenURL(_url);
        PopupManager.Hide<CommunityNewsPopup>();
    }

    public override void OnOutsideClick()
    {
        PopupManager.Hide<CommunityNewsPopup>();
    }

    public override void OnClose()
    {
        base.OnClose();
        // The null checks let closing go ahead even when the injected holder or its Hud is absent.
        if (_sceneResourceHolder != null && _sceneResourceHolder.Hud != null)
        {
            _sceneResourceHolder.Hud.Show("CommunityNewsPopup");
        }
        if (_characterManager != null)
        {
            _characterManager.ShowCharacters("CommunityNewsPopup");
        }
    }
}
