using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Opens when dictionary is empty. Keys can be added and removed using AddLock and RemoveLock.
/// </summary>
public class KeyCounter
{
    /// <summary>
    /// Open when dictionary is empty
    /// </summary>
    Dictionary<string, int> _keys = new Dictionary<string, int>();

    public KeyCounter() { }

    public void AddLock(string key)
    {
        if (!_keys.ContainsKey(key))
        {
            _keys.Add(key, 0);
        }

        // Each key is a count, so two AddLock calls with the same key need two RemoveLock calls
        // before the key goes away.
        _keys[key]++;
    }

    public void RemoveLock(string key)
    {
        if (_keys.ContainsKey(key))
        {
            _keys[key]--;
            // Removing the entry at zero keeps IsOpen true exactly when no key is still held.
            if (_keys[key] == 0)
            {
                _keys.Remove(key);
            }
        }
        else
        {
            // Removing a key that was never added leaves the state unchanged and only logs.
            Debug.LogError("key " + key + " is not in the dictionary.");
        }
    }

    public bool IsOpen()
    {
        return _keys.Count == 0;
    }
    public void Reset()
    {
        // Drops every lock at once, so the counter is open again whatever counts were held.
        _keys = new Dictionary<string, int>();
    }

    /// <summary>
    /// Generates a string out of the dictionary. String should be useful to display the state of the class.
    /// </summary>
    public string LogDictionary()
    {
        StringBuilder builder = new StringBuilder();
        foreach (KeyValuePair<string, int> pair in _keys)
        {
            builder.AppendFormat("{0}:{1}\n", pair.Key, pair.Value);
        }
        return builder.ToString();
    }
}

/// <summary>
/// Calls action when the open state changes.
/// Use for non threaded plattforms and lazy people.
/// </summary>
public class ActionKeyCounter
{
    private KeyCounter _keyCounter;
    private Action<bool> _action;
    /// <summary>
    /// Starts open to match an empty KeyCounter, so the first AddLock reports a change to closed.
    /// </summary>
    private bool _open = true;

    public ActionKeyCounter(Action<bool> action = null)
    {
        _keyCounter = new KeyCounter();
        _action = action;
    }

    void SetState(bool newState)
    {
        // The action fires only on a real open/closed change; adding a second lock while already
        // closed stays silent.
        if (newState != _open)
        {
            _open = newState;
            if (_action != null)
            {
                _action(newState);
            }
        }
    }

    public void AddLock(string key)
    {
        _keyCounter.AddLock(key);
        SetState(_keyCounter.IsOpen());
    }

    public void RemoveLock(string key)
    {
        _keyCounter.RemoveLock(key);
        SetState(_keyCounter.IsOpen());
    }
}
