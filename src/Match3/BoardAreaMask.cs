/*
 * Resizes a mask rect along one axis and keeps the image inside it aligned with a reference
 * background.
 */
using UnityEngine;

namespace Match3
{
    public class BoardAreaMask : MonoBehaviour
    {
        public RectTransform rectTransform;
        public RectTransform imageRectTransform;
        public RectTransform originalBackgroundImage;
        public BackgroundFitter backgroundFitter;

        public void InitBg()
        {
            backgroundFitter.FitBackgroundImage();
        }

        public void Refresh(RectTransform.Axis axis, float size)
        {
            rectTransform.SetSizeWithCurrentAnchors(axis, size);

            // Re-aligns the image with the reference, whatever the resize did to it.
            imageRectTransform.transform.position = originalBackgroundImage.transform.position;
            imageRectTransform.transform.localScale = originalBackgroundImage.transform.localScale;
        }
    }
}
