/*
 * Shows or hides an alert icon on a button from three inputs: the amount of Currency sub type 2
 * held, whether a life is available, and whether any quest is in the Complete or Waiting state.
 * Changes to lives, inventory or quests each rerun the same check, and the subscriptions made in
 * Start are removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

using com.calnero.managers.inventoryManager;
using com.calnero.managers.exchangeManager;
using Zenject;

public class TaskButton : MonoBehaviour
{
    [Inject] InventoryManager _inventoryManager;
    [Inject] LifeManager _lifeManager;
    [Inject] ExtendedQuestManager _extendedQuestManager;
    [Inject] com.calnero.quests.QuestManager _questManager;

    [SerializeField]GameObject AlertIcon;

    /// <summary>
    /// Hides the icon in the editor whenever the object is validated, so it starts hidden.
    /// </summary>
    private void OnValidate()
    {
        AlertIcon.gameObject.SetActive(false);
    }

    void Start()
    {
        _lifeManager.OnLifeUpdate += OnLifeChange;
        _inventoryManager.OnInventoryProcess += OnStarChange;
        _questManager.QuestRefreshed += OnQuestRefreshed;

        CheckAnimation();
    }

    private void OnQuestRefreshed(com.calnero.quests.ActiveQuest obj)
    {
        CheckAnimation();
    }

    private void OnStarChange(ExchangeData obj)
    {
        CheckAnimation();
    }

    private void OnLifeChange()
    {
        CheckAnimation();
    }

    private void CheckAnimation()
    {
        int star = _inventoryManager.GetValue(ExchangeType.Currency, 2);

        // Shown with at least 6, or with at least 3 when no life is left, and only while a quest
        // remains. Example: 4 with no life and one waiting quest shows it; 4 with a life hides it.
        if (star >= 6 && IsAnyQuestLeft())
        {
            //The notification icon on a button

            AlertIcon.gameObject.SetActive(true);
        }
        else if (star >= 3 && !_lifeManager.HasLife() && IsAnyQuestLeft())
        {
            //The notification icon on a button

            AlertIcon.gameObject.SetActive(true);
        }
        else
        {
            AlertIcon.gameObject.SetActive(false);
        }
    }

    private bool IsAnyQuestLeft()
    {
        // Quests in the Complete and Waiting states are both counted, so a finished quest that is
        // still active also shows the alert.
        var completedOrFailedActiveQuests = _extendedQuestManager.GetActiveQuests(com.calnero.quests.QuestStateType.Complete);

        var activeActiveQuest = _extendedQuestManager.GetActiveQuests(com.calnero.quests.QuestStateType.Waiting);

        return completedOrFailedActiveQuests.Count + activeActiveQuest.Count > 0;
    }

    private void OnDestroy()
    {
        _lifeManager.OnLifeUpdate -= OnLifeChange;
        _inventoryManager.OnInventoryProcess -= OnStarChange;
        _questManager.QuestRefreshed -= OnQuestRefreshed;

    }
}
