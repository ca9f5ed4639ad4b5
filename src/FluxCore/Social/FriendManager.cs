/*
 * Keeps an in-memory friend list that starts from the file saved by the last run and is replaced
 * by the backend's list each time Refresh completes. Start hooks Refresh to the Flux connect event
 * and hooks each social API's login to a notice for the subscribers. Readers get copies or single
 * entries.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Zenject;

namespace FluxCore.Social
{
    /// <summary>
    /// The player's friends: their app uids from the backend with each one's saved "Common" data,
    /// refreshed on every connect and kept in a file under the player's data folder for offline
    /// runs. Subscribers hear when a vendor's friend data (e.g. Facebook) is added.
    /// </summary>
    public class FriendManager : SingletonComponent<FriendManager>, IManager
    {
        private const string FriendsFile = "FluxData/friends";

        [InjectOptional] private FluxManager _fluxManager;
        [InjectOptional] private List<SocialApi> _socialApis;

        private readonly List<IFriendVendorSubscriber> _subscribers = new List<IFriendVendorSubscriber>();
        /// <summary>
        /// Null until Start runs; IsReady and the readers check it.
        /// </summary>
        private List<FriendInfo> _friends;

        public bool IsReady()
        {
            return _friends != null;
        }

        protected virtual void Start()
        {
            // A missing file yields null, so the first run starts with an empty list and is ready
            // at once.
            _friends = JsonSupport.LoadFromPersistent<List<FriendInfo>>(FriendsFile) ?? new List<FriendInfo>();
            if (_fluxManager != null)
            {
                _fluxManager.OnFluxConnect += Refresh;
                // The connect event alone would miss a connection made before Start, so that case
                // refreshes here.
                if (_fluxManager.client.IsConnected)
                {
                    Refresh();
                }
            }
            if (_socialApis != null)
            {
                foreach (var api in _socialApis)
                {
                    var vendorApi = api;
                    // Each handler passes its own api, so the subscribers learn which vendor
                    // signed in.
                    api.OnLoginSuccess += () => VendorAdded(vendorApi);
                }
            }
        }

        protected override void OnDestroy()
        {
            if (_fluxManager != null)
            {
                _fluxManager.OnFluxConnect -= Refresh;
            }
            base.OnDestroy();
        }

        public List<FriendInfo> LoadAllFriends()
        {
            // A copy, so callers can sort or change it without touching the cached list.
            return _friends == null ? new List<FriendInfo>() : _friends.ToList();
        }

        public FriendInfo GetFriend(string id)
        {
            // Null when the list isn't loaded yet or no friend has this id.
            return _friends == null ? null : _friends.FirstOrDefault(f => f.Id == id);
        }

        public void AddDelegate(IFriendVendorSubscriber subscriber)
        {
            if (!_subscribers.Contains(subscriber))
            {
                _subscribers.Add(subscriber);
            }
        }

        public void RemoveDelegate(IFriendVendorSubscriber subscriber)
        {
            _subscribers.Remove(subscriber);
        }

        /// <summary>
        /// Reloads the friend list and each friend's "Common" data from the backend.
        /// </summary>
        private void Refresh()
        {
            var client = _fluxManager.client;
            string appuid = client.appuid;
            // The server-side function fetches the friend ids, then each friend's Common data, and
            // hands (id, json) pairs to the callback; no error handler is passed.
            client.Send(server => server.GetFriends(appuid).Select(id => new KeyValuePair<string, string>(id, server.GetData(id, "Common"))).ToList(), found =>
            {
                var previous = _friends ?? new List<FriendInfo>();
                _friends = found.Select(pair =>
                {
                    // Empty or missing data gives a default FluxCommonData instead of null.
                    var common = string.IsNullOrEmpty(pair.Value) ? new FluxCommonData() : JsonConvert.DeserializeObject<FluxCommonData>(pair.Value);
                    var friend = new FriendInfo(pair.Key, common, null);
                    // Vendor data is not in the backend reply, so it is carried over from the
                    // previous entry with the same id; friends no longer listed are dropped.
                    var old = previous.FirstOrDefault(f => f.Id == pair.Key);
                    if (old != null)
                    {
                        friend.SocialData = old.SocialData;
                    }
                    return friend;
                }).ToList();
                JsonSupport.SaveToPersistent(FriendsFile, _friends);
            }, null);
        }

        private void VendorAdded(SocialApi api)
        {
            // Loops over a copy so a subscriber may remove itself while being told.
            foreach (var subscriber in _subscribers.ToList())
            {
                subscriber.FriendVendorAdded(api.VendorType);
            }
        }
    }
}
