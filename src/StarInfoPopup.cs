/*
 * Popup that hides the HUD and the characters named by Data.Name while open. It closes on any
 * click on itself and restores both on close, using the same key and name.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

public class StarInfoPopup : BasePopup, IPointerClickHandler
{
	[Inject] private SceneResourceHolder _sceneResourceHolder;
	[Inject] private CharacterManager _characterManager;

	private void Start()
	{
		if (_sceneResourceHolder.Hud != null)
		{
			_sceneResourceHolder.Hud.Hide(nameof(StarInfoPopup));
		}

		_characterManager.HideCharacters(Data.Name);
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		PopupManager.Hide<StarInfoPopup>();
	}

	public override void OnClose()
	{
		base.OnClose();

		_characterManager.ShowCharacters(Data.Name);

		if (_sceneResourceHolder.Hud != null)
		{
			_sceneResourceHolder.Hud.Show(nameof(StarInfoPopup));
		}
	}
}
