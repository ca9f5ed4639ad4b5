using System;
using UnityEngine;

/// <summary>
/// Closed generic subclass so Unity can serialize object-to-colour pairs.
/// </summary>
[Serializable]
public class ObjectColorDictionary : SerializableDictionary<UnityEngine.Object, Color>
{
    // keys must be unique
}
