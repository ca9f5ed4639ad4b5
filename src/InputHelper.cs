using UnityEngine;

/// <summary>
/// Touches, with the mouse standing in for one finger when the screen reports no touch (editor,
/// desktop): held or just released left button gives one touch, its phase from the button and
/// its movement since the last frame.
/// </summary>
public static class InputHelper
{
    private static Vector3 _lastMousePosition;
    private static int _lastMouseFrame = -1;
    private static Touch _mouseTouch;

    public static int TouchCount
    {
        get
        {
            if (Input.touchCount > 0)
            {
                return Input.touchCount;
            }

            return Input.GetMouseButton(0) || Input.GetMouseButtonUp(0) ? 1 : 0;
        }
    }

    public static Touch GetTouch(int index)
    {
        if (Input.touchCount > 0)
        {
            return Input.GetTouch(index);
        }

        return MouseTouch();
    }

    public static Touch[] GetTouches()
    {
        if (Input.touchCount > 0)
        {
            return Input.touches;
        }

        return TouchCount > 0 ? new[] { MouseTouch() } : new Touch[0];
    }

    /// <summary>
    /// Built once per frame, so every caller in a frame sees the same delta.
    /// </summary>
    private static Touch MouseTouch()
    {
        if (_lastMouseFrame == Time.frameCount)
        {
            return _mouseTouch;
        }

        Vector3 position = Input.mousePosition;
        Vector2 delta = Input.GetMouseButtonDown(0) ? Vector2.zero : (Vector2)(position - _lastMousePosition);
        TouchPhase phase;
        if (Input.GetMouseButtonDown(0)) phase = TouchPhase.Began;
        else if (Input.GetMouseButtonUp(0)) phase = TouchPhase.Ended;
        else phase = delta.sqrMagnitude > 0f ? TouchPhase.Moved : TouchPhase.Stationary;

        _mouseTouch = new Touch
        {
            fingerId = 0,
            position = position,
            rawPosition = position,
            deltaPosition = delta,
            deltaTime = Time.deltaTime,
            tapCount = 1,
            phase = phase
        };
        _lastMousePosition = position;
        _lastMouseFrame = Time.frameCount;
        return _mouseTouch;
    }
}
