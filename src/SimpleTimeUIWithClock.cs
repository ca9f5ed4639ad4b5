/*
 * Adds a ticking clock to the countdown: it checks ten times a second and, each time the seconds
 * value changes parity, turns the needle 45° clockwise and replays the Tick animation.
 */
using UnityEngine;

public class SimpleTimeUIWithClock : SimpleTimeUI
{
    public Animator clockAnimator;
    public Transform needleRoot;
    private int previousSecond;

    public override void Set(int seconds)
    {
        // Set before base.Set, so the new coroutine already uses the 0.1 s wait.
        wait = new WaitForSeconds(0.1f);

        base.Set(seconds);
        needleRoot.transform.rotation = Quaternion.identity;
        clockAnimator.Play("Tick", -1, 0f);
        clockAnimator.Update(0f);
    }

    protected override void OnStep(int seconds)
    {
        // Parity flips once per second, so the needle moves once a second even though the check
        // runs ten times.
        if(previousSecond != seconds % 2)
        {
            previousSecond = seconds % 2;
            needleRoot.transform.Rotate(0f, 0f, -45f);

            clockAnimator.Play("Tick", -1, 0f);
            clockAnimator.Update(0f);
        }
    }
}
