using System;
using System.Collections.Generic;

/// <summary>
/// Saved section "Skin": the unlocked skins and the selected skin of each item.
/// </summary>
[Serializable]
public class FluxSkinData : SerializableData
{
    public Dictionary<string, List<int>> unlockInfo = new Dictionary<string, List<int>>();
    public Dictionary<string, int> selectionInfo = new Dictionary<string, int>();
}
