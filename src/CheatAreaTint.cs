/*
 * Cheat that chooses, for each area from the area loader, whether it is shown darkened. Each area
 * gets a bool argument keyed "Area " plus its number. ApplyCheat passes the inverse of that flag
 * to SetUnlockTint.
 */
using UnityEngine;
using com.calnero.managers.cheatManager;
using com.calnero.puzzlecafe;
using Zenject;

public class CheatAreaTint : BaseCheat
{
	[Inject]
	private AreaLoader _areaLoader;

	#region implemented abstract members of BaseCheat

	public override void Prepare()
	{
		// These buttons only set every flag and refresh the view; the scene changes only when
		// ApplyCheat runs.
		CheatArgumentHelper.SetButtonArgument(this, "Darken All", () =>
		{
			foreach (var area in _areaLoader.GetAllAreas())
			{
				CheatArgumentHelper.SetBoolArgument(this, "Area " + area.AreaNo, true);
			}

			CheatArgumentHelper.RefreshView(this);
		});

		CheatArgumentHelper.SetButtonArgument(this, "Lighten All", () =>
		{
			foreach(var area in _areaLoader.GetAllAreas())
			{
				CheatArgumentHelper.SetBoolArgument(this, "Area " + area.AreaNo, false);
			}

			CheatArgumentHelper.RefreshView(this);
		});

		// Every area starts marked as darkened each time Prepare runs, without reading its current
		// tint.
		foreach (var area in _areaLoader.GetAllAreas())
			CheatArgumentHelper.SetBoolArgument(this, "Area " + area.AreaNo, true);
		
	}

	public override void ApplyCheat()
	{
		foreach (var area in _areaLoader.GetAllAreas())
		{
			var isDarkened = CheatArgumentHelper.GetBoolArgument(this, "Area " + area.AreaNo).Value;
			area.SetUnlockTint(!isDarkened);
		}
	}

	#endregion
}
