/*
 * Singleton holder of scene references that caches the item root and main camera on first access,
 * so later calls skip the scene search.
 */
using FluxCore;
using FluxCore.Game.Controllers;
using UnityEngine;

public class SceneResourceHolder : SingletonComponent<SceneResourceHolder>
{
    public HudController Hud;
    Transform _itemRoot;
    Camera _camera;

    public Transform ItemRoot
    {
        get
        {
            if (_itemRoot == null)
            {
                // The search runs again whenever the cached value is null, including after the
                // object is destroyed.
                _itemRoot = GameObject.Find("Area_1").transform;
            }
            return _itemRoot;
        }
    }

    public Camera GetMainCamera()
    {
        if (_camera == null)
        {
            _camera = Camera.main;
        }
        return _camera;
    }
}
