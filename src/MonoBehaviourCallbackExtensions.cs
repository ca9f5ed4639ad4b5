/*
 * Each public method starts a coroutine on the given behaviour and returns it so the caller can
 * stop it early; the coroutine waits in its own way, then runs the callback once.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Runs a callback later through the behaviour's coroutines: at the end of the frame, after some
/// frames, once a condition holds, or after a coroutine ends. Stops with the behaviour.
/// </summary>
public static class MonoBehaviourCallbackExtensions
{
    public static Coroutine CallEndOfFrame(this MonoBehaviour behaviour, Action callback)
    {
        return behaviour.StartCoroutine(EndOfFrame(callback));
    }

    public static Coroutine CallAfterNFrame(this MonoBehaviour behaviour, int frameCount, Action callback)
    {
        return behaviour.StartCoroutine(AfterFrames(frameCount, callback));
    }

    public static Coroutine WaitUntilWithCallback(this MonoBehaviour behaviour, Func<bool> condition, Action callback)
    {
        return behaviour.StartCoroutine(Until(condition, callback));
    }

    public static Coroutine WaitWithCallback(this MonoBehaviour behaviour, IEnumerator routine, Action callback)
    {
        return behaviour.StartCoroutine(After(behaviour, routine, callback));
    }

    private static IEnumerator EndOfFrame(Action callback)
    {
        yield return new WaitForEndOfFrame();
        callback();
    }

    private static IEnumerator AfterFrames(int frameCount, Action callback)
    {
        // A frameCount of zero or less skips the loop, so the callback runs inside StartCoroutine,
        // before CallAfterNFrame returns; with 2, it runs two frames later.
        for (int i = 0; i < frameCount; i++)
        {
            yield return null;
        }

        callback();
    }

    private static IEnumerator Until(Func<bool> condition, Action callback)
    {
        // Unity polls the condition once per frame until it returns true.
        yield return new WaitUntil(condition);
        callback();
    }

    private static IEnumerator After(MonoBehaviour behaviour, IEnumerator routine, Action callback)
    {
        // The routine also runs on this behaviour, so stopping the behaviour stops both and the
        // callback never runs.
        yield return behaviour.StartCoroutine(routine);
        callback();
    }
}
