using UnityEngine;
using Zenject;

/// <summary>
/// Scene bindings for dialogs: the manager, its window factory, the canvas the window goes on and
/// the dialog and speech signals; and the scene's container handed to PopupManager for the scene's popups.
/// </summary>
public class DialogInstaller : Installer<DialogInstaller>
{
    public const string DialogCanvasName = "DialogCanvas";

    public override void InstallBindings()
    {
        Container.DeclareSignal<DialogSignal>();
        Container.DeclareSignal<SpeechSignal>();
        Container.Bind<Canvas>().WithId(DialogCanvasName).FromMethod(context => FindDialogCanvas());
        Container.Bind<DialogWindow.Factory>().AsSingle();
        Container.Bind<DialogManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
        Container.BindInterfacesAndSelfTo<PopupSceneContainer>().AsSingle().NonLazy();
    }

    /// <summary>
    /// The scene's canvas named DialogCanvas, looked up when first injected (the scene's objects
    /// exist by then); one is made when the scene has none.
    /// </summary>
    private static Canvas FindDialogCanvas()
    {
        var canvasObject = GameObject.Find(DialogCanvasName);
        if (canvasObject == null)
        {
            canvasObject = new GameObject(DialogCanvasName);
        }

        var canvas = canvasObject.GetComponent<Canvas>();
        return canvas != null ? canvas : canvasObject.AddComponent<Canvas>();
    }
}
