/*
 * Copies the inspector color onto the sibling SpriteRenderer once, at Start.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class SetSpriteColorTint : MonoBehaviour
{

	public Color color;
	
	private void Start()
	{
		GetComponent<SpriteRenderer>().color = color;
	}
}
