/*
 * Fades in a list of arrow images one after another and reports completion through a promise;
 * EndAnimation stops the fades and destroys the arrow object.
 */
using System.Collections.Generic;
using DG.Tweening;
using RSG;
using UnityEngine;
using UnityEngine.UI;

public class ItemHoldArrowController : MonoBehaviour
{
    public List<Image> partList = new List<Image>();

    [ContextMenu("StartAnimation")]
    public IPromise StartAnimation()
    {
        var promise = new Promise();

        var tweenerList = new List<Tweener>();
        for (int i = 0; i < partList.Count; i++)
        {
            tweenerList.Add(partList[i].DOFade(1, 0.15f));
        }

        var sequence = DOTween.Sequence();
        // Appending puts the fades in order. With three parts of 0.15 seconds each, the promise
        // resolves after about 0.45 seconds.
        for (int i = 0; i < tweenerList.Count; i++)
        {
            sequence.Append(tweenerList[i]);
        }

        sequence.OnComplete(() =>
        {
            promise.Resolve();
        });

        return promise;
    }

    public void EndAnimation()
    {
        for (int i = 0; i < partList.Count; i++)
        {
            // Kills the fades that target each image before the object is destroyed.
            DOTween.Kill(partList[i]);
        }
        Destroy(gameObject);
    }
}
