/*
 * Keeps a fixed list of input groups, one per board area. Data is loaded into them in list order
 * and read back from the enabled ones only.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Match3Editor
{
    public class MultiBoardPanel : MonoBehaviour
    {
        [SerializeField] List<MultiBoardPanelInputGroup> InputGroups;
        [SerializeField] Button CloseButton;

        private void Start()
        {
            CloseButton.onClick.AddListener(() => gameObject.SetActive(false));
        }

        /// <summary>
        /// Fills group i from entry i. Groups beyond the data are cleared and disabled, and entries
        /// beyond the group count are ignored.
        /// </summary>
        public void SetData(List<Match3.BoardAreaData> BoardAreaDataList)
        {
            for (int i = 0; i < InputGroups.Count; i++)
            {
                if (i < BoardAreaDataList.Count)
                {
                    InputGroups[i].SetData(BoardAreaDataList[i]);
                }
                else
                {
                    InputGroups[i].Clear();
                }
            }
        }

        /// <summary>
        /// Disabled groups are skipped. Each result keeps its group's own Index, so areas can be
        /// identified even when earlier groups are off.
        /// </summary>
        public List<Match3.BoardAreaData> GetData()
        {
            List<Match3.BoardAreaData> boardAreaDataList = new List<Match3.BoardAreaData>();
            
            foreach (var boardPanelInputGroup in InputGroups)
            {
                if (boardPanelInputGroup.EnableToggle.isOn)
                {
                    boardAreaDataList.Add(boardPanelInputGroup.GetData());
                }
            }

            return boardAreaDataList;
        }
    }
}
