using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The dialog's "next" area; pressing it runs the callback set for the current line.
/// </summary>
public class NextElement : MonoBehaviour, IPointerDownHandler
{
    private Action _callback;

    public void SetCallBack(Action callback)
    {
        _callback = callback;
    }

    public void ClearCallBack()
    {
        _callback = null;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (_callback != null)
        {
            _callback();
        }
    }
}
