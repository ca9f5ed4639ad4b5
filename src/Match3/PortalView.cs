/*
 * Shows exactly one of two child objects so a portal end looks like an entrance or an exit; each
 * setter activates one and deactivates the other.
 */
namespace Match3
{
    using UnityEngine;

    public class PortalView : MonoBehaviour
    { 
        public GameObject inObj;
        public GameObject outObj;

        public void SetInView()
        {
            inObj.SetActive(true);
            outObj.SetActive(false);
        }

        public void SetOutView()
        {
            inObj.SetActive(false);
            outObj.SetActive(true);
        }
    }
}
