using com.calnero.managers.exchangeManager;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// A reward flying off the screen after its popup closed: it rises, then removes itself.
/// </summary>
public class RewardsAreaItemTween : MonoBehaviour
{
    [SerializeField] private float Rise = 300f;
    [SerializeField] private float Duration = 0.75f;

    public void Init(ExchangeData rewardData, int reasonId)
    {
        transform.DOMoveY(transform.position.y + Rise, Duration).OnComplete(() => Destroy(gameObject));
    }
}
