/*
 * Polls the device network in Update and listens to FluxManager's connect and disconnect events.
 * Each notification goes only to subscribers of the matching interface, sorted by priority.
 * _fluxSeen records whether Flux has connected or failed into offline mode. This keeps the first
 * connect from being reported as a restore, and reports an offline init failure only once.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using FluxCore;
using UnityEngine;
using Zenject;

/// <summary>
/// Watches the device's network and the backend connection, answers whether each is up, and tells
/// subscribers when either changes (in the order of their priority, lowest first).
/// </summary>
public class ConnectionManager : MonoBehaviour
{
    private const float CheckPeriod = 2f;

    [Inject] private FluxManager _fluxManager;

    private readonly List<KeyValuePair<float, object>> _subscribers = new List<KeyValuePair<float, object>>();
    private bool _network;
    private bool _fluxSeen;
    /// <summary>
    /// Starting at CheckPeriod makes the first Update check at once.
    /// </summary>
    private float _sinceCheck = CheckPeriod;

    public bool HasNetworkConnection()
    {
        return NetworkInterface.GetIsNetworkAvailable();
    }

    public bool HasFluxAndNetworkConnection()
    {
        // The backend counts as up only when FluxManager is ready and not running in offline mode.
        return HasNetworkConnection() && _fluxManager != null && _fluxManager.IsReady() && !_fluxManager.OfflineReady;
    }

    /// <summary>
    /// Adds a subscriber (an IBaseConnectionSubscriber and/or IConnectionSubscriber).
    /// </summary>
    public void AddDelegate(object subscriber, float priority)
    {
        // Removing first means adding a subscriber again changes its priority instead of adding it
        // twice.
        RemoveDelegate(subscriber);
        _subscribers.Add(new KeyValuePair<float, object>(priority, subscriber));
    }

    public void RemoveDelegate(object subscriber)
    {
        _subscribers.RemoveAll(s => s.Value == subscriber);
    }

    private void Start()
    {
        // Recording the current state here means Update reports only later changes.
        _network = HasNetworkConnection();
        if (_fluxManager != null)
        {
            _fluxManager.OnFluxConnect += OnFluxConnect;
            _fluxManager.OnFluxDisconnect += OnFluxDisconnect;
        }
    }

    private void OnDestroy()
    {
        if (_fluxManager != null)
        {
            _fluxManager.OnFluxConnect -= OnFluxConnect;
            _fluxManager.OnFluxDisconnect -= OnFluxDisconnect;
        }
    }

    private void Update()
    {
        _sinceCheck += Time.deltaTime;
        if (_sinceCheck < CheckPeriod)
        {
            return;
        }
        _sinceCheck = 0;
        bool network = HasNetworkConnection();
        if (network != _network)
        {
            _network = network;
            foreach (var subscriber in Ordered<IBaseConnectionSubscriber>())
            {
                if (network) subscriber.OnConnectToLocal();
                else subscriber.OnConnectionLoss();
            }
        }
        // Offline mode reached before any connect is reported once as an init failure. If Flux
        // already connected, _fluxSeen is true and nothing fires.
        if (_fluxManager != null && _fluxManager.OfflineReady && !_fluxSeen)
        {
            _fluxSeen = true;
            foreach (var subscriber in Ordered<IConnectionSubscriber>())
            {
                subscriber.OnFluxInitConnectionFail();
            }
        }
    }

    private void OnFluxConnect()
    {
        bool restored = _fluxSeen;
        _fluxSeen = true;
        // The first connect only marks Flux as seen. Later connects, including one after an
        // offline init failure, are reported as restored.
        if (!restored)
        {
            return;
        }
        foreach (var subscriber in Ordered<IConnectionSubscriber>())
        {
            subscriber.OnFluxConnectionRestored();
        }
    }

    private void OnFluxDisconnect()
    {
        foreach (var subscriber in Ordered<IConnectionSubscriber>())
        {
            subscriber.OnFluxConnectionLoss();
        }
    }

    private List<T> Ordered<T>()
    {
        // OrderBy is stable, so equal priorities keep the order they were added in. The result is
        // a new list, so subscribers may add or remove themselves while being notified.
        return _subscribers.OrderBy(s => s.Key).Select(s => s.Value).OfType<T>().ToList();
    }
}
