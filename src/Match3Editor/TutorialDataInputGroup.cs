/*
 * Form for one TutorialData. GetData builds a new TutorialData from the text fields, toggles,
 * dropdown and a list of position rows, and SetData writes a TutorialData back into them. Position
 * rows are TutorialPositionDataItem children of the scroll content, and their order there is the
 * order of positions.
 */
using Match3;
using UnityEngine;
using UnityEngine.UI;

namespace Match3Editor
{
    public class TutorialDataInputGroup : MonoBehaviour
    {
        [SerializeField] private TutorialPositionDataItem PositionItemPrefab;
        public Dropdown Dropdown;
        public ScrollRect PositionScrollBar;
        public Button AddPositionButton;

        public InputField Key;
        public InputField PrimaryX;
        public InputField PrimaryY;
        public InputField SecondaryX;
        public InputField SecondaryY;
        public InputField ArrowX;
        public InputField ArrowY;
        public InputField BubbleX;
        public InputField BubbleY;
        public InputField Angle;
        public Toggle HighlightTargets;
        public Toggle HighlightMoves;

        private void Start()
        {
            this.AddPositionButton.onClick.AddListener(this.AddPosition);
        }
        public TutorialData GetData()
        {
            // Each call builds a fresh object, so the step that receives it does not share it with
            // the form. Number fields pass through ParseOrDefault.
            var data = new TutorialData
            {
                bubbleTranslationKey = Key.text,
                primaryPosition = new TutorialPositionData(PrimaryX.text.ParseOrDefault(), PrimaryY.text.ParseOrDefault()),
                secondaryPosition = new TutorialPositionData(SecondaryX.text.ParseOrDefault(), SecondaryY.text.ParseOrDefault()),
                arrowPosition = new TutorialPositionData(ArrowX.text.ParseOrDefault(), ArrowY.text.ParseOrDefault()),
                bubblePosition = new TutorialPositionData(BubbleX.text.ParseOrDefault(), BubbleY.text.ParseOrDefault()),
                arrowAngle = Angle.text.ParseOrDefault(),
                highlightMoves = HighlightMoves.isOn,
                highlightTargets = HighlightTargets.isOn,
                tutorialType = (TutorialType)this.Dropdown.value,
                positions = GetPosition()
            };

            return data;
        }
        /// <summary>
        /// Only active rows are read, in child order.
        /// </summary>
        private System.Collections.Generic.List<TutorialPositionData> GetPosition()
        {
            var list = new System.Collections.Generic.List<TutorialPositionData>();
            foreach (var item in this.PositionScrollBar.content.GetComponentsInChildren<TutorialPositionDataItem>())
            {
                list.Add(item.GetData());
            }
            return list;
        }
        /// <summary>
        /// Old rows are destroyed at frame end, so a GetPosition call in the same frame still sees
        /// them beside the new ones.
        /// </summary>
        private void SetPositons(System.Collections.Generic.List<TutorialPositionData> list)
        {
            foreach (var item in this.PositionScrollBar.content.GetComponentsInChildren<TutorialPositionDataItem>())
            {
                Destroy(item.gameObject);
            }
            foreach (var item in list)
            {
                AddPosition(item);
            }
        }
        public void SetData(TutorialData data)
        {
            Key.text = data.bubbleTranslationKey;
            // Appending string.Empty turns each number into its default string form; for example,
            // 3 becomes "3".
            PrimaryX.text = data.primaryPosition.x + string.Empty;
            PrimaryY.text = data.primaryPosition.y + string.Empty;
            SecondaryX.text = data.secondaryPosition.x + string.Empty;
            SecondaryY.text = data.secondaryPosition.y + string.Empty;
            ArrowX.text = data.arrowPosition.x + string.Empty;
            ArrowY.text = data.arrowPosition.y + string.Empty;
            BubbleX.text = data.bubblePosition.x + string.Empty;
            BubbleY.text = data.bubblePosition.y + string.Empty;
            Angle.text = data.arrowAngle + string.Empty;
            HighlightTargets.isOn = data.highlightTargets;
            HighlightMoves.isOn = data.highlightMoves;
            // The enum value is used as the option index, which relies on the option order set in
            // the panel's Start.
            Dropdown.value = (int)data.tutorialType;
            SetPositons(data.positions);
        }
        /// <summary>
        /// Adds a row whose fields hold the prefab's text.
        /// </summary>
        public void AddPosition()
        {
            Instantiate(PositionItemPrefab, this.PositionScrollBar.content, false);
        }
        /// <summary>
        /// Adds a row filled from data; SetPositons calls this once per stored position.
        /// </summary>
        public void AddPosition(TutorialPositionData data)
        {
            var go = Instantiate(PositionItemPrefab, this.PositionScrollBar.content, false);
            go.SetData(data);
        }
    }
}
