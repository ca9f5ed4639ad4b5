/*
 * ScriptableObject listing skin sets; GetSkinSet returns the first set whose id matches, or null.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkinSetCollection : ScriptableObject
{
    public List<SkinSetData> skinSets = new List<SkinSetData>();

    public SkinSetData GetSkinSet(int skinSetId)
    {
        return skinSets.Find(s => s.id == skinSetId);
    }
}
