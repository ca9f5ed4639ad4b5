/*
 * Lets the user pick a board size with two sliders. The button caption shows the current size, and
 * Create builds the level through EditorLevelManager.New(width, height).
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Match3Editor
{
    public class NewLevelPanel : MonoBehaviour
    {
        [SerializeField] Slider WidthSlider;
        [SerializeField] Slider HeightSlider;
        [SerializeField] Button CreateButton;
        [SerializeField] Button CancelButton;
        [SerializeField] Text ButtonText;

        void Start()
        {
            WidthSlider.onValueChanged.AddListener(SetText);
            HeightSlider.onValueChanged.AddListener(SetText);
            CreateButton.onClick.AddListener(Create);
            CancelButton.onClick.AddListener(() => gameObject.SetActive(false));
        }

        /// <summary>
        /// Both sliders call this, and the caption always shows both current values.
        /// </summary>
        private void SetText(float value)
        {
            ButtonText.text = "Create" + WidthSlider.value + "x" + HeightSlider.value;
        }

        void Create()
        {
            // Slider values are floats and are cast to int, which drops any fraction.
            ServiceLocator.Instance.EditorLevelManager.New((int)WidthSlider.value, (int)HeightSlider.value);
        }
    }
}
