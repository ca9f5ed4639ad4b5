/*
 * Shows one drop type's weight in a text field, along with the percentage that DropSets works out
 * for it. Every edit to the field asks the parent DropSets to recompute all the percentages.
 */
using Match3;
using UnityEngine;
using UnityEngine.UI;

namespace Match3Editor {
    public class DropSetMenu : MonoBehaviour {
        [SerializeField] private DropType DropType;
        [SerializeField] private DropSets Parent;
        [SerializeField] private Text RealText;
        [SerializeField] private InputField Input;
        [SerializeField] private Image Image;
        
        public DropType GetDropType() {
            return DropType;
        }

        private void Start() {
            Input.onValueChanged.AddListener(str => {
                Parent.CalculateRealValues();
            });
        }

        public void SetRealText(int a) {
            RealText.text = string.Empty + a;
            // A zero percentage tints the image black, and any other value tints it white.
            if (a == 0) {
                Image.color = Color.black;
            }
            else {
                Image.color = Color.white;
            }
        }

        public int GetValue() {
            // If parsing fails, including on an empty field, the out value is 0, so the error is
            // logged and 0 is returned.
            if (!int.TryParse(Input.text, out int a)) {
                Debug.LogError("Drop value parse failed. Default value is " + a);
            }

            return a;
        }

        public void SetValues(DropType dropType, float value) {
            DropType = dropType;
            // The cast drops the fraction, so 12.9 shows as 12. Setting the text raises
            // onValueChanged, which reruns the parent's calculation.
            Input.text = string.Empty + (int) value;
        }
    }
}
