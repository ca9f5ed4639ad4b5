/*
 * Holds the injected area and locator services, an area-changed callback, and dropdowns for area,
 * locator type and locator.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class CSELocatorSelectionController : MonoBehaviour {

    [Inject] private AreaDataManager areaDataManager;
    [Inject] private LocatorLoader locatorLoader;

    public System.Action<AreaData> OnAreaChangedAction;

    public Dropdown areaDropdown;
    public Dropdown locatorTypeDropdown;
    public Dropdown locatorDropdown;

}
