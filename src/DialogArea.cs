/*
 * A dialog text box that reveals its message with a typewriter effect. Enter sets the text fully
 * hidden. If the animator is already idle, typing starts at once; otherwise the enter animation
 * plays and typing starts when it completes. The callback runs as typing begins, not when it ends.
 * EndLoading lets the caller skip straight to the full text.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class DialogArea : BaseDialogElement
{
    // Inject
    [Zenject.Inject] private GameConfigurationManager _configManager;

    // Components
    public TMPro.TextMeshProUGUI text;
    public UnityEngine.UI.Image background;

    // Properties
    private string message;
    private Coroutine activeTextCr;
    public bool isLoading;
    private float DialogSpeed;
    private int DialogSpeedPerFrame;
    private const string DialogSpeedName = "DialogSpeed";
    private const string DialogSpeedPerFrameName = "DialogCharacterPerFrame";

    // Advanced Features
    public AnimationControl animator;

    private void Start()
    {
        // These values are read from configuration in Start; typing advances by the per-frame
        // character count, which defaults to 2.
        DialogSpeed = _configManager.GetFloatConfiguration(DialogSpeedName, defaultValue: 0.02f);
        DialogSpeedPerFrame = _configManager.GetIntConfiguration(DialogSpeedPerFrameName, defaultValue: 2);
    }

    public void Fill(string _text, Side _side)
    {
        message = _text;
        side = _side;
    }

    public override void Activate()
    {
    }

    public override void Deactivate()
    {
    }

    public override void Enter(Action callback = null)
    {
        text.text = message;
        text.maxVisibleCharacters = 0;

        if (animator.animator.GetCurrentAnimatorStateInfo(0).IsName("Idle_DialogBox"))
        {
            // Stops any previous reveal so that two coroutines never advance the same text.
            if (activeTextCr != null)
                StopCoroutine(activeTextCr);

            activeTextCr = StartCoroutine(TypeText());
            if (callback != null) callback();
        }
        else
        {
            animator.Play("Enter_DialogBox", () =>
            {
                if (activeTextCr != null)
                    StopCoroutine(activeTextCr);

                activeTextCr = StartCoroutine(TypeText());
                if (callback != null) callback();
            });
        }
    }

    public override void Exit(Action callback = null)
    {
        if (animator.animator.GetCurrentAnimatorStateInfo(0).IsName("Disabled_DialogBox"))
        {
            if (callback != null)
                callback();
        }
        else
        {
            animator.Play("Exit_DialogBox", () =>
            {
                if (callback != null)
                    callback();
            });
        }
    }

    public bool EndLoading()
    {
        if (isLoading)
        {
            // Returns true only when a reveal was cut short, so callers can tell a skip apart from
            // a line that already finished.
            StopCoroutine(activeTextCr);
            text.maxVisibleCharacters = int.MaxValue;
            isLoading = false;
            return true;
        }

        return false;
    }

    private IEnumerator TypeText()
    {
        text.maxVisibleCharacters = 0;

        int count = text.text.Count();
        isLoading = true;

        while (text.maxVisibleCharacters < count)
        {
            // Adds the step once per frame; for example, a 5-character message at step 2 shows 2,
            // 4 and then 6 characters, ending after three frames because the count only needs to
            // reach the length.
            text.maxVisibleCharacters += DialogSpeedPerFrame;
            // While the application is paused, the reveal stops advancing until it resumes.
            yield return new UnityEngine.WaitWhile(() => FluxApplication.Instance.IsApplicationPaused);
        }

        isLoading = false;
    }

}
