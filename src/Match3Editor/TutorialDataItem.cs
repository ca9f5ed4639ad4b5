/*
 * One row in the tutorial step list. It holds a TutorialData and shows its key as a label, and its
 * buttons select the step in the owning panel, move the row among its siblings, or remove it. Row
 * order among siblings is the step order the panel reads.
 */
using Match3;
using UnityEngine;
using UnityEngine.UI;

namespace Match3Editor
{
    public class TutorialDataItem : MonoBehaviour
    {
        private TutorialData Data;
        public Text Name;
        public TutorialDataEnteryPanel Panel;
        public Button SelectButton;
        public Button UpButton;
        public Button DownButton;
        public Button DestoryButton;

        private void Start()
        {
            this.SelectButton.onClick.AddListener(this.Select);
            this.UpButton.onClick.AddListener(this.Up);
            this.DownButton.onClick.AddListener(this.Down);
            this.DestoryButton.onClick.AddListener(this.DestroySelf);

            // Start runs after the SetData call made right after Instantiate, so an empty key here
            // replaces the blank label with a placeholder.
            if (this.Data != null && !string.IsNullOrEmpty(this.Data.bubbleTranslationKey))
            {
                this.Name.text = this.Data.bubbleTranslationKey;
            }
            else
            {
                this.Name.text = "New Tutorial Step";
            }
        }
        public TutorialData GetData()
        {
            return this.Data;
        }
        public void SetData(TutorialData data)
        {
            this.Data = data;
            // data must not be null, or reading its key throws.
            this.Name.text = this.Data.bubbleTranslationKey;
        }
        private void Up()
        {
            // At index 0 the row stays put.
            if (this.transform.GetSiblingIndex() > 0)
            {
                this.transform.SetSiblingIndex(this.transform.GetSiblingIndex() - 1);
            }
        }
        private void Down()
        {
            this.transform.SetSiblingIndex(this.transform.GetSiblingIndex() + 1);
        }
        private void Select()
        {
            this.Panel.SetSelected(this);
        }
        private void Deselect()
        {
            this.Panel.Deselect();
        }
        /// <summary>
        /// The panel is deselected even when another step was the one selected; that step keeps its
        /// edits.
        /// </summary>
        private void DestroySelf()
        {
            Destroy(this.gameObject);
            this.Deselect();
        }
    }
}
