/*
 * Records which tutorials the player has completed as a set of tutorial type names, held in memory
 * and in the "Tutorial" data record. Once the data manager is ready, the record is loaded and
 * completion queries are answered from the in-memory dictionary. Completing a new tutorial adds
 * its name with the value 1 and saves, and saving rebuilds the stored map from the dictionary so
 * both hold the same keys.
 */
using System.Collections;
using System.Collections.Generic;
using FluxCore;
using FluxCore.DataGenerator;
using com.calnero.managers;
using UnityEngine;
using Zenject;

public sealed class TutorialManager : ZenjectBaseManager<TutorialManager>
{
    [Inject]
    DataManager _dataManager;

    readonly Dictionary<string, int> _tutorialData = new Dictionary<string, int> ();

    protected override bool IsUseAssetLoader => false;

    protected override bool CanInitialize ()
    {
        return base.CanInitialize () && _dataManager.IsReady ();
    }

    protected override IEnumerator InitializeManager ()
    {
        LoadData ();
        SetManagerReady();
        
        yield break;
    }
    
    public bool IsTutorialComplete(TutorialDataType tutorialDataType){
        // Only the presence of the key matters; the stored value is never read.
        return _tutorialData.ContainsKey (tutorialDataType.ToString ());
    }
    
    public void CompleteTutorial(TutorialDataType tutorialDataType){ 
        // Repeat completions are ignored, which avoids Dictionary.Add throwing on a duplicate key
        // and skips a needless save.
        if (!_tutorialData.ContainsKey (tutorialDataType.ToString ())) {
            _tutorialData.Add (tutorialDataType.ToString (), 1);
            Save ();
        }
    }

    protected override void SaveData (bool isImmediate = false)
    {
        FluxTutorialData tutorialGeneratorData = _dataManager.GetData<FluxTutorialData> ("Tutorial");
        if (tutorialGeneratorData != null) {
            // The stored map is cleared and refilled so keys missing from memory do not linger in
            // it.
            tutorialGeneratorData.tutorialInfo.Clear ();
            foreach (string key in _tutorialData.Keys) {
                tutorialGeneratorData.tutorialInfo.Add(key, _tutorialData[key]);
            }
            _dataManager.SetData ("Tutorial", tutorialGeneratorData, isImmediate);
            LogManager.sendLogEvent ("FluxData Saved For TutorialManager", LogPriority.MEDIUM, "TutorialManager", "SaveFluxData", null);
        }
    }

    protected override void LoadData ()
    {
        FluxTutorialData tutorialGeneratorData = _dataManager.GetData<FluxTutorialData> ("Tutorial");
        if (tutorialGeneratorData != null) {
            // Cleared first so a second load does not throw on duplicate keys; if the record is
            // null, the current dictionary is left unchanged.
            _tutorialData.Clear ();
            foreach (string key in tutorialGeneratorData.tutorialInfo.Keys) {
                _tutorialData.Add(key, tutorialGeneratorData.tutorialInfo[key]);
            }
            LogManager.sendLogEvent ("FluxData is loaded", LogPriority.MEDIUM, "TutorialManager", "LoadFluxData", null);
        }
    }
}
