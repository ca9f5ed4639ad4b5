/*
 * Asset that pairs an exchange type and integer subtype with a sprite, and can reorder its entries
 * from the editor context menu.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "ExchangeSpriteCollection.asset")]
public class ExchangeSpriteCollection : ScriptableObject {
    public List<ExchangeSprite> ExchangeSprites;

    [ContextMenu("Sort")]
    public void Sort() {
        if (ExchangeSprites == null)
            return;
        // Orders by Type, then by SubType within one type; List.Sort is not stable, so entries
        // equal on both may change places.
        ExchangeSprites.Sort((x,y) => {
            var result = x.Type.CompareTo(y.Type);
            if (result == 0)
                result = x.SubType.CompareTo(y.SubType);
            return result;
        });
    }

    [Serializable]
    public class ExchangeSprite {
        public ExchangeType Type;
        public int SubType;
        public Sprite Sprite;
    }
}
