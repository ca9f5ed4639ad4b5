using UnityEngine;
using Zenject;

namespace com.calnero.RateApp
{
    /// <summary>
    /// Decides when the player is asked to rate the game. Traced actions add points; once the
    /// points reach the ask point the player is asked whether they like the game and, if so, to
    /// rate it in the store. Declining starts a cooldown round: points start over, the ask point
    /// and the per-action cooldown come from the handler's cooldown data. Rating ends the flow.
    /// Everything is kept in PlayerPrefs.
    /// </summary>
    public class RateAppManager : MonoBehaviour
    {
        private const string PointsKey = "RateApp.Points";
        private const string CooldownIndexKey = "RateApp.CooldownIndex";
        private const string ActivatedOnceKey = "RateApp.ActivatedOnce";
        private const string RatedKey = "RateApp.Rated";
        private const string LastActionKey = "RateApp.LastAction.";

        [Inject] private IRateAppHandler _handler;

        private bool _isAsking;

        /// <summary>
        /// False once the player has rated the game (or while the component is off).
        /// </summary>
        public bool IsActiveAndEnabled
        {
            get { return isActiveAndEnabled && PlayerPrefs.GetInt(RatedKey, 0) == 0; }
        }

        /// <summary>
        /// True once the player has been asked at least once.
        /// </summary>
        public bool IsActivatedOnce
        {
            get { return PlayerPrefs.GetInt(ActivatedOnceKey, 0) == 1; }
        }

        private int Points
        {
            get { return PlayerPrefs.GetInt(PointsKey, 0); }
            set { PlayerPrefs.SetInt(PointsKey, value); PlayerPrefs.Save(); }
        }

        private int CooldownIndex
        {
            get { return PlayerPrefs.GetInt(CooldownIndexKey, 0); }
        }

        /// <summary>
        /// Enough points gathered for the rate task in the tasks list.
        /// </summary>
        public bool IsTaskTriggerReady()
        {
            return IsActiveAndEnabled && Points >= _handler.GetTaskTriggerParameters();
        }

        /// <summary>
        /// Counts the action unless it counted less than its cooldown ago; with canAsk the player
        /// is asked as soon as the ask point is reached.
        /// </summary>
        public void TraceTriggerAction(string actionName, bool canAsk)
        {
            if (!IsActiveAndEnabled) return;

            var data = GetTriggerData();
            var action = data.GetAction(actionName);
            if (action == null) return;

            var now = _handler.GetServerTimeInSec();
            var lastKey = LastActionKey + actionName;
            if (PlayerPrefs.HasKey(lastKey) && now - PlayerPrefs.GetInt(lastKey) < data.GetCooldown(action)) return;

            PlayerPrefs.SetInt(lastKey, now);
            Points += action.Point;

            if (canAsk)
            {
                RequestTrigger(false);
            }
        }

        /// <summary>
        /// Asks the player now; without force only when the flow is on and the ask point is
        /// reached.
        /// </summary>
        public void RequestTrigger(bool force)
        {
            if (_isAsking) return;
            if (!force && (!IsActiveAndEnabled || Points < GetTriggerData().AskPoint)) return;

            _isAsking = true;
            PlayerPrefs.SetInt(ActivatedOnceKey, 1);
            PlayerPrefs.Save();
            _handler.ShowLikeConfirmationPopup(OnLiked, OnDeclined);
        }

        private RateAppTriggerData GetTriggerData()
        {
            var cooldownIndex = CooldownIndex;
            return cooldownIndex == 0 ? _handler.GetTriggerParameters(cooldownIndex) : _handler.GetCooldownParameters(cooldownIndex);
        }

        private void OnLiked()
        {
            _handler.ShowRateConfirmationPopup(OnRated, OnDeclined);
        }

        private void OnRated()
        {
            _isAsking = false;
            PlayerPrefs.SetInt(RatedKey, 1);
            PlayerPrefs.Save();
            _handler.RedirectToStorePage();
        }

        private void OnDeclined()
        {
            _isAsking = false;
            PlayerPrefs.SetInt(CooldownIndexKey, CooldownIndex + 1);
            Points = 0;
        }
    }
}
