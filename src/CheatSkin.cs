/*
 * Picks a skin per map area. Prepare groups the ids of skinnable items by area number and adds one
 * dropdown per area listing three skins. ApplyCheat unlocks and selects the chosen skin index on
 * each item of every area, then closes the cheat popup and reloads the main scene.
 */
using System.Collections.Generic;
using com.calnero.managers.cheatManager;
using Zenject;

public class CheatSkin : BaseCheat
{
    [Inject] private PopupManager _popupManager;
    [Inject] private LoadingManager _loadingManager;
    [Inject] private ItemDataManager _itemDataManager;
    [Inject] private SkinInfoManager _skinInfoManager;

    private readonly List<string> _skinList = new List<string>() { "Skin 1", "Skin 2", "Skin 3" };
    /// <summary>
    /// Prepare fills this map and nothing clears it, so a second Prepare on the same instance adds
    /// the ids again. ApplyCheat then repeats the unlock and select calls for them.
    /// </summary>
    private readonly Dictionary<int, List<int>> _areaItems = new Dictionary<int, List<int>>();

    public override void Prepare()
    {
        foreach (ItemData itemData in _itemDataManager.GetAllItems())
        {
            if(itemData.skinnable)
            {
                List<int> items;
                // Creates an area's list the first time that area appears: items 12 and 15 in area
                // 3 give {3: [12, 15]}.
                if(!_areaItems.TryGetValue(itemData.areaNo, out items))
                {
                    items = new List<int>();
                    _areaItems.Add(itemData.areaNo, items);
                }

                items.Add(itemData.id);
            }
        }

        foreach (KeyValuePair<int, List<int>> item in _areaItems)
        {
            // Each dropdown starts at index 0 ("Skin 1") and is keyed by "Area " plus the area
            // number, which ApplyCheat uses to read it back.
            CheatArgumentHelper.SetDropdownArgument(this, "Area " + item.Key, _skinList, 0);
        }
    }

    public override void ApplyCheat()
    {
        foreach (KeyValuePair<int, List<int>> item in _areaItems)
        {
            string selected = CheatArgumentHelper.GetDropdownArgument(this, "Area " + item.Key);
            // The index follows _skinList order, 0 to 2; a label not in the list gives -1, which
            // is passed on as is.
            int idxSelected = _skinList.FindIndex(x => x == selected);

            foreach (int itemId in item.Value)
            {
                _skinInfoManager.UnlockSkin(itemId, idxSelected);
                _skinInfoManager.SetSkinSelected(itemId, idxSelected);
            }
        }

        _popupManager.Hide<CheatPopup>();
        _loadingManager.LoadMainScene();
    }
}
