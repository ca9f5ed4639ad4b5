/*
 * Startup waits until the three injected handlers are ready, maps each one by its own Type, then
 * loads commits left in PlayerPrefs, replays them and saves the emptied list. CommitExchange
 * checks validity and appends to the pending list, which is written out as JSON on every change.
 * SubmitExchange takes the matching pending entry by reference and applies it with the reasons
 * stored at commit time. Exchange objects already applied are remembered, so submitting the same
 * object again is refused until it is committed anew.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using UnityEngine;
using Zenject;

namespace com.calnero.managers.exchangeManager
{
    /// <summary>
    /// Gives and takes the player's goods through the handler of each exchange type. A reward is
    /// first committed (recorded, so it is not lost if the game closes before it is shown) and
    /// later submitted, which applies it; a commit never submitted is applied at the next start.
    /// </summary>
    public class ExchangeManager : ZenjectBaseManager<ExchangeManager>
    {
        /// <summary>
        /// PlayerPrefs key of the JSON list of commits not yet submitted.
        /// </summary>
        public const string PendingKey = "ExchangeManager.Pending";

        [Inject] private ScoreExchangeHandler _scoreExchangeHandler;
        [Inject] private BoosterExchangeHandler _boosterExchangeHandler;
        [Inject] private UnlimitedTypeExchangeHandler _unlimitedTypeExchangeHandler;

        /// <summary>
        /// Keyed by each handler's own Type; two handlers reporting the same Type would leave only
        /// the later one.
        /// </summary>
        private readonly Dictionary<ExchangeType, IExchangeHandler> _handlers = new Dictionary<ExchangeType, IExchangeHandler>();
        private readonly List<PendingExchange> _pending = new List<PendingExchange>();
        /// <summary>
        /// Keys by object identity and does not keep the exchange alive, so an equal but separate
        /// ExchangeData counts as not yet submitted, and entries disappear once their exchange is
        /// collected.
        /// </summary>
        private readonly ConditionalWeakTable<ExchangeData, object> _submitted = new ConditionalWeakTable<ExchangeData, object>();

        /// <summary>
        /// Saved through Newtonsoft by its public fields; the reasons given at commit time travel
        /// with it.
        /// </summary>
        private class PendingExchange
        {
            public ExchangeData Exchange;
            public int ReasonId;
            public int ReasonItemId;
        }

        protected override bool IsUseAssetLoader
        {
            get { return false; }
        }

        protected override bool CanInitialize()
        {
            // The base life cycle polls this every frame, so initialization waits until all three
            // handlers are ready.
            return base.CanInitialize() && _scoreExchangeHandler.IsReady() && _boosterExchangeHandler.IsReady() &&
                   _unlimitedTypeExchangeHandler.IsReady();
        }

        protected override IEnumerator InitializeManager()
        {
            foreach (var handler in new IExchangeHandler[] { _scoreExchangeHandler, _boosterExchangeHandler, _unlimitedTypeExchangeHandler })
            {
                _handlers[handler.Type] = handler;
            }
            LoadData();
            // Commits left over from the last run are applied now.
            foreach (var pending in _pending.ToArray())
            {
                // Replayed with the reasons stored at commit; Apply checks validity again, and an
                // entry that fails is not kept, since the list is cleared below either way.
                Apply(pending.Exchange, pending.ReasonId, pending.ReasonItemId);
            }
            _pending.Clear();
            SaveData();
            SetManagerReady();
            yield break;
        }

        private IExchangeHandler GetHandler(ExchangeType type)
        {
            IExchangeHandler handler;
            if (!_handlers.TryGetValue(type, out handler))
            {
                Debug.LogError("ExchangeManager: no handler for " + type);
                return null;
            }
            return handler;
        }

        public ExchangeResult CheckExchangeValidity(ExchangeData exchange, int reasonId = 0, int reasonItemId = 0)
        {
            var handler = exchange != null ? GetHandler(exchange.Type) : null;
            if (handler == null)
            {
                return new ExchangeResult(false, exchange, "no handler");
            }
            var result = handler.CheckExchangeValidity(exchange, reasonId, reasonItemId);
            // The result's exchange is set to the one asked about, whatever the handler put there.
            result.exchange = exchange;
            return result;
        }

        /// <summary>
        /// Records the exchange for a later SubmitExchange; refused (false) when it is not valid now.
        /// </summary>
        public bool CommitExchange(ExchangeData exchange, int reasonId = 0, int reasonItemId = 0)
        {
            // Validity is checked here and again at Apply, so a commit accepted now can still fail
            // when submitted.
            if (!CheckExchangeValidity(exchange, reasonId, reasonItemId).isValid)
            {
                return false;
            }
            // Stored by reference: SubmitExchange finds it only when passed this same instance.
            _pending.Add(new PendingExchange { Exchange = exchange, ReasonId = reasonId, ReasonItemId = reasonItemId });
            SaveData();
            return true;
        }

        public void CommitExchanges(List<ExchangeData> exchanges, int reasonId = 0, int reasonItemId = 0)
        {
            foreach (var exchange in exchanges)
            {
                // Results are ignored; invalid exchanges are skipped one by one and the rest are
                // still committed.
                CommitExchange(exchange, reasonId, reasonItemId);
            }
        }

        /// <summary>
        /// Applies a committed exchange once; an exchange never committed is applied directly, and
        /// submitting the same exchange again without a new commit does nothing.
        /// </summary>
        public bool SubmitExchange(ExchangeData exchange, int reasonId = 0, int reasonItemId = 0)
        {
            if (exchange == null)
            {
                return false;
            }
            // Takes the first entry holding this same object, so an exchange committed twice needs
            // two submits to clear both entries.
            var pending = _pending.Find(p => ReferenceEquals(p.Exchange, exchange));
            if (pending != null)
            {
                _pending.Remove(pending);
                SaveData();
                // The reasons recorded at commit replace those passed to this call.
                reasonId = pending.ReasonId;
                reasonItemId = pending.ReasonItemId;
            }
            else
            {
                object submitted;
                // Checked only for exchanges with no pending commit, so a fresh commit lets an
                // already submitted object be applied again.
                if (_submitted.TryGetValue(exchange, out submitted))
                {
                    return false;
                }
            }
            // Marked before applying, so an exchange whose Apply fails still counts as submitted.
            _submitted.AddOrUpdate(exchange, null);
            return Apply(exchange, reasonId, reasonItemId);
        }

        private bool Apply(ExchangeData exchange, int reasonId, int reasonItemId)
        {
            var handler = exchange != null ? GetHandler(exchange.Type) : null;
            if (handler == null || !handler.CheckExchangeValidity(exchange, reasonId, reasonItemId).isValid)
            {
                return false;
            }
            return handler.OnProcessExchange(exchange, reasonId, reasonItemId);
        }

        protected override void LoadData()
        {
            _pending.Clear();
            // A missing key reads as empty and leaves the pending list empty.
            var json = PlayerPrefs.GetString(PendingKey, string.Empty);
            if (!string.IsNullOrEmpty(json))
            {
                var saved = JsonConvert.DeserializeObject<List<PendingExchange>>(json);
                if (saved != null)
                {
                    // Entries that come back without an exchange are dropped.
                    _pending.AddRange(saved.FindAll(p => p.Exchange != null));
                }
            }
        }

        protected override void SaveData(bool isImmediate = false)
        {
            // Each change is written and flushed at once, whatever isImmediate says.
            PlayerPrefs.SetString(PendingKey, JsonConvert.SerializeObject(_pending));
            PlayerPrefs.Save();
        }
    }
}
