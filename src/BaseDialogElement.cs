/*
 * Abstract base for dialog UI pieces that sit on a screen side. Subclasses implement enter and
 * exit transitions with optional completion callbacks, plus activation toggles.
 */
using System;
using UnityEngine;

public abstract class BaseDialogElement : MonoBehaviour
{
    public const string DialogFolderName = "Dialog/";
    public const string SpritesFolderName = "Dialog/Sprites/";
    public const string EmotionsFolderName = "Dialog/Emotions/";

    public Side side;

    public abstract void Enter(Action callback = null);

    public abstract void Exit(Action callback = null);

    public abstract void Activate();

    public abstract void Deactivate();

}
