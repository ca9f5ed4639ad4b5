/*
 * Edits one board area rectangle through four text fields and two toggles, and converts it to and
 * from BoardAreaData.
 */
using Match3;
using UnityEngine;
using UnityEngine.UI;

namespace Match3Editor
{
    public class MultiBoardPanelInputGroup : MonoBehaviour
    {
        /// <summary>
        /// Set in the inspector and written into every BoardAreaData this group produces.
        /// </summary>
        [SerializeField] int Index;
        public Toggle EnableToggle;
        public Toggle SeperatedToggle;
        [SerializeField] InputField StartX;
        [SerializeField] InputField StartY;
        [SerializeField] InputField EndX;
        [SerializeField] InputField EndY;

        /// <summary>
        /// Loading data always turns the group on, so MultiBoardPanel.GetData includes it.
        /// </summary>
        public void SetData(Match3.BoardAreaData data)
        {
            StartX.text = data.startX.ToString();
            StartY.text = data.startY.ToString();
            EndX.text = data.endX.ToString();
            EndY.text = data.endY.ToString();

            EnableToggle.isOn = true;
            SeperatedToggle.isOn = data.isSeparated;
        }

        public Match3.BoardAreaData GetData()
        {
            Match3.BoardAreaData boardAreaData = new Match3.BoardAreaData()
            {
                startX = StartX.text.ParseOrDefault(),
                startY = StartY.text.ParseOrDefault(),
                endX = EndX.text.ParseOrDefault(),
                endY = EndY.text.ParseOrDefault(),
                index = Index,
                isSeparated = SeperatedToggle.isOn
            };
            return boardAreaData;
        }

        /// <summary>
        /// Empties the fields and turns the group off; the separated toggle keeps its last state.
        /// </summary>
        public void Clear()
        {
            StartX.text = string.Empty;
            StartY.text = string.Empty;
            EndX.text = string.Empty;
            EndY.text = string.Empty;
            EnableToggle.isOn = false;
        }
    }
}
