/*
 * Blocks item interaction during cutscenes. A started signal disables interaction under the
 * "CutScene" key, and any other cutscene signal re-enables it. The subscription runs from
 * Initialize to Dispose.
 */
using System;
using Zenject;

public class ItemInteractionCutsceneListener : IInitializable, IDisposable
{
    [Inject] private SignalBus _signalBus;
    [Inject] private ItemInteractionManager _itemInteractionManager;

    public void Initialize()
    {
        _signalBus.Subscribe<CutsceneSignal>(OnCutsceneCallback);
    }

    public void Dispose()
    {
        _signalBus.TryUnsubscribe<CutsceneSignal>(OnCutsceneCallback);
    }

    private void OnCutsceneCallback(CutsceneSignal data)
    {
        if (data.IsStarted)
        {
            _itemInteractionManager.DisableInteraction("CutScene");
        }
        else
        {
            _itemInteractionManager.EnableInteraction("CutScene");
        }
    }
}
