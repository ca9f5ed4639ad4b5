/*
 * One target row of the level settings: a dropdown chooses the TargetType and an input field the
 * goal, both written straight into its TargetData, which TargetArea reads through GetData. It
 * works like TableClothTargetDropdown but copies nothing into a tool button. Options come from
 * TargetArea.Sprites in enum order, SetData replaces the data and Refresh shows it, and the
 * component is enabled only while the dropdown is open so Update can close it on a left mouse
 * press.
 */
using System;
using Match3;
using UnityEngine;
using UnityEngine.UI;

namespace Match3Editor
{
    public class TargetDropdown : MonoBehaviour
    {
        [SerializeField] private TargetData TargetData;
        [SerializeField] private ExtendedDropdown Dropdown;
        [SerializeField] private InputField InputField;
        [SerializeField] private TargetArea TargetArea;

        // Start is called before the first frame update
        private void Start()
        {
            // Disabled until OnOpen, so Update does not poll the mouse while the dropdown is
            // closed.
            enabled = false;
            InputField.onValueChanged.AddListener(TargetValueChanged);

            foreach (TargetType targetType in Enum.GetValues(typeof(TargetType)))
            {
                TargetSpriteData targetSpriteData =
                    TargetArea.Sprites.Find(spriteData => { return spriteData.Type == targetType; });

                if (targetSpriteData != null)
                {
                    Dropdown.options.Add(targetSpriteData);
                }
                else
                    Debug.LogError($"TargetArea TargetType:{targetType} sprite'ı yok.");
            }

            Dropdown.RefreshShownValue();
            Dropdown.onValueChanged.AddListener(DropdownValueChanged);

            Dropdown.onPointerClick.AddListener(OnOpen);
            Refresh();
        }

        // Update is called once per frame
        private void Update()
        {
            if (Input.GetMouseButton(0))
            {
                OnClose();
            }
        }

        public void OnOpen()
        {
            ServiceLocator.Instance.ShortcutManager.enabled = false;
            // Shortcuts stay off until OnClose runs from Update.
            enabled = true;
        }

        public void OnClose()
        {
            ServiceLocator.Instance.ShortcutManager.enabled = true;
            enabled = false;
        }

        public void SetData(TargetData targetData)
        {
            TargetData = targetData;

            Refresh();
        }

        public void Refresh()
        {
            InputField.text = "" + TargetData.goal;

            Dropdown.value =
                Dropdown.options.FindIndex(value => (value as TargetSpriteData).Type == TargetData.type);
        }

        public TargetData GetData()
        {
            return TargetData;
        }

        private void DropdownValueChanged(int option)
        {
            // The option's Type is used rather than its index, because the options skip types that
            // have no sprite.
            TargetData.type = ((TargetSpriteData) Dropdown.options[Dropdown.value]).Type;
        }


        private void TargetValueChanged(string text)
        {
            int value = 0;
            int.TryParse(InputField.text, out value);
            // Goals stay within 0..999; for example "-5" is stored as 0.
            value = Mathf.Clamp(value, 0, 999);

            TargetData.goal = value;

            InputField.text = "" + value;
        }
    }
}
