/*
 * One inbox row for a community news item. Init stores the item, and Start reads it, so Init must
 * run before Start. Start wires the buttons and fills in the icon, title and text. Go opens the
 * item's URL. Delete removes the item from the news manager by id and destroys the row.
 */
using com.calnero.localization.ui;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class InboxItemCommunityNews : MonoBehaviour
{
    [Inject]
    CommunityNewsManager _communityNewsManager;

    [SerializeField]
    Button GoButton;
    [SerializeField]
    Button DeleteButton;
    [SerializeField]
    Image IconImage;
    [SerializeField]
    LocalizedLabelUI TitleLabel;
    [SerializeField]
    LocalizedLabelUI TextLabel;

    CommunityNews _communityNews;

    public void Init(CommunityNews communityNews)
    {
        _communityNews = communityNews;
    }

    void Start()
    {
        GoButton.onClick.AddListener(OnGoClick);
        DeleteButton.onClick.AddListener(OnDeleteClick);
        IconImage.sprite = _communityNews.Sprite;
        TitleLabel.SetLocalizationTextKey(_communityNews.Title);
        TextLabel.SetLocalizationTextKey(_communityNews.Text);
    }

    void OnDeleteClick()
    {
        _communityNewsManager.DeleteNews(_communityNews.Id);
        Destroy(gameObject);
    }

    void OnGoClick()
    {
        Application.OpenURL(_communityNews.Url);
    }
}
