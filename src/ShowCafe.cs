/*
 * Plays a cafe transition that cannot be skipped, and completes only after the closing
 * NewDayPopup's callback runs. The screen fades to black, and while it is black the camera jumps
 * far away with a fixed zoom and level rotation. It fades back in over the instantiated cafe
 * background. A "some time later" hide effect then plays; behind it the camera returns to the
 * configured locator with its saved zoom and rotation, and a reveal effect plays. Characters stay
 * hidden under the "ShowCafe" key for the whole sequence.
 */
using com.calnero.puzzlecafe;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using DG.Tweening;

public class ShowCafe : CutsceneCommand, INotSkipableCommand
{
    [Inject] private SceneResourceHolder _sceneResourceHolder;
    [Inject] private CharacterManager _characterManager;
    [Inject] private LocatorLoader _locatorLoader;
    [Inject] private PopupManager _popupManager;
    [Inject] private com.calnero.sounds.SoundManager _soundManager;
    [Inject] private SignalBus _signalBus;

    private MapLocator _locator;
    /// <summary>
    /// Default of 2 seconds, but ProcessCommandData overwrites it with the command's
    /// TransitionDuration parameter.
    /// </summary>
    private float _transitionDuration = 2f;

    public override void Execute()
    {
        GameObject cafeGameObject = Instantiate(Resources.Load("Prefabs/TransitionEffect/ManorCafeBG")) as GameObject;

        Camera mainCam = _sceneResourceHolder.GetMainCamera();
        var camController = mainCam.GetComponent<IsometricCameraController>();
        var fadeEffectGameObject =
            Instantiate(Resources.Load("Prefabs/TransitionEffect/FadeEffect"), _popupManager.DefaultCanvas) as
            GameObject;

        Image fadeImage = fadeEffectGameObject.GetComponent<Image>();

        // Captured before any tween starts so the original view can be restored after the cafe
        // scene.
        Quaternion oldRotation = mainCam.transform.rotation;
        float oldZoom = mainCam.orthographicSize;
        Vector3 cameraTargetPosition = new Vector3(9999, 0, 0);

        _characterManager.HideCharacters("ShowCafe");

        Sequence sequence = DOTween.Sequence();
        // Each fade lasts _transitionDuration. The camera changes happen in this OnComplete, while
        // the image is fully black, so the jump is never visible.
        sequence.Append(fadeImage.DOColor(Color.black, _transitionDuration).OnComplete(() =>
        {
            camController.MoveTo(cameraTargetPosition, 0);
            camController.ZoomTo(3.8f, 0);
            mainCam.transform.rotation = Quaternion.identity;
        }));
        sequence.Append(fadeImage.DOColor(new Color(0, 0, 0, 0), _transitionDuration));

        // This runs only after both fades finish. The fade overlay is destroyed here because the
        // time-later effect takes over the screen from this point.
        sequence.AppendCallback(() =>
        {
            Destroy(fadeEffectGameObject);

            GameObject timeLater = Instantiate(
                Resources.Load("Prefabs/TransitionEffect/SomeTimeLater")) as GameObject;
            var transEffect = timeLater.GetComponentInChildren<SomeTimeLaterTransEffect>();


            _soundManager.PlaySound("18");

            transEffect.Initialize(mainCam.transform, SomeTimeLaterTransEffect.Mode.Hide, _transitionDuration, 0f);
            // Restores the camera to the locator from ProcessCommandData, not to where it started.
            // The saved zoom and rotation are reapplied.
            transEffect.StartSequence().Then(() =>
            {
                camController.MoveTo(_locator.transform.position, 0);
                camController.ZoomTo(oldZoom, 0);
                mainCam.transform.rotation = oldRotation;

                transEffect
                    .Initialize(mainCam.transform, SomeTimeLaterTransEffect.Mode.Reveal, _transitionDuration, 0f);
                transEffect.StartSequence().Then(() =>
                {
                    _soundManager.StopSound("18");
                    Destroy(cafeGameObject);

                    // Complete is deferred to the popup's callback, so the cutscene waits until
                    // the new-day popup has been dealt with. ShowCharacters uses the same key as
                    // the earlier HideCharacters call.
                    _popupManager.Show<NewDayPopup>().Init(() =>
                    {
                        _characterManager.ShowCharacters("ShowCafe");
                        Complete();
                    });
                });
            });
        });
    }

    /// <summary>
    /// Plays the full animated sequence even in instant mode.
    /// </summary>
    public override void ExecuteInstant()
    {
        Execute();
    }

    public override void ProcessCommandData()
    {
        _transitionDuration = commandData.GetFloatParam("TransitionDuration");

        int locatorAreaId = commandData.GetIntParam("LocatorAreaId");
        string locatorName = commandData.GetParam("LocatorName");
        _locator = _locatorLoader.GetLocator(locatorAreaId, locatorName);
    }
}
