using UnityEngine.Events;

namespace com.calnero.RateApp
{
    /// <summary>
    /// What the rate popup shows: the "do you like the game" question or the "rate us" request,
    /// the character who asks, and what its yes and no buttons do.
    /// </summary>
    public class RateAppPopupData : PopupData
    {
        public enum ContentType
        {
            Like,
            Rate
        }

        public enum Character
        {
            Meg,
            Bruno,
            Janet
        }

        public ContentType Type;
        public Character DisplayCharacter;
        public UnityAction YesAction;
        public UnityAction NoAction;
    }
}
