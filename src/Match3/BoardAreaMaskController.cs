/*
 * Drives a mask material that leaves only the active board area of a multi-area level visible.
 * InitMasks turns the area's first and last squares into world-space edges, widens them by
 * margins, and expresses them as 0..1 fractions of the mask image's world rectangle; those four
 * values go to the shader properties _XMin, _XMax, _YMin and _YMax. The pre_ fields remember the
 * values last applied, so an animated call tweens from there.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Match3
{
    public class BoardAreaMaskController : MonoBehaviour
    {
        public BackgroundFitter backgroundFitter;
        public Image maskImage;
        
        /// <summary>
        /// Start at 0, so the first animated call tweens from 0.
        /// </summary>
        private float pre_topHeight;
        private float pre_bottomHeight;
        private float pre_leftWidth;
        private float pre_rightWidth;
        private float tweenTime = 0.1f;

        public void InitMasks(bool animate, bool generatorCheck)
        {
            // With a single board area the mask is hidden and the pre_ values are left untouched.
            if (ServiceProvider.Instance.LevelManager.currentLevel.boardAreas.Count > 1)
            {
                // Each call clones the current material so shader writes touch only this image's
                // copy; every tween writes to the copy made in its own call.
                maskImage.material = new Material(maskImage.material);

                var mat = maskImage.material;
                maskImage.gameObject.SetActive(true);

                backgroundFitter.FitBackgroundImage();

                var levelHeight = ServiceProvider.Instance.LevelManager.currentLevel.height;
                var levelWidth = ServiceProvider.Instance.LevelManager.currentLevel.width;
                var areaIsSeparated =
                    ServiceProvider.Instance.LevelManager.currentLevel.boardAreas[
                        BoardManager.Instance.activeBoardAreaIndex].isSeparated;

                var areaStart =
                    ServiceProvider.Instance.LevelManager.currentLevel.boardAreas[
                        BoardManager.Instance.activeBoardAreaIndex].startPosition;
                var areaEnd = ServiceProvider.Instance.LevelManager.currentLevel.boardAreas[
                    BoardManager.Instance.activeBoardAreaIndex].endPosition;

                EnableMask();
                
                // Edges facing a neighbouring area of the same board get a 0.1 margin; edges at
                // the level border or of a separated area get 0.4. For example, a non-separated
                // area starting at column 3 gets -0.1 on x, one starting at column 0 gets -0.4.
                var startBorderMargins = areaStart.col > 0 && !areaIsSeparated
                    ? new Vector2(-0.1f, 0)
                    : new Vector2(-0.4f, 0);
                startBorderMargins += areaStart.row > 0 && !areaIsSeparated
                    ? new Vector2(0, -0.1f)
                    : new Vector2(0, -0.4f);

                var endBorderMargins = areaEnd.col < levelWidth - 1 && !areaIsSeparated
                    ? new Vector2(0.1f, 0)
                    : new Vector2(0.4f, 0);
                endBorderMargins += areaEnd.row < levelHeight - 1 && !areaIsSeparated
                    ? new Vector2(0, 0.1f)
                    : new Vector2(0, 0.4f);

                var startScreenPos = BoardManager.Instance.SquarePositionToRealGlobalPosition(areaStart) -
                                     Vector2.one / 2f;
                startScreenPos += startBorderMargins;

                var endScreenPos = BoardManager.Instance.SquarePositionToRealGlobalPosition(areaEnd) + Vector2.one / 2;
                endScreenPos += endBorderMargins;

                var bgVectors = new Vector3[4];
                var bgRt = maskImage.GetComponent<RectTransform>();
                bgRt.GetWorldCorners(bgVectors);
                var bgWorldHeight = Mathf.Abs(bgVectors[0].y - bgVectors[2].y);
                var bgWorldWidth = Mathf.Abs(bgVectors[0].x - bgVectors[2].x);

                // Each edge becomes a fraction of the image measured from its bottom-left corner:
                // with the corner at x = -5 and a width of 10, an edge at x = -2 gives 0.3. The Y
                // minimum comes from the end position and the Y maximum from the start position.
                var minX = (startScreenPos.x - bgVectors[0].x) / bgWorldWidth;
                var maxX = (endScreenPos.x - bgVectors[0].x) / bgWorldWidth;
                var minY = (endScreenPos.y - bgVectors[0].y) / bgWorldHeight;
                var maxY = (startScreenPos.y - bgVectors[0].y) / bgWorldHeight;

                // When generatorCheck is set, sides touching the level's first or last row or
                // column are pinned to the image edge (0 or 1) instead of the margin position.
                if (generatorCheck)
                {
                    if (areaStart.col == 0)
                    {
                        minX = 0;
                    }

                    if (areaStart.row == 0)
                    {
                        maxY = 0;
                    }

                    if (areaEnd.row == ServiceProvider.Instance.LevelManager.currentLevel.height - 1)
                    {
                        minY = 1;
                    }

                    if (areaEnd.col == ServiceProvider.Instance.LevelManager.currentLevel.width - 1)
                    {
                        maxX = 1;
                    }
                }
                
                // Each property tweens linearly over tweenTime (0.1 s) from its last applied
                // value, or is set at once; the stored value is updated in both cases.
                if (animate)
                {
                    DOVirtual.Float(pre_leftWidth, minX, tweenTime, (t) =>
                    {
                        mat.SetFloat("_XMin", t);
                    }).SetEase(Ease.Linear);
                }
                else
                {
                    mat.SetFloat("_XMin", minX);
                }
                
                // Remembered for the next call's tween start; the pairing is pre_leftWidth with
                // minX, pre_bottomHeight with maxY, pre_rightWidth with maxX, pre_topHeight with
                // minY.
                pre_leftWidth = minX;
                
                
                if (animate)
                {
                    DOVirtual.Float(pre_bottomHeight, maxY, tweenTime, (t) =>
                    {
                        mat.SetFloat("_YMax", t);
                    }).SetEase(Ease.Linear);
                }
                else
                {
                    mat.SetFloat("_YMax", maxY);
                }
                pre_bottomHeight = maxY;

                if (animate)
                {
                    DOVirtual.Float(pre_rightWidth, maxX, tweenTime, (t) =>
                    {
                        mat.SetFloat("_XMax", t);
                    }).SetEase(Ease.Linear);
                }
                else
                {
                    mat.SetFloat("_XMax", maxX);
                }
                
                pre_rightWidth = maxX;
                
                if (animate)
                {
                    DOVirtual.Float(pre_topHeight, minY, tweenTime, (t) =>
                    {
                        mat.SetFloat("_YMin", t);
                    }).SetEase(Ease.Linear);
                }
                else
                {
                    mat.SetFloat("_YMin", minY);
                }

                pre_topHeight = minY;
            }
            else
            {
                maskImage.gameObject.SetActive(false);
            }
        }

        public void EnableMask()
        {
            maskImage.gameObject.SetActive(true);
        }

        public void DisableMask()
        {
            maskImage.gameObject.SetActive(false);
        }

        private Vector2 WorldToCanvasPosition(RectTransform canvas, Camera camera, Vector3 position)
        {
            Vector2 temp = camera.WorldToViewportPoint(position);
            temp.x *= canvas.sizeDelta.x;
            temp.y *= canvas.sizeDelta.y;
            return temp;
        }
    }
}
