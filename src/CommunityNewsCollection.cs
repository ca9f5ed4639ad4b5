using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The community news of the content.
/// </summary>
public class CommunityNewsCollection : ScriptableObject
{
    public List<CommunityNews> News = new List<CommunityNews>();
}
