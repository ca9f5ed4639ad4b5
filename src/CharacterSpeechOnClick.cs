/*
 * Shows a random click reaction from a character: a speech group of type UserClick whose speaker
 * id matches the character's panel id. It completes when the group finishes, or at once if no
 * group matches.
 */
using Zenject;

public class CharacterSpeechOnClick : CutsceneCommand, IIdleOnlyCommand
{
    [Inject] private SpeechManager _speechManager;
    [Inject] private CharacterManager _characterManager;

    private string _characterName;
    public override void Execute()
    {
        var character = _characterManager.CreateOrGetCharacter(_characterName);
        // CharacterPanelId is turned into a string so it can be compared with the group's
        // SpeakerId.
        var group = _speechManager.FindRandomGroup(group => group.Type == SpeechBubbleType.UserClick && group.SpeakerId == character.CharacterPanelId.ToString());
       
        if(group != null)
        {
            character.ShowSpeechBubbleGroup(group.SpeechBubbleData, () => 
            { 
                Complete(); 
            });
        }
        else
        {
            UnityEngine.Debug.LogError("No speech bubble found for CharacterSpeechOnClick");
            Complete();
        }
    }

    public override void ProcessCommandData()
    {
        _characterName = commandData.GetParam("CharacterName");
    }
}
