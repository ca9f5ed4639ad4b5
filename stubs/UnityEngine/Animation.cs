// Stand-in for the Unity engine's animation types. No clips are played: an Animator runs a plain state machine.
// A RuntimeAnimatorController lists states (name, length in seconds, loop, the trigger that enters it from any
// state, the state that follows when it ends, its StateMachineBehaviours) and the behaviours of its layer (called for
// every state); the start may describe one with AddState and AddLayerBehaviour.
// An Animator without one uses an implicit controller whose states are made when played (half a second long, then
// back to the looping default state "Idle"); GetBehaviour<T> there makes the behaviour, and it is bound to the state
// whose name matches its type name (PopupEnterState to "Popup_Enter"). Behaviours receive OnStateEnter/Update/Exit.
// States advance with game time in the PlayerLoop (after Update) or through Animator.Update(deltaTime).
// AnimationCurve evaluates its keys (Hermite) for real.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        /// <summary>
        /// Unity's AnimationClip.length is read-only and comes from the clip's keys; this stub lets
        /// it be set and starts it at 1 second.
        /// </summary>
        public float length { get; set; } = 1f;
    }

    public class RuntimeAnimatorController : Object
    {
        internal sealed class State
        {
            public string name, trigger, next;
            public float length = 0.5f;
            public bool loop;
            public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
        }

        internal readonly List<State> m_States = new List<State>();
        internal readonly List<StateMachineBehaviour> m_LayerBehaviours = new List<StateMachineBehaviour>();
        internal readonly bool m_Implicit;

        public RuntimeAnimatorController() { }
        internal RuntimeAnimatorController(bool implicitController) { m_Implicit = implicitController; }

        /// <summary>Stand-in: the state the animator starts in and goes back to (the first one added).</summary>
        public string defaultState { get; set; } = "Idle";

        /// <summary>Stand-in: describes a state of this controller.</summary>
        public void AddState(string name, float length = 0.5f, bool loop = false, string enterTrigger = null, string next = null,
            params StateMachineBehaviour[] behaviours)
        {
            if (m_States.Count == 0) defaultState = name;
            var s = new State { name = name, length = length, loop = loop, trigger = enterTrigger, next = next };
            s.behaviours.AddRange(behaviours);
            m_States.Add(s);
        }

        /// <summary>Stand-in: a behaviour on the layer's state machine, which gets the enter, update and exit of every state.</summary>
        public void AddLayerBehaviour(StateMachineBehaviour behaviour) => m_LayerBehaviours.Add(behaviour);
    }

    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

    public struct AnimatorStateInfo
    {
        internal string m_Name;
        internal float m_NormalizedTime, m_Length;
        internal bool m_Loop;
        public bool IsName(string name) => name == m_Name || name == "Base Layer." + m_Name;
        public float normalizedTime => m_NormalizedTime;
        public float length => m_Length;
        public bool loop => m_Loop;
    }

    public class Animator : Behaviour
    {
        sealed class Trigger { public bool on; }

        static readonly List<Animator> s_All = new List<Animator>();
        readonly Dictionary<string, object> m_Params = new Dictionary<string, object>();
        RuntimeAnimatorController m_Controller;
        [NonSerialized] List<RuntimeAnimatorController.State> m_States;
        [NonSerialized] List<StateMachineBehaviour> m_Layer;
        readonly List<StateMachineBehaviour> m_Unbound = new List<StateMachineBehaviour>();
        [NonSerialized] RuntimeAnimatorController.State m_Current, m_Pending;
        [NonSerialized] float m_Time, m_PendingTime;

        public Animator() { s_All.Add(this); }

        public float speed { get; set; } = 1f;
        /// <summary>UnscaledTime keeps the states running while Time.timeScale is 0 (as a popup in a paused game needs).</summary>
        public AnimatorUpdateMode updateMode { get; set; }
        public bool isInitialized => m_States != null;
        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => m_Controller is object && m_Controller.m_Implicit ? null : m_Controller;
            set { m_Controller = value; m_States = null; m_Current = m_Pending = null; m_Unbound.Clear(); }
        }

        // Each animator has its own copies of its controller's states and behaviours, as in Unity.
        List<RuntimeAnimatorController.State> States
        {
            get
            {
                if (m_States != null) return m_States;
                if (m_Controller is null) m_Controller = new RuntimeAnimatorController(true);
                m_States = m_Controller.m_States.Select(s => new RuntimeAnimatorController.State
                {
                    name = s.name, trigger = s.trigger, next = s.next, length = s.length, loop = s.loop,
                    behaviours = s.behaviours.Select(b => Instantiate(b)).ToList()
                }).ToList();
                m_Layer = m_Controller.m_LayerBehaviours.Select(b => Instantiate(b)).ToList();
                m_Current = FindOrMake(m_Controller.defaultState, true);
                m_Time = 0f;
                return m_States;
            }
        }

        RuntimeAnimatorController.State FindOrMake(string name, bool isDefault = false)
        {
            var s = States.FirstOrDefault(x => x.name == name);
            if (s != null) return s;
            s = new RuntimeAnimatorController.State { name = name, loop = isDefault };
            m_States.Add(s);
            return s;
        }

        static string Key(string s)
        {
            s = s.Replace("_", "").Replace(" ", "").ToLowerInvariant();
            foreach (var suffix in new[] { "statemachinebehaviour", "statebehaviour", "behaviour", "state" })
                if (s.EndsWith(suffix) && s.Length > suffix.Length) return s.Substring(0, s.Length - suffix.Length);
            return s;
        }

        // --- parameters ---
        public void SetTrigger(string name) => m_Params[name] = new Trigger { on = true };
        /// <summary>
        /// Bool, float and integer values are only stored here, and no state change reads them;
        /// unlike Unity, where transition conditions use them, only triggers matching a state's
        /// enter trigger move the animator.
        /// </summary>
        public void SetBool(string name, bool v) => m_Params[name] = v;
        public void SetFloat(string name, float v) => m_Params[name] = v;
        public float GetFloat(string name) => m_Params.TryGetValue(name, out var v) && v is float f ? f : 0f;
        public void SetInteger(string name, int v) => m_Params[name] = v;

        // --- states ---
        public void Play(string stateName) => Play(stateName, -1, float.NegativeInfinity);
        public void Play(string stateName, int layer) => Play(stateName, layer, float.NegativeInfinity);
        public void Play(string stateName, int layer, float normalizedTime)
        {
            if (stateName.StartsWith("Base Layer.")) stateName = stateName.Substring(11);
            // A name with no matching state makes a new half-second state here, where Unity warns
            // that the state could not be found and stays where it is.
            m_Pending = FindOrMake(stateName);
            m_PendingTime = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            EnsureStates();
            var s = m_Current;
            return new AnimatorStateInfo { m_Name = s.name, m_Length = s.length, m_Loop = s.loop, m_NormalizedTime = s.length > 0f ? m_Time / s.length : 1f };
        }
        /// <summary>
        /// Always false in this stub, because states switch at once with no blend, while Unity
        /// reports true during a transition.
        /// </summary>
        public bool IsInTransition(int layerIndex) => false;

        public void Rebind()
        {
            EnsureStates();
            m_Current = FindOrMake(m_Controller.defaultState, true);
            m_Time = 0f;
            m_Pending = null;
            m_Params.Clear();
        }

        /// <summary>Stand-in helper: the name of the current state.</summary>
        public string CurrentStateName { get { EnsureStates(); return m_Current.name; } }

        void EnsureStates() { if (m_States == null) _ = States; }

        /// <summary>As in Unity (keepAnimatorStateOnDisable off): shown again, the animator starts over in its default state.</summary>
        internal void OnBecameInactive()
        {
            if (m_States == null || m_Destroyed) return;
            m_Pending = FindOrMake(m_Controller.defaultState, true);
            m_PendingTime = 0f;
        }

        public T GetBehaviour<T>() where T : StateMachineBehaviour
        {
            EnsureStates();
            var found = GetBehaviours<T>().FirstOrDefault();
            // With no controller set, a behaviour that isn't found is created here and bound by
            // Key to a state of matching name, where Unity would return null.
            if (found != null || typeof(T).IsAbstract || !m_Controller.m_Implicit) return found;
            var b = ScriptableObject.CreateInstance<T>();
            var state = States.FirstOrDefault(s => Key(s.name) == Key(typeof(T).Name));
            if (state != null) state.behaviours.Add(b);
            else m_Unbound.Add(b);
            return b;
        }
        public T[] GetBehaviours<T>() where T : StateMachineBehaviour =>
            States.SelectMany(s => s.behaviours).Concat(m_Unbound).OfType<T>().Distinct().ToArray();

        public void Update(float deltaTime)
        {
            if (m_Destroyed) return;
            var states = States;
            foreach (var p in m_Params.ToArray())
            {
                if (!(p.Value is Trigger t) || !t.on) continue;
                var target = states.FirstOrDefault(s => s.trigger == p.Key);
                if (target == null) continue;
                t.on = false;
                m_Pending = target;
                m_PendingTime = 0f;
            }
            if (m_Pending != null)
            {
                var next = m_Pending;
                m_Pending = null;
                Enter(next, m_PendingTime * next.length);
            }
            m_Time += deltaTime * speed;
            Send(m_Current, b => b.OnStateUpdate(this, GetCurrentAnimatorStateInfo(0), 0));
            if (!m_Current.loop && m_Time >= m_Current.length && m_Pending == null)
            {
                // A non-looping state with no next goes back to the default state here; in Unity a
                // state leaves only through a transition and otherwise holds its last frame.
                string after = m_Current.next ?? m_Controller.defaultState;
                if (after != m_Current.name) Enter(FindOrMake(after, after == m_Controller.defaultState), 0f);
            }
        }

        void Enter(RuntimeAnimatorController.State state, float time)
        {
            if (m_Current != null) Send(m_Current, b => b.OnStateExit(this, GetCurrentAnimatorStateInfo(0), 0));
            foreach (var b in m_Unbound.ToArray())
                if (Key(b.GetType().Name) == Key(state.name)) { m_Unbound.Remove(b); state.behaviours.Add(b); }
            m_Current = state;
            m_Time = time;
            Send(state, b => b.OnStateEnter(this, GetCurrentAnimatorStateInfo(0), 0));
        }

        void Send(RuntimeAnimatorController.State state, Action<StateMachineBehaviour> call)
        {
            foreach (var b in state.behaviours.Concat(m_Layer ?? new List<StateMachineBehaviour>()).ToArray())
            {
                try { call(b); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        // Called by the PlayerLoop once a frame, after Update.
        internal static void TickAll()
        {
            s_All.RemoveAll(a => a.m_Destroyed);
            foreach (var a in s_All.ToArray())
                if (a.isActiveAndEnabled && a.m_GameObject is object && !a.m_Destroyed)
                    a.Update(a.updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime);
        }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    [Serializable]
    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = 0f; outTangent = 0f; }
        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] List<Keyframe> m_Keys = new List<Keyframe>();
        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { if (keys != null) m_Keys.AddRange(keys.OrderBy(k => k.time)); }
        public Keyframe[] keys { get => m_Keys.ToArray(); set => m_Keys = (value ?? new Keyframe[0]).OrderBy(k => k.time).ToList(); }
        public int length => m_Keys.Count;

        public int AddKey(float time, float value) => AddKey(new Keyframe(time, value));
        public int AddKey(Keyframe key)
        {
            if (m_Keys.Any(k => k.time == key.time)) return -1;
            m_Keys.Add(key);
            m_Keys.Sort((a, b) => a.time.CompareTo(b.time));
            return m_Keys.IndexOf(key);
        }

        public float Evaluate(float time)
        {
            if (m_Keys.Count == 0) return 0f;
            if (m_Keys.Count == 1 || time <= m_Keys[0].time) return m_Keys[0].value;
            Keyframe last = m_Keys[m_Keys.Count - 1];
            if (time >= last.time) return last.value;
            int i = 1;
            while (m_Keys[i].time < time) i++;
            Keyframe a = m_Keys[i - 1], b = m_Keys[i];
            float dt = b.time - a.time, t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
            return (2 * t3 - 3 * t2 + 1) * a.value + (t3 - 2 * t2 + t) * dt * a.outTangent
                + (-2 * t3 + 3 * t2) * b.value + (t3 - t2) * dt * b.inTangent;
        }
    }
}
