/*
 * Adds one button that calls the social interaction manager's ResetGiftTempData; ApplyCheat does
 * nothing.
 */
using com.calnero.managers.cheatManager;
using FluxCore.Adaptors;
using Zenject;

public class CheatGift : BaseCheat
{
    [Inject] private SocialInteractionManager _socialInteractionManager;

    public override void Prepare()
    {
        CheatArgumentHelper.SetButtonArgument(this, "Clear Gift Counters", _socialInteractionManager.ResetGiftTempData);
    }

    public override void ApplyCheat()
    {
    }
}
