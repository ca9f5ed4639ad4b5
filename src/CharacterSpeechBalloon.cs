/*
 * Shows one localized line in a balloon above a character for a set time and completes when the
 * balloon's callback fires. ExecuteInstant shows nothing, and Skip resets the character and
 * completes.
 */
using UnityEngine;
using Zenject;
using static CharacterAI;

public class CharacterSpeechBalloon : CutsceneCommand
{
    [Inject] private CharacterManager characterManager;
    [Inject] private FluxCore.DataGenerator.DataManager _dataManager;
    [Inject] private com.calnero.localization.LocalizationManager _localizationManager;

    private string _characterName;
    private string _translationKey;
    private float _duration;

    public override void Execute()
    {
        var character = characterManager.CreateOrGetCharacter(_characterName);
        // The common data is read on each Execute, so the PlayerName and PetName values put into
        // the translation are the ones current when the balloon appears.
        FluxCommonData fluxCommonData = _dataManager.GetData<FluxCommonData>("Common");
        string translatedText = _localizationManager.GetLocalizedString(_translationKey, "PlayerName", fluxCommonData.Name, "PetName", fluxCommonData.PetName);
        character.SpeechBalloon.Show(translatedText, _duration, () => { Complete(); });
    }

    public override void ExecuteInstant()
    {
        Complete();
    }

    public override void Skip()
    {
        var character = characterManager.CreateOrGetCharacter(_characterName);
        character.Reset(true);
        Complete();
    }

    public override void ProcessCommandData()
    {
        _characterName = commandData.GetParam("CharacterName");
        _translationKey = commandData.GetParam("TranslationKey");
        _duration = commandData.GetFloatParam("Duration");
    }
}
