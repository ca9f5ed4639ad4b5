using System.Collections.Generic;

namespace com.calnero.RateApp
{
    /// <summary>
    /// The actions that count toward asking for a rating, and the points at which it is asked.
    /// </summary>
    public class RateAppTriggerData
    {
        public List<RateTriggerAction> Actions;
        public int AskPoint;

        public RateAppTriggerData(List<RateTriggerAction> actions, int askPoint)
        {
            Actions = actions;
            AskPoint = askPoint;
        }

        public RateTriggerAction GetAction(string name)
        {
            return Actions.Find(action => action.Name == name);
        }

        /// <summary>
        /// The least seconds between two counted occurrences of the action.
        /// </summary>
        public virtual int GetCooldown(RateTriggerAction action)
        {
            return action.Cooldown;
        }
    }
}
