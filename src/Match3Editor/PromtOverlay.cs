using System;
using UnityEngine;
using UnityEngine.UI;

namespace Match3Editor
{
    /// <summary>
    /// The editor's modal prompt: a message with up to three buttons. Texts and actions are set
    /// first and kept until set again; Show picks how many buttons appear (0 for a plain wait).
    /// A button runs its action and leaves closing to it.
    /// </summary>
    public class PromtOverlay : MonoBehaviour
    {
        [SerializeField] private Text MessageText;
        [SerializeField] private Button[] Buttons = new Button[0];
        [SerializeField] private Text[] ButtonTexts = new Text[0];

        private readonly Action[] _actions = new Action[3];

        private void Awake()
        {
            for (int i = 0; i < Buttons.Length; i++)
            {
                int index = i;
                Buttons[i].onClick.AddListener(() =>
                {
                    if (index < _actions.Length && _actions[index] != null) _actions[index]();
                });
            }
        }

        public PromtOverlay SetButtonTexts(string first, string second, string third)
        {
            var texts = new[] { first, second, third };
            for (int i = 0; i < ButtonTexts.Length && i < texts.Length; i++)
            {
                ButtonTexts[i].text = texts[i];
            }

            return this;
        }

        public PromtOverlay SetButtonActions(Action first, Action second, Action third)
        {
            _actions[0] = first;
            _actions[1] = second;
            _actions[2] = third;
            return this;
        }

        /// <summary>
        /// One "Ok" button that closes the prompt.
        /// </summary>
        public PromtOverlay SetOk()
        {
            return SetButtonTexts("Ok", string.Empty, string.Empty).SetButtonActions(Close, null, null);
        }

        public void Show(string message, int buttonCount)
        {
            if (MessageText != null) MessageText.text = message;
            for (int i = 0; i < Buttons.Length; i++)
            {
                Buttons[i].gameObject.SetActive(i < buttonCount);
            }

            gameObject.SetActive(true);
        }

        public void Close()
        {
            gameObject.SetActive(false);
        }
    }
}
