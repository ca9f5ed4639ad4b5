/*
 * Gathers the child DropSetMenu rows in Start and links them by position to the entries of a
 * DropSet. Refresh copies the types and probabilities into the rows and recomputes percentages,
 * while GetDropSet builds a new DropSet from the rows' current values. The DropSet lists must be
 * at least as long as the number of rows.
 */
using System.Collections.Generic;
using Match3;
using UnityEngine;

namespace Match3Editor {
    public class DropSets : MonoBehaviour {
        private List<DropSetMenu> _dropSets;
        [SerializeField] private DropSet DropSet;

        private void Start() {
            _dropSets = new List<DropSetMenu>(transform.GetComponentsInChildren<DropSetMenu>());
            Refresh();
        }

        public void CalculateRealValues() {
            var total = 0;
            _dropSets.ForEach(d => total += d.GetValue());
            // A total of zero would divide by zero, so the call returns and leaves the earlier
            // percentage texts as they were.
            if (total == 0) {
                return;
            }

            // Integer division drops the fraction: weights 1, 1, 1 show 33 each, 99 in total.
            _dropSets.ForEach(d => d.SetRealText(d.GetValue() * 100 / total));
        }

        public DropSet GetDropSet() {
            var dropSet = new DropSet();
            foreach (var dropSetMenu in _dropSets) {
                dropSet.dropTypes.Add(dropSetMenu.GetDropType());
                dropSet.dropProbabilities.Add(dropSetMenu.GetValue());
            }
            
            return dropSet;
        }

        public void Refresh() {
            for (var i = 0; i < _dropSets.Count; i++) {
                // The i-th child row, in hierarchy order, gets the i-th type and probability, and
                // SetValues also overwrites that row's DropType.
                _dropSets[i].SetValues(DropSet.dropTypes[i], DropSet.dropProbabilities[i]);
            }

            CalculateRealValues();
        }

        public void SetDropSet(DropSet dropSet) {
            DropSet = dropSet;
            Refresh();
        }
    }
}
