namespace com.calnero.RateApp
{
    /// <summary>
    /// A player action that brings the rate popup nearer: each time it is traced it adds Point,
    /// but not again before Cooldown seconds have passed since it last counted.
    /// </summary>
    public class RateTriggerAction
    {
        public string Name;
        public int Point;
        public int Cooldown;

        public RateTriggerAction(string name, int point, int cooldown)
        {
            Name = name;
            Point = point;
            Cooldown = cooldown;
        }
    }
}
