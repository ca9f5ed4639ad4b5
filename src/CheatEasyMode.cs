/*
 * Reads two easy-mode settings (defaults 20 tries and 72 * 60 * 60 = 259200 seconds). It raises
 * the match-3 tracker's try count by the first and backdates its last win time past the second.
 */
using com.calnero.managers.cheatManager;
using FluxCore.Adaptors;
using Zenject;

public class CheatEasyMode : BaseCheat
{
    [Inject] private Match3ResultTracker _match3ResultTracker;
    [Inject] private GameConfigurationManager _gameConfigurationManager;

    public override void Prepare()
    {
    }

    public override void ApplyCheat()
    {
        var minTryCount = _gameConfigurationManager.GetIntConfiguration("EasyMode.minTryCount", 20);
        var lastWinMargin = _gameConfigurationManager.GetIntConfiguration("EasyMode.lastWinMargin", 72 * 60 * 60);

        for (int i = 0; i < minTryCount; ++i)
        {
            _match3ResultTracker.IncreaseTryCount();
        }

        // Last win time = server seconds - margin - 10. With the default margin this lands 259210
        // s before now, 10 s beyond the margin.
        _match3ResultTracker.SetLastWinTime((int)Timestamp.GetServerTimeInSeconds() - lastWinMargin - 10);
    }
}
