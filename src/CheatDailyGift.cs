/*
 * Cheat for tuning the daily gift timer. Prepare adds Force Open and Reset Time buttons and fills
 * three arguments from the current interval, reminder interval and remaining time. ApplyCheat
 * writes all three back, so applying without edits sets the current values again.
 */
using com.calnero.managers.cheatManager;
using UnityEngine;
using Zenject;
using com.calnero.puzzlecafe;

public class CheatDailyGift : BaseCheat
{
    [Inject]
    private PopupManager _popupManager;
    [Inject]
    private DailyGiftManager dailyGiftManager;
    [Inject]
    private DailyGiftNotificationSetter _dailyGiftNotificationSetter;

    public override void ApplyCheat()
    {
        // Each Value is read without a null check, so all three arguments must be filled.
        dailyGiftManager.SetTimeInterval(CheatArgumentHelper.GetIntArgument(this, "TimeIntervalAsSeconds").Value);
        _dailyGiftNotificationSetter.SetReminderTime(CheatArgumentHelper.GetIntArgument(this, "ReminderNotificationTime").Value);
        dailyGiftManager.SetRemainingTime(CheatArgumentHelper.GetFloatArgument(this, "RemainingTime").Value);
    }

    public override void Prepare()
    {
        CheatArgumentHelper.SetButtonArgument(this, "Force Open", () =>
        {
            // Deletes the stored time entry before showing the gift popup, then hides the cheat
            // popup.
            dailyGiftManager.DeleteTimeEntry();
            _popupManager.Show<DailyGiftPopup>();
            _popupManager.Hide<CheatPopup>();
        });
        CheatArgumentHelper.SetButtonArgument(this, "Reset Time", () =>
        {
            dailyGiftManager.DeleteTimeEntry();
        });

        CheatArgumentHelper.SetIntArgument(this, "TimeIntervalAsSeconds", dailyGiftManager.GetTimeInterval());
        CheatArgumentHelper.SetIntArgument(this, "ReminderNotificationTime", _dailyGiftNotificationSetter.GetReminderInterval());
        // The remaining time is cast to float to fit the float argument.
        CheatArgumentHelper.SetFloatArgument(this, "RemainingTime", (float)dailyGiftManager.GetRemainingTime());
    }
}
