using com.calnero.managers.exchangeManager;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// A reward flying off after its popup closed: it rises and, on arrival, hands the reward (which
/// the popup committed) to the player by submitting it under the popup's reason, then removes
/// itself.
/// </summary>
public class RewardsAreaItemTween : MonoBehaviour
{
    [SerializeField] private float Rise = 300f;
    [SerializeField] private float Duration = 0.75f;

    public void Init(ExchangeData rewardData, int reasonId)
    {
        transform.DOMoveY(transform.position.y + Rise, Duration).OnComplete(() =>
        {
            // Made by a plain Instantiate, so the manager is looked up rather than injected.
            var exchangeManager = FindObjectOfType<ExchangeManager>();
            if (exchangeManager != null)
            {
                exchangeManager.SubmitExchange(rewardData, reasonId);
            }

            Destroy(gameObject);
        });
    }
}
