using UnityEngine;

/// <summary>
/// A coroutine wait of a number of frames: yield return new WaitForFrame(3) resumes three frames
/// later.
/// </summary>
public class WaitForFrame : CustomYieldInstruction
{
    private readonly int _resumeFrame;

    public WaitForFrame(int frameCount)
    {
        _resumeFrame = Time.frameCount + frameCount;
    }

    public override bool keepWaiting
    {
        get { return Time.frameCount < _resumeFrame; }
    }
}
