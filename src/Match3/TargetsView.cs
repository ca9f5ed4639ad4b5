/*
 * Builds the goal strip under this transform: either one TargetView per target model, keyed by
 * target type, or a single coin counter. Each setup first destroys all existing children. The coin
 * counter starts at 100 on a hard Master level and at 50 otherwise. AddToCoinItem adds configured
 * rewards per power-up type and tracks their total in extraCoinAmount.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    public class TargetsView : MonoBehaviour
    {
        public GameObject targetViewPrefab;

        public GameObject coinItemPrefab;
        private CoinItemView coinItemView;

        private Dictionary<TargetType, TargetView> targetViews = new Dictionary<TargetType, TargetView>();

        public int extraCoinAmount = 0;

        public void SetTargetsView(List<TargetModel> currentTargets)
        {
            Clear();

            foreach (var targetModel in currentTargets)
            {
                var obj = Instantiate(targetViewPrefab, Vector3.zero, Quaternion.identity, this.transform);
                // Instantiate with a parent places the object at the world origin; this moves it
                // to the parent's origin instead.
                obj.transform.localPosition = Vector3.zero;
                var t = obj.GetComponent<TargetView>();
                t.SetTargetView(targetModel);
                // Dictionary.Add throws if two target models share a type.
                targetViews.Add(targetModel.targetType, t);
            }

            UpdateViews();
        }

        public void SetCoinItemView()
        {
            Clear();
            var obj = Instantiate(coinItemPrefab, Vector3.zero, Quaternion.identity, this.transform);
            coinItemView = obj.GetComponent<CoinItemView>();
            
            if (ServiceProvider.Instance.LevelManager.IsHardLevel(ServiceProvider.Instance.LevelManager.currentLevelNo, LevelType.Master))
            {
                coinItemView.amount = 100;
            }
            else
            {
                coinItemView.amount = 50;
            }

            // Resets the total so it counts only rewards added since this setup.
            extraCoinAmount = 0;
            coinItemView.UpdateView();
        }

        /// <summary>
        /// Requires SetCoinItemView to have run, because Clear and SetTargetsView leave
        /// coinItemView null.
        /// </summary>
        public void AddToCoinItem(DropType selectedType)
        {
            int amount = 0;

            switch (selectedType)
            {
                case DropType.Plane:
                    amount = GameConfigurationManager.Instance.GetIntConfiguration("CoinReward.Plane", 1);
                    break;
                case DropType.Bomb:
                    amount = GameConfigurationManager.Instance.GetIntConfiguration("CoinReward.Bomb", 1);
                    break;
                case DropType.FireworkHorizontal:
                case DropType.FireworkVertical:
                    amount = GameConfigurationManager.Instance.GetIntConfiguration("CoinReward.Firework", 1);
                    break;
                case DropType.Rainbow:
                    amount = GameConfigurationManager.Instance.GetIntConfiguration("CoinReward.Rainbow", 1);
                    break;
                // Any type other than these four power-ups adds 0.
                default:
                    break;
            }

            if(!ServiceProvider.Instance.LevelManager.IsRandomMode() && ServiceProvider.Instance.LevelManager.IsHardLevel(ServiceProvider.Instance.LevelManager.currentLevelNo, LevelType.Master))
            {
                // With the default settings a bomb here adds 1 * 2 = 2; random mode never gets the
                // multiplier.
                amount *= GameConfigurationManager.Instance.GetIntConfiguration("CoinReward.HardLevelMultiplier", 2);
            }

            extraCoinAmount += amount;
            coinItemView.amount += amount;
            coinItemView.UpdateView();
        }

        private void Clear()
        {
            // Destroy takes effect at the end of the frame, so old children exist until then,
            // while the dictionary and coin reference are reset immediately.
            foreach (Transform child in transform)
            {
                Destroy(child.gameObject);
            }

            targetViews.Clear();
            coinItemView = null;
        }

        public TargetView GetTargetViewFor(DropType type)
        {
            // Converts the drop type to a target type by its numeric value.
            return GetTargetViewFor((TargetType)type);
        }


        public TargetView GetTargetViewFor(TargetType type)
        {
            // Returns null when no view exists for the type, including while the coin counter is
            // shown.
            if (!targetViews.ContainsKey(type))
            {
                return null;
            }

            return targetViews[type];
        }

        public CoinItemView GetCoinItemView()
        {
            return coinItemView;
        }

        public void UpdateViews()
        {
            foreach (var targetView in targetViews.Values)
            {
                targetView.UpdateView();
            }
        }
    }
}
