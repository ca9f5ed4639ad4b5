/*
 * Edits a list of tutorial steps. Each TutorialDataItem row under the scroll content holds one
 * TutorialData, and a single TutorialDataInputGroup form shows the selected step. Selecting,
 * deselecting or closing first writes the form back into the step it shows, so edits survive
 * switching. SetTutorialData rebuilds the rows from a list, and GetTutorialData reads them back in
 * row order. While the panel is active, shortcuts are off and the tool pointer is parked.
 */
using Match3;
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Match3Editor
{
    public class TutorialDataEnteryPanel : MonoBehaviour
    {
        [SerializeField]
        private TutorialDataItem DataItemPrefab;
        public ScrollRect DataScrollBar;
        public Button CloseButton;
        public Button AddDataButton;
        public TutorialDataInputGroup InputGroup;
        public ScrollRect DataScrollRect;

        private TutorialDataItem _selectedItem;

        private void Start()
        {
            this.CloseButton.onClick.AddListener(this.Close);
            this.AddDataButton.onClick.AddListener(this.AddDataItem);
            // The form stays hidden until a step is selected.
            this.InputGroup.gameObject.SetActive(_selectedItem != null);

            // Options are appended in Enum.GetValues order, which is sorted by value. GetData
            // casts the option index straight to TutorialType, so the two agree only while the
            // values run 0, 1, 2 with no gaps.
            foreach (var item in Enum.GetValues(typeof(TutorialType)))
            {
                InputGroup.Dropdown.options.Add(new Dropdown.OptionData(string.Empty + item));
            }
        }
        public void SetSelected(TutorialDataItem tutorialDataItem)
        {
            // The form is saved into the old step before the new one loads; reselecting the same
            // step saves it and then reloads it.
            if (this._selectedItem != null)
            {
                this._selectedItem.SetData(this.InputGroup.GetData());
            }
            this.InputGroup.gameObject.SetActive(true);
            this._selectedItem = tutorialDataItem;
            this.InputGroup.SetData(this._selectedItem.GetData());
        }
        public void Deselect()
        {
            // The form is saved to the step it shows before it is hidden, as when another step is
            // selected.
            if (this._selectedItem != null)
            {
                this._selectedItem.SetData(this.InputGroup.GetData());
            }
            this._selectedItem = null;
            this.InputGroup.gameObject.SetActive(false);
        }
        private void AddDataItem()
        {
            // A new step starts from a fresh TutorialData and is selected at once, so the form
            // opens on it.
            var go = Instantiate(DataItemPrefab, this.DataScrollRect.content, false);
            go.Panel = this;
            go.SetData(new TutorialData());
            SetSelected(go);
        }
        public List<TutorialData> GetTutorialData()
        {
            var list = new List<TutorialData>();
            // The result follows child order, so the Up and Down buttons set the step order. The
            // steps are read while the panel is closed too.
            foreach (var item in this.DataScrollRect.content.GetComponentsInChildren<TutorialDataItem>(true))
            {
                list.Add(item.GetData());
            }
            return list;
        }
        public void SetTutorialData(List<TutorialData> list)
        {
            // Only active rows are found here. Destroy takes effect at frame end, so the old rows
            // stay children until then.
            foreach (var item in this.DataScrollRect.content.GetComponentsInChildren<TutorialDataItem>())
            {
                Destroy(item.gameObject);
            }
            TutorialDataItem go = null;
            foreach (var item in list)
            {
                go = Instantiate(DataItemPrefab, this.DataScrollRect.content, false);
                go.Panel = this;
                go.SetData(item);
            }
            Deselect();
        }
        private void OnEnable()
        {
            // Paired with OnDisable: while the panel is open, shortcuts are off and the pointer is
            // None, and TurnOn restores the pointer that TurnOff saved.
            ServiceLocator.Instance.ShortcutManager.enabled = false;
            ServiceLocator.Instance.ToolManager.TurnOff();
        }
        private void OnDisable()
        {
            ServiceLocator.Instance.ShortcutManager.enabled = true;
            ServiceLocator.Instance.ToolManager.TurnOn();
        }
        private void Close()
        {
            // The selection is kept after closing, so reopening the panel shows the same step in
            // the form.
            if (_selectedItem != null)
            {
                this._selectedItem.SetData(this.InputGroup.GetData());
            }
            this.gameObject.SetActive(false);
        }
    }
}
