/*
 * A left click sends the character walking: the click is projected into the world at the
 * character's camera depth and passed to MoveToCustomAnimation.
 */
using UnityEngine;
using NaughtyAttributes;

[RequireComponent(typeof(Character))]
public class CharacterManualController : MonoBehaviour
{
    [SerializeField, ReadOnly] private Character Character;

    private Camera _camera;

    [SerializeField] private string WalkAnimationName = "Walk";
    [SerializeField] private float Speed = 1f;

    private void Awake()
    {
        Character = GetComponent<Character>();
        _camera = Camera.main;
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Vector3 screenPoint = Input.mousePosition;
            // Uses the character's depth from the camera so the point lies at the character's
            // distance.
            screenPoint.z = _camera.WorldToScreenPoint(transform.position).z;
            Vector3 position = _camera.ScreenToWorldPoint(screenPoint);
            Character.MoveToCustomAnimation(position, WalkAnimationName, Speed);
        }
    }
}
