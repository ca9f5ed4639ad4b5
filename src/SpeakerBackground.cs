/*
 * Speaker background image that slides in from one side and out to it, and scales to show whether
 * its speaker is active. Fill swaps the sprite, exiting and re-entering when a different sprite is
 * already on screen. Hide clears the state and exits. Activate and Deactivate enter first when
 * needed, then scale to 1 or 0.8. isEntered and isActive change only when a tween completes, so a
 * call made mid-tween sees the previous state.
 */
using UnityEngine;
using System;
using DG.Tweening;
using static TorrerenTransformExtensions;
using UnityEngine.UI;

public class SpeakerBackground : BaseDialogElement
{
    /// <summary>
    /// Empty means no sprite is loaded.
    /// </summary>
    private string activeSpriteName = string.Empty;

    public Image image;
    private bool isActive = false;
    private bool isEntered = false;
    private bool isFilled = false;
    /// <summary>
    /// Resting x, taken from the current position on each Fill and Hide. Enter and Exit slide
    /// relative to it.
    /// </summary>
    private float positionX;

    public void Fill(string spriteName)
    {
        positionX = transform.position.x;
        // The exit-swap-enter sequence runs only when a different sprite is already entered.
        // Otherwise the sprite is set directly and appears at the next Enter.
        if (activeSpriteName != string.Empty
           && activeSpriteName != spriteName
           && isEntered)
        {
            Exit(() =>
            {
                image.sprite = Resources.Load<Sprite>(SpritesFolderName + spriteName);
                isFilled = true;
                activeSpriteName = spriteName;
                Enter();
            });
        }
        else
        {
            image.sprite = Resources.Load<Sprite>(SpritesFolderName + spriteName);
            isFilled = true;
            activeSpriteName = spriteName;
        }
    }

    public void Hide()
    {
        isActive = false;
        isFilled = false;
        positionX = transform.position.x;
        activeSpriteName = string.Empty;
        Exit();
    }

    public override void Activate()
    {
        // Does nothing until a sprite has been filled.
        if (!isFilled)
        {
            return;
        }

        if (!isEntered)
        {
            Enter();
        }

        if (isActive)
        {
            return;
        }

        // Grows the image to full size. isActive is set only after the tween, so another Activate
        // during the tween starts a second one.
        image.transform.DOScale(1, 0.3f).OnComplete(
            () =>
            {
                isActive = true;
            });
    }

    public override void Deactivate()
    {
        // A filled background that has not entered enters first and is marked active, so the
        // shrink below runs.
        if (!isEntered && isFilled)
        {
            Enter();
            isActive = true;
        }
        if (!isActive)
        {
            return;
        }
        image.transform.DOScale(0.8f, 0.3f).OnComplete(
            () =>
            {
                isActive = false;
            });
    }

    public override void Enter(Action callback = null)
    {
        if (isEntered)
        {
            return;
        }
        gameObject.SetActive(true);
        // Starts offset by 300 units: to the right of positionX when side's value is above 15,
        // otherwise to the left. Example: positionX 100 on a left side starts at -200 and slides
        // to 100.
        image.transform.SetPositionX(
            ((int)side > 15 ? 1 : -1) * 300 + positionX
            );

				image.transform.DOMoveX(positionX, 0.3f).OnComplete(
            () =>
            {
                isEntered = true;
            });
    }

    public override void Exit(Action callback = null)
    {
        if (!isEntered)
        {
            // Not entered: running tweens are killed and the object is hidden at once.
            image.transform.DOKill();
            gameObject.SetActive(false);
            return;
        }
        // Slides out to the offset. Then it hides, restores the image to its resting x, clears
        // isEntered and runs the callback.
        image.transform.DOMoveX(
            ((int)side > 15 ? 1 : -1) * 300 + positionX, 0.3f).OnComplete(
            () =>
            {
                gameObject.SetActive(false);
                image.transform.SetPositionX(positionX);
                isEntered = false;

                if (callback != null)
                {
                    callback();
                }
            });
    }
}
