using System.Collections.Generic;

namespace com.calnero.RateApp
{
    /// <summary>
    /// The trigger settings after the player declined once: the same actions, but each counts at
    /// most once per ActionCooldown seconds.
    /// </summary>
    public class RateAppCooldownData : RateAppTriggerData
    {
        public int ActionCooldown;

        public RateAppCooldownData(List<RateTriggerAction> actions, int askPoint, int actionCooldown) : base(actions, askPoint)
        {
            ActionCooldown = actionCooldown;
        }

        public override int GetCooldown(RateTriggerAction action)
        {
            return System.Math.Max(action.Cooldown, ActionCooldown);
        }
    }
}
