/*
 * Shows or hides the GameObject of every MapAreaComponent according to the EnableAreas checkbox,
 * which starts checked.
 */
using UnityEngine;
using com.calnero.managers.cheatManager;
using Zenject;

public class CheatRender : BaseCheat
{
	[Inject] private PopupManager _popupManager;
	
	public override void ApplyCheat()
	{
		bool value = CheatArgumentHelper.GetBoolArgument(this, "EnableAreas").Value;

		// FindObjectsOfTypeAll also returns inactive objects, so areas hidden earlier can be shown
		// again.
		foreach(MapAreaComponent img in Resources.FindObjectsOfTypeAll(typeof(MapAreaComponent)))
		{
			img.gameObject.SetActive(value);
		}
	}

	public override void Prepare()
	{
		CheatArgumentHelper.SetBoolArgument(this, "EnableAreas", true);
	}
}
