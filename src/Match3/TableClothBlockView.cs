/*
 * View of a table-cloth block. It sizes its collider and target base to the cloth, passes the size
 * to the borders view, shows the target sprite and the remaining amount, and plays the decrease
 * audio.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

namespace Match3
{
    public class TableClothBlockView : BlockView
    {
        public Match3SoundComponent decreaseAudio;
        public TableClothBordersView bordersView;
        public GameObject targetBase;
        public TableClothTargetView targetView;
        public Text amountText;
        public BoxCollider collider;

        public void SetView(int width, int height, List<SquarePosition> positions, TargetType targetType)
        {
            // Centres the collider on a width by height block that grows right and down from the
            // origin. For example, width 3 and height 2 give a centre of (1, -0.5) and a size of
            // (3, 2).
            float xPos = (width / 2.0f) - 0.5f;
            float yPot = (height / 2.0f - 0.5f) * -1.0f;
            collider.center = new Vector3(xPos, yPot, 0);
            collider.size = new Vector3(width, height);
            targetBase.transform.localPosition = collider.center;

            bordersView.Set(width, height);
            targetView.SetView(targetType);
        }

        public void Animate()
        {
        }

        public void RefreshAmount(int amount)
        {
            amountText.text = amount.ToString();
        }

        public void PlayDecreaseAudio()
        {
            decreaseAudio.PlayAudio();
        }

        public override void SetOrderLayer(int order, int baseSortingOrder)
        {
        }
    }
}
