/*
 * Cheat that starts the AutoPlayer at a chosen time scale. Prepare offers a time scale dropdown
 * and a WithMatch3 flag. ApplyCheat sets Time.timeScale, hides the cheat popup, prepares the run
 * for the chosen mode and then starts it.
 */
using System;
using System.Collections.Generic;
using com.calnero.managers.cheatManager;
using com.calnero.managers.inventoryManager;
using UnityEngine;
using Zenject;

public class CheatAutoPlay : BaseCheat
{
	[Inject]
	private PopupManager _popupManager;
	[Inject]
	private InventoryManager _inventoryManager;
	[Inject]
	private MockScoreManager _mockScoreManager;
	[Inject]
	private GameConfigurationManager _gameConfigurationManager;

	public override void Prepare()
	{
		List<string> options = new List<string> { "1", "0.5", "2", "4", "8" };
		CheatArgumentHelper.SetDropdownArgument(this, "Timescale:", options, 0);
		CheatArgumentHelper.SetBoolArgument(this, "WithMatch3", false);
	}

	public override void ApplyCheat()
	{
		var value = CheatArgumentHelper.GetDropdownArgument(this, "Timescale:");
		// The selected text, such as "0.5", becomes the global time scale, with 1 passed as the
		// default.
		Time.timeScale = value.ParseOrDefault(1);

		_popupManager.Hide<CheatPopup>();

		// Without match-3, the level is set to the configured MaxLevel (100 is passed as its
		// default) and energy is granted before the run. With match-3, the player is also flagged
		// to run after a scene load.
		if (!CheatArgumentHelper.GetBoolArgument(this, "WithMatch3").GetValueOrDefault())
		{
			_mockScoreManager.SetLevelCheat(_gameConfigurationManager.GetIntConfiguration("MaxLevel", 100));
			_inventoryManager.Process(new com.calnero.managers.exchangeManager.ExchangeData(ExchangeType.Energy, 2, 10000), 200004, 0, null);
			AutoPlayer.RunWithMatch3 = false;
		}
		else
		{
			AutoPlayer.RunWithMatch3 = true;
			AutoPlayer.RunAfterSceneLoad = true;
		}

		// Needs an AutoPlayer in the loaded scene, found here by type.
		UnityEngine.Object.FindObjectOfType<AutoPlayer>().Run();
	}
}
