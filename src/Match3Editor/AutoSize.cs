/*
 * Every frame, keeps this panel 85 units larger than Target on each axis. Inc and Dec change its
 * uniform scale by scrollAmount/100, with Inc capped at 1 and Dec floored at 0.4.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Match3Editor {
	public class AutoSize : MonoBehaviour {

		[SerializeField]
		RectTransform Target;

		RectTransform transform;

		void Start () {
			transform = base.transform as RectTransform;
		}

		void Update () {
			transform.sizeDelta = Target.sizeDelta + new Vector2(85f, 85f);
		}

		public void Inc (float scrollAmount) {
			transform.localScale += Vector3.one * scrollAmount / 100f;
			if (transform.localScale.x > 1f) {
				transform.localScale = Vector3.one;
			}
		}

		public void Dec (float scrollAmount) {
			transform.localScale += Vector3.one * scrollAmount / 100f;
			if (transform.localScale.x < 0.4f) {
				transform.localScale = Vector3.one * 0.4f;
			}
		}


	}
}
