/*
 * Cheat for playing cutscenes by name or numeric id. Prepare fills the name field with the last
 * requested value from PlayerPrefs, defaulting to "gamestart". It adds a Play Last button and one
 * button per cutscene data entry. ApplyCheat plays the typed name.
 */
using com.calnero.managers.cheatManager;
using UnityEngine;
using Zenject;

public class CheatCutscene : BaseCheat
{
    [Inject]
    private CutsceneManager _cutsceneManager;

    [Inject]
    private PopupManager _popupManager;
    
    private const string CheatCutsceneKey = "CheatCutsceneKey";
    
    public override void ApplyCheat()
    {
        string cutsceneName = CheatArgumentHelper.GetStringArgument(this, "CutsceneName");
        Play(cutsceneName);
    }

    public override void Prepare()
    {
        string cutsceneId = PlayerPrefs.GetString(CheatCutsceneKey, "gamestart");
        CheatArgumentHelper.SetStringArgument(this, "CutsceneName", cutsceneId);

        CheatArgumentHelper.SetButtonArgument(this, "Play Last", () => 
        {
            _cutsceneManager.PlayLastCutscene();
        });
        foreach (var cutsceneData in _cutsceneManager.GetCutsceneDataList())
        {
            // Since C# 5, foreach gives each pass its own variable, so each button captures and
            // plays its own cutscene.
            CheatArgumentHelper.SetButtonArgument(this, cutsceneData.name, () =>
            {
                Play(cutsceneData.name);
            });
        }
    }

    private void Play(string name)
    {
        // Saved before playing, so the next Prepare fills in this name even if playback throws.
        PlayerPrefs.SetString(CheatCutsceneKey, name);
        PlayerPrefs.Save();
        
        int cutsceneId;
        // Text that parses as an integer, such as "3", is treated as an id; anything else, such as
        // "gamestart", is treated as a name.
        if (int.TryParse(name, out cutsceneId))
        {
            _cutsceneManager.PlayCutsceneById(cutsceneId);
        }
        else
        {
            _cutsceneManager.PlayCutsceneByName(name);
        }
        _popupManager.Hide<CheatPopup>();
    }
}
