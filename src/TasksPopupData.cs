/*
 * Data for TasksPopup: StartFrom names the tab GameObject to open, and UnlockFoodId is null unless
 * given.
 */
using System;
using System.Collections.Generic;

public class TasksPopupData : PopupData
{
    public string StartFrom;
	public int? UnlockFoodId = null;

    public TasksPopupData(string startFrom, int? unlockFoodId = null,  Action callback = null, List<object> quickParameters = null) : base (callback, quickParameters)
    {
	    StartFrom = startFrom;
	    UnlockFoodId = unlockFoodId;
    }
}
