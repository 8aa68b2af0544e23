// Stand-in for UnityEngine's Animator, its controller asset and the legacy Animation (engine stub; see README).
//
// Controller data (the asset a scene builder gives an Animator; shared by Instantiate copies):
//   var c = new AnimatorController("LoadingScreen")            // name only for show/debug
//       .State("Hidden")                                       // the first state is the default one
//       .State("Start", 0.5f, next: "Loop")                    // length in s; then goes to next
//       .State("Loop")                                         // length 0 = stays until a transition
//       .State("End", 0.5f, eventMethod: "ActuallyHide")       // when 0.5 s have passed the object gets
//                                                              //   SendEngineMessage("ActuallyHide")
//       .Transition(null, "Start", "Start")                    // from any state on trigger "Start"
//       .Transition("Loop", "End", "End")                      // from state "Loop" on trigger "End"
//       .Parameter("MicDialogue1", AnimatorControllerParameterType.Trigger); // listed in parameters
//   animator.runtimeAnimatorController = c;
// Signatures:
//   AnimatorController(string name = "AnimatorController")
//   AnimatorController Parameter(string name, AnimatorControllerParameterType type)
//   AnimatorController State(string name, float length = 0f, string eventMethod = null, string next = null)
//   AnimatorController Transition(string from, string to, string trigger)          (from null = any state)
//   string defaultState {get;set;}    (else the first State added)
// Transitions name their parameters, which are added to `parameters` automatically.
// Each frame (EngineUpdate, after Update and coroutines) an enabled Animator: advances the state's
// time by dt*speed; when a state's length is reached, sends its eventMethod once and enters `next`;
// then takes the first matching transition (any-state ones first), consuming its trigger. Triggers
// stay set until a transition consumes them or ResetTrigger. Play/CrossFade enter a state at once.
// Disabling the Animator (or its object) resets it to the default state and clears parameters.
// Host-facing extra: Animator.CurrentStateName.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorCullingMode { CullCompletely = 2 }

    public enum AnimatorControllerParameterType { Float = 1, Trigger = 9 }

    [Serializable]
    public partial class AnimatorControllerParameter
    {
        [SerializeField] string m_Name;
        [SerializeField] AnimatorControllerParameterType m_Type;

        public string name { get => m_Name; set => m_Name = value; }
        public AnimatorControllerParameterType type { get => m_Type; set => m_Type = value; }
    }

    /// <summary>The base of controller assets (Unity's type of Animator.runtimeAnimatorController).</summary>
    public partial class RuntimeAnimatorController : Object { }

    /// <summary>Host-made controller data; see the top of this file.</summary>
    public partial class AnimatorController : RuntimeAnimatorController
    {
        [Serializable]
        internal partial class StateData
        {
            public string name;
            public float length;
            public string eventMethod;
            public string next;
        }

        [Serializable]
        internal partial class TransitionData
        {
            public string from;        // null: any state
            public string to;
            public string parameter;
        }

        [SerializeField] internal List<AnimatorControllerParameter> parameters = new();
        [SerializeField] internal List<StateData> states = new();
        [SerializeField] internal List<TransitionData> transitions = new();
        [SerializeField] string m_DefaultState;

        public AnimatorController(string name = "AnimatorController") { this.name = name; }

        public string defaultState
        {
            get => m_DefaultState ?? (states.Count > 0 ? states[0].name : null);
            set => m_DefaultState = value;
        }

        public AnimatorController Parameter(string name, AnimatorControllerParameterType type)
        {
            if (parameters.Find(p => p.name == name) == null)
                parameters.Add(new AnimatorControllerParameter { name = name, type = type });
            return this;
        }

        public AnimatorController State(string name, float length = 0f, string eventMethod = null, string next = null)
        {
            states.RemoveAll(s => s.name == name);
            states.Add(new StateData { name = name, length = length, eventMethod = eventMethod, next = next });
            return this;
        }

        public AnimatorController Transition(string from, string to, string trigger)
        {
            Parameter(trigger, AnimatorControllerParameterType.Trigger);
            transitions.Add(new TransitionData { from = from, to = to, parameter = trigger });
            return this;
        }

        internal StateData Find(string state) => states.Find(s => s.name == state);
    }

    public partial struct AnimatorStateInfo
    {
        readonly string m_Name;
        readonly float m_Time;
        readonly float m_Length;

        internal AnimatorStateInfo(string name, float time, float length) { m_Name = name; m_Time = time; m_Length = length; }

        public bool IsName(string name) => m_Name != null && Animator.StripLayer(name) == m_Name;
        public float length => m_Length;
    }

    public partial class Animator : Behaviour
    {
        [SerializeField] RuntimeAnimatorController m_Controller;
        [SerializeField] AnimatorCullingMode m_CullingMode;
        [SerializeField] float m_Speed = 1f;

        // Runtime state; not serialized, so an Instantiate copy starts in the default state.
        bool begun;
        string current;
        float stateTime;
        bool stateEnded;
        HashSet<string> triggers;
        Dictionary<string, float> floats;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => m_Controller;
            set { m_Controller = value; begun = false; }
        }

        public AnimatorCullingMode cullingMode { get => m_CullingMode; set => m_CullingMode = value; }
        public float speed { get => m_Speed; set => m_Speed = value; }

        /// <summary>Host-facing: the current state's name (null before any state).</summary>
        public string CurrentStateName { get { Begin(); return current; } }

        AnimatorController Data => m_Controller as AnimatorController;

        public AnimatorControllerParameter[] parameters =>
            Data != null ? Data.parameters.ToArray() : new AnimatorControllerParameter[0];

        public void SetTrigger(string name) { Begin(); triggers.Add(name); }
        public void ResetTrigger(string name) { Begin(); triggers.Remove(name); }
        public void SetFloat(string name, float value) { Begin(); floats[name] = value; }
        public float GetFloat(string name) { Begin(); return floats.TryGetValue(name, out var v) ? v : 0f; }

        public void Play(string stateName) => GoTo(stateName);
        public void Play(string stateName, int layer) => GoTo(stateName);
        public void CrossFade(string stateName, float transitionDuration) => GoTo(stateName);

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Begin();
            return new AnimatorStateInfo(current, stateTime, Data?.Find(current ?? "")?.length ?? 0f);
        }

        // As Unity does by default: a disabled Animator starts over (default state, parameters cleared).
        void OnDisable()
        {
            begun = false;
            triggers?.Clear();
            floats?.Clear();
        }

        internal static string StripLayer(string name)
        {
            const string prefix = "Base Layer.";
            return name != null && name.StartsWith(prefix, StringComparison.Ordinal) ? name.Substring(prefix.Length) : name;
        }

        void Begin()
        {
            triggers ??= new HashSet<string>();
            floats ??= new Dictionary<string, float>();
            if (begun) return;
            begun = true;
            Enter(Data?.defaultState);
        }

        void Enter(string state)
        {
            current = state;
            stateTime = 0f;
            stateEnded = false;
        }

        /// <summary>Play/CrossFade: enter a state now; a state the controller lacks is refused with a warning.</summary>
        void GoTo(string stateName)
        {
            Begin();
            string state = StripLayer(stateName);
            if (Data != null && Data.Find(state) == null)
            {
                Debug.LogWarning($"Animator.GotoState: State could not be found ({stateName}) on {name}");
                return;
            }
            if (state != current) Enter(state);
        }

        internal override void EngineUpdate(float dt)
        {
            Begin();
            var data = Data;
            if (data == null || current == null) return;

            stateTime += dt * m_Speed;
            var st = data.Find(current);
            if (st != null && st.length > 0f && !stateEnded && stateTime >= st.length)
            {
                stateEnded = true;
                if (!string.IsNullOrEmpty(st.eventMethod)) gameObject.SendEngineMessage(st.eventMethod, null);
                if (!string.IsNullOrEmpty(st.next) && current == st.name) Enter(st.next);
            }

            foreach (bool anyState in new[] { true, false })
                foreach (var t in data.transitions)
                {
                    if ((t.from == null) != anyState || (!anyState && t.from != current)) continue;
                    if (!triggers.Remove(t.parameter)) continue;
                    Enter(t.to);
                    return;
                }
        }
    }

    public partial class AnimationClip : Object
    {
        [SerializeField] float m_Length;

        public AnimationClip() { }

        /// <summary>Builders' clip: a name and a length in seconds.</summary>
        public AnimationClip(string name, float length) { this.name = name; m_Length = length; }

        public float length => m_Length;
    }

    /// <summary>The legacy Animation: plays a named clip for its length (WrapMode.Once).</summary>
    public partial class Animation : Behaviour
    {
        [SerializeField] AnimationClip m_Clip;
        AnimationClip playing;
        float time;

        public AnimationClip clip { get => m_Clip; set => m_Clip = value; }
        public bool isPlaying => playing != null;

        public bool Play() => m_Clip != null && StartClip(m_Clip);

        public bool Play(string animation)
        {
            AnimationClip found = m_Clip != null && m_Clip.name == animation ? m_Clip : null;
            if (found == null)
            {
                Debug.LogWarning($"The animation state {animation} could not be played because it couldn't be found!");
                return false;
            }
            return StartClip(found);
        }

        public void Stop() { playing = null; }

        bool StartClip(AnimationClip c)
        {
            playing = c;
            time = 0f;
            return true;
        }

        internal override void EngineUpdate(float dt)
        {
            if (playing == null) return;
            time += dt;
            if (time >= playing.length) playing = null;
        }
    }
}
