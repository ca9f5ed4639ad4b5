/*
 * Plays the decrease sound and sorts several renderers. SetOrderLayer adds order * 20 to each
 * renderer's current order rather than setting it, so order 11 adds 220 and repeated calls add up.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    public class PieBlockView : BlockView
    {
        public Match3SoundComponent decreaseAudio;
        public List<SpriteRenderer> spriteRenderers;

        public void PlayDecreaseAudio()
        {
            decreaseAudio.PlayAudio();
        }

        public override void SetOrderLayer(int order, int baseSortingOrder)
        {
            foreach (SpriteRenderer spriteRenderer in spriteRenderers)
            {
                spriteRenderer.sortingOrder += order * 20;
            }
        }
    }
}
