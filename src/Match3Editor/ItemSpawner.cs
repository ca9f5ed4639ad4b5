/*
 * Keeps at most one Item per Layer under this object, creating an Item on first request and
 * keeping sibling order by the layer order from LayerExtansions.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Match3Editor
{
    public class ItemSpawner : MonoBehaviour
    {
        [SerializeField] Item ItemPrefab;
        [SerializeField] WallItem WallItemPrefab;
        [SerializeField] Square Square;

        /// <summary>
        /// One entry per layer; GetItem and DestroyItem use the indexer, so they throw for a layer
        /// that has no item.
        /// </summary>
        Dictionary<Layer, Item> _items = new Dictionary<Layer, Item>();

        public bool HasItem(Layer layer)
        {
            return _items.ContainsKey(layer);
        }

        public Item CreateOrGetItem(Layer layer)
        {
            if (!HasItem(layer))
            {
                CreateItem(layer);
            }
            return GetItem(layer);
        }

        /// <summary>
        /// The Wall layer uses its own prefab. After each insert, every item is moved to the
        /// sibling index equal to its layer order, going from lowest to highest order, so later
        /// layers are drawn above earlier ones.
        /// </summary>
        private void CreateItem(Layer layer)
        {
            Item item;

            if (layer == Layer.Wall)
            {
                item = Instantiate(WallItemPrefab, transform, false);
            }
            else
            {
                item = Instantiate(ItemPrefab, transform, false);
            }
            item.Init(layer);
            _items.Add(layer, item);

            foreach (var itm in _items.Values.OrderBy(i => i.GetLayer().GetOrder()))
            {
                itm.transform.SetSiblingIndex(itm.GetLayer().GetOrder());
            }
        }

        public Item GetItem(Layer layer)
        {
            return _items[layer];
        }

        public void DestroyItem(Layer layer)
        {
            Destroy(_items[layer].gameObject);
            _items.Remove(layer);
        }

        /// <summary>
        /// Copies the items to a list first, because DestroyItem removes entries from the
        /// dictionary being looped over.
        /// </summary>
        public void DestroyAll()
        {
            foreach (var item in _items.Values.ToList())
            {
                DestroyItem(item.GetLayer());
            }
        }

        public IEnumerable<Item> GetItems() => _items.Values;
    }

}
