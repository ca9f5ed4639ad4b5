/*
 * Opens the skin selection UI for one skin controller or for a set of them. Each entry point hides
 * the HUD except the selection UI, then hands the data to the UI controller. On first use that
 * controller is instantiated from a Resources prefab under the main canvas. Later calls reuse the
 * same instance.
 */
using UnityEngine;
using Zenject;

public class SkinSelectionUIHelper : MonoBehaviour
{
    [Inject]
    private SkinSelectionHelper _skinSelectionHelper;

    [Inject(Id = "MainUI")]
    private Canvas _uiCanvas;

    [Inject]
    private HudController _hudController;

    private SkinSelectionUIController _uiController;

    

    public void StartSkinSelection(MapItemSkinController skinController)
    {
        this.HideHud();
        this.CreateOrSetController();
        
        _uiController.SetData(skinController);

    }
    
    public void StartSkinSetSelection(System.Collections.Generic.List<MapItemSkinController> skinControllerList, SkinSetData skinSetData)
    {
        this.HideHud();
        this.CreateOrSetController();
        
        _uiController.SetData(skinControllerList, skinSetData);

    }

    public void UpdateSkinSelection(MapItemSkinController skinController)
    {
        if (_uiController)
        {
            _uiController.UpdateSkinController(skinController);
        }
    }

    private void HideHud()
    {
        _hudController.HideAllExceptTop(nameof(SkinSelectionUIController));
    }

    private void CreateOrSetController()
    {
        // Returning early on an existing controller means the helper's EnterSelection runs only
        // when the prefab is instantiated. Unity's null check also treats a destroyed controller
        // as missing, so a new one is created.
        if (_uiController != null)
        {
            return;
        }

        var resource = Resources.Load<SkinSelectionUIController>("Prefabs/MapUI/SkinSelectionUI");
        _uiController = GameObject.Instantiate(resource, _uiCanvas.transform);
        _skinSelectionHelper.EnterSelection();
    }

    internal void OnCancelButtonClick()
    {
        _uiController.OnCancelButtonClick();
    }
}
