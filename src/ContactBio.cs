/*
 * Shows one character's profile: SetCharacterData fills every label with a localization key taken
 * from a CharacterInfo and loads the profile sprite through the injected CharacterInfoManager.
 * Each time the object is enabled, a coroutine waits one frame and then rebuilds the nested
 * ContentSizeFitter layouts, so that text sizes set for the new character are reflected in the
 * layout. The back button is wired once in Start to the ContactsTab handler, which owns going back
 * to the list.
 */
using System.Collections;
using System.Collections.Generic;
using com.calnero.localization.ui;
using RSG;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class ContactBio : MonoBehaviour
{
    [Inject] CharacterInfoManager _characterInfoManager;

    [SerializeField] Button BackButton;
    [SerializeField] Image CharacterImage;
    [SerializeField] ContactsTab ContactsTab;
    [SerializeField] LocalizedLabelUI CharacterNameKey;
    [SerializeField] LocalizedLabelUI CharacterJobKey;
    [SerializeField] LocalizedLabelUI CharacterAgeKey;
    [SerializeField] LocalizedLabelUI CharacterZodiacKey;
    [SerializeField] LocalizedLabelUI CharacterLikesKey;
    [SerializeField] LocalizedLabelUI CharacterDislikesKey;
    [SerializeField] LocalizedLabelUI CharacterMottoKey;
    [SerializeField] LocalizedLabelUI CharacterDescriptionKey;
    [SerializeField] ScrollRect TipsScrollRect;
    /// <summary>
    /// Inner fitters only; these are marked for rebuild, then rebuilt by the forced rebuild of the
    /// outer RectTransformOfLevel1NestedContentSizeFitter below.
    /// </summary>
    [SerializeField] [Tooltip("ContentSizeFitters which has both parent and child transforms has ContentSizeFitter in hierarchy.")] List<RectTransform> RectTransformOfLevel2NestedContentSizeFitters;
    [SerializeField] [Tooltip("ContentSizeFitters which has level2 content size fitters.")] RectTransform RectTransformOfLevel1NestedContentSizeFitter;
    

    private CharacterInfo _characterInfo;

    private void Start()
    {
        BackButton.onClick.AddListener(ContactsTab.OnContactsBioBackClick);
    }

    private void OnEnable()
    {
        StartCoroutine(UpdateContentSizeFitters());
    }
    IEnumerator UpdateContentSizeFitters()
    {
        //I couldn't find a more reliable way to update layout (an empty wait for frame didn't do it)
        yield return null;
        // Marking only queues a rebuild, so the inner fitters are flagged first and the outer rect
        // is then rebuilt immediately in the same pass, rather than on a later canvas update.
        foreach (var rt in RectTransformOfLevel2NestedContentSizeFitters)
        {
            UnityEngine.UI.LayoutRebuilder.MarkLayoutForRebuild(rt);
        }
        UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(RectTransformOfLevel1NestedContentSizeFitter);
    }

    /// <summary>
    /// Fields are used as localization keys rather than display text, so each value must exist as a
    /// key in the localization data.
    /// </summary>
    public void SetCharacterData(CharacterInfo characterInfo)
    {
        _characterInfo = characterInfo;
        
        CharacterNameKey.SetLocalizationTextKey(_characterInfo.Name);
        CharacterJobKey.SetLocalizationTextKey(_characterInfo.Job);
        // Age is an int, so it is turned into a string and passed as a key like the others, e.g.
        // 27 becomes the key "27".
        CharacterAgeKey.SetLocalizationTextKey(_characterInfo.Age.ToString());
        CharacterZodiacKey.SetLocalizationTextKey(_characterInfo.Zodiac);
        CharacterLikesKey.SetLocalizationTextKey(_characterInfo.Likes);
        CharacterDislikesKey.SetLocalizationTextKey(_characterInfo.Dislikes);
        CharacterMottoKey.SetLocalizationTextKey(_characterInfo.Motto);
        CharacterDescriptionKey.SetLocalizationTextKey(_characterInfo.Description);

        // The bio sprite is looked up by TemplateName, not by Id, unlike ContactItem.
        CharacterImage.sprite = _characterInfoManager.GetBioSprite(_characterInfo.TemplateName);
    }
}
