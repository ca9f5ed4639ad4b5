/*
 * On Start, marks its booster item as the Hammer booster.
 */
using UnityEngine;

namespace Match3
{
    public class HammerUIComponent : MonoBehaviour
    {
        public Match3BoosterItem boosterItem;

        void Start()
        {
            boosterItem.SetType(BoosterType.Hammer);
        }
    }
}
