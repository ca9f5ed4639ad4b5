/*
 * Cheat with two buttons for testing crash reports: one calls Crashlytics.Crash, the other logs a
 * managed exception without throwing it. ApplyCheat does nothing.
 */
using System;
using Fabric.Crashlytics;
using UnityEngine;

public class CheatCrash : com.calnero.managers.cheatManager.BaseCheat
{

    public override void ApplyCheat()
    {

    }

    public override void Prepare()
    {
        CheatArgumentHelper.SetButtonArgument(this, "Native Exception", Crashlytics.Crash);
        CheatArgumentHelper.SetButtonArgument(this, "InGame Exception", () =>
        {
            Debug.LogException(new Exception("Test Exception"));
        });
    }
}
