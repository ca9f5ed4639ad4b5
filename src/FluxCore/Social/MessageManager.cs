/*
 * Holds the messages, an outbox of unsent messages and the ids deleted locally, all in one Stored
 * object written as a single JSON file. While connected, Update runs Flush then Fetch every
 * FetchPeriod seconds: Flush sends the outbox and the deletions, and Fetch adds messages with
 * unknown ids and tells the subscribers. Each loaded or fetched message gets OnStateChanged, so
 * read receipts reach the server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Client;
using FluxCore.DataGenerator;
using Newtonsoft.Json;
using UnityEngine;
using Zenject;

namespace FluxCore.Social
{
    /// <summary>
    /// The player's messages (gifts, gift requests, newspapers): fetched from the backend while it
    /// is connected and kept in a file under the player's data folder between runs. Messages sent
    /// while offline wait in an outbox and go out on the next connect. Subscribers hear of new
    /// messages and of sent ones.
    /// </summary>
    public class MessageManager : MonoBehaviour, IManager
    {
        private const string MessagesFile = "FluxData/messages";
        private const float FetchPeriod = 10f;

        /// <summary>
        /// A message waiting in the outbox, its body already serialized to JSON.
        /// </summary>
        private class Outgoing
        {
            public string ToId;
            public FluxMessageType Type;
            public string Body;
        }

        private class Stored
        {
            public List<FluxMessageInfo> Messages = new List<FluxMessageInfo>();
            public List<Outgoing> Outbox = new List<Outgoing>();
            /// <summary>
            /// Ids deleted here that the server has not yet confirmed deleting; Fetch treats them
            /// as known so they don't come back.
            /// </summary>
            public List<long> Removed = new List<long>();
        }

        [Inject] private FluxManager _fluxManager;

        private readonly List<IMessageSubscriber> _subscribers = new List<IMessageSubscriber>();
        private Stored _stored;
        /// <summary>
        /// Starts at FetchPeriod so the first connected frame runs a round at once instead of
        /// waiting.
        /// </summary>
        private float _sinceFetch = FetchPeriod;

        public bool IsReady()
        {
            return _stored != null;
        }

        private void Start()
        {
            _stored = JsonSupport.LoadFromPersistent<Stored>(MessagesFile) ?? new Stored();
            foreach (var message in _stored.Messages)
            {
                // The callback is not part of the file, so it is attached again to each loaded
                // message.
                message.OnStateChanged = OnStateChanged;
            }
        }

        private void Update()
        {
            // Time only counts while connected; offline frames neither advance the timer nor send
            // anything.
            if (_stored == null || _fluxManager == null || !_fluxManager.client.IsConnected)
            {
                return;
            }
            _sinceFetch += Time.deltaTime;
            if (_sinceFetch < FetchPeriod)
            {
                return;
            }
            // At 60 frames a second, about 600 connected frames pass between rounds.
            _sinceFetch = 0;
            Flush();
            Fetch();
        }

        public void AddDelegate(IMessageSubscriber subscriber)
        {
            if (!_subscribers.Contains(subscriber))
            {
                _subscribers.Add(subscriber);
            }
        }

        public void RemoveDelegate(IMessageSubscriber subscriber)
        {
            _subscribers.Remove(subscriber);
        }

        public List<FluxMessageInfo> GetMessages(FluxMessageType type)
        {
            return _stored == null ? new List<FluxMessageInfo>() : _stored.Messages.Where(m => m.MessageType == type).ToList();
        }

        /// <summary>
        /// Drops a message here and on the server (at once, or at the next connect).
        /// </summary>
        public void RemoveMessage(FluxMessageInfo message, bool save)
        {
            // Remove returning false means the message was not held, so a second call adds no
            // duplicate id.
            if (_stored == null || !_stored.Messages.Remove(message))
            {
                return;
            }
            _stored.Removed.Add(message.Id);
            // Connected, the deletion goes out now; offline, Flush returns at once and the id
            // waits in Removed.
            Flush();
            // Flush itself saves when connected, so the flag matters for the offline case.
            if (save)
            {
                Save();
            }
        }

        /// <summary>
        /// Sends a message to another player. Connected, it goes at once and callback gets the new
        /// message id (a refused send throws an ApiException); offline, it waits in the outbox and
        /// callback runs when it goes out.
        /// </summary>
        public void SendMessage(FluxMessageBase message, string toId, FluxMessageType type, Action<object> callback)
        {
            // Serialized once, so the immediate send and the outbox carry the same body.
            var outgoing = new Outgoing { ToId = toId, Type = type, Body = JsonConvert.SerializeObject(message) };
            if (_fluxManager != null && _fluxManager.client.IsConnected)
            {
                ApiException failure = null;
                long id = 0;
                string from = _fluxManager.client.appuid;
                // The server returns the new id; the result and error handlers write into the
                // locals read just below.
                _fluxManager.client.Send(server => server.SendMessage(from, toId, (int) type, outgoing.Body), sent => id = sent, e => failure = e);
                if (failure != null)
                {
                    throw failure;
                }
                Sent(message, toId, type, callback, id);
                return;
            }
            if (_stored == null)
            {
                _stored = new Stored();
            }
            _stored.Outbox.Add(outgoing);
            // The callback lives only in memory, keyed by this Outgoing instance; outbox entries
            // loaded from the file have none, so Flush just removes them once sent.
            _pendingCallbacks[outgoing] = () => Sent(message, toId, type, callback, null);
            Save();
        }

        private readonly Dictionary<Outgoing, Action> _pendingCallbacks = new Dictionary<Outgoing, Action>();

        private void Sent(FluxMessageBase message, string toId, FluxMessageType type, Action<object> callback, object result)
        {
            // A copy, so subscribers may unsubscribe while being told.
            foreach (var subscriber in _subscribers.ToList())
            {
                subscriber.MessageSent(message, toId, type);
            }
            if (callback != null) callback(result);
        }

        /// <summary>
        /// Writes the messages, their states and the waiting outbox to the player's data folder.
        /// </summary>
        public void Save()
        {
            if (_stored != null)
            {
                JsonSupport.SaveToPersistent(MessagesFile, _stored);
            }
        }

        private void OnStateChanged(FluxMessageInfo message)
        {
            // Only the read-receipt state is reported, and only while connected; other state
            // changes stay local and reach the file through Save.
            if (message.State == MessageState.STATUS_SEND_CLIENT_READ_RECEIPT && _fluxManager != null && _fluxManager.client.IsConnected)
            {
                _fluxManager.client.Send(server => { server.SetMessageState(message.Id, (int) message.State); return true; }, null, null);
            }
        }

        /// <summary>
        /// Sends the outbox and the removals made while offline.
        /// </summary>
        private void Flush()
        {
            if (_stored == null || _fluxManager == null || !_fluxManager.client.IsConnected)
            {
                return;
            }
            var client = _fluxManager.client;
            // Iterates over copies because the handlers remove entries from these lists.
            foreach (var outgoing in _stored.Outbox.ToList())
            {
                // On success the entry leaves the outbox and its pending callback runs once; on
                // error the entry is dropped too, without the callback.
                client.Send(server => server.SendMessage(client.appuid, outgoing.ToId, (int) outgoing.Type, outgoing.Body), id =>
                {
                    _stored.Outbox.Remove(outgoing);
                    Action done;
                    if (_pendingCallbacks.TryGetValue(outgoing, out done))
                    {
                        _pendingCallbacks.Remove(outgoing);
                        done();
                    }
                }, e => _stored.Outbox.Remove(outgoing));
            }
            foreach (var id in _stored.Removed.ToList())
            {
                // A deletion leaves Removed only when the server confirms it, so an unconfirmed
                // one is sent again next round.
                client.Send(server => { server.DeleteMessage(id); return true; }, done => _stored.Removed.Remove(id), null);
            }
            Save();
        }

        private void Fetch()
        {
            var client = _fluxManager.client;
            client.Send(server => server.GetMessages(client.appuid), messages =>
            {
                // Example: stored ids 5 and 7, Removed holds 9, and the server returns 5, 7, 9 and
                // 12; only 12 counts as arrived.
                var known = new HashSet<long>(_stored.Messages.Select(m => m.Id).Concat(_stored.Removed));
                var arrived = messages.Where(m => !known.Contains(m.Id)).Select(m => new FluxMessageInfo
                {
                    Id = m.Id,
                    senderId = m.SenderId,
                    MessageType = (FluxMessageType) m.Type,
                    Body = m.Body,
                    State = (MessageState) m.State,
                    Time = m.Time,
                    OnStateChanged = OnStateChanged
                }).ToList();
                // Nothing new means no save and no notice.
                if (arrived.Count == 0)
                {
                    return;
                }
                _stored.Messages.AddRange(arrived);
                Save();
                foreach (var subscriber in _subscribers.ToList())
                {
                    // Subscribers get only the new messages, not the whole list.
                    subscriber.MessageArrived(arrived);
                }
            }, null);
        }
    }
}
