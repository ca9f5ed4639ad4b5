/*
 * Keeps one counter per DropType. Start sets a zero entry for every enum value, so any call before
 * Start throws KeyNotFoundException, and Decrease has no lower bound.
 */
using System;
using System.Collections.Generic;
using Match3;
using UnityEngine;

namespace Match3Editor {
    public class DropCountService : MonoBehaviour {
        private Dictionary<DropType, int> _dropCount = new Dictionary<DropType, int>();

        private void Start() {
            foreach (DropType dt in Enum.GetValues(typeof(DropType))) {
                _dropCount[dt] = 0;
            }
        }

        public int GetCount(DropType ot) {
            return _dropCount[ot];
        }

        public void Increase(DropType ot) {
            _dropCount[ot]++;
        }
        
        public void Decrease(DropType ot) {
            _dropCount[ot]--;
        }
    }
}
