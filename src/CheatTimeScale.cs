/*
 * Cheat offering five buttons that set Unity's Time.timeScale: 0.5 runs scaled time at half speed
 * and 8 at eight times speed. ApplyCheat does nothing.
 */
using com.calnero.managers.cheatManager;
using UnityEngine;

public class CheatTimeScale : BaseCheat
{
    public override void Prepare()
    {
        CheatArgumentHelper.SetButtonArgument(this, "x1/2", () => { Time.timeScale = 0.5f; });
        CheatArgumentHelper.SetButtonArgument(this, "x1", () => { Time.timeScale = 1f; });
        CheatArgumentHelper.SetButtonArgument(this, "x2", () => { Time.timeScale = 2f; });
        CheatArgumentHelper.SetButtonArgument(this, "x4", () => { Time.timeScale = 4f; });
        CheatArgumentHelper.SetButtonArgument(this, "x8", () => { Time.timeScale = 8f; });
    }

    public override void ApplyCheat()
    {
    }
}
