/*
 * Intro popup that hides the HUD while its text moves along X to 1143 over 4 seconds, then hides
 * itself. Show and hide animations complete immediately and Escape does nothing. Closing shows the
 * HUD again, and destruction invokes the callback given to Init.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class IntroPopup : BasePopup
{
    [Inject] private SceneResourceHolder _sceneResourceHolder;
    [SerializeField] private TextMeshProUGUI Text;
    private Action _onComplete;

    public void Init(Action onComplete)
    {
        _onComplete = onComplete;
    }

    private void Start()
    {
        if (_sceneResourceHolder.Hud != null)
        {
            // The key nameof(IntroPopup) must match the Show call in OnClose, or this lock is
            // never released.
            _sceneResourceHolder.Hud.Hide(nameof(IntroPopup));
        }

        Text.transform.DOMoveX(1143f, 4f).OnComplete(() => { PopupManager.Hide<IntroPopup>(); });
    }

    public override void OnClose()
    {
        base.OnClose();

        if (_sceneResourceHolder.Hud != null)
        {
            _sceneResourceHolder.Hud.Show(nameof(IntroPopup));
        }
    }

    private void OnDestroy()
    {
        base.OnDestroy();

        if (_onComplete != null)
        {
            // The completion callback runs on destruction, not on close.
            _onComplete();
        }
    }

    public override void PlayShowAnimation(System.Action callback = null)
    {
        if (callback != null)
        {
            callback();
        }
    }

    public override void PlayHideAnimation(System.Action callback = null)
    {
        if (callback != null)
        {
            callback();
        }
    }

    public override void OnEscapePressed()
    {
    }
}
