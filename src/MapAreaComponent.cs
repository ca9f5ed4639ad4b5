/*
 * Represents one map area. It reads unlock and completion state at Start, keeps both current from
 * area unlock signals, and registers itself with SeatingManager once completed. A name-to-item
 * lookup is rebuilt after deserialization, and SetUnlockTint greys or restores its sprites.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Zenject;

public class MapAreaComponent : MonoBehaviour, ISerializationCallbackReceiver
{
    [Inject] UnlockManager _unlockManager;
    [Inject] private ExtendedQuestManager _extendedQuestManager;
    [Inject] private SignalBus _signalBus;
    private static readonly Color TintColor = new Color(0.501960814f, 0.501960814f, 0.501960814f, 1f);

    /// <summary>
    /// Parallel to _items, so name i keys item i, since Unity does not serialize dictionaries.
    /// </summary>
    [SerializeField] private List<string> _itemNames;
    [SerializeField] private List<MapItemBase> _items;
    public int AreaNo;
    public List<Table> Tables;

    private readonly Dictionary<string, MapItemBase> _itemLookup = new Dictionary<string, MapItemBase>();

    public bool IsUnlocked { get; private set; }
    public bool IsCompleted { get; private set; }

    void Start()
    {
        IsUnlocked = _unlockManager.IsUnlocked(UnlockType.Area, AreaNo);
        // Completed means the quest's active area is past this one: with ActiveAreaNo 3, areas 1
        // and 2 are completed and 3 is not.
        IsCompleted = _extendedQuestManager.ActiveAreaNo > AreaNo;
        if (IsCompleted)
        {
            SeatingManager.Instance.AddArea(AreaNo, this);
        }

        _signalBus.Subscribe<UnlockSignal>(OnUnlockSignal);
    }

    void OnUnlockSignal(UnlockSignal signal)
    {
        if (signal.Type == UnlockType.Area)
        {
            if (signal.Id == AreaNo)
            {
                IsUnlocked = true;
            }

            // Recomputed on every area unlock, so unlocking area 4 marks area 3 completed.
            IsCompleted = signal.Id > AreaNo;
            // The contains check keeps an area that Start already registered from being added
            // twice.
            if (IsCompleted && SeatingManager.Instance.IsAreasContains(this) == false)
            {
                SeatingManager.Instance.AddArea(AreaNo, this);
            }
        }
    }

    public MapItemBase GetItem(string itemName)
    {
        MapItemBase temp;
        _itemLookup.TryGetValue(itemName, out temp);
        return temp;
    }

    public List<MapItemBase> GetItemList()
    {
        List<MapItemBase> temp = new List<MapItemBase>();

        foreach (var keyValuePair in _itemLookup)
        {
            temp.Add(keyValuePair.Value);
        }

        return temp;
    }

    public void SetUnlockTint(bool isVisible)
    {
        // Without includeInactive, renderers on inactive children are skipped and keep their
        // color.
        SpriteRenderer[] veget = gameObject.transform.GetComponentsInChildren<SpriteRenderer>();

        foreach (SpriteRenderer sr in veget)
        {

            // Renderers tagged DisableTint escape the grey, but showing resets every renderer to
            // white.
            if (!isVisible && !sr.CompareTag("DisableTint"))
            {
                sr.color = TintColor;
            }
            else
            {
                sr.color = Color.white;
            }

        }
    }

    public void OnBeforeSerialize()
    { }

    public void OnAfterDeserialize()
    {
        if (_items == null || _itemNames == null)
            return;

        // A count mismatch is only logged; the loop then indexes _itemNames by _items' count, and
        // a repeated name keeps the later item.
        if (_items.Count != _itemNames.Count)
            Debug.LogError("Broken Area", this);

        for (int i = 0; i < _items.Count; i++)
            _itemLookup[_itemNames[i]] = _items[i];
    }
}
