/*
 * Groups tool buttons under one shortcut key: OnValidate, run by the Unity editor, caches the
 * child ToolButtons and prints the key on the label, and GetButton and Count index into that
 * cached list.
 */
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.UI;

namespace Match3Editor
{
	public class ToolButtonGroup : MonoBehaviour
	{
		[SerializeField] public KeyCode Key;
		[SerializeField] private Text Text;
		[SerializeField,ReadOnly] private List<ToolButton> Buttons;

		private void OnValidate()
		{

			Buttons = new List<ToolButton>(GetComponentsInChildren<ToolButton>());

			Text.text = Key.ToString();
		}

		public Button GetButton(int index)
		{
			return Buttons[index].Button;
		}

		public int Count()
		{
			return Buttons.Count;
		}
	}
}
