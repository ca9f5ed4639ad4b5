/*
 * Holds the level settings panel: the move limit, the booster activation move and the
 * TargetDropdown rows whose data make up the level targets. Each number lives in a serialized
 * field mirrored in an input field. Edits are parsed, clamped to 0..999 and written back. The Set
 * methods write the field and then the text, which runs the same clamp whenever the text changes.
 * Sprites is the table both target dropdown types build their options from.
 */
using System.Collections.Generic;
using Match3;
using UnityEngine;
using UnityEngine.UI;

namespace Match3Editor
{
    public class TargetArea : MonoBehaviour
    {
        [SerializeField] private InputField LimitInput;
        [SerializeField] private InputField BoosterActivationMoveInput;
        [SerializeField] private List<TargetDropdown> Dropdowns;
        public List<TargetSpriteData> Sprites;
        [SerializeField] private int BoosterActivationMove;
        [SerializeField] private int Limit = 15;

        private void Start()
        {
            LimitInput.onValueChanged.AddListener(LimitValueChanged);
            // Setting the text after the listener is attached sends the serialized value through
            // LimitValueChanged whenever the text differs, so it gets clamped too.
            LimitInput.text = "" + Limit;

            BoosterActivationMoveInput.onValueChanged.AddListener(BoosterActivationMoveValueChanged);
            BoosterActivationMoveInput.text = "" + BoosterActivationMove;
        }

        public int GetLimit()
        {
            return Limit;
        }

        public void SetLimit(int limit)
        {
            Limit = limit;
            LimitInput.text = "" + Limit;
        }

        public List<TargetData> GetTargets()
        {
            List<TargetData> result = new List<TargetData>();

            foreach (TargetDropdown targetDropdown in Dropdowns)
            {
                // Rows whose type is None or whose goal is 0 are left out, so the result can be
                // shorter than Dropdowns and keeps the rows' order.
                if (targetDropdown.GetData().type != TargetType.None && targetDropdown.GetData().goal > 0)
                {
                    result.Add(targetDropdown.GetData());
                }
            }

            return result;
        }

        public void SetTargets(List<TargetData> targets)
        {
            // Every row is reset first so rows past targets.Count end up empty; targets must not
            // outnumber Dropdowns, or Dropdowns[i] goes out of range.
            foreach (TargetDropdown targetDropdown in Dropdowns)
            {
                targetDropdown.SetData(new TargetData());
            }

            for (int i = 0; i < targets.Count; i++)
            {
                Dropdowns[i].SetData(targets[i]);
            }
        }

        private void LimitValueChanged(string text)
        {
            int value = 0;
            // TryParse leaves 0 on failure, so empty or non-numeric text becomes 0.
            int.TryParse(LimitInput.text, out value);
            value = Mathf.Clamp(value, 0, 999);

            Limit = value;

            LimitInput.text = "" + value;
        }

        private void BoosterActivationMoveValueChanged(string text)
        {
            int value = 0;
            int.TryParse(BoosterActivationMoveInput.text, out value);
            value = Mathf.Clamp(value, 0, 999);

            BoosterActivationMove = value;

            BoosterActivationMoveInput.text = "" + value;
        }

        public int GetBoosterActivationMove()
        {
            return BoosterActivationMove;
        }

        public void SetBoosterActivationMove(int boosterActivationMove)
        {
            BoosterActivationMove = boosterActivationMove;
            BoosterActivationMoveInput.text = "" + BoosterActivationMove;
        }
    }
}
