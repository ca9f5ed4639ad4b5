/*
 * Holds a gizmo color and an editor-prefs key name; Start does nothing.
 */
using UnityEngine;
using UnityEngine.AI;

public class LocatorGizmoHelper : MonoBehaviour
{
    private const string editorPrefLocatorGizmoEnabledStatus = "EditorPrefLocatorGizmoEnabledStatus";

    [SerializeField]
    private Color gizmoColor = Color.yellow;

    void Start()
    {

    }
}
