/*
 * Shows the image of the chosen dropdown option as the background. SetSelectedIndex sets
 * Dropdown.value, which fires onValueChanged when the value changes, so the image follows once
 * Start has added the listener.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Match3Editor {
	public class BackgroundDropdown : MonoBehaviour {

		[SerializeField]
		Dropdown Dropdown;
		[SerializeField]
		Image BackgroundImage;

		void Start () {
			Dropdown.onValueChanged.AddListener(DropdownValueChanged);
		}

		void DropdownValueChanged (int index) {
			BackgroundImage.sprite = Dropdown.options[index].image;
		}

		public int GetSelectedIndex () {
			return Dropdown.value;
		}

		public void SetSelectedIndex (int index) {
			Dropdown.value = index;
		}
	}
}
