/*
 * Flies a UI object along a curve between two points with DOTween. Either end can be a Transform
 * or a DropFloatTerminalType, which is looked up in Terminals; terminals add and remove themselves
 * there. The sprite overloads first create an image object from a cached prefab. Every overload
 * resolves its arguments and ends in the Transform-to-Transform Play.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class DropFloatController {

    /// <summary>
    /// Filled by DropFloatTerminal. Looking up a type with no live terminal throws
    /// KeyNotFoundException.
    /// </summary>
    public static Dictionary<DropFloatTerminalType, DropFloatTerminal> Terminals = new Dictionary<DropFloatTerminalType, DropFloatTerminal>();
    const float DEFAULT_DURATION = 0.5f;

    private static Image _CachedImage;

    public static void Play(Transform _startPoint, Transform _endPoint, GameObject _object, float duration = DEFAULT_DURATION, System.Action<GameObject> _callback = null)
    {
        _object.transform.position = _startPoint.position;

        // Middle control point. Example: start (0,0) and end (100,200) give midpoint (50,100). x
        // then becomes (50+0)/2 = 25 and y becomes (100+200)/2 = 150, so the curve bows toward the
        // start's x and the end's y.
        var modifiedCenterPosition = (_startPoint.position + _endPoint.position) / 2;
        modifiedCenterPosition.x = (modifiedCenterPosition.x + _startPoint.position.x) / 2;
        modifiedCenterPosition.y = (modifiedCenterPosition.y + _endPoint.position.y) / 2;

        // Reparented under the Canvas above the start point after being placed at the start.
        // Setting Transform.parent keeps the world position.
        _object.transform.parent = _startPoint.gameObject.GetComponentInParent<Canvas>().transform;

		// Catmull-Rom path through the three points with resolution 10. The callback receives the
		// flown object, which is not destroyed here.
		_object.transform.DOPath(new Vector3[] { _startPoint.position, modifiedCenterPosition, _endPoint.position }, duration, PathType.CatmullRom, PathMode.Full3D, 10).OnComplete(() =>
		{
            if (_callback != null)
                _callback(_object);
        }
		);
    }

	public static void Play(Transform _startPoint, DropFloatTerminalType _endPoint, GameObject _object, float duration = DEFAULT_DURATION, System.Action<GameObject> _callback = null)
	{
        Play(_startPoint, Terminals[_endPoint].transform, _object, duration, _callback);
    }

    public static void Play(Transform _startPoint, DropFloatTerminalType _endPoint, Sprite _sprite, float duration = DEFAULT_DURATION, System.Action<GameObject> _callback = null)
    {
        // Creates a new image object under the start point and flies it to the terminal.
        Play(_startPoint, _endPoint, DropFloatController.GetDefaultObject(_sprite, _startPoint), duration, _callback);
    }
    public static void Play(DropFloatTerminalType _startPoint, Transform _endPoint, GameObject _object, float duration = DEFAULT_DURATION, System.Action<GameObject> _callback = null)
    {
        Play(Terminals[_startPoint].transform, _endPoint, _object, duration, _callback);
    }

    public static void Play(DropFloatTerminalType _startPoint, Transform _endPoint,Sprite _sprite, float duration = DEFAULT_DURATION, System.Action<GameObject> _callback = null)
    {
        // The image object is created under the start terminal's transform.
        Play(_startPoint, _endPoint, DropFloatController.GetDefaultObject(_sprite, Terminals[_startPoint].transform), duration,  _callback);
    }

    public static GameObject GetDefaultObject(Sprite _sprite, DropFloatTerminalType _startPoint)
    {
        return GetDefaultObject(_sprite, Terminals[_startPoint].transform);
    }

    /// <summary>
    /// The FloatSprite prefab is loaded from Resources once and cached. Each call instantiates a
    /// new copy under _startPoint.
    /// </summary>
    private static GameObject GetDefaultObject(Sprite _sprite, Transform _startPoint)
    {
        if (_CachedImage == null)
        {
            _CachedImage = Resources.Load<Image>("FloatSprite");
        }

        var image = GameObject.Instantiate(_CachedImage, _startPoint);
        image.sprite = _sprite;

        var go = image.gameObject;
        return go;
    }
}
