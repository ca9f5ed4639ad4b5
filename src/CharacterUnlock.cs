/*
 * Cutscene command that unlocks the character named by its CharacterId parameter. Played in a
 * cutscene it passes true to the unlock call. On startup it parses its own data and passes false.
 */
using Zenject;

public class CharacterUnlock : CutsceneCommand, IExecuteOnStartup
{
    public string characterId;

    [Inject] private CharacterInfoManager characterInfoManager;

    public override void ProcessCommandData()
    {
        characterId = commandData.GetParam("CharacterId");
    }

    public override void Execute()
    {
        ExecuteInstant();
    }

    public override void ExecuteInstant()
    {
        characterInfoManager.AddTaskUnlockedCharacter(characterId,true);
        Complete();
    }

    public void ExecuteStartup()
    {
        ProcessCommandData();
        characterInfoManager.AddTaskUnlockedCharacter(characterId,false);
        Complete();
    }
}
