/*
 * Holds the data selection lock while a cutscene runs. A start signal adds the "Cutscene" key and
 * an end signal removes it, so conflict popups wait until the cutscene ends.
 */
using System;
using Zenject;

public class DataSelectionCutsceneListener : IInitializable, IDisposable
{
    // Inject
    [Inject] private SignalBus _signalBus;
    [Inject] private DataSelectionController _dataSelectionController;

    public void Initialize()
    {
        _signalBus.Subscribe<CutsceneSignal>(OnCutsceneSignal);
    }

    public void Dispose()
    {
       _signalBus.TryUnsubscribe<CutsceneSignal>(OnCutsceneSignal);
    }

    private void OnCutsceneSignal(CutsceneSignal data)
    {
        if (data.IsStarted)
        {
            _dataSelectionController.Lock("Cutscene");
        }
        else
        {
            _dataSelectionController.Unlock("Cutscene");
        }
    }
}
