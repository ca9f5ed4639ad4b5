using System;
using System.Collections.Generic;
using System.Linq;
using Zenject;

/// <summary>
/// Weighted loading progress: each part has a weight and reports a fraction from 0 to 1, taken from
/// UpdateProgress, a child tracker or a getter. Fired on the signal bus when it changes, once
/// BroadcastToSignalBus was called.
/// </summary>
public class ProgressTracker
{
    private class Part
    {
        public float Weight;
        public float Value;
        public Func<float> Getter;
    }

    public string Name { get; private set; }

    private readonly Dictionary<string, Part> _parts = new Dictionary<string, Part>();
    private SignalBus _signalBus;

    public ProgressTracker(string name)
    {
        Name = name;
    }

    public void AddProgress(string key, float weight)
    {
        _parts[key] = new Part { Weight = weight };
    }

    /// <summary>
    /// A missing child counts as no progress.
    /// </summary>
    public void AddProgress(ProgressTracker child, float weight)
    {
        AddProgress(() => child != null ? child.GetProgress() : 0f, weight);
    }

    public void AddProgress(Func<float> getter, float weight)
    {
        _parts["getter" + _parts.Count] = new Part { Weight = weight, Getter = getter };
    }

    public void UpdateProgress(string key, float value)
    {
        Part part;
        if (!_parts.TryGetValue(key, out part))
        {
            return;
        }

        part.Value = Math.Max(0f, Math.Min(1f, value));
        Broadcast();
    }

    /// <summary>
    /// Weighted mean of the parts, from 0 to 1.
    /// </summary>
    public float GetProgress()
    {
        float total = _parts.Values.Sum(p => p.Weight);
        if (total <= 0f)
        {
            return 0f;
        }

        float done = _parts.Values.Sum(p => p.Weight * Math.Max(0f, Math.Min(1f, p.Getter != null ? p.Getter() : p.Value)));
        return done / total;
    }

    public void BroadcastToSignalBus(SignalBus signalBus)
    {
        _signalBus = signalBus;
        Broadcast();
    }

    private void Broadcast()
    {
        if (_signalBus != null)
        {
            _signalBus.Fire(this);
        }
    }
}
