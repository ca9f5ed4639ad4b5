using System.Collections.Generic;
using System.Diagnostics;

namespace com.calnero.utils
{
    /// <summary>
    /// Measures how long a named piece of work (optionally one step of it) takes: StartTimer
    /// starts the clock, EndTimer writes the elapsed milliseconds to the log.
    /// </summary>
    public static class TimerHelper
    {
        private static readonly Dictionary<string, Stopwatch> Timers = new Dictionary<string, Stopwatch>();

        public static void StartTimer(string name, string step = null)
        {
            Timers[Key(name, step)] = Stopwatch.StartNew();
        }

        /// <summary>
        /// Returns the elapsed milliseconds; -1 (and nothing logged) for a timer never started.
        /// </summary>
        public static long EndTimer(string name, string step = null)
        {
            var key = Key(name, step);
            Stopwatch stopwatch;
            if (!Timers.TryGetValue(key, out stopwatch))
            {
                return -1;
            }
            Timers.Remove(key);
            stopwatch.Stop();
            UnityEngine.Debug.Log("Timer " + key + ": " + stopwatch.ElapsedMilliseconds + " ms");
            return stopwatch.ElapsedMilliseconds;
        }

        private static string Key(string name, string step)
        {
            return string.IsNullOrEmpty(step) ? name : name + "/" + step;
        }
    }
}
