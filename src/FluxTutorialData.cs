using System;
using System.Collections.Generic;

/// <summary>
/// Saved section "Tutorial": the progress of each tutorial, by name.
/// </summary>
[Serializable]
public class FluxTutorialData : SerializableData
{
    public Dictionary<string, int> tutorialInfo = new Dictionary<string, int>();
}
