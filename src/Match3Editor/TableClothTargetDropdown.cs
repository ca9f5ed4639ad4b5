/*
 * Edits the target of a table cloth tool. A dropdown picks the TargetType and an input field the
 * goal count; both are stored in TargetData and copied into the TableClothButton's ToolData as
 * TargetType and BlockAmount. Start fills the options from TargetArea.Sprites, and SetData or
 * Refresh push a TargetData into the controls. The component is enabled only while its dropdown is
 * open, so Update polls the mouse only then, and shortcuts stay off for that span.
 */
using System;
using Match3;
using UnityEngine;
using UnityEngine.UI;

namespace Match3Editor
{
    public class TableClothTargetDropdown : MonoBehaviour
    {
        [SerializeField] private TargetData TargetData;
        [SerializeField] private ExtendedDropdown Dropdown;
        [SerializeField] private InputField InputField;
        [SerializeField] private TargetArea TargetArea;

        [SerializeField] private ToolButton TableClothButton;

        // Start is called before the first frame update
        private void Start()
        {
            enabled = false;
            InputField.onValueChanged.AddListener(TargetValueChanged);

            // One option per TargetType value in enum order, skipping any type that has no sprite,
            // so an option's index need not equal the enum value; Refresh and DropdownValueChanged
            // map through TargetSpriteData.Type instead.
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
                // Holding the left mouse button on any frame while open runs OnClose, which turns
                // shortcuts back on and disables this component again.
                OnClose();
            }
        }

        public void OnOpen()
        {
            ServiceLocator.Instance.ShortcutManager.enabled = false;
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

            // FindIndex gives -1 when no option carries TargetData.type.
            Dropdown.value =
                Dropdown.options.FindIndex(value => (value as TargetSpriteData).Type == TargetData.type);
        }

        public TargetData GetData()
        {
            return TargetData;
        }

        private void DropdownValueChanged(int option)
        {
            TargetData.type = ((TargetSpriteData) Dropdown.options[Dropdown.value]).Type;
            // GetToolData returns the button's own ToolData instance, so this changes what the
            // tool paints.
            TableClothButton.GetToolData().TargetType = TargetData.type;
        }


        private void TargetValueChanged(string text)
        {
            int value = 0;
            int.TryParse(InputField.text, out value);
            value = Mathf.Clamp(value, 0, 999);

            TargetData.goal = value;

            // Writing the clamped text back keeps the field showing the stored value; for example
            // "1500" becomes 999 and text that does not parse becomes 0.
            InputField.text = "" + value;
            TableClothButton.GetToolData().BlockAmount = value;
        }
    }
}
