/*
 * Keeps goods as amounts per type and subtype, with one handler per stored type deciding whether a
 * change is allowed and what amount it leaves. Initialization registers the score and booster
 * handlers and then loads the saved maps. Process reads the current amount, asks the handler to
 * validate and clamp it, stores and saves the result, logs the difference, and then calls the
 * handler back and raises the event. Timed exchanges skip the stored maps and go to the unlimited
 * manager. Saved maps use string keys, and ToValues and ToSaved convert them in both directions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.calnero.managers.exchangeManager;
using FluxCore.DataGenerator;
using UnityEngine;
using Zenject;

namespace com.calnero.managers.inventoryManager
{
    /// <summary>
    /// Holds the player's counted goods: scores (coins, stars, lives, event scores) and boosters,
    /// kept in the saved section "Inventory". Process applies an exchange through the handler of
    /// its type, refusing it (false) when the handler does not allow it, e.g. spending more coins
    /// than held. Timed (unlimited) exchanges go to UnlimitedTypeManager.
    /// </summary>
    public class InventoryManager : ZenjectBaseManager<InventoryManager>
    {
        /// <summary>
        /// LoadData and SaveData both read and write the score and booster maps under this one key.
        /// </summary>
        public const string DataKey = "Inventory";
        /// <summary>
        /// Written on load only when the saved scores hold no life entry.
        /// </summary>
        public const int StartLives = 5;

        [Inject] private DataManager _dataManager;
        [InjectOptional] private LogManager _logManager;
        [InjectOptional] private MockScoreManager _mockScoreManager;
        [InjectOptional] private UnlimitedTypeManager _unlimitedTypeManager;

        /// <summary>
        /// Raised after every applied exchange, with that exchange.
        /// </summary>
        public event Action<ExchangeData> OnInventoryProcess;

        /// <summary>
        /// Holds one handler per type; registering a second handler for the same type replaces the
        /// first.
        /// </summary>
        private readonly Dictionary<ExchangeType, IInventoryHandler> _handlers = new Dictionary<ExchangeType, IInventoryHandler>();
        /// <summary>
        /// Amounts by type, then by subtype. A subtype that has no entry reads as 0 through
        /// GetValue.
        /// </summary>
        private readonly Dictionary<ExchangeType, Dictionary<int, int>> _values = new Dictionary<ExchangeType, Dictionary<int, int>>();

        protected override bool IsUseAssetLoader
        {
            get { return false; }
        }

        protected override bool CanInitialize()
        {
            // DataManager must be ready because InitializeManager loads from it straight away.
            return base.CanInitialize() && _dataManager.IsReady();
        }

        protected override IEnumerator InitializeManager()
        {
            // Handlers are registered before LoadData, so a type without a handler has no map and
            // Process refuses it.
            AddHandler(new ScoreInventoryHandler());
            AddHandler(new BoosterInventoryHandler());
            LoadData();
            SetManagerReady();
            yield break;
        }

        private void AddHandler(IInventoryHandler handler)
        {
            // A replaced handler keeps the existing amount map, so the amounts already held are
            // not lost.
            _handlers[handler.Type] = handler;
            if (!_values.ContainsKey(handler.Type))
            {
                _values[handler.Type] = new Dictionary<int, int>();
            }
        }

        public IInventoryHandler GetHandler(ExchangeType type)
        {
            IInventoryHandler handler;
            // An unregistered type gives null, and Process then logs an error and refuses the
            // exchange.
            return _handlers.TryGetValue(type, out handler) ? handler : null;
        }

        /// <summary>
        /// The held amount; for a timed type, the seconds left.
        /// </summary>
        public int GetValue(ExchangeType type, int subType)
        {
            if (type == ExchangeType.UnlimitedType)
            {
                // A negative remaining time reads as 0, and with no timed manager every timed
                // subtype reads 0.
                return _unlimitedTypeManager != null ? Math.Max(0, _unlimitedTypeManager.GetRemainingTime((UnlimitedType)subType)) : 0;
            }
            Dictionary<int, int> values;
            int value;
            // A missing type or subtype gives 0, so the first exchange of a new subtype starts
            // from 0.
            if (_values.TryGetValue(type, out values) && values.TryGetValue(subType, out value))
            {
                return value;
            }
            return 0;
        }

        public bool Process(ExchangeData exchange, int reasonId = 0, int reasonItemId = 0, Dictionary<string, object> extras = null)
        {
            if (exchange == null)
            {
                return false;
            }
            // Timed exchanges never touch _values or the saved section. The event is raised only
            // when activation succeeds.
            if (exchange.Type == ExchangeType.UnlimitedType)
            {
                if (_unlimitedTypeManager == null || exchange.Value <= 0)
                {
                    return false;
                }
                var activated = _unlimitedTypeManager.Activate((UnlimitedType)exchange.SubType, exchange.Value, reasonId, reasonItemId);
                if (activated && OnInventoryProcess != null)
                {
                    OnInventoryProcess(exchange);
                }
                return activated;
            }

            var handler = GetHandler(exchange.Type);
            if (handler == null)
            {
                Debug.LogError("InventoryManager: no handler for " + exchange);
                return false;
            }
            // A refused exchange changes nothing: no amount is stored, no save happens and no
            // event is raised.
            var current = GetValue(exchange.Type, exchange.SubType);
            if (!handler.IsValid(current, exchange, reasonId, reasonItemId))
            {
                return false;
            }
            var total = handler.Clamp(current, exchange, reasonId, reasonItemId);
            // The map is there because AddHandler created one for every handler type, and LoadData
            // replaced only the score and booster maps.
            _values[exchange.Type][exchange.SubType] = total;
            Save();

            if (_logManager != null)
            {
                // The logged change is total minus current: with 50 held and Clamp returning 30,
                // the log gets -20 and 30. The level is 0 when the mock score manager is absent.
                _logManager.logDiff(reasonId, handler.GetDiffType(exchange.SubType), total - current, total,
                    _mockScoreManager != null ? _mockScoreManager.GetLevel() : 0, reasonItemId);
            }
            // The amount is stored before the callback and the event, so a listener that calls
            // GetValue reads the new total.
            handler.OnProcessed(total, exchange, reasonId, reasonItemId);
            if (OnInventoryProcess != null)
            {
                OnInventoryProcess(exchange);
            }
            return true;
        }

        /// <summary>
        /// A player with no saved lives yet starts with full lives.
        /// </summary>
        protected override void LoadData()
        {
            // GetData may give null for a new player, and ToValues then returns empty maps.
            var data = _dataManager.GetData<FluxInventoryData>(DataKey);
            _values[ExchangeType.SCORE] = ToValues(data != null ? data.Score : null);
            _values[ExchangeType.BOOSTER] = ToValues(data != null ? data.Booster : null);
            // Saved keys are subtype numbers written as strings, the same form ToSaved produces,
            // so the life entry is looked up by its number as text.
            if (data == null || !data.Score.ContainsKey(((int)ScoreType.LIFE).ToString()))
            {
                _values[ExchangeType.SCORE][(int)ScoreType.LIFE] = StartLives;
                // Saved at once, so the starting lives are kept even if no exchange follows.
                Save();
            }
        }

        protected override void SaveData(bool isImmediate = false)
        {
            // The stored object is reused when there is one, so only its Score and Booster maps
            // are replaced.
            var data = _dataManager.GetData<FluxInventoryData>(DataKey) ?? new FluxInventoryData();
            data.Score = ToSaved(_values[ExchangeType.SCORE]);
            data.Booster = ToSaved(_values[ExchangeType.BOOSTER]);
            _dataManager.SetData(DataKey, data);
        }

        /// <summary>
        /// A null map gives an empty one, and keys that do not parse as integers are dropped.
        /// </summary>
        private static Dictionary<int, int> ToValues(Dictionary<string, int> saved)
        {
            var values = new Dictionary<int, int>();
            if (saved != null)
            {
                foreach (var pair in saved)
                {
                    int subType;
                    if (int.TryParse(pair.Key, out subType))
                    {
                        values[subType] = pair.Value;
                    }
                }
            }
            return values;
        }

        /// <summary>
        /// Does the reverse of ToValues: subtype 3 is written under the key "3".
        /// </summary>
        private static Dictionary<string, int> ToSaved(Dictionary<int, int> values)
        {
            var saved = new Dictionary<string, int>();
            foreach (var pair in values)
            {
                saved[pair.Key.ToString()] = pair.Value;
            }
            return saved;
        }
    }
}
