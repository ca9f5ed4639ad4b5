/*
 * Speech bubble that follows a character on screen, grows in when shown, flips to stay inside a
 * safe zone, and hides after a duration or a click. Init must set the character before the object
 * is activated, because OnEnable and Update read it. Show measures the text, picks the starting
 * flips, activates the object and turns on Update. Hide turns both off and runs the stored
 * callback. A static SpeakingCharacter lets one character speak at a time outside cutscenes. Each
 * CutsceneSignal recomputes the safe zone.
 */
using System;
using com.calnero.puzzlecafe;
using com.calnero.sounds;
using DG.Tweening;
using FluxCore;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class SpeechBalloon : MonoBehaviour
{
    [Inject]
    private SoundManager _soundManager;
    [Inject]
    private SignalBus _signalBus;
    [Inject]
    private CutsceneManager _cutsceneManager;

    [SerializeField]
    private bool LogEnable;
    [SerializeField]
    private Button Button;
    [SerializeField]
    private CanvasGroup CanvasGroup;

    [SerializeField]
    private Rect SafeZone;

    [SerializeField]
    private Vector2 BottomLeftSafeZoneOffset;
    [SerializeField]
    private Vector2 TopRightSafeZoneOffset;

    [SerializeField]
    private Text Text;
    [SerializeField]
    private LayoutElement LayoutElementOfText;
    [SerializeField]
    private bool KeepOnScreen;

    /// <summary>
    /// Static and built once, from the first Awake's Text settings with scale factor forced to 1.
    /// Every balloon measures text with it in unscaled units.
    /// </summary>
    private static TextGenerator TextGenerator;
    private static TextGenerationSettings TextGenerationSettings;

    private Action _callback;

    private Character _character;
    private Camera _camera;

    private IsometricCameraController _cameraController;

    /// <summary>
    /// Hides Component.transform behind the RectTransform cast done in Awake.
    /// </summary>
    private RectTransform transform;

    /// <summary>
    /// _growing drives the scale-up in Update. _topMode and _rightMode record the current flips,
    /// _duration counts down in seconds, and _keepingOnScreen marks that Update clamped the
    /// position this frame.
    /// </summary>
    bool _growing;
    bool _topMode = true;
    bool _rightMode = true;
    float _duration;
    bool _listeningCutsceneSignal;
    bool _keepingOnScreen;

    [SerializeField]
    private string DebugText = "...";
    [SerializeField]
    private float DebugDuration = 5f;

    /// <summary>
    /// Shared by every balloon: the character whose balloon is open, cleared when it hides.
    /// </summary>
    static Character SpeakingCharacter;

    private void Awake()
    {
        transform = base.transform as RectTransform;
        Button.onClick.AddListener(OnClick);
        _camera = SceneResourceHolder.Instance.GetMainCamera();
        _cameraController = _camera.GetComponent<IsometricCameraController>();
        // Starts inactive, with Update off, at 40% scale; Show turns both on and Update grows it
        // back to full size.
        gameObject.SetActive(false);
        transform.localScale = .4f * Vector3.one;
        enabled = false;

        if(TextGenerator == null)
        {
            TextGenerator = new TextGenerator();
            TextGenerationSettings = Text.GetGenerationSettings(Vector2.zero);
            TextGenerationSettings.scaleFactor = 1f;
        }
    }

    private void OnEnable()
    {
        // Snaps straight to the anchor point: the head end in top mode, the neck otherwise.
        Vector3 target = _topMode ? _character.HeadEndPoint.position : _character.NeckPoint.position;
        transform.position = _camera.WorldToScreenPoint(target);
    }
    
    public void OnClick()
    {
        // While clamped to a screen edge outside a cutscene, a click pans the camera back to the
        // character and restores user interaction, instead of closing the balloon.
        if(_keepingOnScreen && !_cutsceneManager.IsAnyCutsceneRunning())
        {
            _cameraController.MoveTo(_character.transform.position, 0.2f)
                .OnComplete(() => _cameraController.SetUserInteraction(true));
        }
        else
        {
            Hide();
        }
    }

    public SpeechBalloon Init(Character character)
    {
        _character = character;
        return this;
    }

    void Start()
    {
        _signalBus.Subscribe<CutsceneSignal>(OnCutscene);
        // Recorded so OnDestroy unsubscribes only if Start ran.
        _listeningCutsceneSignal = true;
        RefreshSafeZone();
    }

    void Update()
    {
        if(_growing)
        {
            // Grows each axis by 3 per second in the direction of its sign, so flipped negative
            // scales grow in size too. From 0.4 it passes 1 after 0.2 s.
            transform.localScale += new Vector3(Mathf.Sign(transform.localScale.x), Mathf.Sign(transform.localScale.y), 1f)
                * Time.deltaTime * 3f;
        }

        // Past size 1 the scale is set to exactly ±1 with the sign kept, which ends growth.
        if(Math.Abs(transform.localScale.x) > 1f)
        {
            _growing = false;
            transform.localScale = new Vector3(Mathf.Sign(transform.localScale.x), Mathf.Sign(transform.localScale.y), 1f);
        }

        Vector3 target = _topMode ? _character.HeadEndPoint.position : _character.NeckPoint.position;
        // Moves halfway toward the character's screen point each frame, so smoothing depends on
        // frame rate, not time.
        transform.position = Vector3.Lerp(transform.position, _camera.WorldToScreenPoint(target), .5f);

        float posX = transform.anchoredPosition.x;
        float posY = transform.anchoredPosition.y;

        // SafeZone.width is compared with a position, so it acts as the right edge x. The balloon
        // flips left when its width would cross that edge and right when it would cross
        // SafeZone.x.
        if(posX + transform.sizeDelta.x > SafeZone.width)
        {
            SetRightMode(false);
        }
        else if(posX - transform.sizeDelta.x < SafeZone.x)
        {
            SetRightMode(true);
        }

        // The flip back to top needs 75 units to spare. With height 1000 and size 200 it flips
        // down above 800 and back up only at 725 or below, so it does not flicker at the edge.
        if(posY + transform.sizeDelta.y > SafeZone.height)
        {
            SetTopMode(false);
        }
        else if(posY + transform.sizeDelta.y + 75f <= SafeZone.height)
        {
            SetTopMode(true);
        }

        _keepingOnScreen = false;
        // Clamps the anchor into the safe zone; _keepingOnScreen then makes OnClick pan instead of
        // hide.
        if(KeepOnScreen)
        {
            if(posX > SafeZone.width)
            {
                posX = SafeZone.width;
                _keepingOnScreen = true;
            }
            else if(posX < SafeZone.x)
            {
                posX = SafeZone.x;
                _keepingOnScreen = true;
            }

            if(posY > SafeZone.height)
            {
                posY = SafeZone.height;
                _keepingOnScreen = true;
            }
            else if(posY < SafeZone.y)
            {
                posY = SafeZone.y;
                _keepingOnScreen = true;
            }
        }

        transform.anchoredPosition = new Vector2(posX, posY);

        _duration -= Time.deltaTime;
        // With no duration given, _duration is float.MaxValue, so it never hides by time.
        if(_duration < 0f)
        {
            Hide();
        }
    }

    public void Show(string text, float duration = 0f, Action callback = null)
    {
        // Outside cutscenes, another character's open balloon takes precedence: this request is
        // dropped and its callback is invoked at once.
        if(!_cutsceneManager.IsAnyCutsceneRunning() && SpeakingCharacter != null && SpeakingCharacter != _character)
        {
            callback?.Invoke();
            return;
        }

        // Closes any balloon already open here first, which runs the previous callback before the
        // new one is stored.
        Hide();
        _growing = true;
        
        if(duration > 0f)
        {
            _duration = duration;
        }
        else
        {
            _duration = float.MaxValue;
        }

        _callback = callback;
        Text.text = text;
        DecideInitialMode(text);
        gameObject.SetActive(true);
        // Rebuilds the layout now, so the sizeDelta that Update checks matches the new text at
        // once.
        LayoutRebuilder.ForceRebuildLayoutImmediate(transform);

        SpeakingCharacter = _character;
        enabled = true;
        _soundManager.PlaySound("11");
    }

    [Button()]
    public void Hide()
    {
        // Does nothing when already hidden, so the callback runs at most once per Show.
        if(!enabled)
        {
            return;
        }

        _growing = false;
        enabled = false;

        if(_growing)
        {
            OnShowCompleted();
        }

        OnHideCompleted();
    }

    private void OnShowCompleted()
    {
        _soundManager.PlaySound("11");
    }

    private void OnHideCompleted()
    {
        gameObject.SetActive(false);
        // Back to 40% scale, keeping the current flip signs.
        transform.localScale = new Vector3(Mathf.Sign(transform.localScale.x) * .4f, Mathf.Sign(transform.localScale.y) * .4f, 1f);

        // Cleared before the callback, so the callback can start another character's balloon.
        SpeakingCharacter = null;

        if(_callback != null)
        {
            _callback();
        }
    }

    private void DecideInitialMode(string text)
    {
        // Starts from midway between head and neck to choose the flips, then moves to the chosen
        // anchor.
        transform.position = _camera.WorldToScreenPoint((_character.HeadEndPoint.position + _character.NeckPoint.position) / 2);

        // Text wider than 400 is wrapped by fixing the layout width at 400; narrower text gets -1,
        // which leaves the width to the layout. A 30 margin is added: 520 gives 430, 120 gives
        // 150.
        float width = TextGenerator.GetPreferredWidth(text, TextGenerationSettings);
        LayoutElementOfText.preferredWidth = width > 400f ? 400 : -1;
        width = width > 400f ? 400f : width;
        width += 30f;

        if(transform.position.x + width > SafeZone.width)
        {
            SetRightMode(false);
        }
        else if(transform.position.x - width < SafeZone.x)
        {
            SetRightMode(true);
        }

        // Uses a fixed height estimate of 200, with the same 75 margin as Update.
        if(transform.position.y + 200f > SafeZone.height)
        {
            SetTopMode(false);
        }
        else if(transform.position.y + 200f + 75f <= SafeZone.height)
        {
            SetTopMode(true);
        }

        Vector3 target = _topMode ? _character.HeadEndPoint.position : _character.NeckPoint.position;
        transform.position = _camera.WorldToScreenPoint(target);
    }

    /// <summary>
    /// Changes only the sign of the x scale and keeps its size, so a growing balloon keeps growing
    /// after a flip.
    /// </summary>
    private void SetRightMode(bool value)
    {
        _rightMode = value;
        if(value)
        {
            transform.localScale = new Vector3(Math.Abs(transform.localScale.x), transform.localScale.y, 1f);
            this.Text.transform.localScale = new Vector3(Math.Abs(this.Text.transform.localScale.x), this.Text.transform.localScale.y, 1f);
        }
        else
        {
            transform.localScale = new Vector3(-Math.Abs(transform.localScale.x), transform.localScale.y, 1f);
            this.Text.transform.localScale = new Vector3(-Math.Abs(this.Text.transform.localScale.x), this.Text.transform.localScale.y, 1f);
        }
    }

    private void SetTopMode(bool value)
    {
        _topMode = value;
        if(value)
        {
            transform.localScale = new Vector3(transform.localScale.x, Math.Abs(transform.localScale.y), 1f);
            this.Text.transform.localScale = new Vector3(this.Text.transform.localScale.x, Math.Abs(this.Text.transform.localScale.y), 1f);
        }
        else
        {
            transform.localScale = new Vector3(transform.localScale.x, -Math.Abs(transform.localScale.y), 1f);
            this.Text.transform.localScale = new Vector3(this.Text.transform.localScale.x, -Math.Abs(this.Text.transform.localScale.y), 1f);
        }
    }

    void OnCutscene(CutsceneSignal cutsceneSignal)
    {
        RefreshSafeZone();
    }

    [Button]
    void RefreshSafeZone()
    {
        // Outside cutscenes, the zone starts at BottomLeftSafeZoneOffset and its size is the
        // parent size less TopRightSafeZoneOffset; during cutscenes it covers the whole parent.
        // Example: parent 1080x1920 with offsets (20,40) and (20,100) gives x 20, y 40, width
        // 1060, height 1820.
        if(!_cutsceneManager.IsAnyCutsceneRunning())
        {
            SafeZone = new Rect(BottomLeftSafeZoneOffset, (transform.parent as RectTransform).rect.size - TopRightSafeZoneOffset);
        }
        else
        {
            SafeZone = new Rect(Vector2.zero, (transform.parent as RectTransform).rect.size);
        }
    }

    public void SetImageAlpha(float value)
    {
        CanvasGroup.alpha = value;
    }

    void OnDestroy()
    {
        if(_listeningCutsceneSignal)
        {
            _signalBus.Unsubscribe<CutsceneSignal>(OnCutscene);
        }
    }

    /// <summary>
    /// The Conditional attribute removes every call to this outside editor builds.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    void Log(string str)
    {
        if(LogEnable)
        {
            Debug.LogFormat("{0} speech balloon {1}.", _character, str);
        }
    }

    /// <summary>
    /// Inspector buttons for trying text sizes and flips in the editor.
    /// </summary>
    [Button("Show")]
    void DebugShow()
    {
        Show(DebugText, DebugDuration);
    }

    [Button("RotateVertical")]
    void DebugTopMode()
    {
        SetTopMode(!_topMode);
    }

    [Button("RotateHorrizontal")]
    void DebugRightMode()
    {
        SetRightMode(!_rightMode);
    }

    [Button]
    void SmallTest()
    {
        LayoutElementOfText.preferredWidth = -1;
        Text.text = "...";
    }

    [Button]
    void BigTest()
    {
        LayoutElementOfText.preferredWidth = 400;
        Text.text = "Reference site about Lorem Ipsum, giving information on its origins, as well as a random Lipsum generator.";
    }
}
