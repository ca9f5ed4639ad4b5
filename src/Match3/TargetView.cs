/*
 * Shows one goal's icon and remaining count, and plays a pulse and a sound when the count drops.
 * SetTargetView stores the model and refreshes at once, but later changes to the model only appear
 * after UpdateView.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Match3
{
    public class TargetView : MonoBehaviour
    {
        public TargetItemViewUI targetItemViewUI;
        public TextMeshProUGUI targetText;
        public Image completeImage;
        public AudioSource animationAudioSource;

        private TargetModel targetModel;
        private Sequence currentSequence;

        public void SetTargetView(TargetModel targetModel)
        {
            this.targetModel = targetModel;

            UpdateView();
        }

        public void UpdateView()
        {
            targetItemViewUI.SetDropType(targetModel.targetType, false);
            // Shows goal minus current; for example, goal 20 with current 7 shows 13. When current
            // equals goal, the text hides and the complete image appears.
            targetText.text = (targetModel.goal - targetModel.current).ToString();
            
            targetText.gameObject.SetActive(targetModel.current != targetModel.goal);
            completeImage.gameObject.SetActive(targetModel.current == targetModel.goal);
        }

        public void AnimateDecrease()
        {
            // A pulse that is still running is completed first, so the new pulse starts from the
            // finished scale of 1 rather than from a size partway through.
            if (currentSequence != null && currentSequence.IsPlaying())
            {
                currentSequence.Complete();
            }

            if (ServiceProvider.Instance.SoundManager.SoundEnable)
            {
                animationAudioSource.Play();
            }

            // Scales up to 1.25 over 0.1 s and back to 1 over 0.2 s.
            currentSequence = DOTween.Sequence()
                .Append(targetItemViewUI.transform.DOScale(1.25f, 0.1f))
                .Append(targetItemViewUI.transform.DOScale(1f, 0.2f));
        }
    }
}
