/*
 * Adds to or sets five material currencies. Prepare fills one int field per score type with
 * defaults (5000 coins, 50 gems, 5 each of wood, brick and metal) and adds an Action dropdown.
 * ApplyCheat either adds each positive field or moves each currency to its typed value. Both paths
 * go through InventoryManager.Process with a MATERIAL exchange whose id is the ScoreType cast to
 * int.
 */
using System;
using System.Collections.Generic;
using com.calnero.managers.cheatManager;
using com.calnero.managers.exchangeManager;
using com.calnero.managers.inventoryManager;
using Zenject;

public class CheatScores : BaseCheat
{
    [Inject] private InventoryManager _inventoryManager;

	public override void Prepare()
	{
        CheatArgumentHelper.SetIntArgument(this, ScoreType.COIN.ToString(), 5000);
        CheatArgumentHelper.SetIntArgument(this, ScoreType.GEM.ToString(), 50);
        CheatArgumentHelper.SetIntArgument(this, ScoreType.WOOD.ToString(), 5);
        CheatArgumentHelper.SetIntArgument(this, ScoreType.BRICK.ToString(), 5);
        CheatArgumentHelper.SetIntArgument(this, ScoreType.METAL.ToString(), 5);

        CheatArgumentHelper.SetDropdownArgument(this, "Action", new List<string>() { "Increase", "Set" }, 0);
    }

	public override void ApplyCheat()
	{
		// Dispatches on the selected label; any other string does nothing.
		switch (CheatArgumentHelper.GetDropdownArgument(this, "Action"))
		{
			case "Increase":
				IncreaseAllScores();
				break;
			case "Set":
				SetAllScores();
				break;
		}
	}

    private void RefreshKey(ScoreType type)
    {
        CheatArgumentHelper.SetIntArgument(this, type.ToString(), _inventoryManager.GetValue(ExchangeType.MATERIAL, (int)type));
    }

    private void SetAllScores()
    {
        UpdateScore(ScoreType.COIN);
        UpdateScore(ScoreType.GEM);
        UpdateScore(ScoreType.WOOD);
		UpdateScore(ScoreType.BRICK);
		UpdateScore(ScoreType.METAL);
    }

    private void IncreaseAllScores()
    {
        IncreaseScore(ScoreType.COIN);
        IncreaseScore(ScoreType.GEM);
        IncreaseScore(ScoreType.WOOD);
        IncreaseScore(ScoreType.BRICK);
        IncreaseScore(ScoreType.METAL);
    }

    /// <summary>
    /// Set mode applies the difference: with 1200 coins, typing 5000 gives +3800 and typing 100
    /// gives -1100. Equal values make no call, and an empty field leaves that currency alone.
    /// </summary>
    private void UpdateScore(ScoreType type)
    {
        int current = _inventoryManager.GetValue(ExchangeType.MATERIAL, (int)type);
        int? newValue = CheatArgumentHelper.GetIntArgument(this, type.ToString());

        if (newValue.HasValue)
        {
            int diff = newValue.Value - current;
            if (diff == 0)
            {
                return;
            }

            // The extra Process arguments are fixed and the same as in IncreaseScore.
            _inventoryManager.Process(new ExchangeData(ExchangeType.MATERIAL, (int)type, diff), 200004, 0, null);
        }
    }

    private void IncreaseScore(ScoreType type)
    {
        int? increaseValue = CheatArgumentHelper.GetIntArgument(this, type.ToString());

        // Zero or negative entries are ignored here, so Increase mode never lowers a currency;
        // only Set mode can.
        if (increaseValue.HasValue && increaseValue.Value > 0)
        {
            _inventoryManager.Process(new ExchangeData(ExchangeType.MATERIAL, (int)type, increaseValue.Value), 200004, 0, null);
        }
    }
}
