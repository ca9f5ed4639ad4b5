/*
 * Links one UI slider to the opacity of one board layer.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Match3Editor
{
    public class LayerSlider : MonoBehaviour
    {
        [SerializeField] Slider Slider;
        [SerializeField] Layer Layer;

        Board _board;

        void Start()
        {
            _board = ServiceLocator.Instance.Board;
            Slider.onValueChanged.AddListener(ValueChanged);
        }

        /// <summary>
        /// Scales the slider value by its maximum, so 50 on a slider with a maximum of 100 becomes
        /// an alpha of 0.5.
        /// </summary>
        public void ValueChanged(float value)
        {
            value = value/Slider.maxValue;
            _board.SetLayerImageAlpha(Layer, value);
        }
    }
}
