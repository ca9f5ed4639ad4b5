// Stand-in for the NativeShare asset: the component that hands a screenshot and text to the
// phone's share sheet. There is no share sheet here: the request is written to the log as not sent
// and the callback is called at once, as when the user closes the sheet.
using System;
using UnityEngine;

public class NativeShare : MonoBehaviour
{
    public void ShareScreenshotWithText(string text, string subject, Action callback)
    {
        Debug.Log("NativeShare: no share sheet here, nothing shared (subject \"" + subject + "\", text \"" + text + "\")");
        if (callback != null)
        {
            callback();
        }
    }
}
