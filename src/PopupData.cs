using System;
using System.Collections.Generic;

/// <summary>
/// What a popup is opened with: a callback run when it closes, free parameters, and the queue
/// priority used when it waits in the PopupManager queue.
/// </summary>
public class PopupData
{
    public Action Callback;
    public List<object> Parameters;
    public int QueuePriority;

    /// <summary>
    /// Type name of the popup this data was shown with; set by PopupManager.
    /// </summary>
    public string Name;

    public PopupData(Action callback = null, List<object> quickParameters = null)
    {
        Callback = callback;
        Parameters = quickParameters ?? new List<object>();
    }
}
