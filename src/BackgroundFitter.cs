/*
 * Scales a UI background to cover the orthographic camera's view, measuring it at unit scale and
 * applying one uniform factor.
 */
using UnityEngine;

public class BackgroundFitter : MonoBehaviour
{
    public RectTransform bgImageRt;
    public Camera cam;

    private readonly Vector3[] worldVectors = new Vector3[4];

    [ContextMenu("FitBackgroundImage")]
    public void FitBackgroundImage()
    {
        // Reset first so the corners give the unscaled size, not an earlier fit.
        bgImageRt.localScale = Vector3.one;
        bgImageRt.GetWorldCorners(worldVectors);
        var bgWorldHeight = Mathf.Abs(worldVectors[0].y-worldVectors[2].y);
        var bgWorldWidth = Mathf.Abs(worldVectors[0].x-worldVectors[2].x);

        var worldHeight = cam.orthographicSize * 2f;
        var worldWidth = worldHeight/Screen.height*Screen.width;
        var scaleY = worldHeight / bgWorldHeight;
        var scaleX = worldWidth / bgWorldWidth;
        
        // Width-fit wins when it also covers the height: a 10x20 image in a 5.6x10 view gets 0.56.
        if (bgWorldHeight * scaleX >= worldHeight)
        {
            bgImageRt.localScale = Vector3.one * scaleX;
        }
        else if (bgWorldWidth * scaleY >= worldWidth)
        {
            bgImageRt.localScale = Vector3.one * scaleY;
        }
        else
        {
            bgImageRt.localScale = Vector3.one* 1.5f;
        }
    }
}
