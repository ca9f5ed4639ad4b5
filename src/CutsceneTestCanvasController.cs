/*
 * Drives a test canvas for previewing cutscenes: Start wires every button and toggle, and the
 * Enter key picks one of three actions depending on which input field has focus. A cutscene can be
 * fetched from a server by id or name, played from local data by name, or built from command JSON
 * on the clipboard. Before each playback the characters are cleared, and the play buttons and
 * camera input stay disabled until the playback's Then callback turns them back on. The quest
 * actions first unlock areas up to the quest's area and process the map with the quest's
 * back-traced cutscenes, then play the quest's pre-scene or post-scene. Further methods push all
 * locally held cutscene data to the server as create, update or delete requests.
 */
using System.Collections;
using System.Collections.Generic;
using Zenject;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;
using com.calnero.puzzlecafe;
using com.calnero.quests;
using DG.Tweening;
using Newtonsoft.Json;
using UnityEngine.EventSystems;
using com.calnero.core.objective;

public class CutsceneTestCanvasController : MonoBehaviour
{
    /// <summary>
    /// Supplied by the Zenject container, unlike the public UI references below, which are assigned
    /// in the Inspector.
    /// </summary>
    [Inject] private AreaLoader areaLoader;
    [Inject] private AreaDataManager areaDataManager;
    [Inject] private LocatorLoader locatorLoader;
    [Inject] private CutsceneManager cutsceneManager;
    [Inject] private ExtendedQuestManager extendedQuestManager;
    [Inject] private QuestManager questManager;

    [Inject] private CharacterManager characterManager;
    [Inject] private UnlockManager unlockManager;

    /// <summary>
    /// Only the camera and the three play buttons are switched off during playback; the progress,
    /// editor and reload buttons stay usable.
    /// </summary>
    public IsometricCameraController cameraController;
    public InputField cutsceneNameEnter;
    public Button playServerCutsceneButton;
    public Button playLocalCutsceneButton;
    public Button playRawButton;
    public InputField questId;
    public Button progressToQuestButton;
    public Button progressGetPre;
    public Button progressGetPost;
    public Button loadCutsceneEditorButton;
    public Button reloadSceneButton;
    public Toggle workLocalToggle;
    public Toggle locatorToggle;

    /// <summary>
    /// Created in Start, so the server-backed actions below depend on Start having run.
    /// </summary>
    CutsceneApiRequester _cutsceneApiRequester;

    /// <summary>
    /// Runs as a coroutine. Listeners are registered at once, so buttons already respond before any
    /// area is loaded, while area loading waits for the area data manager.
    /// </summary>
    IEnumerator Start()
    {
        _cutsceneApiRequester = new CutsceneApiRequester();
        playServerCutsceneButton.onClick.AddListener(OnClickPlayCutscnene);
        playLocalCutsceneButton.onClick.AddListener(OnClickPlayLocalCutscnene);
        loadCutsceneEditorButton.onClick.AddListener(OnClickLoadCutsceneEditor);
        reloadSceneButton.onClick.AddListener(OnClickReloadScene);
        progressToQuestButton.onClick.AddListener(OnProgressToQuest);
        progressGetPre.onClick.AddListener(OnProgressGetPre);
        progressGetPost.onClick.AddListener(OnProgressGetPost);
        locatorToggle.onValueChanged.AddListener(OnLocatorToggle);
        playRawButton.onClick.AddListener(OnClickPlayRaw);

        // Polled once per frame; PrepareAreas needs the area list this manager provides.
        yield return new WaitUntil(() => areaDataManager.IsReady());
        PrepareAreas();
    }

    void Update()
    {
        // Enter on either the main keyboard or the keypad chooses by focus. The quest field with
        // text progresses to that quest, and the cutscene field with text plays it locally.
        // Anything else, including a focused but empty field, plays the clipboard JSON.
        if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
        {
            if (questId.gameObject == EventSystem.current.currentSelectedGameObject && questId.text.Length > 0)
            {
                // Invoking the click event runs the same listener a real click would.
                progressToQuestButton.onClick.Invoke();
            }
            else if (cutsceneNameEnter.gameObject == EventSystem.current.currentSelectedGameObject && cutsceneNameEnter.text.Length > 0)
            {
                playLocalCutsceneButton.onClick.Invoke();
            }
            else
            {
                playRawButton.onClick.Invoke();
            }
        }
    }

    /// <summary>
    /// Shows or hides every locator of every area the area data manager lists, following the
    /// toggle's new value.
    /// </summary>
    void OnLocatorToggle(bool value)
    {
        foreach (AreaData areaData in areaDataManager.GetAreaList())
        {
            if (value)
            {
                locatorLoader.GetLocators(areaData.areaNo).ForEach(l => l.Show());
            }
            else
            {
                locatorLoader.GetLocators(areaData.areaNo).ForEach(l => l.Hide());
            }
        }
    }

    /// <summary>
    /// Text that is not an integer does nothing. Otherwise areas are unlocked, and the quest's
    /// back-traced cutscene list is handed to the area loader to process the map. Any exception is
    /// caught and dropped without logging.
    /// </summary>
    void OnProgressToQuest()
    {
        try
        {
            int valueTemp;
            bool parsed = int.TryParse(questId.text, out valueTemp);
            if (parsed)
            {
                EnsureAreasUnlocked(valueTemp);
                List<string> cutscenes = extendedQuestManager.GetBackTraceCutScenes(valueTemp, true);
                areaLoader.ProcessMap(cutscenes);
            }
        }
        catch
        {

        }
    }

    /// <summary>
    /// Walks from the quest's area number down to 1 and unlocks each area that is still locked. A
    /// quest in area 3 checks areas 3, 2 and 1, while an area number of 0 or below runs no
    /// iterations.
    /// </summary>
    void EnsureAreasUnlocked(int id)
    {
        int maxAreaNO = extendedQuestManager.StoryQuests.GetStoryQuestByQuestId(id).AreaNo;

        //Tum eski zonelarin unlock olduklarindan emin ol
        for (int i = maxAreaNO; i > 0; i--)
        {
            if (!unlockManager.IsUnlocked(UnlockType.Area, i))
                unlockManager.Unlock(UnlockType.Area, i);
        }
    }

    /// <summary>
    /// Calls OnProgressToQuest first, which parses the same text again. It then finds the quest's
    /// first task and that task's story task, and writes the post-scene id into the cutscene field.
    /// That scene is played locally or from the server according to the work-local toggle. A
    /// missing quest, an empty task list or a missing story task throws here and is logged.
    /// </summary>
    void OnProgressGetPost()
    {
        try
        {
            int valueTemp;
            bool parsed = int.TryParse(questId.text, out valueTemp);
            if (parsed)
            {
                OnProgressToQuest();
                var quest = questManager.questCollection.FindQuestById(valueTemp);
                var task = quest.Tasks[0];
                var storyTask = extendedQuestManager.StoryTasks.getStoryTaskByTaskId(task.Id);
                // The play methods read the scene to play from this field, so this assignment is
                // what selects it.
                cutsceneNameEnter.text = storyTask.PostSceneId;

                if (workLocalToggle.isOn)
                {
                    OnClickPlayLocalCutscnene();
                }
                else
                {
                    OnClickPlayCutscnene();
                }
            }
        }
        catch (System.Exception ex)
        {
            Debug.LogException(ex);
        }
    }

    /// <summary>
    /// Works like OnProgressGetPost but plays the first task's pre-scene id.
    /// </summary>
    void OnProgressGetPre()
    {
        try
        {
            int valueTemp;
            bool parsed = int.TryParse(questId.text, out valueTemp);
            if (parsed)
            {
                OnProgressToQuest();
                var quest = questManager.questCollection.FindQuestById(valueTemp);
                var task = quest.Tasks[0];
                var storyTask = extendedQuestManager.StoryTasks.getStoryTaskByTaskId(task.Id);
                cutsceneNameEnter.text = storyTask.PreSceneId;

                if (workLocalToggle.isOn)
                {
                    OnClickPlayLocalCutscnene();
                }
                else
                {
                    OnClickPlayCutscnene();
                }
            }
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
        }
    }

    /// <summary>
    /// Loads each area in the manager's list; Start calls it only once area data is ready.
    /// </summary>
    void PrepareAreas()
    {
        foreach (AreaData areaData in areaDataManager.GetAreaList())
        {
            areaLoader.LoadArea(areaData);
        }
    }

    public void OnClickLoadCutsceneEditor()
    {
        SceneManager.LoadScene("CutsceneEditorSceneFixed");
    }

    /// <summary>
    /// The cutscene manager's object is destroyed immediately, before the test scene is requested
    /// again.
    /// </summary>
    public void OnClickReloadScene()
    {
        DestroyImmediate(cutsceneManager.gameObject);
        SceneManager.LoadScene("CutsceneTestScene");
    }

    /// <summary>
    /// Plays the named cutscene from locally held data, and an empty field does nothing. Characters
    /// are removed before playback, and the play buttons stay disabled until playback's Then
    /// callback runs.
    /// </summary>
    void OnClickPlayLocalCutscnene()
    {
        if (string.IsNullOrEmpty(cutsceneNameEnter.text))
        {
            return;
        }

        characterManager.DestroyAllCharactersImmediate();

        SetButtonsInteractable(false);

        cutsceneManager.PlayCutsceneByName(cutsceneNameEnter.text).Then(() =>
        {
            SetButtonsInteractable(true);
        });
    }

    /// <summary>
    /// The server query depends on whether the field parses as an integer: "42" is requested as id
    /// "42", "intro" as name "intro". Buttons are disabled until playback ends, or until the
    /// request fails; a failure logs the error and re-enables them at once.
    /// </summary>
    public void OnClickPlayCutscnene()
    {
        if (string.IsNullOrEmpty(cutsceneNameEnter.text))
        {
            return;
        }

        int valueTemp;
        bool parsed = int.TryParse(cutsceneNameEnter.text, out valueTemp);

        string paramName;

        if (parsed)
        {
            paramName = "id";
        }
        else
        {
            paramName = "name";
        }

        string searchKey = cutsceneNameEnter.text;

        SetButtonsInteractable(false);

        _cutsceneApiRequester.Read(paramName, searchKey, (cutsceneData) =>
        {
            // Characters are cleared only after data has arrived, so a failed request leaves the
            // current characters in place.
            characterManager.DestroyAllCharactersImmediate();
            cutsceneManager.PlayCutSceneByData(cutsceneData).Then(() =>
            {
                SetButtonsInteractable(true);
            });
        }, (errorString) =>
        {
            SetButtonsInteractable(true);
            Debug.LogError(errorString);
        });
    }

    /// <summary>
    /// Reads the clipboard as a JSON array of cutscene commands. Malformed JSON is logged, and the
    /// method returns before anything is cleared or disabled.
    /// </summary>
    void OnClickPlayRaw()
    {
        List<CutsceneCommandData> result;
        try
        {
            result = JsonConvert.DeserializeObject<List<CutsceneCommandData>>(GUIUtility.systemCopyBuffer);
        }
        catch (Exception ex)
        {
            Debug.LogError(ex);
            return;
        }

        // Wrapping the commands in a CutsceneData with id -1 and the clipboard name lets them run
        // through the same data-based playback path as server cutscenes.
        var cutscene = new CutsceneData(-1, "SystemCopyBuffer");
        cutscene.data = result;

        characterManager.DestroyAllCharactersImmediate();

        SetButtonsInteractable(false);
        cutsceneManager.PlayCutSceneByData(cutscene).Then(() =>
        {
            SetButtonsInteractable(true);
        });
    }

    /// <summary>
    /// Called with false when playback starts and with true from each completion or error callback.
    /// </summary>
    void SetButtonsInteractable(bool value)
    {
        cameraController.SetUserInteraction(value);

        playServerCutsceneButton.interactable = value;
        playLocalCutsceneButton.interactable = value;
        playRawButton.interactable = value;
    }

    /// <summary>
    /// Requests ids 814 down to 797, 18 requests in all, without waiting between them, so responses
    /// may log in any order. Each callback captures its own index string, so every log line names
    /// its own id.
    /// </summary>
    public void ValidateCutscenes()
    {
        for (int iter = 814; iter >= 797; iter--)
        {
            string index = iter.ToString();
            _cutsceneApiRequester.Read("id", index, (cutsceneData) =>
            {
                Debug.Log(index + " done");
            }, (errorString) =>
            {
                Debug.LogError(index + errorString);
            });
        }
    }

    /// <summary>
    /// Issues a create request for every locally held cutscene back to back; results are only
    /// logged.
    /// </summary>
    void SendAllDataToPanelAsCreate()
    {
        foreach (CutsceneData cutsceneData in cutsceneManager.GetCutsceneDataList())
        {
            _cutsceneApiRequester.Create(cutsceneData, (createdCutsceneData) =>
            {
                Debug.Log(createdCutsceneData);
            }, (errorString) =>
            {
                Debug.LogError(errorString);
            });
        }
    }

    /// <summary>
    /// Same as the create loop, but sends update requests.
    /// </summary>
    void SendAllDataToPanelAsUpdate()
    {
        foreach (CutsceneData cutsceneData in cutsceneManager.GetCutsceneDataList())
        {
            _cutsceneApiRequester.Update(cutsceneData, (updatedCutsceneData) =>
            {
                Debug.Log(updatedCutsceneData);
            }, (errorString) =>
            {
                Debug.LogError(errorString);
            });
        }
    }

    /// <summary>
    /// Cutscenes with at least one command are updated, while those with an empty command list are
    /// deleted by id; a cutscene with 0 commands is removed from the server.
    /// </summary>
    void SendAllDataToPanelAsUpdateOrDeleteIfEmpty()
    {
        foreach (CutsceneData cutsceneData in cutsceneManager.GetCutsceneDataList())
        {
            if (cutsceneData.data.Count > 0)
            {
                _cutsceneApiRequester.Update(cutsceneData, (updatedCutsceneData) =>
                {
                    Debug.Log(updatedCutsceneData);
                }, (errorString) =>
                {
                    Debug.LogError(errorString);
                });

            }
            else
            {
                _cutsceneApiRequester.Delete(cutsceneData.id, (x) =>
                {
                    Debug.Log(x);
                }, (y) =>
                {
                    Debug.LogError(y);
                });
            }
        }
    }
}
