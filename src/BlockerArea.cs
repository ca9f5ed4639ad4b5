/*
 * Slides an image vertically between its resting Y and a point 300 units away, using half-second
 * tweens. An entered flag makes a repeated Enter or Exit skip the tween and just run the callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BlockerArea : MonoBehaviour {
	
	public Side side;
	private bool isEntered;
	private float positionY;
	public Image image;

	public void Enter(Action callback = null)
	{
		if (isEntered)
		{
			if (callback != null) callback();

			return;
		}

		positionY = this.transform.position.y;
		gameObject.SetActive(true);

        // Sides that cast to 15 or less start below the rest point, larger ones above it; for
        // example, a side of 20 with a resting Y of 100 starts at 400.
        image.transform.SetPositionY(((int)side <= 15 ? -1 : 1) * 300 + positionY);
        image.transform.DOMoveY(positionY, 0.5f).OnComplete(() => {
            isEntered = true;
            if (callback != null) callback();
        });
	}

    public void Exit(Action callback = null)
    {
        if (!isEntered)
        {
            gameObject.SetActive(false);

            if (callback != null) callback();

            return;
        }

        image.transform.DOMoveY(((int)side <= 15 ? -1 : 1) * 300 + positionY, 0.5f).OnComplete(() =>
        {
            gameObject.SetActive(false);
            image.transform.SetPositionY(positionY);
            isEntered = false;

            if (callback != null) callback();
        });
    }
}
