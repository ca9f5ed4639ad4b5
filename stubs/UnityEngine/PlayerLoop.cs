// Stand-in for the Unity engine's player loop: PlayerLoop.Step(deltaTime) runs one frame as Unity orders it
// (Time advanced, scene loads, Start, FixedUpdate, Update, Invokes, coroutines, animators, LateUpdate, end of frame,
// destroys). Messages are found by reflection on public and private methods, as Unity does; an exception in a
// message is logged and the frame goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        static readonly List<(Object obj, float time)> s_Destroys = new List<(Object, float)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static event Action s_BeforeUpdate;

        class InvokeEntry { public MonoBehaviour owner; public string method; public float time, repeat; }

        /// <summary>Runs one frame of deltaTime seconds (scaled by Time.timeScale for game time).</summary>
        public static void Step(float deltaTime)
        {
            Time.Advance(deltaTime);
            SceneManager.Update();
            foreach (var mb in s_Behaviours.ToArray())
                if (!mb.m_Started && mb.isActiveAndEnabled)
                {
                    mb.m_Started = true;
                    var r = Call(mb, "Start", null) as IEnumerator;
                    if (r != null && mb.isActiveAndEnabled) StartCoroutine(mb, r, null);
                }
            s_BeforeUpdate?.Invoke();
            // FixedUpdate goes out exactly once per Step, whatever deltaTime is. Unity calls it
            // zero or more times a frame, once for each fixed timestep that has passed.
            SendToAll("FixedUpdate");
            SendToAll("Update");
            RunInvokes();
            RunCoroutines(false);
            Animator.TickAll();
            SendToAll("LateUpdate");
            RunCoroutines(true);
            RunDestroys();
        }

        /// <summary>Runs frames of deltaTime seconds.</summary>
        public static void RunFrames(int count, float deltaTime = 1f / 60f)
        {
            for (int i = 0; i < count; i++) Step(deltaTime);
        }

        /// <summary>Runs frames until the given unscaled time has passed.</summary>
        public static void RunSeconds(float seconds, float deltaTime = 1f / 60f)
        {
            float end = Time.unscaledTime + seconds;
            while (Time.unscaledTime < end - 1e-5f) Step(deltaTime);
        }

        static void SendToAll(string message)
        {
            foreach (var mb in s_Behaviours.ToArray())
                if (mb.m_Started && mb.isActiveAndEnabled) Call(mb, message, null);
        }

        internal static void Register(MonoBehaviour mb) => s_Behaviours.Add(mb);

        /// <summary>Sends a message (e.g. OnApplicationPause with true, OnApplicationQuit) to every active, enabled MonoBehaviour.</summary>
        public static void Broadcast(string message, object arg = null)
        {
            foreach (var mb in s_Behaviours.ToArray())
                if (mb.isActiveAndEnabled) SendMessage(mb, message, arg);
        }

        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            if (s_Methods.TryGetValue(key, out var m)) return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argCount && !x.IsGenericMethodDefinition);
                if (m != null) break;
            }
            s_Methods[key] = m;
            return m;
        }

        static object Call(object target, string name, object arg)
        {
            var m = FindMethod(target.GetType(), name, 0);
            object[] args = null;
            if (arg != null)
            {
                var m1 = FindMethod(target.GetType(), name, 1);
                if (m1 != null) { m = m1; args = new[] { arg }; }
            }
            if (m == null) return null;
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        /// <summary>Sends a message to an object: true when it has such a method.</summary>
        internal static bool SendMessage(object target, string name, object arg = null)
        {
            var type = target.GetType();
            if (FindMethod(type, name, 0) == null && FindMethod(type, name, 1) == null) return false;
            var r = Call(target, name, arg);
            if (r is IEnumerator e && target is MonoBehaviour mb && mb.isActiveAndEnabled && name != "Awake") StartCoroutine(mb, e, null);
            return true;
        }

        // --- coroutines ---
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            var c = new Coroutine { m_Owner = owner, m_Routine = routine, m_MethodName = method };
            c.m_Stack.Push(routine);
            s_Coroutines.Add(c);
            Advance(c);
            // As in Unity: a routine that ends on its first step gives no handle.
            return c.m_Done ? null : c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (var c in s_Coroutines.ToArray())
                if (ReferenceEquals(c.m_Owner, owner) && (match == null || match(c))) Finish(c);
        }

        static void Finish(Coroutine c)
        {
            c.m_Done = true;
            s_Coroutines.Remove(c);
        }

        static void Advance(Coroutine c)
        {
            c.m_Frame = Time.frameCount;
            c.m_Wait = null;
            while (!c.m_Done)
            {
                if (c.m_Stack.Count == 0) { Finish(c); return; }
                IEnumerator top = c.m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(c);
                    return;
                }
                if (c.m_Done) return;
                if (!moved) { c.m_Stack.Pop(); continue; }
                object cur = top.Current;
                if (cur is IEnumerator nested && !(cur is Coroutine) && !(cur is CustomYieldInstruction)) { c.m_Stack.Push(nested); continue; }
                if (cur is WaitForSeconds ws) c.m_Until = Time.time + ws.m_Seconds;
                c.m_Wait = cur;
                return;
            }
        }

        static bool Ready(Coroutine c, bool endOfFrame)
        {
            if (c.m_Wait is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || c.m_Frame >= Time.frameCount) return false;
            switch (c.m_Wait)
            {
                case WaitForSeconds _: return Time.time >= c.m_Until;
                case Coroutine other: return other.m_Done;
                case AsyncOperation op: return op.isDone;
                case CustomYieldInstruction y: return !y.keepWaiting;
                default: return true;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in s_Coroutines.ToArray())
            {
                if (c.m_Done) continue;
                if (!Object.Alive(c.m_Owner)) { Finish(c); continue; }
                if (Ready(c, endOfFrame)) Advance(c);
            }
        }

        // --- invoke ---
        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat) =>
            s_Invokes.Add(new InvokeEntry { owner = owner, method = method, time = Time.time + delay, repeat = repeat });

        internal static void CancelInvokes(MonoBehaviour owner, string method) =>
            s_Invokes.RemoveAll(i => ReferenceEquals(i.owner, owner) && (method == null || i.method == method));

        static void RunInvokes()
        {
            foreach (var i in s_Invokes.ToArray())
            {
                if (!Object.Alive(i.owner)) { s_Invokes.Remove(i); continue; }
                if (Time.time < i.time || !s_Invokes.Contains(i)) continue;
                if (i.repeat > 0f) i.time += i.repeat;
                else s_Invokes.Remove(i);
                if (FindMethod(i.owner.GetType(), i.method, 0) == null)
                    Debug.LogError($"Trying to Invoke method: {i.owner.GetType().Name}.{i.method} couldn't be called.");
                else Call(i.owner, i.method, null);
            }
        }

        // --- destroy ---
        internal static void ScheduleDestroy(Object obj, float delay) => s_Destroys.Add((obj, Time.time + delay));

        static void RunDestroys()
        {
            foreach (var d in s_Destroys.ToArray())
            {
                if (Time.time + 1e-6f < d.time) continue;
                s_Destroys.Remove(d);
                Object.DestroyNow(d.obj);
            }
            s_Behaviours.RemoveAll(mb => mb.m_Destroyed);
        }
    }
}
