using UnityEngine;

/// <summary>
/// Base for item behaviours; subclasses get every interaction event routed from the register on the
/// same object.
/// </summary>
[RequireComponent(typeof(InteractionItemRegister))]
public abstract class InteractionEventComponent : MonoBehaviour
{
	protected InteractionItemRegister interactionRegister; // Interaction register instance defined on the editor.

	public abstract void OnPressed(ItemVisualBase item); // Called when press action is executed. (Up Event)
	public abstract void OnHoldStart(ItemVisualBase item); // Called when hold action is started while the mouse is down.
	public abstract void OnHoldEnd(ItemVisualBase item); // Called when hold action is ended. (Up Event)
	public abstract void OnHold(ItemVisualBase item); // Should listen OnHoldStart event in this method. Called where mouse is down.
	public abstract void OnFokusLost(ItemVisualBase item);
	public abstract void OnPressedDown(ItemVisualBase item); // Called where mouse is down.

	/// <summary>
	/// Subclasses overriding Awake must call base, or no events reach them.
	/// </summary>
	protected virtual void Awake()
	{
		interactionRegister = gameObject.GetComponent<InteractionItemRegister>();
		interactionRegister.OnPressed += OnPressed;
		interactionRegister.OnHoldStart += OnHoldStart;
		interactionRegister.OnHoldEnd += OnHoldEnd;
		interactionRegister.OnHold += OnHold;
		interactionRegister.OnFocusLost += OnFokusLost;
		interactionRegister.OnPressedDown += OnPressedDown;
	}

	protected virtual void Start()
	{

	}
}
