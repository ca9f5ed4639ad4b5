/*
 * Base for tab content with a Toggle. Both hooks do nothing unless overridden.
 */
using UnityEngine;
using UnityEngine.UI;

public class BaseTab : MonoBehaviour 
{
	public Toggle Toggle = null;

	public virtual void OnOpenedByTabClick() { }

	public virtual void SetInteraction(bool value) { }
}
