/*
 * Plays a named group of speech bubbles in order, each on its speaker's character, and completes
 * after the last one. ProcessCommandData looks up the group, and Execute reads the common data
 * used to fill in names. SpeechBalloon then chains itself through each balloon's callback, with
 * _index tracking the next bubble.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

public class CharacterSpeech : CutsceneCommand
{
    [Inject] private SpeechManager _speechManager;
    [Inject] CharacterManager _characterManager;
    [Inject] private CharacterInfoManager _characterInfoManager;
    [Inject] private CutsceneManager _cutsceneManager;
    [Inject] private FluxCore.DataGenerator.DataManager _dataManager;
    [Inject] private com.calnero.localization.LocalizationManager _localizationManager;

    string _bubbleName;
    List<SpeechBubbleData> _speechBubbles;

    int _index;
    bool _skiped;

    FluxCommonData _fluxCommonData;
    
    public override void Execute()
    {
        _fluxCommonData = _dataManager.GetData<FluxCommonData>("Common");
        SpeechBalloon();
    }

    public override void Skip()
    {
        // _skiped stops any balloon callback that is still pending from showing further bubbles
        // after this early Complete.
        _skiped = true;
        Complete();
    }

    void SpeechBalloon()
    {
        // While skipped, or while the cutscene is paused, the chain returns without advancing
        // _index or completing.
        if (_skiped || cutscene.CurrentState == Cutscene.State.Paused)
        {
            return;
        }

        if (_index < _speechBubbles.Count)
        {
            // The speaker is found by the bubble's SpeakerId, and its template name selects or
            // creates the character.
            var character = _characterManager.CreateOrGetCharacter(_characterInfoManager.GetCharacterById(_speechBubbles[_index].SpeakerId).TemplateName);
            string text = _localizationManager.GetLocalizedString(_speechBubbles[_index].Text, "PlayerName", _fluxCommonData.Name, "PetName", _fluxCommonData.PetName);
            character.SpeechBalloon.Show(text, _speechBubbles[_index].Duration, () =>
            {
                _index++;
                SpeechBalloon();
            });
        }
        else
        {
            Complete();
        }
    }

    public override void ProcessCommandData()
    {
        _bubbleName = commandData.GetParam("BubbleName");
        _speechBubbles = _speechManager.FindGroup(_bubbleName).SpeechBubbleData;
    }
}
