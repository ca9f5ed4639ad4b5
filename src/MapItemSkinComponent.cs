/*
 * Groups the visuals of one skin and shows or hides them as a unit. AppearDisappear plays each
 * visual's own appear or disappear, passing its position in the list. SetVisualState sets a target
 * state, optionally instantly. Both methods turn the object on before starting and set its active
 * state to the result once every visual's promise has settled. PreProcess fills the list from
 * child objects.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;
using FluxCore;
using RSG;

public class MapItemSkinComponent : MonoBehaviour
{
    [SerializeField]
    List<ItemVisualBase> _visualList = new List<ItemVisualBase>();

    public List<ItemVisualBase> GetVisualList()
    {
        return _visualList;
    }

    public IPromise AppearDisappear(bool appear)
    {
        if (appear)
        {
            gameObject.SetActive(true);
        }

        var promiseList = new List<IPromise>();
        for (int i = 0; i < _visualList.Count; i++)
        {
            if (appear)
            {
                // The list position is passed to each visual, so the first gets 0, the second 1,
                // and so on.
                promiseList.Add(_visualList[i].Appear(i));
            }
            else
            {
                promiseList.Add(_visualList[i].Disappear(i));
            }
        }

        // Deactivating only after all promises resolve lets a disappear finish before the object
        // is hidden.
        return Promise.All(promiseList).Then(() =>
        {
            gameObject.SetActive(appear);
        });
    }

    public IPromise SetVisualState(bool visible, bool instant)
    {
        if (visible)
        {
            gameObject.SetActive(true);
        }

        var promiseList = new List<IPromise>();
        for (int i = 0; i < _visualList.Count; i++)
        {
            promiseList.Add(_visualList[i].SetVisualState(visible, instant));
        }

        return Promise.All(promiseList).Then(() =>
        {
            gameObject.SetActive(visible);
        });
    }

    public void PreProcess()
    {
        _visualList = gameObject.GetComponentsInChildren<ItemVisualBase>(true).ToList();
    }
}
