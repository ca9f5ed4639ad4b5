/*
 * One editable x, y row in a tutorial step's position list; the input group reads it with GetData
 * and fills it with SetData, and its delete button removes the row.
 */
using Match3;
using UnityEngine;
using UnityEngine.UI;

namespace Match3Editor
{
    public class TutorialPositionDataItem : MonoBehaviour
    {
        public InputField InputX;
        public InputField InputY;
        public Button DeleteButton;

        private void Start()
        {
            this.DeleteButton.onClick.AddListener(this.DestroySelf);
        }
        public TutorialPositionData GetData()
        {
            return new TutorialPositionData(InputX.text.ParseOrDefault(), InputY.text.ParseOrDefault());
        }
        public void SetData(TutorialPositionData data)
        {
            InputX.text = data.x + string.Empty;
            InputY.text = data.y + string.Empty;
        }
        private void DestroySelf()
        {
            // Once it is destroyed at frame end, the row no longer appears in the group's
            // GetPosition.
            Destroy(this.gameObject);
        }
    }
}
