/*
 * Each frame, disables the isometric camera while the pointer is over a UI object, and re-enables
 * it otherwise.
 */
using com.calnero.puzzlecafe;
using RSG;
using UnityEngine;
using UnityEngine.EventSystems;

public class CutsceneEditorRaycastBlocker : MonoBehaviour
{
    [SerializeField] IsometricCamera IsometricCamera;

    void Update()
    {
        IsometricCamera.enabled = !EventSystem.current.IsPointerOverGameObject();
    }
}
