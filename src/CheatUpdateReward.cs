/*
 * Cheat that shows the version of the last update reward and keeps an override flag and version in
 * PlayerPrefs. Prepare restores the saved state when the flag is 1; otherwise it defaults to
 * inactive with the running app version. ApplyCheat writes both values back and saves.
 */
using com.calnero.managers.cheatManager;
using UnityEngine;
using Application = UnityEngine.Application;
using Version = System.Version;

public class CheatUpdateReward : BaseCheat
{
    [Zenject.Inject]
    private UpdateRewardManager _updateRewardManager;

    public const string UpdateCheat = "UpdateCheat";
    public const string UpdateCheatVersion = "UpdateCheatVersion";

    public override void Prepare()
    {
        CheatArgumentHelper.SetInfo(this, "Last Reward Recived Version:", _updateRewardManager.VersionOfLastReward.ToString());

        // PlayerPrefs.GetInt returns 0 for a missing key, so a cheat that was never saved counts
        // as inactive.
        if (PlayerPrefs.GetInt(UpdateCheat) == 1)
        {
            CheatArgumentHelper.SetBoolArgument(this, "Active", true);
            CheatArgumentHelper.SetStringArgument(this, "Version", PlayerPrefs.GetString(UpdateCheatVersion, Application.version));
        }
        else
        {
            CheatArgumentHelper.SetBoolArgument(this, "Active", false);
            CheatArgumentHelper.SetStringArgument(this, "Version", Application.version);
        }
    }

    public override void ApplyCheat()
    {
        var version = CheatArgumentHelper.GetStringArgument(this, "Version");
        // System.Version normalizes the text, so "1.02.3" is saved as "1.2.3". Text it cannot
        // parse throws before anything is saved.
        var newVersion = new Version(version);
        PlayerPrefs.SetString(UpdateCheatVersion, newVersion.ToString());
        PlayerPrefs.SetInt(UpdateCheat, CheatArgumentHelper.GetBoolArgument(this, "Active").GetValueOrDefault() ? 1 : 0);
        PlayerPrefs.Save();
    }
}
