/*
 * Shows progress toward one level goal as a current/goal pair, with a success or fail icon and the
 * current count tinted by TextMeshPro rich-text color tags.
 */
using TMPro;
using UnityEngine;

namespace Match3
{
    public class LevelRemainItem : MonoBehaviour
    {
        private static readonly string failColor = "#D31111FF";
        private static readonly string successColor = "#289310FF";
        public GameObject successIcon;
        public GameObject failIcon;

        public TextMeshProUGUI text;


        public void Init(TargetModel targetModel)
        {
            // Reaching the goal counts as success, so the two icons are always opposite each
            // other.
            successIcon.SetActive(targetModel.current >= targetModel.goal);
            failIcon.SetActive(targetModel.current < targetModel.goal);

            if (targetModel.current >= targetModel.goal)
            {
                // E.g. current 12 and goal 10 gives "<color=#289310FF>12</color>/10", with only
                // the current count colored.
                text.text = "<color=" + successColor + ">" + targetModel.current + "</color>" + "/" + targetModel.goal;
            }
            else
            {
                text.text = "<color=" + failColor + ">" + targetModel.current + "</color>" + "/" + targetModel.goal;
            }
        }
    }
}
