/*
 * Displays a coin amount and plays its increase animation. Callers set amount and then call
 * UpdateView, because the text does not refresh on its own.
 */
using TMPro;
using UnityEngine;

namespace Match3
{
    public class CoinItemView : MonoBehaviour
    {
        public TextMeshProUGUI targetText;
        public Transform targetTransform;
        public Animator animator;
        public AudioSource animationAudioSource;

        [System.NonSerialized]
        public int amount = 0;

        public void UpdateView()
        {
            targetText.text = amount.ToString();
        }

        public void AnimateIncrease()
        {
            // Restarts the state from normalized time 0 on every call, and Update(0) applies that
            // first frame immediately.
            animator.Play("Animate", -1, 0f);
            animator.Update(0f);

            if (ServiceProvider.Instance.SoundManager.SoundEnable)
            {
                animationAudioSource.Play();
            }
        }
    }
}
