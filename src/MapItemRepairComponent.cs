/*
 * Holds the visuals of one repair stage and switches them together behind one promise. PreProcess
 * fills the list from child objects, inactive ones included.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MapItemRepairComponent : MonoBehaviour
{
    [SerializeField]
    List<ItemVisualBase> _visualList = new List<ItemVisualBase>();

    public List<ItemVisualBase> GetVisualList()
    {
        return _visualList;
    }

    /// <summary>
    /// Turns the object on before showing but never turns it off here, so a hidden stage keeps its
    /// object active.
    /// </summary>
    public RSG.IPromise SetVisualState(bool visible, bool instant)
    {
        if (visible)
        {
            gameObject.SetActive(true);
        }

        var promiseList = new List<RSG.IPromise>();
        for (int i = 0; i < _visualList.Count; i++)
        {
            promiseList.Add(_visualList[i].SetVisualState(visible, instant));
        }

        return RSG.Promise.All(promiseList);
    }

    public void PreProcess()
    {
        _visualList = gameObject.GetComponentsInChildren<ItemVisualBase>(true).ToList();
    }
}
