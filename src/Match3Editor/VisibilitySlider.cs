/*
 * Shows a visibility label chosen by the slider's value at start and registers ValueChanged for
 * later slider changes.
 */
using Match3;
using UnityEngine;
using UnityEngine.UI;

namespace Match3Editor
{
    public class VisibilitySlider : MonoBehaviour
    {
        [SerializeField]
        private Slider Slider;
        [SerializeField]
        private Text InfoText;
        [SerializeField]
        private Board Board;
        [SerializeField]
        private ToolManager ToolManager;
        private string[] _names = new string[3] { "Only This Layer", "Below", "All" };
        private void Start()
        {
            // Board and ToolManager come from ServiceLocator, replacing whatever the Inspector
            // set.
            this.ToolManager = ServiceLocator.Instance.ToolManager;
            this.Board = ServiceLocator.Instance.Board;
            // The value is truncated to an index into _names, so it must stay between 0 and 2; for
            // example, 1.7 shows "Below".
            this.InfoText.text = "Visiblity: " + this._names[(int)this.Slider.value];
            this.Slider.onValueChanged.AddListener(this.ValueChanged);
        }
        public void ValueChanged(float value)
        {
        }
    }
}
