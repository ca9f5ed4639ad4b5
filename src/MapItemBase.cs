/*
 * PreProcess links an item to its nearest parent MapAreaComponent and its first child
 * MapItemVisualController, including inactive ones, then passes PreProcess on to that controller.
 */
using UnityEngine;

public class MapItemBase : MonoBehaviour
{
    [SerializeField] private MapItemVisualController _visualController;
    [SerializeField] private MapAreaComponent _area;

    public MapAreaComponent Area { get { return _area; } }
    public MapItemVisualController VisualController { get { return _visualController; } }

    public void PreProcess()
    {
        _area = GetComponentInParent<MapAreaComponent>();
        _visualController = GetComponentInChildren<MapItemVisualController>(true);
        if (_visualController == null)
        {
            Debug.LogError("Missing Visual Component -> " + transform.GetHierarchyPath(), this);
            // With no visual, the area is still set but the controller stays null.
            return;
        }
        _visualController.PreProcess();
    }
}
