/*
 * SetCheat is the entry point: it records this view with CheatArgumentHelper, injects the cheat
 * from the scene's container through CheatManager, runs Prepare and builds one view per argument
 * from the prefab that matches its type. RefreshView compares the arguments on display with the
 * cheat's dictionary and rebuilds everything on any difference, otherwise it lets each view redraw
 * its value. The Apply button runs ApplyCheat on whichever cheat is held when it is clicked.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace com.calnero.managers.cheatManager
{
    /// <summary>
    /// The right side of the cheat popup: the picked cheat's name, one view per argument (by the
    /// argument's type) and the Apply button that runs the cheat.
    /// </summary>
    public class CheatView : MonoBehaviour
    {
        [SerializeField] private Text CheatNameLabel;
        [SerializeField] private Transform ArgumentContainer;
        [SerializeField] private Button ApplyButton;
        [SerializeField] private CheatArgumentViewInt IntArgumentPrefab;
        [SerializeField] private CheatArgumentViewFloat FloatArgumentPrefab;
        [SerializeField] private CheatArgumentViewString StringArgumentPrefab;
        [SerializeField] private CheatArgumentViewBool BoolArgumentPrefab;
        [SerializeField] private CheatArgumentViewButton ButtonArgumentPrefab;
        [SerializeField] private CheatArgumentViewDropdown DropdownArgumentPrefab;
        [SerializeField] private CheatArgumentViewInfo InfoArgumentPrefab;

        /// <summary>
        /// Both are optional: without a CheatManager the cheat is not injected at all and Prepare
        /// runs directly.
        /// </summary>
        [InjectOptional] private DiContainer _container;
        [InjectOptional] private CheatManager _cheatManager;

        private BaseCheat _cheat;
        /// <summary>
        /// Holds only the views actually created, whereas _shownArguments holds every argument in
        /// order, even those with no view, so the two lists can differ in length.
        /// </summary>
        private readonly List<MonoBehaviour> _argumentViews = new List<MonoBehaviour>();
        private readonly List<CheatArgumentBase> _shownArguments = new List<CheatArgumentBase>();

        public BaseCheat Cheat
        {
            get { return _cheat; }
        }

        private void Start()
        {
            if (ApplyButton != null)
            {
                // Apply reads _cheat at click time, so SetCheat may run before or after Start.
                ApplyButton.onClick.AddListener(Apply);
            }
        }

        public void SetCheat(BaseCheat cheat)
        {
            _cheat = cheat;
            // Set before injection and Prepare, so helper calls made while the cheat fills its
            // arguments reach this view.
            CheatArgumentHelper.CurrentCheatView = this;
            if (CheatNameLabel != null)
            {
                CheatNameLabel.text = cheat.GetCheatName();
            }
            // When injection fails, the cheat is dropped so Apply does nothing, and BuildViews
            // clears the old argument views; the name label still shows the refused cheat, and
            // Prepare is not run.
            if (_cheatManager != null && !_cheatManager.InjectCheat(cheat, _container))
            {
                _cheat = null;
                BuildViews();
                return;
            }
            cheat.Prepare();
            BuildViews();
        }

        public void Apply()
        {
            if (_cheat != null)
            {
                _cheat.ApplyCheat();
            }
        }

        /// <summary>
        /// Redraws the argument values; arguments added or removed since get new views.
        /// </summary>
        public void RefreshView()
        {
            if (_cheat == null)
            {
                return;
            }
            // Compares in order with the arguments' default equality, so an added, removed or
            // reordered argument rebuilds all views rather than patching them.
            if (!_shownArguments.SequenceEqual(_cheat.argumentDictionary.Values))
            {
                BuildViews();
                return;
            }
            // Each created view is cast to IArgumentView here, so every argument prefab type must
            // implement it.
            foreach (var view in _argumentViews)
            {
                ((IArgumentView)view).RefreshView();
            }
        }

        private void BuildViews()
        {
            foreach (var view in _argumentViews)
            {
                // Destroy takes effect at the end of the frame; the lists are cleared at once, so
                // the old objects are no longer tracked.
                Destroy(view.gameObject);
            }
            _argumentViews.Clear();
            _shownArguments.Clear();
            if (_cheat == null)
            {
                return;
            }
            // Views are created in the order the dictionary enumerates its values, the same order
            // RefreshView compares against.
            foreach (var argument in _cheat.argumentDictionary.Values)
            {
                _shownArguments.Add(argument);
                var view = CreateView(argument);
                if (view != null)
                {
                    _argumentViews.Add(view);
                }
            }
        }

        /// <summary>
        /// Types are tested in this order and the first match wins, so a subclass of one argument
        /// type gets that type's view. An unknown type or a missing prefab yields null; the
        /// argument is still recorded but has no view.
        /// </summary>
        private MonoBehaviour CreateView(CheatArgumentBase argument)
        {
            if (argument is CheatArgumentInt)
            {
                var view = Create(IntArgumentPrefab);
                if (view != null) view.SetTarget((CheatArgumentInt)argument);
                return view;
            }
            if (argument is CheatArgumentFloat)
            {
                var view = Create(FloatArgumentPrefab);
                if (view != null) view.SetTarget((CheatArgumentFloat)argument);
                return view;
            }
            if (argument is CheatArgumentString)
            {
                var view = Create(StringArgumentPrefab);
                if (view != null) view.SetTarget((CheatArgumentString)argument);
                return view;
            }
            if (argument is CheatArgumentBool)
            {
                var view = Create(BoolArgumentPrefab);
                if (view != null) view.SetTarget((CheatArgumentBool)argument);
                return view;
            }
            if (argument is CheatArgumentButton)
            {
                var view = Create(ButtonArgumentPrefab);
                if (view != null) view.SetTarget((CheatArgumentButton)argument);
                return view;
            }
            if (argument is CheatArgumentDropdown)
            {
                var view = Create(DropdownArgumentPrefab);
                if (view != null) view.SetTarget((CheatArgumentDropdown)argument);
                return view;
            }
            if (argument is CheatArgumentInfo)
            {
                var view = Create(InfoArgumentPrefab);
                if (view != null) view.SetTarget((CheatArgumentInfo)argument);
                return view;
            }
            return null;
        }

        private TView Create<TView>(TView prefab) where TView : MonoBehaviour
        {
            if (prefab == null)
            {
                return null;
            }
            // Without an assigned container the views are parented to this object's own transform.
            return Instantiate(prefab, ArgumentContainer != null ? ArgumentContainer : transform);
        }
    }
}
