/*
 * Plays the same animator state on both planes at once, restarting it from its beginning.
 */
using UnityEngine;
using UnityEngine.Events;

public class DoublePlaneAnimationComponent : MonoBehaviour
{
    public Animator plane1;
    public Animator plane2;

    public void OnIdle()
    {
        this.plane1.Play("Idle", -1, 0);
        this.plane2.Play("Idle", -1, 0);
    }

    public void OnFreeze()
    {
        this.plane1.Play("Freeze", -1, 0);
        this.plane2.Play("Freeze", -1, 0);
    }
}
