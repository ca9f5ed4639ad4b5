/*
 * Declares a serializable Quaternion-to-MyClass dictionary type and MyClass, a serializable
 * int-and-string pair.
 */
using System;
using UnityEngine;

[Serializable]
public class QuaternionMyClassDictionary : SerializableDictionary<Quaternion, MyClass>
{
    // keys must be unique
}

[Serializable]
public class MyClass
{
    public int i;
    public string str;
}
