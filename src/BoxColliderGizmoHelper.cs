using UnityEngine;

public class BoxColliderGizmoHelper : MonoBehaviour
{
    private const string editorPrefBoxColliderGizmoEnabledStatus = "EditorPrefBoxColliderGizmoEnabledStatus";

#if UNITY_EDITOR
    private void OnDrawGizmos()
    {
        BoxCollider collider = GetComponent<BoxCollider>();

        Vector3 scale = transform.localScale;
        Vector3 pos = transform.position;
        pos.Scale(scale);
        Matrix4x4 rotMatrix = Matrix4x4.TRS(pos, transform.rotation, transform.localScale);

        Gizmos.matrix = rotMatrix;
        Gizmos.color = new Color(1.0f, 1.0f, 1.0f, 0.00f);
        Gizmos.DrawCube(collider.center +  transform.position, collider.size);

        Gizmos.matrix = Matrix4x4.identity;
    }
#endif
}
