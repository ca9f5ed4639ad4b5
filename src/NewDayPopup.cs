/*
 * Init waits each frame until this popup is closed, then runs the given callback once.
 */
using System;
using System.Collections;
using UnityEngine;

public class NewDayPopup : BasePopup
{
    public void Init(Action onComplete)
    {
        StartCoroutine(OnComplete(onComplete));
    }

    IEnumerator OnComplete(Action onComplete)
    {
        yield return new WaitUntil(() =>{ return !PopupManager.IsOpen<NewDayPopup>(); });

        onComplete();
    }
}
