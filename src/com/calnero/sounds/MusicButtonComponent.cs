using UnityEngine;
using UnityEngine.UI;

namespace com.calnero.sounds
{
    /// <summary>
    /// The music button of the settings panel: shows the on or off sprite for the music setting.
    /// </summary>
    public class MusicButtonComponent : MonoBehaviour
    {
        public Image image;
        public Sprite enabledSprite;
        public Sprite disabledSprite;

        public void Init(bool isEnabled)
        {
            image.sprite = isEnabled ? enabledSprite : disabledSprite;
        }
    }
}
