using UnityEngine;

/// <summary>
/// Serializable so Unity can store both template names inside the objects that use them.
/// </summary>
[System.Serializable]
public class TableData
{
    public string TableTemplateName;
    public string ChairTemplateName;
}
