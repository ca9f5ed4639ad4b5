/*
 * Cheat that stores comeback reward test settings in PlayerPrefs under three keys: an on/off flag,
 * an interval in seconds and a duration in minutes. Prepare loads the flag and interval into
 * arguments. ApplyCheat writes all three when Active is on, and otherwise only clears the flag.
 */
using System.Collections.Generic;
using com.calnero.managers.cheatManager;
using com.calnero.puzzlecafe;
using UnityEngine;
using Zenject;

public class CheatComebackReward : BaseCheat
{
    [Inject]
    private PopupManager _popupManager;
    
    private const string ComebackCheat = "ComebackCheat";
    private const string ComebackCheatInterval = "ComebackCheatInterval";
    private const string ComebackCheatDuration = "ComebackCheatDuration";
    
    public override void Prepare()
    {
        // The interval is edited as text and parsed with int.Parse in ApplyCheat, so text that is
        // not a number throws there. An unset pref shows as 0.
        CheatArgumentHelper.SetStringArgument(this, "Interval(Seconds)", PlayerPrefs.GetInt(ComebackCheatInterval).ToString());
        // Duration always starts at 60 instead of the stored value.
        CheatArgumentHelper.SetIntArgument(this, "Duration(Min)", 60);

        if (PlayerPrefs.GetInt(ComebackCheat) == 0)
        {
            CheatArgumentHelper.SetBoolArgument(this, "Active", false);
        }
        else
        {
            CheatArgumentHelper.SetBoolArgument(this, "Active", true);
        }
    }

    public override void ApplyCheat()
    {
        _popupManager.Hide<CheatPopup>();
        
        if (CheatArgumentHelper.GetBoolArgument(this, "Active").GetValueOrDefault())
        {
            var inte = int.Parse(CheatArgumentHelper.GetStringArgument(this, "Interval(Seconds)"));

            PlayerPrefs.SetInt(ComebackCheat, 1);
            PlayerPrefs.SetInt(ComebackCheatInterval, inte);
            PlayerPrefs.SetInt(ComebackCheatDuration, CheatArgumentHelper.GetIntArgument(this, "Duration(Min)").GetValueOrDefault());
        }
        else
        {
            // Turning it off leaves the last interval and duration stored.
            PlayerPrefs.SetInt(ComebackCheat, 0);
        }
    }
}
