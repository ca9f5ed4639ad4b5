/*
 * A popup that fills LanguagesList with one LanguageButton per language from LocalizationManager.
 * Each button gets its language immediately after Instantiate, before that button's own Start
 * builds its labels.
 */
using com.calnero.localization;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class LanguageSelectPopup : BasePopup
{
    [Inject] private LocalizationManager _localizationManager;

    [SerializeField] private Button CloseButton;
    [SerializeField] private Transform LanguagesList;
    [SerializeField] private LanguageButton LanguageButtonPrefab;

    private void Start()
    {
        CloseButton.onClick.AddListener(Close);

        var languages = _localizationManager.GetLanguages();
        foreach (var lang in languages)
        {
            var instance = Instantiate(LanguageButtonPrefab, LanguagesList);
            instance.SetLanguage(lang);
        }
    }

    private void Close()
    {
        // Closing goes through PopupManager instead of destroying the object, so the manager's
        // hide handling runs.
        PopupManager.Hide<LanguageSelectPopup>();
    }
}
