/*
 * Shows one dialog speech at a time in a single window that the nested Factory instantiates once
 * from a Resources prefab and then reuses. Awake must build the side-to-speaker map before Init
 * runs. Init localizes the speech text, fills or hides each speaker by side, stores the callbacks
 * and calls Show. Show plays the speech's enter animation and then arms the Next button. Next runs
 * the caller's per-speech callback when one was given; otherwise it runs the end sequence, which
 * exits speakers, speech and child elements, calls the caller's endCallback and deactivates the
 * window.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using Zenject;
using FluxCore;
using FluxCore.DataGenerator;
using static TorrerenStringExtensions;


public class DialogWindow : MonoBehaviour
{

    /// <summary>
    /// Resources path of the window prefab that Factory.Create instantiates.
    /// </summary>
    private const string _ResourcePath = "Dialog/DialogWindow";

		[Inject]
    private DataManager _dataManager;

		[Inject]
		private LogManager _logManager;

		[Inject]
		private com.calnero.localization.LocalizationManager _localizationManager;

    public CanvasGroup Canvas;
    public DialogArea Speech;

    public SpeakerBackground RightBackground;

    public BlockerArea BlockerUp;
    public BlockerArea BlockerDown;

    public DialogDebugTitle DebugTitle;
    public NextElement NextButton;

		/// <summary>
		/// Number taken from the speech text key in Init and logged by Skip.
		/// </summary>
		private int _textId;

        private Side _mode;
        private Action _callback;
        private Action _endCallback;
        private string _dialogId;
        

        public List<SpeakerImage> speakers;

        /// <summary>
        /// Keyed by each speaker's side, so Init and Show handle one speaker per side.
        /// </summary>
        public Dictionary<Side, SpeakerImage> speakerDic = new Dictionary<Side, SpeakerImage>();

        /// <summary>
        /// Set in Awake to the window that awoke most recently.
        /// </summary>
        public static DialogWindow Instance;
        /// <summary>
        /// Assigned only by Factory.Create, right after instantiation. The end sequence built in
        /// Init calls Exit on each of these elements.
        /// </summary>
        private BaseDialogElement[] Elements;

        void Awake()
        {
            Instance = this;

            // Fills the map only while it is empty. Dictionary.Add throws if two entries in
            // speakers share a side.
            if (speakerDic.Count == 0)
            {
                foreach (var speaker in speakers)
                {
                    speakerDic.Add(speaker.side, speaker);
                }
            }
        }
        public void Init(
            Speech speech,            
            string dialogId,
            Action callback,
            Action endCallback)
        {
            this.gameObject.SetActive(true);

						// Common data supplies the values for the PlayerName and PetName
						// placeholders in the localized text.
						var common = _dataManager.GetData<FluxCommonData>("Common");
            Speech.Fill(
							_localizationManager.GetLocalizedString(speech.text,
								"PlayerName", common.Name,
								"PetName", common.PetName), 
							speech.side);

						// Takes the second underscore-separated part of the key, with 0 passed as
						// the fallback. For example, "dlg_42_a" gives "42", which becomes 42. A
						// key with no underscore throws IndexOutOfRangeException.
						_textId = speech.text.Split('_')[1].ParseOrDefault(0);
            _dialogId = dialogId;
            // A side that has no entry, or a null entry, in this speech hides its speaker. Every
            // other speaker is refilled and given the phone flag.
            foreach (var speaker in speakerDic)
            {
                if (speech.speakers.ContainsKey(speaker.Key)
                    && speech.speakers[speaker.Key] != null)
                {
                    speaker.Value.Fill(speech.speakers[speaker.Key], speech.IsPhoneActive);
                }
                else
                {
                    speaker.Value.Hide();
                }
            }

            _mode = speech.side;

            _callback = null;
            _endCallback = null;

            _callback = callback;

            // End sequence: all speakers exit first. Then the speech exit animation plays, and
            // when it completes every child element exits and the caller's endCallback runs. The
            // window is deactivated last.
            _endCallback = () =>
            {
                foreach (var speaker in speakerDic)
                {
                    speaker.Value.Exit();
                }
                Speech.Exit(
                  () =>
                  {
                      foreach (var el in Elements)
                      {
                          el.Exit();
                      }
                      endCallback();
                      this.gameObject.SetActive(false);
                  }
                );
            };

            // Hidden until the speech enter animation completes in Show, so it cannot be tapped
            // early.
            NextButton.gameObject.SetActive(false);

            Initiate();

        }


        /// <summary>
        /// Clears the button's callback and hides it before invoking closeCallback, so the same tap
        /// handler cannot fire twice.
        /// </summary>
        private void Close(Action closeCallback)
        {
            NextButton.ClearCallBack();
            NextButton.gameObject.SetActive(false);
            if (closeCallback != null)
                closeCallback();
        }

        private void Initiate()
        {
            Show();
        }

        private void Show()
        {
            DebugTitle.SetText(_dialogId);
            // When the enter animation completes, Next becomes visible with one action. If a
            // per-speech callback was given, Next runs it. Otherwise Next runs the end sequence.
            // In both cases a tap closes only when Speech.EndLoading() returns false.
            Speech.Enter(() =>
            {
                NextButton.ClearCallBack();
                NextButton.gameObject.SetActive(true);

                if (_callback != null)
                    NextButton.SetCallBack(() =>
                    {
                        if (!Speech.EndLoading())
                        {
                            Close(_callback);
                        }
                    });
                else
                    NextButton.SetCallBack(() =>
                    {
                        if (!Speech.EndLoading())
                        {
                            Close(_endCallback);
                        }
                    });
            });
            // The speaker on this speech's side is activated and every other speaker is
            // deactivated.
            foreach (var speaker in speakerDic)
            {
                if (speaker.Key == _mode)
                {
                    speaker.Value.Activate();
                }
                else
                {
                    speaker.Value.Deactivate();
                }
            }

            Canvas.gameObject.SortChildren();
        }

       /// <summary>
       /// Logs the action with the current text id, then runs the end sequence directly. The
       /// per-speech callback is skipped.
       /// </summary>
       public void Skip()
		{
			_logManager.logAction( 200102, _textId );
            Close(_endCallback);
        }

		/// <summary>
		/// Holds one window. Each Create after the first returns the same instance until Unity
		/// destroys it; the null check treats a destroyed window as missing, so a new one is
		/// created.
		/// </summary>
		public class Factory : PlaceholderFactory<DialogWindow>
		{
			[Inject]
			private DiContainer _container;

			[Inject(Id = "DialogCanvas")]
			private Canvas _canvas;

			private DialogWindow _activeWindow;

			public override DialogWindow Create()
			{
				if (_activeWindow == null)
				{
					_activeWindow = _container.InstantiatePrefabResourceForComponent<DialogWindow>(_ResourcePath, _canvas.transform);
					// Child dialog elements are collected once here and used by the end sequence.
					_activeWindow.Elements = _activeWindow.GetComponentsInChildren<BaseDialogElement>();
				}
				
				return _activeWindow;
			}
		}
}
