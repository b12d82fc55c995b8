// Stands in for UnityEngine.Animator and AnimatorStateInfo (Unity engine): a plain stand-in; states and events come from a host-made AnimatorController.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // Parameters live per instance. With a controller (host), each frame: states are checked in list order (list order is
    // priority: while a timed state plays, only states listed before it may cut it), the first whose trigger is set (consumed)
    // or whose condition holds is entered, its time advances by deltaTime*speed, its events are sent as their time passes,
    // and at its end it returns to its next state.
    public class Animator : Behaviour
    {
        public AnimatorController controller; // host
        public float speed { get; set; } = 1f;

        [NonSerialized] Dictionary<string, object> parameters;
        [NonSerialized] HashSet<string> triggers;
        [NonSerialized] AnimatorController.State current;
        [NonSerialized] float stateTime;
        [NonSerialized] bool fresh;

        Dictionary<string, object> Params => parameters ??= new Dictionary<string, object>();
        HashSet<string> Triggers => triggers ??= new HashSet<string>();

        public void SetBool(string name, bool value) => Params[name] = value;
        public bool GetBool(string name) => Params.TryGetValue(name, out var v) && v is bool b && b;
        public void SetFloat(string name, float value) => Params[name] = value;
        public float GetFloat(string name) => Params.TryGetValue(name, out var v) && v is float f ? f : 0f;
        public void SetTrigger(string name) => Triggers.Add(name);
        public void ResetTrigger(string name) => Triggers.Remove(name);
        public bool IsTriggerSet(string name) => Triggers.Contains(name); // host

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            var s = current ?? (controller != null && controller.states.Count > 0 ? controller.states[0] : null);
            return new AnimatorStateInfo(s?.name, s != null && s.length > 0 ? stateTime / s.length : stateTime, s?.length ?? 0f);
        }

        internal override void EngineUpdate()
        {
            if (controller == null || controller.states.Count == 0) return;
            var states = controller.states;
            if (current == null || !states.Contains(current)) Enter(states[0]);

            // Conditions in list order; a timed state still playing can only be cut by states listed before it.
            int curIndex = states.IndexOf(current);
            bool busy = current.length > 0;
            for (int i = 0; i < states.Count; i++)
            {
                if (busy && i >= curIndex) break;
                var s = states[i];
                if (s.from != null && s.from != current.name) continue;
                if (s.trigger != null && Triggers.Remove(s.trigger)) { Enter(s); break; }
                if (s != current && Holds(s)) { Enter(s); break; }
            }
            // A held state (length 0, entered by a condition) returns when its condition stops holding.
            if (current.length <= 0 && HasCondition(current) && !Holds(current))
                Enter(Next(current));

            var st = current;
            const float eps = 1e-4f; // absorbs float drift so a 0.1 s state lasts 5 frames of 0.02 s
            float from = fresh ? float.NegativeInfinity : stateTime + eps;
            fresh = false;
            stateTime += Time.deltaTime * speed;
            float to = stateTime + eps;
            bool ended = st.length > 0 && to >= st.length;
            foreach (var e in st.events.ToArray())
            {
                if (e.time < from || (!ended && e.time >= to)) continue;
                gameObject.SendMessage(e.method, e.argument);
                if (this == null || !gameObject.activeInHierarchy) return;
            }
            if (ended) Enter(Next(st));
        }

        void Enter(AnimatorController.State s) { current = s; stateTime = 0f; fresh = true; }

        AnimatorController.State Next(AnimatorController.State s)
        {
            if (s.next != null)
                foreach (var x in controller.states) if (x.name == s.next) return x;
            return controller.states[0];
        }

        static bool HasCondition(AnimatorController.State s) => s.boolParam != null || s.floatParam != null;

        bool Holds(AnimatorController.State s)
        {
            if (s.boolParam != null) return GetBool(s.boolParam) == s.boolValue;
            if (s.floatParam != null) return s.floatAbove ? GetFloat(s.floatParam) > s.floatThreshold : GetFloat(s.floatParam) < s.floatThreshold;
            return false;
        }
    }

    public struct AnimatorStateInfo
    {
        readonly string name;
        public float normalizedTime { get; }
        public float length { get; }
        internal AnimatorStateInfo(string name, float normalizedTime, float length) { this.name = name; this.normalizedTime = normalizedTime; this.length = length; }
        public bool IsName(string n) => name != null && (n == name || n.EndsWith("." + name));
    }

    // host: describes what an animator controller asset would: its states, how each is entered, its length and its animation events.
    public class AnimatorController
    {
        public string name;
        public List<State> states = new List<State>(); // the first one is the default state

        public AnimatorController(string name = null) { this.name = name; }

        /// Adds a state; length 0 = it stays until its condition is false (or another state enters).
        public State AddState(string name, float length = 0f, string next = null)
        {
            var s = new State { name = name, length = length, next = next };
            states.Add(s);
            return s;
        }

        public class State
        {
            public string name;
            public string trigger;            // entered when this trigger is set (and consumes it)
            public string boolParam;          // or entered when this bool equals boolValue
            public bool boolValue = true;
            public string floatParam;         // or entered when this float is above (floatAbove) or below floatThreshold
            public float floatThreshold;
            public bool floatAbove = true;
            public float length;              // seconds; 0 = no end of its own
            public string next;               // state to return to at its end; null = the first state
            public string from;               // entered only from this state (a transition out of it); null = from any
            public List<StateEvent> events = new List<StateEvent>();

            public State OnTrigger(string t) { trigger = t; return this; }
            public State WhenBool(string p, bool value = true) { boolParam = p; boolValue = value; return this; }
            public State From(string state) { from = state; return this; }
            public State WhenFloat(string p, float threshold, bool above = true) { floatParam = p; floatThreshold = threshold; floatAbove = above; return this; }
            public State Event(float time, string method, object argument = null) { events.Add(new StateEvent { time = time, method = method, argument = argument }); return this; }
        }

        public class StateEvent
        {
            public float time;      // seconds into the state
            public string method;   // sent to the Animator's GameObject like SendMessage
            public object argument;
        }
    }
}
