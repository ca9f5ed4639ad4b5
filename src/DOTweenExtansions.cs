/*
 * Adds a Transform extension that returns a DOTween sequence. The sequence moves the target's Y
 * and Z linearly to endValue while X bounces out and back by jumpPower. On every update it also
 * adds an eased shift toward endValue.x to X.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

public static class DOTweenExtansions
{
    public static Sequence DOJumpVertical(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool isRelative = false, bool snapping = false)
    {
        // Fewer than one jump becomes one, so the X tween gets at least two loops and a nonzero
        // duration divisor.
        if (numJumps < 1)
        {
            numJumps = 1;
        }
        
        float startPosX = target.position.x;
        float offsetX = -1f;
        bool offsetXSet = false;
        Sequence s = DOTween.Sequence();
        // With numJumps 2 and duration 1, the X tween runs four yoyo loops of 0.25 s each, going
        // out by jumpPower and back twice. Y and Z go to endValue's absolute values whatever
        // isRelative is.
        s.Append(
                DOTween.To(() => target.position, x => target.position = x, new Vector3(0, endValue.y, 0), duration)
                    .SetOptions(AxisConstraint.Y, snapping).SetEase(Ease.Linear)
            )
            .Join(
                DOTween.To(() => target.position, x => target.position = x, new Vector3(0, 0, endValue.z), duration)
                    .SetOptions(AxisConstraint.Z, snapping).SetEase(Ease.Linear)
            )
            .Join(
                DOTween.To(() => target.position, x => target.position = x,
                        new Vector3(jumpPower, 0, 0), duration / (numJumps * 2))
                    .SetOptions(AxisConstraint.X, snapping).SetEase(Ease.OutQuad).SetRelative().SetLoops(numJumps * 2, LoopType.Yoyo)
            )
            .SetTarget(target).SetEase(DOTween.defaultEaseType)
            .OnUpdate(delegate {
                // The shift is fixed on the first update from startPosX, which was read when the
                // sequence was built: start 2 and endValue.x 5 give 3, or 5 when isRelative.
                if (!offsetXSet) {
                    offsetXSet = true;
                    offsetX = isRelative ? endValue.x : endValue.x - startPosX;
                };

                Vector3 position = target.position;
                // The shift, eased by the sequence's directional progress, is added to whatever X
                // the target holds at this point.
                position.x += DOVirtual.EasedValue(0, offsetX, s.ElapsedDirectionalPercentage(), Ease.OutQuad);
                target.position = position;
            });

        return s;
    }
}
