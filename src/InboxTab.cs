/*
 * Switches the inbox between the life area and the news area, one at a time. Opening the tab
 * clears the inbox badge and the NPC gift's received flag.
 */
using FluxCore;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class InboxTab : BaseTab
{
    [Inject]
    private BadgeManager _badgeManager;

    [Inject]
    private InboxLifeManager _inboxLifeManager;
    
    [SerializeField] 
    private InboxLifeArea LifeArea;
    
    [SerializeField] 
    private InboxFacebookNewsArea FacebookNewsArea;

    [SerializeField]
    private Button LifeAreaButton;

    [SerializeField] 
    private Button FacebookAreaButton;

    /// <summary>
    /// In the editor, resets the panels so the life area is shown and the news area is hidden.
    /// </summary>
    private void OnValidate()
    {
        LifeArea.gameObject.SetActive(true);
        FacebookNewsArea.gameObject.SetActive(false);
    }

    private void Start()
    {
        LifeAreaButton.onClick.AddListener(() => ChangeActiveTab(true));
        FacebookAreaButton.onClick.AddListener(() => ChangeActiveTab(false));
        _inboxLifeManager.MessageRecieved = false;
        _badgeManager.ClearBadge("taskpopup.inbox");
    }

    public void ChangeActiveTab(bool toLife)
    {
        LifeArea.gameObject.SetActive(toLife);
        FacebookNewsArea.gameObject.SetActive(!toLife);
    }
}
