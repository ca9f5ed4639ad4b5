/*
 * Shows or hides its GameObject to match whether BadgeManager holds the inspector-named badge,
 * both at start and on each BadgeSignal for that name.
 */
using Zenject;
using UnityEngine;

public class Badge : MonoBehaviour
{
    [SerializeField] private string BadgeName;

    [Inject] private BadgeManager _badgeManager;
    [Inject] private SignalBus _signalBus;

    void Start()
    {
        gameObject.SetActive(_badgeManager.HasBadge(BadgeName));
        _signalBus.Subscribe<BadgeSignal>(OnBadgeStateChanged);
    }

    public void OnBadgeStateChanged(BadgeSignal badgeSignal)
    {
        // Signals for other badge names are ignored.
        if (badgeSignal.Name == BadgeName)
            gameObject.SetActive(badgeSignal.State);
    }

    public string GetBadgeName()
    {
        return BadgeName;
    }
    
    private void OnDestroy()
    {
        _signalBus.TryUnsubscribe<BadgeSignal>(OnBadgeStateChanged);
    }
}
