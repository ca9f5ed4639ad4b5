using System;
using System.Collections;
using FluxCore.Adaptors;
using Newtonsoft.Json;
using UnityEngine;

namespace FluxCore.DataGenerator
{
    /// <summary>
    /// Keeps a piece of temporary data (e.g. gift counters) for fixed periods, saved under its key
    /// in the player's data folder. A period starts with the first save; when it runs out the reset
    /// action is called (at load, or while the owner runs) and a new period starts.
    /// </summary>
    public class TmpCounterHelper
    {
        private const string Folder = "TmpData/";

        private class Stored
        {
            public long PeriodStart;
            public string Data;
        }

        private readonly MonoBehaviour _owner;
        private readonly int _periodSeconds;
        private readonly string _key;
        private readonly Action _onReset;
        private long _periodStart;
        private object _data;

        public TmpCounterHelper(MonoBehaviour owner, int periodSeconds, string key, Action onReset)
        {
            _owner = owner;
            _periodSeconds = Math.Max(1, periodSeconds);
            _key = key;
            _onReset = onReset;
        }

        /// <summary>
        /// Loads the saved data (a new T when none is saved) and hands it to success; data of a
        /// period that has run out is handed over after the reset action cleared it. A file that
        /// cannot be read goes to error.
        /// </summary>
        public void Load<T>(Action<T> success, Action<Exception> error) where T : new()
        {
            T data;
            try
            {
                var stored = JsonSupport.LoadFromPersistent<Stored>(Folder + _key);
                _periodStart = stored != null ? stored.PeriodStart : Now();
                data = stored != null && !string.IsNullOrEmpty(stored.Data) ? JsonConvert.DeserializeObject<T>(stored.Data) : new T();
            }
            catch (Exception e)
            {
                if (error != null) error(e);
                return;
            }
            _data = data;
            if (success != null) success(data);
            if (Now() >= _periodStart + _periodSeconds)
            {
                Reset();
            }
            if (_owner != null)
            {
                _owner.StartCoroutine(WatchPeriod());
            }
        }

        /// <summary>
        /// Saves the data of the current period; result gets true when it was written.
        /// </summary>
        public void SetData(object data, Action<bool> result)
        {
            _data = data;
            if (_periodStart == 0)
            {
                _periodStart = Now();
            }
            bool written = JsonSupport.SaveToPersistent(Folder + _key, new Stored { PeriodStart = _periodStart, Data = JsonConvert.SerializeObject(data) });
            if (result != null) result(written);
        }

        private void Reset()
        {
            long now = Now();
            _periodStart = now - (now - _periodStart) % _periodSeconds;
            if (_onReset != null) _onReset();
            if (_data != null)
            {
                SetData(_data, null);
            }
        }

        private IEnumerator WatchPeriod()
        {
            while (true)
            {
                yield return new WaitForSeconds(Math.Max(1, _periodStart + _periodSeconds - Now()));
                if (Now() >= _periodStart + _periodSeconds)
                {
                    Reset();
                }
            }
        }

        private static long Now()
        {
            return Timestamp.GetServerTimeInSeconds();
        }
    }
}
