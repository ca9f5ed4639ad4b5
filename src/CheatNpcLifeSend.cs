/*
 * Stores an on/off flag and an interval in seconds in PlayerPrefs under two fixed keys. Prepare
 * reads both back so the form shows the saved values. ApplyCheat closes the cheat popup before
 * writing them.
 */
using com.calnero.managers.cheatManager;
using UnityEngine;
using Zenject;

public class CheatNpcLifeSend : BaseCheat
{
    [Inject] private PopupManager _popupManager;

    private const string NPCInboxLifeCheat = "NPCInboxLifeCheat";
    private const string NPCInboxLifeCheatInterval = "NPCInboxLifeCheatInterval";

    public override void ApplyCheat()
    {
        _popupManager.Hide<CheatPopup>();

        if (CheatArgumentHelper.GetBoolArgument(this, "Active").GetValueOrDefault())
        {
            // int.Parse throws FormatException on empty or non-numeric text such as "abc"; neither
            // key is written then, but the popup is already closed.
            int interval = int.Parse(CheatArgumentHelper.GetStringArgument(this, "Interval(Seconds)"));

            PlayerPrefs.SetInt(NPCInboxLifeCheat, 1);
            PlayerPrefs.SetInt(NPCInboxLifeCheatInterval, interval);
        }
        else
        {
            // Turning the cheat off clears only the flag; the old interval stays stored and
            // Prepare shows it again.
            PlayerPrefs.SetInt(NPCInboxLifeCheat, 0);
        }
    }

    public override void Prepare()
    {
        // GetInt returns 0 for a key that was never set, so on first use the field shows "0" and
        // the box starts unchecked.
        CheatArgumentHelper.SetStringArgument(this, "Interval(Seconds)", PlayerPrefs.GetInt(NPCInboxLifeCheatInterval).ToString());

        if (PlayerPrefs.GetInt(NPCInboxLifeCheat) == 0)
        {
            CheatArgumentHelper.SetBoolArgument(this, "Active", false);
        }
        else
        {
            CheatArgumentHelper.SetBoolArgument(this, "Active", true);
        }
    }
}
