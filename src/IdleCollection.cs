/*
 * ScriptableObject asset holding a serialized list of idle entries.
 */
using System.Collections.Generic;
using UnityEngine;

public class IdleCollection : ScriptableObject
{
    public List<IdleData> Idles;
}
