/*
 * A UI panel that edits one Square's spawn pattern. It holds a list of PatternSquare cells, a type
 * dropdown, and immediate and generator toggles. SetData fills the panel from a SpawnPatternData,
 * and GetData builds a new one back from it, skipping empty cells. Copy and Paste go through a
 * single static buffer shared by every panel, so a pattern can be moved between squares. Toggle
 * changes call back into the owning Square so its short label (GetShortName) stays current, which
 * means Square must be set before a toggle changes.
 */
using System.Collections.Generic;
using Match3;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

namespace Match3Editor
{
    public class SpawnPattern : MonoBehaviour
    {
        [SerializeField]
        private Toggle ImmediateToggle;
        
        [SerializeField]
        private Toggle GeneratorToggle;
        
        [SerializeField]
        private Button CopyButton;
        
        [SerializeField]
        private Button PasteButton;
        
        [SerializeField]
        public Text Text;
        
        [SerializeField]
        private Dropdown Dropdown;
        
        [SerializeField]
        private List<PatternSquare> _squareList;

        /// <summary>
        /// Static, so one buffer is shared by every panel. It stays null until the first Copy, and
        /// until then Paste does nothing.
        /// </summary>
        private static SpawnPatternData CopiedData;

        public Square Square;

        private void Start()
        {
            CopyButton.onClick.AddListener(Copy);
            PasteButton.onClick.AddListener(Paste);
            ImmediateToggle.onValueChanged.AddListener((v => Square.RefreshPatternText()));
            GeneratorToggle.onValueChanged.AddListener((v => Square.RefreshPatternText()));
        }

        public void SetData(SpawnPatternData spawnPatternData)
        {
            // One empty item is reused for every cell past the end of the data.
            var emptyItem = new SpawnPatternItem();
            emptyItem.dropType = DropType.None;
            // Cells beyond the data's item count are cleared. Items beyond the number of cells are
            // ignored.
            for (var i = 0; i < _squareList.Count; i++)
            {
                if (i < spawnPatternData.patternItems.Count)
                {
                    _squareList[i].SetPattern(spawnPatternData.patternItems[i]);
                }
                else
                {
                    _squareList[i].SetPattern(emptyItem);
                }
            }
            Dropdown.value = (int) spawnPatternData.type;
            ImmediateToggle.isOn = spawnPatternData.isImmediateSpawnAvailable;
            GeneratorToggle.isOn = spawnPatternData.isGenerator;
            
            // Setting isOn above may already fire the existing listeners. Removing and re-adding
            // them leaves one refresh listener per toggle, and the explicit refresh below updates
            // the label even when neither toggle changed value.
            ImmediateToggle.onValueChanged.RemoveAllListeners();
            GeneratorToggle.onValueChanged.RemoveAllListeners();
            ImmediateToggle.onValueChanged.AddListener((v => Square.RefreshPatternText()));
            GeneratorToggle.onValueChanged.AddListener((v => Square.RefreshPatternText()));
            Square.RefreshPatternText();
        }

        public SpawnPatternData GetData()
        {
            var spawnPatternData = new SpawnPatternData();
            for (var i = 0; i < _squareList.Count; i++)
            {
                var patternData = _squareList[i].GetPattern();
                // Empty cells are dropped, so saved items are packed together. For example, cells
                // 0 and 2 filled save two items, which SetData then reloads into cells 0 and 1.
                if (patternData.dropType != DropType.None || patternData.obstacleType != ObstacleType.None)
                {
                    spawnPatternData.patternItems.Add(patternData);
                }
            }

            // The dropdown's option index is cast straight to SpawnPatternType, so the options are
            // read in enum order.
            spawnPatternData.type = (SpawnPatternType)Dropdown.value;
            spawnPatternData.isImmediateSpawnAvailable = ImmediateToggle.isOn;
            spawnPatternData.isGenerator = GeneratorToggle.isOn;
            return spawnPatternData;
        }

        private void Copy()
        {
            CopiedData = GetData();
        }

        private void Paste()
        {
            if (CopiedData != null)
            {
                for (var i = 0; i < _squareList.Count; i++)
                {
                    if (i < CopiedData.patternItems.Count)
                    {
                        _squareList[i].SetPattern(CopiedData.patternItems[i]);
                    }
                    else
                    {
                        var emptyItem = new SpawnPatternItem();
                        emptyItem.dropType = DropType.None;
                        _squareList[i].SetPattern(emptyItem);
                    }
                }

                Dropdown.value = (int)CopiedData.type;
                ImmediateToggle.isOn = CopiedData.isImmediateSpawnAvailable;
                GeneratorToggle.isOn = CopiedData.isGenerator;
                Square.RefreshPatternText();
            }
        }

        /// <summary>
        /// Builds the square's short label. For example, generator and immediate both on gives
        /// "G-I", and both off gives "P".
        /// </summary>
        public string GetShortName()
        {
            var result = string.Empty;
            result += GeneratorToggle.isOn ? "G" : "P";
            result += ImmediateToggle.isOn ? "-I" : string.Empty;
            return result;
        }

        /// <summary>
        /// Rebuilds the cell list from the children in hierarchy order. That order decides which
        /// pattern item each cell receives in SetData and GetData.
        /// </summary>
        [ExecuteInEditMode]
        [ContextMenu("FindSquares")]
        private void FindSquares()
        {
            var squares = GetComponentsInChildren<PatternSquare>();
            _squareList = new List<PatternSquare>(squares);
        }
    }
}
