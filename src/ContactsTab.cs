/*
 * Fills a scrolling list with one item per unlockable character, in Order sequence, and swaps
 * between that list and a bio view. Each item is handed this tab so it can call back into
 * OnCharacterClick.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class ContactsTab : MonoBehaviour
{
    [Inject]
    private CharacterInfoManager _characterInfoManager;

    [Inject]
    private BadgeManager _badgeManager;

    [SerializeField]
    protected ScrollRect ListItemRect;

    [SerializeField]
    protected ContactBio ContactsBio;

    [Header("Prefabs")]
    [SerializeField]
    protected ContactItem ContactItemPrefab;

    protected void Start()
    {
        var dataList = _characterInfoManager.GetCharacters().Where(c => c.IsUnlockable).OrderBy(c => c.Order);
        foreach (var characterInfo in dataList)
        {
            // Characters without a template name are skipped, so they get no list entry.
            if (string.IsNullOrEmpty(characterInfo.TemplateName))
                continue;
            var contactItem = Instantiate(ContactItemPrefab, ListItemRect.content);
            contactItem.Init(characterInfo, this);
        }
        _badgeManager.ClearBadge("taskpopup.contacts");
    }

    public void OnContactsBioBackClick()
    {
        ListItemRect.gameObject.SetActive(true);
        ContactsBio.gameObject.SetActive(false);
    }

    /// <summary>
    /// Loads the bio before showing it, then hides the list so only one view is active.
    /// </summary>
    public void OnCharacterClick(CharacterInfo characterInfo)
    {
        ContactsBio.SetCharacterData(characterInfo);

        ListItemRect.gameObject.SetActive(false);
        ContactsBio.gameObject.SetActive(true);
    }

    /// <summary>
    /// Hiding the tab returns to the list, so reopening never starts on a stale bio.
    /// </summary>
    private void OnDisable()
    {
        OnContactsBioBackClick();
    }
}
