/*
 * Shows or removes the "some time later" overlay. Hide mode instantiates the prefab and plays it
 * in. Reveal mode looks up the canvas left by an earlier hide-mode command and plays it out.
 * Complete is called when the effect's sequence promise resolves.
 */
using UnityEngine;


public class SomeTimeLaterTransition : CutsceneCommand
{
    public bool _isHideMode;
    public float _transitionDuration = 1.5f;
    public float _textDuration = 2f;

    public override void Execute()
    {
        SomeTimeLaterTransEffect transEffect;
        if (_isHideMode)
        {
            GameObject timeLater = Instantiate(
                Resources.Load("Prefabs/TransitionEffect/SomeTimeLater")) as GameObject;
            transEffect = timeLater.GetComponentInChildren<SomeTimeLaterTransEffect>();

            transEffect.Initialize(Camera.main.transform, SomeTimeLaterTransEffect.Mode.Hide, _transitionDuration,
                _textDuration);
            transEffect.StartSequence().Then(() => { Complete(); });
        }
        else
        {
            // Find only returns active objects, but the second argument true also searches
            // inactive children below the canvas. Without the canvas the command logs an error and
            // completes anyway, so the cutscene keeps going.
            GameObject timeLaterClone = GameObject.Find("SomeTimeLaterCanvas");

            transEffect = timeLaterClone != null
                ? timeLaterClone.GetComponentInChildren<SomeTimeLaterTransEffect>(true)
                : null;

            if (transEffect != null)
            {
                transEffect.Initialize(Camera.main.transform, SomeTimeLaterTransEffect.Mode.Reveal, _transitionDuration,
                    _textDuration);
                transEffect.StartSequence().Then(() => { Complete(); });
            }
            else
            {
                Debug.LogError("SomeTimeLaterTransEffect not found");
                Complete();
            }
        }
 
    }

    /// <summary>
    /// No visual at all; the command just completes.
    /// </summary>
    public override void ExecuteInstant()
    {
        Complete();
    }

    /// <summary>
    /// Instantiated objects carry Unity's "(Clone)" suffix, so this targets an overlay created in
    /// hide mode and removes it.
    /// </summary>
    public override void Skip()
    {
        GameObject gameObject = GameObject.Find("SomeTimeLater(Clone)");
        if (gameObject)
        {
            Destroy(gameObject);
        }

        Complete();
    }

    /// <summary>
    /// Parameter defaults differ by mode. TransitionDuration defaults to 1.2 in both modes.
    /// TextDuration defaults to 2 when hiding and 0.1 when revealing.
    /// </summary>
    public override void ProcessCommandData()
    {
        _isHideMode = commandData.GetBoolParam("IsHideMode");
        _transitionDuration = commandData.GetOptionalFloatParam("TransitionDuration",1.2f);

        if (_isHideMode)
        {
            _textDuration = commandData.GetOptionalFloatParam("TextDuration",2f);
        }
        else
        {
            _textDuration = commandData.GetOptionalFloatParam("TextDuration",0.1f);
        }
    }
}
