/*
 * Debug overlay that shows animation and tween counts every frame and offers buttons to rebuild or
 * reset the level. Pressing A logs every tracked animation. The reset buttons pass
 * BoosterSelections to LevelManager, so the level restarts with the chosen boosters active.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Match3
{
    public class DebugUIComponent : MonoBehaviour
    {
        public Text debugText;
        public Text maxAnimationCountText;
        public Text doTweenCountText;

        // Update is called once per frame
        void Update()
        {
            // Current number of animations registered with AnimationTracker, next to the highest
            // count it reports.
            this.debugText.text = AnimationTracker.Instance.GetRegisteredAnimaitonCount().ToString();
            this.maxAnimationCountText.text = "Max: " + AnimationTracker.Instance.GetMaxCount().ToString();
            // Count of DOTween tweens playing right now, to compare with the tracked animations.
            this.doTweenCountText.text = DOTween.TotalPlayingTweens().ToString();

            // Logs each tracked entry as a warning, which helps find animations that were never
            // unregistered.
            if(Input.GetKeyDown(KeyCode.A))
            {
                foreach (var i in AnimationTracker.Instance.registeredAnimations)
                {
                    Debug.LogWarning(i);
                }
            }
        }

        void OnEnable()
        {

        }

        /// <summary>
        /// Builds a new random level instead of restarting the current one.
        /// </summary>
        public void NewBoardButton()
        {
            ServiceProvider.Instance.LevelManager.GenerateRandomLevel();
        }

        public void ResetButton()
        {
            // Empty selections restart the current level with no boosters.
            ServiceProvider.Instance.LevelManager.ResetCurrentLevel(new BoosterSelections());
        }

        public void ResetWithBombFireworkButton()
        {
            // Each reset builds its own selections so boosters from an earlier reset are not
            // carried over.
            BoosterSelections boosters = new BoosterSelections();
            boosters.Add(BoosterType.BombAndFirework, true);
            ServiceProvider.Instance.LevelManager.ResetCurrentLevel(boosters);
        }

        public void ResetWithDoublePlaneButton()
        {
            BoosterSelections boosters = new BoosterSelections();
            boosters.Add(BoosterType.DoublePlanes, true);
            ServiceProvider.Instance.LevelManager.ResetCurrentLevel(boosters);
        }

        public void ResetWithRainbowButton()
        {
            BoosterSelections boosters = new BoosterSelections();
            boosters.Add(BoosterType.Rainbow, true);
            ServiceProvider.Instance.LevelManager.ResetCurrentLevel(boosters);
        }

        public void ResetWithAllBoosters()
        {
            BoosterSelections boosters = new BoosterSelections();
            boosters.Add(BoosterType.Rainbow, true);
            boosters.Add(BoosterType.DoublePlanes, true);
            boosters.Add(BoosterType.BombAndFirework, true);
            ServiceProvider.Instance.LevelManager.ResetCurrentLevel(boosters);
        }
    }
}
