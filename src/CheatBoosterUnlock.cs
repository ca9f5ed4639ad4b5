/*
 * Cheat with no arguments that asks the UnlockManager to unlock booster ids 1 through 5 when it is
 * applied.
 */
using com.calnero.managers.cheatManager;
using Zenject;

public class CheatBoosterUnlock : BaseCheat
{
    [Inject]
    private UnlockManager unlockManager;
    
    public override void Prepare()
    {
    }

    public override void ApplyCheat()
    {
        unlockManager.Unlock(UnlockType.Booster, 4);
        unlockManager.Unlock(UnlockType.Booster, 3);
        unlockManager.Unlock(UnlockType.Booster, 5);
        unlockManager.Unlock(UnlockType.Booster, 1);
        unlockManager.Unlock(UnlockType.Booster, 2);
    }
}
