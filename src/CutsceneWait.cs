using DG.Tweening;

/// <summary>
/// Waits a number of seconds using a DOTween sequence.
/// </summary>
public class CutsceneWait : CutsceneCommand
{
    public float _duration;

    public override void Execute()
    {
        // A duration of zero or less, including a missing parameter, starts no timer and
        // completes immediately in Execute.
        if (_duration > 0)
        {
            DOTween.Sequence().AppendInterval(_duration)
                .OnComplete(() =>
                {
                    Complete();
                });
        }
        else
        {
            Complete();
        }
    }

    public override void ExecuteInstant()
    {
        Complete();
    }

    public override void Skip()
    {
        ExecuteInstant();
    }

    public override void ProcessCommandData()
    {
        _duration = commandData.GetOptionalFloatParam("Duration", 0f);
    }
}
