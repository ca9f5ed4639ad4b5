using System;
using UnityEngine;

/// <summary>
/// Picks the hint that a loading screen shows: the hint a level names (LevelData.loadingHintId),
/// or for a level without one, the hints in turn.
/// </summary>
public class LoadingHintManager : MonoBehaviour
{
    public const string HintKeyPrefix = "ui.loading.hint.";

    private int _lastHint;

    /// <summary>
    /// The localization key of the hint, e.g. "ui.loading.hint.merge".
    /// </summary>
    public string GetHintKey(int loadingHintId)
    {
        var hints = (LoadingHintType[])Enum.GetValues(typeof(LoadingHintType));
        LoadingHintType hint;
        if (loadingHintId > 0 && Enum.IsDefined(typeof(LoadingHintType), loadingHintId))
        {
            hint = (LoadingHintType)loadingHintId;
        }
        else
        {
            _lastHint = _lastHint % (hints.Length - 1) + 1;
            hint = (LoadingHintType)_lastHint;
        }

        return HintKeyPrefix + hint.ToString().ToLowerInvariant();
    }
}
