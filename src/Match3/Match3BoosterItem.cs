/*
 * Each click and each view refresh reads the booster count from the inventory again. With none
 * left, a click opens BoosterShopPopup for this type, unless a tutorial is running or user actions
 * are locked. In Match3Scene it then also locks user actions. With some left, a click toggles the
 * hammer selection in BoosterManager and reports it to the tutorial if one is running. After that,
 * the view is redrawn.
 */
using com.calnero.managers.exchangeManager;
using com.calnero.managers.inventoryManager;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;

namespace Match3
{
    /// <summary>
    /// A hammer button on the match-3 board's side: shows how many the player has, selects the
    /// hammer on click, or opens the booster shop when there is none left.
    /// </summary>
    public class Match3BoosterItem : MonoBehaviour
    {
        [Inject] private InventoryManager _inventoryManager;
        [Inject] private PopupManager _popupManager;

        public BoosterType boosterType;

        public Text countText;
        public GameObject countObj;
        public GameObject plusObj;
        public GameObject selectedObj;
        public GameObject hintObj;

        /// <summary>
        /// Holds the count read by the last click or ResetView.
        /// </summary>
        private int _amount;

        public void SetType(BoosterType type)
        {
            boosterType = type;
            ResetView();
        }

        public void OnButtonClick()
        {
            var tutorial = Match3TutorialManager.Instance;
            bool hasTutorial = tutorial != null && tutorial.HasTutorial();

            // Read fresh here rather than taken from _amount, since the count may have changed
            // since the last redraw.
            _amount = _inventoryManager.GetValue(ExchangeType.Booster, (int)boosterType);
            if (_amount == 0)
            {
                // While a tutorial runs or actions are locked, an empty booster does nothing, not
                // even open the shop.
                if (hasTutorial || StateManager.Instance.IsUserActionsLocked())
                {
                    return;
                }

                _popupManager.Show<BoosterShopPopup>().Init(boosterType);
                // The lock applies only in the scene named "Match3Scene"; in other scenes the shop
                // opens without it.
                if (SceneManager.GetActiveScene().name == "Match3Scene")
                {
                    StateManager.Instance.LockUserActions();
                }

                return;
            }

            // A running tutorial may refuse selection even when the player has boosters.
            if (hasTutorial && !tutorial.IsBoosterSelectionAllowed())
            {
                return;
            }

            // Only Hammer and RainbowHammer change selection; any other type only redraws the
            // view.
            if (boosterType == BoosterType.Hammer)
            {
                BoosterManager.Instance.SetHammerSelection(!BoosterManager.Instance.IsHammerSelected());
                if (hasTutorial) tutorial.SendHammerSelectionAction();
            }
            else if (boosterType == BoosterType.RainbowHammer)
            {
                BoosterManager.Instance.SetRainbowHammerSelection(!BoosterManager.Instance.IsRainbowHammerSelected());
                if (hasTutorial) tutorial.SendRainbowHammerSelectionAction();
            }

            ResetView();
        }

        public void ShowHint()
        {
            if (hintObj != null) hintObj.SetActive(true);
        }

        public void HideHint()
        {
            if (hintObj != null) hintObj.SetActive(false);
        }

        /// <summary>
        /// Shows the count (or a plus when there is none) and whether the hammer is selected.
        /// </summary>
        public void ResetView()
        {
            _amount = _inventoryManager.GetValue(ExchangeType.Booster, (int)boosterType);
            if (countObj != null) countObj.SetActive(_amount > 0);
            if (plusObj != null) plusObj.SetActive(_amount == 0);
            if (countText != null) countText.text = _amount.ToString();

            // With no BoosterManager instance, or for any type other than the two hammers, the
            // button shows as not selected.
            bool selected = BoosterManager.Instance != null &&
                            (boosterType == BoosterType.Hammer ? BoosterManager.Instance.IsHammerSelected() :
                             boosterType == BoosterType.RainbowHammer && BoosterManager.Instance.IsRainbowHammerSelected());
            if (selectedObj != null) selectedObj.SetActive(selected);
        }

        /// <summary>
        /// Redraws from the inventory, so a count just raised by a purchase shows at once.
        /// </summary>
        public void RefreshAfterBuy()
        {
            ResetView();
        }
    }
}
