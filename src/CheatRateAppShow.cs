/*
 * Calls the rate-app manager's RequestTrigger with true; this cheat takes no arguments.
 */
using com.calnero.RateApp;
using com.calnero.managers.cheatManager;
using Zenject;

public class CheatRateAppShow : BaseCheat
{
	[Inject] private RateAppManager _rateAppManager;

	public override void ApplyCheat()
	{
		_rateAppManager.RequestTrigger(true);
	}

	public override void Prepare()
	{
	}
}
