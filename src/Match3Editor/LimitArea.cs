/*
 * Edits the level limit, board limit and immediate probability of the selected tool button's
 * obstacle or drop. SetToolButton fills the three fields from the button and shows or hides the
 * panel. Every field edit then writes all three parsed values back to the same button.
 */
using Match3;
using UnityEngine;
using UnityEngine.UI;

namespace Match3Editor
{
    public class LimitArea : MonoBehaviour
    {
        [SerializeField] InputField LevelLimit;
        [SerializeField] InputField BoardLimit;
        [SerializeField] InputField ImmediateProbability;

        ToolButton _toolButton;
        /// <summary>
        /// Set while SetToolButton fills the fields, because assigning text raises onValueChanged
        /// and would otherwise write the temporary "0" values back into the tool button.
        /// </summary>
        bool _doNotSave;

        void Start()
        {
            LevelLimit.onValueChanged.AddListener((v) => SaveData());
            BoardLimit.onValueChanged.AddListener((v) => SaveData());
            ImmediateProbability.onValueChanged.AddListener((v) => SaveData());
        }

        /// <summary>
        /// The obstacle check comes first, so a tool with both an obstacle and a drop type edits
        /// its obstacle limits. Tools with neither hide the panel.
        /// </summary>
        public void SetToolButton(ToolButton toolButton)
        {
            _doNotSave = true;
            gameObject.SetActive(true);

            BoardLimit.text = "0";
            LevelLimit.text = "0";
            ImmediateProbability.text = "0";

            _toolButton = toolButton;

            if (_toolButton.GetToolData().ObstacleType != ObstacleType.None)
            {
                BoardLimit.text = string.Empty + _toolButton.ObstacleLimit.boardLimit;
                LevelLimit.text = string.Empty + _toolButton.ObstacleLimit.levelLimit;
                ImmediateProbability.text = string.Empty + _toolButton.ObstacleLimit.immediateProbability;
            }
            else if (_toolButton.GetToolData().DropType != DropType.None)
            {
                BoardLimit.text = string.Empty + _toolButton.DropLimit.boardLimit;
                LevelLimit.text = string.Empty + _toolButton.DropLimit.levelLimit;
                ImmediateProbability.text = string.Empty + _toolButton.DropLimit.immediateProbability;
            }
            else
            {
                gameObject.SetActive(false);
            }
            _doNotSave = false;
        }

        /// <summary>
        /// Uses the same obstacle-before-drop rule as SetToolButton, so the values go back to the
        /// limits they were loaded from.
        /// </summary>
        void SaveData()
        {
            if (_doNotSave)
            { 
                return; 
            }

            Debug.Log("Save");

            if (_toolButton.GetToolData().ObstacleType != ObstacleType.None)
            {
                _toolButton.ObstacleLimit.boardLimit = BoardLimit.text.ParseOrDefault();
                _toolButton.ObstacleLimit.levelLimit = LevelLimit.text.ParseOrDefault();
                _toolButton.ObstacleLimit.immediateProbability = ImmediateProbability.text.ParseOrDefault();
            }
            else if (_toolButton.GetToolData().DropType != DropType.None)
            {
                _toolButton.DropLimit.boardLimit = BoardLimit.text.ParseOrDefault();
                _toolButton.DropLimit.levelLimit = LevelLimit.text.ParseOrDefault();
                _toolButton.DropLimit.immediateProbability = ImmediateProbability.text.ParseOrDefault();
            }
        }
    }
}
