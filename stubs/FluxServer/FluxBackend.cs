// Stand-in for the game's backend server (the Flux service that FluxCore.FluxCoreClient talks to).
// The real service cannot be had here. This is a plain in-process store: it keeps what clients
// send (users, saved data, messages and friends' gifts, tournaments and their leaderboards, logs,
// vendor links) and what an operator or a test puts in (settings, shop catalogue, events)
// and answers only from that; nothing is canned. It runs only once started (Start); while it is
// not running, clients find no server and the game runs offline. Started with a file path, it
// keeps its store in that JSON file across runs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace FluxServer
{
    public class FluxBackend
    {
        public class User
        {
            public string AppUid;
            public string DeviceId;
            public bool Staff;
            public string TestGroup = string.Empty;
            public Dictionary<string, string> Data = new Dictionary<string, string>();
            public Dictionary<string, string> VendorIds = new Dictionary<string, string>();
            public HashSet<string> Friends = new HashSet<string>();
        }

        public class Message
        {
            public long Id;
            public string SenderId;
            public string ReceiverId;
            public int Type;
            public string Body;
            public int State;
            public long Time;
        }

        public class Event
        {
            public long Id;
            public long StartTime;
            public long EndTime;
        }

        public class LeaderboardEntry
        {
            public string AppUid;
            public long Score;
            public long JoinTime;
        }

        public static FluxBackend Current { get; private set; }

        /// <summary>
        /// Starts the store in this process (the start or a test does it); with storeFile, what it
        /// keeps is read from and written to that file.
        /// </summary>
        public static FluxBackend Start(string storeFile = null)
        {
            if (Current == null)
            {
                Current = new FluxBackend(storeFile);
            }
            return Current;
        }

        private class Snapshot
        {
            public List<User> Users;
            public Dictionary<string, string> Settings;
            public List<Message> Messages;
            public List<Event> Events;
            public Dictionary<string, List<LeaderboardEntry>> Leaderboards;
            public string Packages;
            public long NextUser;
            public long NextMessage;
            public long NextEvent;
        }

        private readonly string _storeFile;

        private FluxBackend(string storeFile)
        {
            _storeFile = storeFile;
            if (_storeFile == null || !File.Exists(_storeFile))
            {
                return;
            }
            var snapshot = JsonConvert.DeserializeObject<Snapshot>(File.ReadAllText(_storeFile));
            foreach (var user in snapshot.Users) _users[user.AppUid] = user;
            foreach (var pair in snapshot.Settings) _settings[pair.Key] = pair.Value;
            _messages.AddRange(snapshot.Messages);
            _events.AddRange(snapshot.Events);
            foreach (var pair in snapshot.Leaderboards) _leaderboards[pair.Key] = pair.Value;
            _packages = snapshot.Packages;
            _nextUser = snapshot.NextUser;
            _nextMessage = snapshot.NextMessage;
            _nextEvent = snapshot.NextEvent;
        }

        /// <summary>Writes the store to its file (when it has one); called after every change.</summary>
        private void Save()
        {
            if (_storeFile == null)
            {
                return;
            }
            var snapshot = new Snapshot
            {
                Users = _users.Values.ToList(), Settings = _settings, Messages = _messages, Events = _events,
                Leaderboards = _leaderboards, Packages = _packages,
                NextUser = _nextUser, NextMessage = _nextMessage, NextEvent = _nextEvent
            };
            var directory = Path.GetDirectoryName(Path.GetFullPath(_storeFile));
            Directory.CreateDirectory(directory);
            File.WriteAllText(_storeFile, JsonConvert.SerializeObject(snapshot));
        }

        public static void Stop()
        {
            Current = null;
        }

        private readonly object _lock = new object();
        private readonly Dictionary<string, User> _users = new Dictionary<string, User>();
        private readonly Dictionary<string, string> _settings = new Dictionary<string, string>();
        private readonly List<Message> _messages = new List<Message>();
        private readonly List<Event> _events = new List<Event>();
        private readonly Dictionary<string, List<LeaderboardEntry>> _leaderboards = new Dictionary<string, List<LeaderboardEntry>>();
        private readonly List<string> _logs = new List<string>();
        private string _packages;
        private long _nextUser = 1;
        private long _nextMessage = 1;
        private long _nextEvent = 1;

        public string AppName = "app";

        public static long Now()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        /// <summary>Finds the user of an app uid, or of a device when the uid is unknown; creates one if neither exists.</summary>
        public string Login(string appUid, string deviceId)
        {
            lock (_lock)
            {
                if (!string.IsNullOrEmpty(appUid) && _users.ContainsKey(appUid))
                {
                    return appUid;
                }
                var byDevice = _users.Values.FirstOrDefault(u => u.DeviceId == deviceId);
                if (byDevice != null)
                {
                    return byDevice.AppUid;
                }
                var user = new User { AppUid = (_nextUser++) + "." + AppName, DeviceId = deviceId };
                _users[user.AppUid] = user;
                Save();
                return user.AppUid;
            }
        }

        public User GetUser(string appUid)
        {
            lock (_lock)
            {
                User user;
                return _users.TryGetValue(appUid ?? string.Empty, out user) ? user : null;
            }
        }

        public void SetSetting(string key, string value)
        {
            lock (_lock)
            {
                _settings[key] = value;
                Save();
            }
        }

        /// <summary>Sets the shop catalogue (a JSON list of packages; an operator's or a test's call).</summary>
        public void SetPackages(string json)
        {
            lock (_lock)
            {
                _packages = json;
                Save();
            }
        }

        /// <summary>The shop catalogue as JSON, or null when none was set.</summary>
        public string GetPackages()
        {
            lock (_lock)
            {
                return _packages;
            }
        }

        public Dictionary<string, string> GetSettings()
        {
            lock (_lock)
            {
                return new Dictionary<string, string>(_settings);
            }
        }

        public void PutData(string appUid, string key, string json)
        {
            lock (_lock)
            {
                var user = GetUser(appUid);
                if (user == null)
                {
                    throw new InvalidOperationException("unknown user " + appUid);
                }
                user.Data[key] = json;
                Save();
            }
        }

        public string GetData(string appUid, string key)
        {
            lock (_lock)
            {
                var user = GetUser(appUid);
                string json;
                return user != null && user.Data.TryGetValue(key, out json) ? json : null;
            }
        }

        public Dictionary<string, string> GetAllData(string appUid)
        {
            lock (_lock)
            {
                var user = GetUser(appUid);
                return user == null ? null : new Dictionary<string, string>(user.Data);
            }
        }

        /// <summary>The user whose account a vendor (e.g. Facebook) id is linked to, or null.</summary>
        public string FindUserByVendor(string vendor, string vendorUserId)
        {
            lock (_lock)
            {
                string id;
                var user = _users.Values.FirstOrDefault(u => u.VendorIds.TryGetValue(vendor, out id) && id == vendorUserId);
                return user == null ? null : user.AppUid;
            }
        }

        /// <summary>Links a vendor id to a user (and away from any other user).</summary>
        public void LinkVendor(string appUid, string vendor, string vendorUserId)
        {
            lock (_lock)
            {
                string id;
                foreach (var other in _users.Values.Where(u => u.VendorIds.TryGetValue(vendor, out id) && id == vendorUserId))
                {
                    other.VendorIds.Remove(vendor);
                }
                GetUser(appUid).VendorIds[vendor] = vendorUserId;
                Save();
            }
        }

        public void AddFriends(string appUid1, string appUid2)
        {
            lock (_lock)
            {
                GetUser(appUid1).Friends.Add(appUid2);
                GetUser(appUid2).Friends.Add(appUid1);
                Save();
            }
        }

        public List<string> GetFriends(string appUid)
        {
            lock (_lock)
            {
                var user = GetUser(appUid);
                return user == null ? new List<string>() : user.Friends.ToList();
            }
        }

        public long SendMessage(string senderId, string receiverId, int type, string body)
        {
            lock (_lock)
            {
                if (GetUser(receiverId) == null)
                {
                    throw new InvalidOperationException("unknown receiver " + receiverId);
                }
                var message = new Message { Id = _nextMessage++, SenderId = senderId, ReceiverId = receiverId, Type = type, Body = body, Time = Now() };
                _messages.Add(message);
                Save();
                return message.Id;
            }
        }

        public List<Message> GetMessages(string receiverId)
        {
            lock (_lock)
            {
                return _messages.Where(m => m.ReceiverId == receiverId).ToList();
            }
        }

        public void SetMessageState(long id, int state)
        {
            lock (_lock)
            {
                var message = _messages.FirstOrDefault(m => m.Id == id);
                if (message != null)
                {
                    message.State = state;
                    Save();
                }
            }
        }

        public void DeleteMessage(long id)
        {
            lock (_lock)
            {
                _messages.RemoveAll(m => m.Id == id);
                Save();
            }
        }

        /// <summary>Creates a tournament event (an operator's or a test's call; the client never creates one).</summary>
        public long CreateEvent(long startTime, long endTime)
        {
            lock (_lock)
            {
                var ev = new Event { Id = _nextEvent++, StartTime = startTime, EndTime = endTime };
                _events.Add(ev);
                Save();
                return ev.Id;
            }
        }

        public Event GetCurrentEvent(long now)
        {
            lock (_lock)
            {
                return _events.Where(e => e.StartTime <= now && now < e.EndTime).OrderBy(e => e.EndTime).FirstOrDefault();
            }
        }

        public Event GetNextEvent(long now)
        {
            lock (_lock)
            {
                return _events.Where(e => e.StartTime > now).OrderBy(e => e.StartTime).FirstOrDefault();
            }
        }

        /// <summary>Joins an event; members of one event share one leaderboard, whose id is returned.</summary>
        public string JoinEvent(long eventId, string appUid)
        {
            lock (_lock)
            {
                if (_events.All(e => e.Id != eventId))
                {
                    return null;
                }
                string leaderboardId = "event." + eventId;
                List<LeaderboardEntry> board;
                if (!_leaderboards.TryGetValue(leaderboardId, out board))
                {
                    board = _leaderboards[leaderboardId] = new List<LeaderboardEntry>();
                }
                if (board.All(b => b.AppUid != appUid))
                {
                    board.Add(new LeaderboardEntry { AppUid = appUid, JoinTime = Now() });
                    Save();
                }
                return leaderboardId;
            }
        }

        public LeaderboardEntry AddScore(string leaderboardId, string appUid, long amount)
        {
            lock (_lock)
            {
                List<LeaderboardEntry> board;
                if (!_leaderboards.TryGetValue(leaderboardId ?? string.Empty, out board))
                {
                    return null;
                }
                var entry = board.FirstOrDefault(b => b.AppUid == appUid);
                if (entry != null)
                {
                    entry.Score += amount;
                    Save();
                }
                return entry;
            }
        }

        public List<LeaderboardEntry> GetLeaderboard(string leaderboardId)
        {
            lock (_lock)
            {
                List<LeaderboardEntry> board;
                return _leaderboards.TryGetValue(leaderboardId ?? string.Empty, out board) ? board.ToList() : null;
            }
        }

        public void Log(string appUid, string line)
        {
            lock (_lock)
            {
                _logs.Add(appUid + " " + line);
            }
        }

        public List<string> GetLogs()
        {
            lock (_lock)
            {
                return _logs.ToList();
            }
        }
    }
}
