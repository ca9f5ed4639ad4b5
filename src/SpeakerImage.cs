/*
 * Character portrait for one dialog side, animated through an AnimationControl. Fill sets the
 * portrait sprite and the name, or the bio sprite in phone mode for sides right of Center. When a
 * different speaker is already on screen, Fill exits and re-enters. Activate brings the portrait
 * forward, shows the name, enters, then shows a changed emotion and turns the portrait front.
 * Deactivate removes the emotion, moves the portrait back and hides the name; a filled portrait
 * also enters and turns back. Entered state is read from the animator's current state.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using static TorrerenTransformExtensions;

public class SpeakerImage : BaseDialogElement
{

    [Inject]
    private CharacterInfoManager _characterInfoManager;

    /// <summary>
    /// Appended to the speaker's sprite name for the portrait sprite and material lookups.
    /// </summary>
    private const string imagePostfix = "_image";
    private const string rightPostfix = "_Right";

    private SpeakerEmotion emotion;
    public AnimationControl animator;
    public GameObject EmotionLocater;
    public Image image;
    private string lastEmotionName = string.Empty;
    public NameBanner Name;
    public GameObject phoneBlock;
    public Image phoneImage;

    private string emotionprefabName;
    private bool isFilled;
    private bool isPhoneActive;

    /// <summary>
    /// Empty means no speaker is shown. Fill compares it to decide whether to swap.
    /// </summary>
    private string activeSpeakerId = string.Empty;

    /// <summary>
    /// True only while layer 0 is in one of the two idle states, so it is false during enter and
    /// exit animations.
    /// </summary>
    private bool IsEntered
    {
        get
        {
            var state = animator.animator.GetCurrentAnimatorStateInfo(0);
            return state.IsName("IdleFront_Character") || state.IsName("IdleBack_Character");
        }
    }
    /// <summary>
    /// Reading this also toggles the main image's GameObject. It returns the phone image only in
    /// phone mode on sides above Center, otherwise the main image.
    /// </summary>
    public Image ActiveImage
    {
        get
        {
            if (isPhoneActive && side > Side.Center)
            {
                image.gameObject.SetActive(false);
                return phoneImage;
            }
            else
            {
                image.gameObject.SetActive(true);
                return image;
            }
        }
    }

    public void Fill(Speaker speaker, bool isPhone)
    {
        isPhoneActive = isPhone;
        emotionprefabName = speaker.emotionPrefabName;
        // The exit-swap-enter sequence runs only when a different speaker is currently entered.
        // Otherwise the image is filled in place.
        if (activeSpeakerId != string.Empty
           && activeSpeakerId != speaker.speakerId
           && IsEntered)
        {
            Exit(() =>
            {
                FillImage(speaker);
                Enter();
            });
        }
        else
        {
            FillImage(speaker);
        }
    }

    private void FillImage(Speaker speaker)
    {
        if (phoneBlock != null)
        {
            phoneBlock.SetActive(isPhoneActive);
        }

        if (ActiveImage != phoneImage)
        {
            ActiveImage.sprite = _characterInfoManager.GetSpeakerSprite(speaker.spriteName + imagePostfix);
            ActiveImage.material = _characterInfoManager.GetSpeakerSpriteMaterial(speaker.spriteName + imagePostfix);
        }
        else
        {
            // Phone mode uses the bio sprite for the name part before the first underscore. For
            // example, "hero_sad" gives "hero".
            ActiveImage.sprite = _characterInfoManager.GetBioSprite(speaker.spriteName.Split('_')[0]);
        }
        ActiveImage.transform.localEulerAngles = Vector3.zero;

        // Sides right of Center are mirrored by a 180-degree turn about Y.
        if (side > Side.Center)
            ActiveImage.transform.Rotate(0, 180, 0);

        // Only portrait sprites are resized to their native size.
        if (ActiveImage != phoneImage)
            ActiveImage.SetNativeSize();

        Name.SetText(speaker.speakerName);
        isFilled = true;
        activeSpeakerId = speaker.speakerId;
    }

    public void Hide()
    {
        Name.Hide();
        isFilled = false;
        activeSpeakerId = string.Empty;
        Exit();
    }

    public override void Activate()
    {
        // Activate sets local z to 0.1 and Deactivate sets it to -0.1. DialogWindow.Show sorts the
        // canvas children after calling these.
        transform.SetLocalPositionZ(0.1f);
        Name.Show();
        Enter(() =>
        {
            // A new emotion is created only when the name is set and differs from the last one
            // shown. The old emotion closes first.
            if (!String.IsNullOrEmpty(emotionprefabName)
            && lastEmotionName != emotionprefabName)
            {
                DestroyEmotion();
                emotion = SpeakerEmotion.Create(emotionprefabName, this);
                emotion.Enter();
                lastEmotionName = emotionprefabName;
            }
            // Turns the portrait front unless it is already idling front.
            if (!this.animator.animator.GetCurrentAnimatorStateInfo(0).IsName("IdleFront_Character"))
            {
                animator.Play("GetFront_Character", () =>
                {
                });
            }
        });
    }

    private void DestroyEmotion()
    {
        if (emotion != null)
        {
            emotion.Exit(() => { lastEmotionName = string.Empty; });
        }
    }

    public override void Deactivate()
    {
        DestroyEmotion();
        transform.SetLocalPositionZ(-0.1f);
        Name.Hide();
        // An unfilled portrait only loses its emotion and name.
        if (isFilled)
        {
            Enter( () =>
            {
                if (!this.animator.animator.GetCurrentAnimatorStateInfo(0).IsName("IdleBack_Character"))
                {
                    animator.Play("GetBack_Character", () =>
                    {
                    });
                }
            });
            
        }
    }

    public override void Enter(Action callback = null)
    {
        // Already idling: the callback runs immediately. Otherwise the side-specific enter clip
        // plays and calls back when it finishes.
        if (IsEntered)
        {
            if (callback != null)
            {
                callback();
            }
        }
        else
        {
            animator.Play("Enter_Character" + GetAnimationName(), () =>
            {
                if (callback != null)
                {
                    callback();
                }
            });
        }
    }

    public override void Exit(Action callback = null)
    {
        DestroyEmotion();
        Name.Hide();

        // The side's Disabled state counts as already out, so the callback runs at once without
        // playing the exit clip.
        if (animator.animator.GetCurrentAnimatorStateInfo(0).IsName("Disabled_Character" + GetAnimationName()))
        {
            if (callback != null)
            {
                callback();
            }
        }
        else
        {
            animator.Play("Exit_Character" + GetAnimationName(), () =>
            {
                if (callback != null)
                {
                    callback();
                }
            });
        }
    }

    /// <summary>
    /// Maps side to a clip suffix: Left gives L1, Leftin gives L2, Rightin gives R2 and Right gives
    /// R1. Any other side, such as Center, gives an empty suffix, so the bare "Enter_Character"
    /// clip is played.
    /// </summary>
    private string GetAnimationName()
    {
        string result = String.Empty;

        switch (side)
        {
            case Side.Left:
                result = "L1";
                break;
            case Side.Leftin:
                result = "L2";
                break;
            case Side.Rightin:
                result = "R2";
                break;
            case Side.Right:
                result = "R1";
                break;
            default:
                break;
        }

        return result;
    }
}
