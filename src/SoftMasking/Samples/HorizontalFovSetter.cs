/*
 * Every frame, sets the camera's fieldOfView to horizontalFov divided by the aspect ratio; for
 * example, 90 / 1.6 = 56.25.
 */
using UnityEngine;

namespace SoftMasking.Samples {
    [RequireComponent(typeof(Camera))]
    public class HorizontalFovSetter : MonoBehaviour {
        public float horizontalFov;
        private Camera _camera;
        
        public void Awake() {
            _camera = GetComponent<Camera>();
        }

        public void Update() {
            _camera.fieldOfView = horizontalFov / _camera.aspect;
        }
    }
}
