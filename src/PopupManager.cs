using System;
using System.Collections.Generic;
using System.Linq;
using com.calnero.sounds;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

/// <summary>
/// Opens popups from PopupPrefabManager's prefabs on the scene's main canvas and closes them
/// (a popup runs its data's callback itself when it closes). Queued popups wait, highest priority
/// first, until no popup is open and no queue lock is held.
/// </summary>
public class PopupManager : MonoBehaviour
{
    public const string MainCanvasName = "MainCanvas";
    public const string ContainerName = "PopupContainer";
    public const string BlockerPrefabName = "BackgroundBlocker";

    public static class Priotiy
    {
        public const int VeryHigh = 1500;
    }

    private class QueuedPopup
    {
        public Type Type;
        public PopupData Data;
        public int Order;
    }

    [Inject] private PopupPrefabManager _popupPrefabManager;
    [Inject] private SoundManager _soundManager;
    [Inject] private DiContainer _container;

    /// <summary>
    /// The current scene's container, which popups are made from when set (see
    /// PopupSceneContainer); else the app-wide one.
    /// </summary>
    private DiContainer _sceneContainer;

    private readonly List<BasePopup> _openPopups = new List<BasePopup>();
    private readonly List<QueuedPopup> _queue = new List<QueuedPopup>();
    private readonly HashSet<string> _queueLocks = new HashSet<string>();
    private readonly HashSet<BasePopup> _hiding = new HashSet<BasePopup>();
    private int _queueOrder;

    private Transform _defaultCanvas;
    private Transform _defaultContainer;
    private BackgroundBlocker _blocker;

    public Transform DefaultCanvas
    {
        get
        {
            UpdatePopupCanvas(false);
            return _defaultCanvas;
        }
    }

    public Transform DefaultContainer
    {
        get
        {
            UpdatePopupCanvas(false);
            return _defaultContainer;
        }
    }

    /// <summary>
    /// The top popup that is not closing.
    /// </summary>
    public BasePopup CurrentPopup
    {
        get
        {
            RemoveDestroyed();
            return _openPopups.LastOrDefault(p => !p.IsClosing);
        }
    }

    public void SetSceneContainer(DiContainer container)
    {
        _sceneContainer = container;
    }

    public void ClearSceneContainer(DiContainer container)
    {
        if (_sceneContainer == container)
        {
            _sceneContainer = null;
        }
    }

    /// <summary>
    /// Popups can be shown once the scene's main canvas is there.
    /// </summary>
    public bool IsReady()
    {
        return _defaultCanvas != null || GameObject.Find(MainCanvasName) != null;
    }

    public T Show<T>(PopupData data = null) where T : BasePopup
    {
        return (T)Show(typeof(T), data);
    }

    public T Show<T>(Action callback, params object[] parameters) where T : BasePopup
    {
        return Show<T>(new PopupData(callback, parameters.ToList()));
    }

    public void Queue<T>(int priority = 0, Action callback = null, params object[] parameters) where T : BasePopup
    {
        Queue<T>(new PopupData(callback, parameters.ToList()) { QueuePriority = priority });
    }

    public void Queue<T>(PopupData data) where T : BasePopup
    {
        _queue.Add(new QueuedPopup { Type = typeof(T), Data = data, Order = _queueOrder++ });
        ShowNextInQueue();
    }

    public bool IsInQueue<T>() where T : BasePopup
    {
        return _queue.Any(q => q.Type == typeof(T));
    }

    public void ClearQueue()
    {
        _queue.Clear();
    }

    public void AddQueueLock(string key)
    {
        _queueLocks.Add(key);
    }

    public void RemoveQueueLock(string key)
    {
        _queueLocks.Remove(key);
        ShowNextInQueue();
    }

    public void Hide<T>(Action callback = null) where T : BasePopup
    {
        Hide(GetActivePopup<T>(), callback);
    }

    public void Hide(BasePopup popup, Action callback = null)
    {
        if (popup == null || popup.IsClosing)
        {
            return;
        }

        // A closing popup no longer counts as open: the blocker and the queue move on while it
        // plays its hide animation.
        _hiding.Add(popup);
        popup.OnClose();
        UpdateBlocker();
        ShowNextInQueue();

        popup.PlayHideAnimation(() =>
        {
            _hiding.Remove(popup);
            _openPopups.Remove(popup);
            Destroy(popup.gameObject);
            UpdateBlocker();

            if (callback != null) callback();
        });
    }

    public bool IsOpen<T>() where T : BasePopup
    {
        return GetActivePopup<T>() != null;
    }

    public bool IsAnyPopupOpen()
    {
        return CurrentPopup != null;
    }

    public T GetActivePopup<T>() where T : BasePopup
    {
        RemoveDestroyed();
        for (int i = _openPopups.Count - 1; i >= 0; i--)
        {
            var popup = _openPopups[i] as T;
            if (popup != null && !popup.IsClosing)
            {
                return popup;
            }
        }

        return null;
    }

    /// <summary>
    /// Loads the popup's prefab ahead of time so the first Show does not wait for it.
    /// </summary>
    public void EnsureLoaded<T>() where T : BasePopup
    {
        _popupPrefabManager.GetPrefab(typeof(T).Name);
    }

    /// <summary>
    /// Called when a popup was destroyed without Hide: forgets it and carries on with the queue.
    /// </summary>
    public void RestoreState()
    {
        // A popup destroyed without Hide has closed itself in its OnDestroy but is not being hidden.
        _openPopups.RemoveAll(p => p != null && p.IsClosing && !_hiding.Contains(p));
        RemoveDestroyed();
        UpdateBlocker();
        ShowNextInQueue();
    }

    /// <summary>
    /// Finds the scene's main canvas again; without force only when the old one is gone, e.g.
    /// after a scene change.
    /// </summary>
    public void UpdatePopupCanvas(bool force)
    {
        if (!force && _defaultCanvas != null && _defaultContainer != null)
        {
            return;
        }

        var canvas = GameObject.Find(MainCanvasName);
        if (canvas == null)
        {
            canvas = new GameObject(MainCanvasName);
        }

        _defaultCanvas = canvas.transform;
        _defaultContainer = _defaultCanvas.Find(ContainerName);
        if (_defaultContainer == null)
        {
            var container = new GameObject(ContainerName);
            container.transform.SetParent(_defaultCanvas, false);
            _defaultContainer = container.transform;
        }

        _blocker = _defaultContainer.GetComponentInChildren<BackgroundBlocker>(true);
        if (_blocker == null)
        {
            var prefab = _popupPrefabManager.GetPrefab(BlockerPrefabName);
            if (prefab != null)
            {
                var blockerObject = _container.InstantiatePrefab(prefab, _defaultContainer);
                blockerObject.name = BlockerPrefabName;
                _blocker = blockerObject.GetComponent<BackgroundBlocker>();
                if (_blocker == null)
                {
                    Destroy(blockerObject);
                }
            }
        }

        if (_blocker != null)
        {
            _blocker.Init(this);
        }

        UpdateBlocker();
    }

    public void SetBlockerInvisible()
    {
        if (_blocker != null)
        {
            _blocker.SetInvisible();
        }
    }

    public void OnPointerDownToBlocker(PointerEventData eventData)
    {
        var popup = CurrentPopup;
        if (popup != null && !popup.IsClosing)
        {
            popup.OnOutsideClick();
        }
    }

    private BasePopup Show(Type type, PopupData data)
    {
        UpdatePopupCanvas(false);
        var container = _sceneContainer ?? _container;

        // The copy is made inactive so that the popup has its manager and data before its Awake
        // and OnEnable run.
        var prefab = _popupPrefabManager.GetPrefab(type.Name);
        GameObject instance;
        if (prefab != null)
        {
            bool prefabActive = prefab.activeSelf;
            prefab.SetActive(false);
            try
            {
                instance = container.InstantiatePrefab(prefab, _defaultContainer);
            }
            finally
            {
                prefab.SetActive(prefabActive);
            }
        }
        else
        {
            instance = new GameObject(type.Name);
            instance.SetActive(false);
            instance.transform.SetParent(_defaultContainer, false);
        }

        instance.name = type.Name;
        var popup = instance.GetComponent(type) as BasePopup;
        if (popup == null)
        {
            popup = (BasePopup)instance.AddComponent(type);
            container.Inject(popup);
        }

        popup.PopupManager = this;
        popup.SoundManager = _soundManager;
        popup.Data = data ?? new PopupData();
        popup.Data.Name = type.Name;
        instance.SetActive(true);

        _openPopups.Add(popup);
        UpdateBlocker();
        popup.PlayShowAnimation();

        return popup;
    }

    private void ShowNextInQueue()
    {
        if (_queue.Count == 0 || _queueLocks.Count > 0 || IsAnyPopupOpen())
        {
            return;
        }

        var next = _queue.OrderByDescending(q => q.Data.QueuePriority).ThenBy(q => q.Order).First();
        _queue.Remove(next);
        Show(next.Type, next.Data);
    }

    private void RemoveDestroyed()
    {
        _openPopups.RemoveAll(p => p == null);
    }

    /// <summary>
    /// The blocker shows while any popup is open and sits right under the top popup.
    /// </summary>
    private void UpdateBlocker()
    {
        if (_blocker == null)
        {
            return;
        }

        RemoveDestroyed();
        var top = _openPopups.LastOrDefault(p => !p.IsClosing);
        _blocker.gameObject.SetActive(top != null);
        if (top != null)
        {
            _blocker.SetVisible();
            _blocker.transform.SetSiblingIndex(Mathf.Max(0, top.transform.GetSiblingIndex() - 1));
        }
    }
}
