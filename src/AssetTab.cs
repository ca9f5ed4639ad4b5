/*
 * Switches between a contacts panel and a cookbook panel inside one tab, showing one at a time.
 * The two buttons drive ChangeActiveTab, and opening the tab clears its badge.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class AssetTab : BaseTab
{
    [Inject]
    private BadgeManager _badgeManager;
    
    [SerializeField] 
    private ContactsTab ContactsArea;
    
    [SerializeField] 
    private CookbookTab CookbookArea;

    [SerializeField]
    private Button ContactButton;

    [SerializeField] 
    private Button CookbookButton;
    
    /// <summary>
    /// In the editor, resets the panels so contacts is visible and the cookbook is hidden.
    /// </summary>
    private void OnValidate()
    {
        ContactsArea.gameObject.SetActive(true);
        CookbookArea.gameObject.SetActive(false);
    }

    private void Start()
    {
        CookbookButton.onClick.AddListener(() => ChangeActiveTab(true));
        ContactButton.onClick.AddListener(() => ChangeActiveTab(false));
        _badgeManager.ClearBadge("taskpopup.asset");
    }

    public void ChangeActiveTab(bool toCookbook)
    {
        CookbookArea.gameObject.SetActive(toCookbook);
        ContactsArea.gameObject.SetActive(!toCookbook);
    }
    
    
}
