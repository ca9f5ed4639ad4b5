/*
 * Lets a tester spawn a character template, pick one of its animation triggers and play it at a
 * chosen Y rotation. Start fills the character dropdown from named templates, and each character
 * change rebuilds the animation list by briefly creating that character to read its states. The
 * play button destroys the last spawned instance, creates a fresh one and plays either the chosen
 * animation or every listed one. Exit removes the selected character and this panel.
 * _characterNames and _animationNames are filled in the same order as their dropdowns, so dropdown
 * values index straight into them.
 */
using System;
using System.Collections.Generic;
using Zenject;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CheatAnimation : MonoBehaviour
{
    [Inject] private CharacterInfoManager _characterInfoManager;
    [Inject] private CharacterManager _characterManager;
    [Inject] private PopupManager _popupManager;

    [SerializeField] TMP_Dropdown CharacterDropdown;
    [SerializeField] TMP_Dropdown AnimationDropdown;
    [SerializeField] TMP_InputField RotationInput;
    [SerializeField] Toggle PlayAllAnimationToggle;
    [SerializeField] Button PlayButton;
    [SerializeField] Button ExitButton;

    List<string> _characterNames;
    List<string> _animationNames;
    string _previousCharacterName;

    public void Awake()
    {
        // The lists and the dropdowns start empty here so that Start can append to both in the
        // same order and keep their indices aligned.
        _characterNames = new List<string>();
        _animationNames = new List<string>();
        CharacterDropdown.ClearOptions();
        AnimationDropdown.ClearOptions();
        PlayAllAnimationToggle.isOn = false;
    }

    public void Start()
    {
        foreach (CharacterInfo characterInfo in _characterInfoManager.GetCharacters())
        {
            // Templates with no name are skipped, so dropdown index i maps to the i-th named
            // template, not the i-th template.
            if (!string.IsNullOrEmpty(characterInfo.TemplateName))
            {
                _characterNames.Add(characterInfo.TemplateName);
            }
        }
        CharacterDropdown.AddOptions(_characterNames);
        // Builds the list once for the initial selection; the listener registered next only
        // handles later changes.
        UpdateAnimationList();
        CharacterDropdown.onValueChanged.AddListener(delegate(int value)
        {
            UpdateAnimationList();
        });

        PlayButton.onClick.AddListener(ApplyCheat);
        ExitButton.onClick.AddListener(ExitCheat);
    }

    public void UpdateAnimationList()
    {
        // Only ZenjectException is caught and logged; any other exception leaves this method with
        // both lists already cleared.
        try
        {
            AnimationDropdown.ClearOptions();
            _animationNames.Clear();
            string characterName = _characterNames[CharacterDropdown.value];
            // The character is only needed to read its animation states, so it is destroyed again
            // once the names are collected.
            Character character = _characterManager.CreateOrGetCharacter(characterName);
            List<GenericAnimationStateBehaviour> animations = character.GetAnimations();
            foreach (GenericAnimationStateBehaviour state in animations)
            {
                // Only states with a non-empty EnterParameter are listed, and that parameter is
                // the name later passed to PlayAction.
                if (!string.IsNullOrEmpty(state.EnterParameter))
                {
                    _animationNames.Add(state.EnterParameter);
                }
            }
            _characterManager.DestroyCharacter(characterName);
            AnimationDropdown.AddOptions(_animationNames);

        }
        catch (ZenjectException e)
        {
            Debug.Log(e.Message);
        }
    }

    public void ApplyCheat()
    {
        // Any exception, such as an out-of-range index when a list is empty, is logged as an error
        // and does not propagate to the button handler.
        try
        {
            string selectedName = _characterNames[CharacterDropdown.value];
            // The previous instance is removed by name first, so one play leaves one spawned
            // character.
            if (!string.IsNullOrEmpty(_previousCharacterName))
            {
                _characterManager.DestroyCharacter(_previousCharacterName);
            }
            _previousCharacterName = selectedName;
            Character character = _characterManager.CreateNewInstanceOfCharacter(selectedName);
            // With the toggle on, PlayAnimation is started for every listed name in list order.
            // Each finish callback moves the dropdown to the entry after the one that finished,
            // e.g. finishing index 2 of 5 selects index 3; the last entry leaves the dropdown as
            // it is.
            if (PlayAllAnimationToggle.isOn)
            {
                AnimationDropdown.value = 0;
                foreach (string anim in _animationNames)
                {
                    PlayAnimation(character, anim, () =>
                    {
                        if (_animationNames.IndexOf(anim) + 1 < _animationNames.Count)
                        {
                            AnimationDropdown.value = _animationNames.IndexOf(anim) + 1;
                        }
                    });
                }
            }
            else
            {
                // AnimationDropdown.value indexes _animationNames because both were filled from
                // the same list.
                string animationName = _animationNames[AnimationDropdown.value];
                PlayAnimation(character, animationName);
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
    }

    public void PlayAnimation(Character character, string animationName, Action finishCallback = null)
    {
        // Rotation text that cannot be parsed falls back to 135 degrees: "90" gives y = 90, while
        // "abc" gives 135. float.TryParse follows the current culture.
        if (!float.TryParse(RotationInput.text, out float y))
        {
            y = 135;
        }

        List<GenericAnimationStateBehaviour> animations = character.GetAnimations();
        // The state is looked up again on the passed character by its EnterParameter, so a name
        // that character lacks takes the else branch.
        var animState = animations.Find(state => state.EnterParameter == animationName);
        if (animState != null)
        {
            // Only the Y rotation is applied; X and Z are reset to zero.
            character.transform.eulerAngles = new Vector3(0, y, 0);
            character.PlayAction(animState.EnterParameter, 1, finishCallback);
        }
        else
        {
            finishCallback.Invoke();
        }
    }

    public void ExitCheat()
    {
        // Uses the name currently selected in the dropdown, then destroys this panel's own
        // GameObject.
        string selectedCharacterName = _characterNames[CharacterDropdown.value];
        _characterManager.DestroyCharacter(selectedCharacterName);

        Destroy(gameObject);
    }
}
