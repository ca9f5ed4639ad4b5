/*
 * Declares a serializable string-to-string dictionary type that adds no members.
 */
using System;
using UnityEngine;

[Serializable]
public class StringStringDictionary : SerializableDictionary<string,string>
{
}
