/*
 * Destroys its object once a set duration has elapsed, then invokes the completion action. With no
 * positive duration set, it instead waits until the child particle system stops being alive.
 */
using System;
using UnityEngine;

public class DestroyAfterParticleEmitComplete : MonoBehaviour
{
    // Component
    private ParticleSystem _ps;

    // Properties
    private float _duration;
    private float _playTime;
    public Action OnComplete;

    protected void Awake()
    {
        _ps = GetComponentInChildren<ParticleSystem>();
    }

    protected void Update()
    {
        if (_duration > 0)
        {
            if (_playTime < _duration)
            {
                _playTime += Time.deltaTime;
            }
            else
            {
                // Unity's Destroy takes effect at the end of the frame, so OnComplete still runs
                // here.
                Destroy(gameObject);
                OnComplete?.Invoke();
            }
        }
        else
        {
            if (!_ps.IsAlive())
            {
                Destroy(gameObject);
                OnComplete?.Invoke();
            }
        }
    }

    public void SetDuration(float duration)
    {
        _duration = duration;
    }
}
