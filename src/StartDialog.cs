/*
 * Starts a dialog from its id and completes only when a DialogSignal reports that the dialog is no
 * longer started. If the first speech has a phone active, one character is put on the phone and
 * the dialog starts after a 3.33-second delay. Otherwise every distinct speaker is gathered, the
 * command waits until none of them is moving, and they are turned to face before the dialog
 * starts.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Zenject;
using RSG;
using System.Linq;

public class StartDialog : CutsceneCommand, INotSkipableCommand
{
    [Inject] private DialogManager _dialogManager;
    [Inject] private CharacterManager _characterManager;
    [Inject] private CharacterInfoManager _characterInfoManager;
    [Inject] private SceneResourceHolder _sceneResourceHolder;
    [Inject] private SignalBus _signalBus;

    private string _dialogId;
    private Sequence _callSequence;
    private List<Character> _characterControlList;

    public override void Execute()
    {
        // Subscribed before the dialog starts so the end signal cannot be missed. Complete removes
        // the subscription.
        _signalBus.Subscribe<DialogSignal>(OnDialog);

        Dialog dialog = _dialogManager.Dialogs.GetDialogById(_dialogId);

        if (dialog.speechs[0].IsPhoneActive)
        {

            CharacterPhoneCallOnDialog meg = _characterManager.CreateOrGetCharacter("Meg")
                .GetComponent<CharacterPhoneCallOnDialog>();

            meg.SetPhoneState(true);
            
            // Skip completes this sequence early; DOTween then fires OnComplete, so a skipped call
            // starts the dialog at once.
            _callSequence = DOTween.Sequence().AppendInterval(3.33f).OnComplete(() =>
            {
                _dialogManager.StartDialog(_dialogId);
            });
        }
        else
        {
            _characterControlList = GetCharacterList();

            WaitUntilStop().Done(() =>
            {
                // A single speaker who is not sitting rotates to (0,135) and the dialog starts
                // when the rotation finishes. A sitting speaker starts it immediately.
                if (_characterControlList.Count == 1)
                {
                    if (!_characterControlList[0].GetComponent<CharacterAI>().IsSitting())
                    {
                        _characterControlList[0].RotateTo(new Vector3(0, 135), () =>
                        {
                            _dialogManager.StartDialog(_dialogId);
                        });
                    }
                    else
                    {
                        _dialogManager.StartDialog(_dialogId);
                    }
                }
                else
                {
                    // Speakers face the average of their positions. For example, two speakers at
                    // (0,0,0) and (2,0,4) both look at (1,0,2). Sitting speakers are left as they
                    // are.
                    Vector3 targetPos = new Vector3();
                    for (int i = 0; i < _characterControlList.Count; i++)
                    {
                        targetPos += _characterControlList[i].transform.position;
                    }

                    targetPos /= _characterControlList.Count;

                    for (int i = 0; i < _characterControlList.Count; i++)
                    {
                        var ai = _characterControlList[i].GetComponent<CharacterAI>();
                        if (ai.IsSitting()) continue;
                        
                        _characterControlList[i].LookAt(targetPos);
                    }

                    _dialogManager.StartDialog(_dialogId);
                }
            });
        }
    }

    /// <summary>
    /// Resolves once every gathered speaker has stopped moving. Setting the cutscene to Skip mode
    /// also satisfies the check, so skipping releases the wait.
    /// </summary>
    private IPromise WaitUntilStop()
    {
        return _sceneResourceHolder.Hud.Hud.PromiseTimer.WaitUntil(timeData =>
            (_characterControlList.All(characterControl => !characterControl.IsMoving ||
                                                           cutscene.ExecutionMode == ExecutionMode.Skip)));
    }

    /// <summary>
    /// Speaker ids are deduplicated across all speeches in first-seen order. CreateOrGetCharacter
    /// may create a character that is not in the scene yet.
    /// </summary>
    private List<Character> GetCharacterList()
    {
        List<string> characterIdList = new List<string>();
        List<Character> characterList = new List<Character>();

        foreach (var speech in _dialogManager.Dialogs.GetDialogById(_dialogId).speechs)
        {
            for (int i = 0; i < speech.speakersList.Count; i++)
            {
                string speakerId = speech.speakersList[i].speakerId;
                if (!characterIdList.Contains(speakerId))
                {
                    characterIdList.Add(speakerId);
                    string characterTemplateName = _characterInfoManager.GetCharacterById(speakerId).TemplateName;
                    characterList.Add(_characterManager.CreateOrGetCharacter(characterTemplateName));
                }
            }
        }

        return characterList;
    }

    /// <summary>
    /// TryUnsubscribe does not fail when there is no subscription, so this is fine on paths where
    /// Execute never subscribed.
    /// </summary>
    public override void Complete()
    {
        _signalBus.TryUnsubscribe<DialogSignal>(OnDialog);
        base.Complete();
    }

    private void OnDialog(DialogSignal dialogSignal)
    {
        if (!dialogSignal.IsStarted)
        {
            Complete();
        }
    }

    /// <summary>
    /// Completes without showing the dialog.
    /// </summary>
    public override void ExecuteInstant()
    {
        Complete();
    }

    public override void Skip()
    {
        cutscene.ExecutionMode = ExecutionMode.Skip;
        if (_callSequence != null && _callSequence.IsPlaying())
        {
            _callSequence.Complete();
        }
    }

    public override void ProcessCommandData()
    {
        _dialogId = commandData.GetParam("DialogId");
    }
}
