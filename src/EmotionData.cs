/*
 * Serializable entry pairing an emotion's name and type with its sprite.
 */
using System;
using UnityEngine;

[Serializable]
public class EmotionData
{
    public string Name;
    public EmotionType Type;
    public Sprite Sprite;
}
