using System;
using Zenject;

/// <summary>
/// Lets the app-wide PopupManager make the popups of a scene from that scene's container, so that
/// popups can inject the scene's bindings (SceneResourceHolder, CharacterManager, ...). Bound in
/// the scene container (NonLazy): hands the container over when made, takes it back when the scene
/// goes.
/// </summary>
public class PopupSceneContainer : IDisposable
{
    private readonly DiContainer _container;
    private readonly PopupManager _popupManager;

    public PopupSceneContainer(DiContainer container, PopupManager popupManager)
    {
        _container = container;
        _popupManager = popupManager;
        _popupManager.SetSceneContainer(_container);
    }

    public void Dispose()
    {
        _popupManager.ClearSceneContainer(_container);
    }
}
