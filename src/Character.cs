/*
 * Drives one NavMesh-walking, animated character. MoveTo and MoveToCustomAnimation set the agent
 * destination and fire Animator triggers, and Stop reports the result through the single
 * OnTargetReached callback. Sitting bypasses the agent: DoSit disables it and places the root so
 * SitPoint lands on the seat, and Stand turns it back on. Rotations are DOTween speed-based tweens
 * that are skipped while moving. Reset clears the callback, tweens and coroutines and, unless the
 * character is seated, rebinds the Animator; non-customers also own a SpeechBalloon used for
 * timed, localized speech sequences.
 */
using com.calnero.localization;
using com.calnero.sounds;
using DG.Tweening;
using FluxCore.DataGenerator;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.AI;
using Zenject;
using Debug = UnityEngine.Debug;

[RequireComponent(typeof(NavMeshAgent), typeof(Rigidbody))]
public class Character : MonoBehaviour
{
    [Inject] private SoundManager _soundManager;
    [Inject] private CharacterManager _characterManager;
    [Inject] private DataManager _dataManager;
    [Inject] private LocalizationManager _localizationManager;

    [SerializeField] public int CharacterPanelId;
    [SerializeField] public bool Customer;

    [SerializeField] private GameObject SpeechBalloonPrefab;

    [SerializeField] public Transform SitPoint;
    [SerializeField] public Transform HeadEndPoint;
    [SerializeField] public Transform NeckPoint;

    [SerializeField] private Animator Animator;
    [SerializeField] private NavMeshAgent Agent;
    [SerializeField] private GameObject RendererRoot;
    [SerializeField] private Rigidbody Rigidbody;
    [SerializeField] private CharacterRendererController CharacterItemController;
    [SerializeField] private CharacterAnimateOnDialog CharacterAnimateOnDialog;
    [SerializeField] private CharacterAI CharacterAI;

    private Vector3 _target;

    /// <summary>
    /// Degrees per second for RotateTo and LookAt, because their tweens are speed-based rather than
    /// timed.
    /// </summary>
    [Tooltip("Speed Based Tween Parameter.")]
    public float RotationSpeed = 270.0f;

    public bool LogEnabled;

    /// <summary>
    /// Single completion slot: each MoveToCustomAnimation replaces it, and Stop invokes it with the
    /// agent's hasPath and pathStatus.
    /// </summary>
    [NonSerialized] public Action<bool, NavMeshPathStatus> OnTargetReached;

    /// <summary>
    /// Base agent speed; MoveToCustomAnimation multiplies it by the per-call factor, and Validate
    /// copies it into the agent unscaled.
    /// </summary>
    [SerializeField] private float AgentSpeed = 1.2f;

    /// <summary>
    /// True from DoSit until Stand or ResetAnimator; keeps Reset from rebinding the Animator of a
    /// seated character.
    /// </summary>
    private bool _sitting;

    /// <summary>
    /// Null for customers, which is why Hide, Show and Reset test it before use.
    /// </summary>
    public SpeechBalloon SpeechBalloon { get; private set; }

    private void Awake()
    {
        // Only non-customers get a balloon, instantiated under this transform with its local
        // placement kept.
        if (!Customer)
        {
            SpeechBalloon = Instantiate(SpeechBalloonPrefab, transform, false).GetComponentInChildren<SpeechBalloon>(true).Init(this);
            SpeechBalloon.name = name + " SpeechBalloon";
        }
        Agent.isStopped = true;
        // Scales the agent speed once at startup by the Animator's WalkSpeed value.
        Agent.speed *= Animator.GetFloat("WalkSpeed");
    }

    public Character SetPosition(Vector3 position, Vector3? rotation = null)
    {
        // The agent is switched off while the transform is moved directly, then back on, so it
        // resumes from the new point in a stopped state.
        Agent.enabled = false;
        transform.position = position;
        if (rotation != null)
            transform.rotation = Quaternion.Euler(rotation.Value);
        Agent.enabled = true;
        Agent.isStopped = true;
        return this;
    }

    /// <summary>
    /// Turns the character toward a world-space direction without moving it: the vector is clamped
    /// to length 1, made local and flattened, and the yaw step scales with the signed angle from
    /// forward. Example: a direction along local +x gives turnAngle 1.571 and fwd 0, so turnSpeed
    /// is 360 and the frame turns by 1.571 * 360 * deltaTime, about 565 * deltaTime.
    /// </summary>
    public void Move(Vector3 speed)
    {
        float maxTurnSpeed = 360.0f; // when standing still, in deg/sec
        float minTurnSpeed = 180.0f; // when at full speed, in deg/sec

        // normalize within a circle
        if (speed.magnitude > 1) speed.Normalize();

        // transform speed direction to our local space
        speed = transform.InverseTransformDirection(speed);

        // project speed to horizontal plane
        speed = Vector3.ProjectOnPlane(speed, Vector3.up);

        // get turning angle
        float turnAngle = Mathf.Atan2(speed.x, speed.z);

        // speed towards forward (backward walking is slower)
        float fwd = speed.z;
        // Lerp clamps fwd to 0..1, so sideways or backward input turns at 360 and straight-ahead
        // input at 180.
        float turnSpeed = Mathf.Lerp(maxTurnSpeed, minTurnSpeed, fwd);

        transform.Rotate(0, turnAngle * turnSpeed * Time.deltaTime, 0);
    }

    public void Hide()
    {
        if (SpeechBalloon)
            SpeechBalloon.SetImageAlpha(0f);

        RendererRoot.SetActive(false);
    }

    public void Show()
    {
        if (SpeechBalloon)
            SpeechBalloon.SetImageAlpha(1f);

        RendererRoot.SetActive(true);
    }

    public void SetTarget(Vector3 target)
    {
        _target = target;
        Agent.SetDestination(_target);
    }

    public void MoveTo(Transform target, Action<bool, NavMeshPathStatus> callback = null)
    {
        // Passes AgentSpeed as the speed factor, so with the default 1.2 the Animator's WalkSpeed
        // becomes 1.2 and the agent speed 1.2 * 1.2 = 1.44.
        MoveToCustomAnimation(target.position, "Walk", AgentSpeed, callback);
    }

    /// <summary>
    /// Always updates destination and callback; animation parameters and agent speed change only
    /// while the agent is stopped, so a call during a walk only redirects it. Example: stateName
    /// "Run" with speed 2 sets RunSpeed to 2, agent speed to 2 * AgentSpeed, and fires StartRun.
    /// </summary>
    public void MoveToCustomAnimation(Vector3 target, string stateName, float speed, Action<bool, NavMeshPathStatus> callback = null)
    {
        SetTarget(target);
        // Replaces any earlier callback without invoking it.
        OnTargetReached = callback;

        if (Agent.isStopped)
        {
            Animator.SetFloat(stateName + "Speed", speed);

            Agent.speed = AgentSpeed * speed;

            Animator.SetTrigger("Start" + stateName);
        }
    }

    public void Stop()
    {
        // Does nothing if the agent is disabled or already stopped, and then the callback is not
        // called either.
        if (!IsMoving)
            return;

        Animator.SetTrigger("StopWalk");
        Agent.isStopped = true;
        if (OnTargetReached != null)
        {
            OnTargetReached(Agent.hasPath, Agent.pathStatus);
        }
    }

    public void Wave(Action finishCallback = null)
    {
        // Turns to a yaw of 90 first; Wave starts only when that tween completes, and not at all
        // while moving.
        RotateTo(new Vector3(0, 90, 0), () => PlayAction("Wave", null, finishCallback));
    }

    /// <summary>
    /// Finds the first state behaviour whose EnterParameter equals stateName, stores finishCallback
    /// on it (replacing any earlier one) and fires that trigger. A duration is applied only to
    /// loopable behaviours and is otherwise ignored.
    /// </summary>
    public void PlayAction(string stateName, float? duration = null, Action finishCallback = null)
    {
        List<GenericAnimationStateBehaviour> genericAnimationStateBehaviours = new List<GenericAnimationStateBehaviour>(Animator.GetBehaviours<GenericAnimationStateBehaviour>());

        GenericAnimationStateBehaviour genericAnimationStateBehaviour = genericAnimationStateBehaviours.Find(b => b.EnterParameter == stateName);

        if (genericAnimationStateBehaviour)
        {
            genericAnimationStateBehaviour.FinishCallback = finishCallback;

            if (genericAnimationStateBehaviour is LoopableAnimationStateBehaviour && duration.HasValue)
                (genericAnimationStateBehaviour as LoopableAnimationStateBehaviour).SetDuration(duration.Value);

            Animator.SetTrigger(genericAnimationStateBehaviour.EnterParameter);
        }
        else
        {
            // LogError exists only in editor builds, so elsewhere an unknown state name passes
            // without a message.
            LogError("Generic animation behaviour couldn't find. StateName:" + stateName);
        }
    }

    public void StopAction()
    {
        // Checks layer 0 only; no Stop trigger is set while already in Idle.
        if (!Animator.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
            Animator.SetTrigger("Stop");
    }

    public List<GenericAnimationStateBehaviour> GetAnimations()
    {
        return new List<GenericAnimationStateBehaviour>(Animator.GetBehaviours<GenericAnimationStateBehaviour>());
    }

    public void Reset(bool forceResetAnimator = false)
    {
        // Cleared before Stop so a reset does not fire the pending move callback.
        OnTargetReached = null;

        if (IsMoving)
            Stop();

        // Kills running rotate or look tweens; their completion callbacks do not run.
        transform.DOKill();

        // A seated character keeps its seat and pose unless forceResetAnimator is set; forcing
        // also frees the locator reserved through CharacterAI.
        if (!_sitting || forceResetAnimator)
        {
            if (_sitting)
                CharacterAI.RemoveCurrentLocator();

            ResetAnimator();
        }

        if (SpeechBalloon)
            SpeechBalloon.Hide();

        // Also cancels a pending DoSit and any speech sequence, whose onComplete is then never
        // called.
        StopAllCoroutines();
    }

    private void ResetAnimator()
    {
        _sitting = false;

        CharacterItemController.HideAll();

        // Rebind returns the Animator to its default state; skipped before the Animator is
        // initialized.
        if (Animator.isInitialized)
            Animator.Rebind();
    }

    public void Sit(Vector3 position, Vector3 rotation, string sitStateName = "Sit", Action callback = null)
    {
        StartCoroutine(DoSit(position, rotation, sitStateName, callback));
    }

    /// <summary>
    /// Yields WaitForFrame(1), then disables the agent for the seated period, poses the root at the
    /// seat, offsets it by SitPoint and plays the sit state before calling back.
    /// </summary>
    public IEnumerator DoSit(Vector3 position, Vector3 rotation, string sitStateName = "Sit", Action callback = null)
    {
        yield return new WaitForFrame(1);

        // Only logged; the agent is disabled below either way.
        if (Agent.enabled && !Agent.isStopped)
            LogError("New location was given but character was walking. Check GetCharacter condition or call Stop before Sit.");

        Agent.enabled = false;

        transform.position = position;
        transform.rotation = Quaternion.Euler(rotation);

        // Offsets by SitPoint's local height and depth, its x is ignored. Example with unit scale:
        // seat (0, 0.5, 0), yaw 0, SitPoint local (0, 0.5, 0.2) gives root (0, 0, -0.2), placing
        // SitPoint on the seat.
        transform.position -= transform.up * SitPoint.localPosition.y;
        transform.position -= transform.forward * SitPoint.localPosition.z;

        _sitting = true;
        Animator.Play(sitStateName);

        if (callback != null)
            callback();
    }

    /// <summary>
    /// Moves a seated character with the same SitPoint offset as DoSit, leaving the agent,
    /// animation and sitting flag untouched.
    /// </summary>
    public void ChangeSeat(Vector3 position, Vector3 rotation)
    {
        transform.position = position;
        transform.rotation = Quaternion.Euler(rotation);

        transform.position -= transform.up * SitPoint.localPosition.y;
        transform.position -= transform.forward * SitPoint.localPosition.z;
    }

    /// <summary>
    /// Undoes DoSit: the agent is re-enabled at the stand position but kept stopped, and the
    /// Animator jumps straight to Idle.
    /// </summary>
    public void Stand(Vector3 standPosition)
    {
        transform.position = standPosition;
        Agent.enabled = true;
        Agent.isStopped = true;
        Animator.SetBool("StopWalk", false);
        _sitting = false;
        Animator.Play("Idle");
    }

    public void RotateTo(Vector3 angle, Action callback = null)
    {
        // While moving the request is dropped and the callback never runs.
        if (IsMoving)
        {
        }
        else
        {
            transform.DORotate(angle, RotationSpeed, RotateMode.Fast).SetSpeedBased().OnComplete(() =>
            {
                if (callback != null)
                {
                    callback();
                }
            });
        }
    }

    public void LookAt(Vector3 target, Action callback = null)
    {
        if (IsMoving)
        {
        }
        else
        {
            // Target height is set to the character's own so only yaw changes.
            target = new Vector3(target.x, transform.position.y, target.z);

            transform.DOLookAt(target, RotationSpeed).SetSpeedBased().OnComplete(() =>
            {
                if (callback != null)
                {
                    callback();
                }
            });
        }
    }

    public bool IsMoving
    {
        // A seated character has its agent disabled, so it never counts as moving.
        get { return Agent.enabled && !Agent.isStopped; }
    }

    public bool IsIdle()
    {
        return Animator.GetCurrentAnimatorStateInfo(0).IsName("Idle") && !Animator.IsInTransition(0);
    }

    public void PlaySound(string name)
    {
        // Characters with an inactive RendererRoot play no sound.
        if (RendererRoot.gameObject.activeInHierarchy)
            _soundManager.PlaySound(name, false);
    }

    public void JumpToAnimation(string animationName)
    {
        Animator.Play(animationName);
    }

    public void ShowSpeechBubbleGroup(List<SpeechBubbleData> speechList, Action onComplete = null)
    {
        StartCoroutine(ShowSpeechBubbleGroupRoutine(speechList, onComplete));
    }

    /// <summary>
    /// Shows entries one after another, waiting for each balloon's completion callback before the
    /// next; an empty list calls onComplete at once.
    /// </summary>
    private IEnumerator ShowSpeechBubbleGroupRoutine(List<SpeechBubbleData> speechList, Action onComplete = null)
    {
        foreach (SpeechBubbleData speechBubbleData in speechList)
        {
            var speechComplete = false;

            FluxCommonData fluxCommonData = _dataManager.GetData<FluxCommonData>("Common");
            // The PlayerName and PetName keys go in with the names from the "Common" data, which
            // is read again for each entry.
            string text = _localizationManager.GetLocalizedString(speechBubbleData.Text,
                new[] { "PlayerName", fluxCommonData.Name, "PetName", fluxCommonData.PetName });

            SpeechBalloon.Show(text, speechBubbleData.Duration,
                () => { speechComplete = true; });

            yield return new WaitUntil(() => speechComplete);
        }

        if (onComplete != null)
            onComplete();
    }

    private void OnDestroy()
    {
        if (_characterManager != null)
            _characterManager.CharacterDestroyed(name);
    }

    /// <summary>
    /// Calls are compiled out outside the editor.
    /// </summary>
    [Conditional("UNITY_EDITOR")]
    private void Log(string str)
    {
        if (!LogEnabled)
            return;

        Debug.Log(name + " " + str + "Character");
    }

    [Conditional("UNITY_EDITOR")]
    private void LogError(string str)
    {
        Debug.LogError(name + " " + str + " Character");
    }

    private void ValidatePanelId()
    {
    }

    /// <summary>
    /// Editor helper that re-wires references from this object's own hierarchy.
    /// </summary>
    [ContextMenu("Validate")]
    public void Validate()
    {
        Agent = GetComponent<NavMeshAgent>();
        Animator = GetComponent<Animator>();
        // Renderer root is the parent of the first Renderer found among the children.
        RendererRoot = GetComponentInChildren<Renderer>().transform.parent.gameObject;
        SitPoint = transform.Find("SitPoint");
        Rigidbody = GetComponent<Rigidbody>();
        CharacterItemController = GetComponent<CharacterRendererController>();
        CharacterAnimateOnDialog = GetComponent<CharacterAnimateOnDialog>();
        CharacterAI = GetComponent<CharacterAI>();

        HeadEndPoint = transform.FindDeepChild("HeadEnd_M");
        NeckPoint = transform.FindDeepChild("Neck_M");

        // Writes the base speed; Awake later multiplies it by the Animator's WalkSpeed.
        Agent.speed = AgentSpeed;

        ValidatePanelId();
        CharacterItemController.Validate();
    }
}
