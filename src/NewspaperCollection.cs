using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every newspaper of the content, looked up by id.
/// </summary>
public class NewspaperCollection : ScriptableObject
{
    public List<NewspaperData> Newspapers = new List<NewspaperData>();

    public NewspaperData GetById(int id)
    {
        return Newspapers.Find(n => n.Id == id);
    }
}
