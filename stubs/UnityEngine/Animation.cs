// Stands in for the Unity engine, which these machines lack: the legacy clip player, kept as plain
// state: which named states exist, which are playing, at what speed and time.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        // seconds; a clip the stand-in has no content for lasts no time (the editor's part, the
        // start, gives a saved clip its length)
        public float length { get; set; }
        // whether it starts over at its end (else it ends there)
        public bool isLooping { get; set; }

        List<AnimationEvent> saved = new List<AnimationEvent>();

        // the calls saved with the clip: at its time, the function of that name on the scripts of
        // the player's object, given the parameter its own parameter's type asks for
        public AnimationEvent[] events
        {
            get { return saved.ToArray(); }
            set { saved = new List<AnimationEvent>(value ?? new AnimationEvent[0]); }
        }

        public void AddEvent(AnimationEvent evt) { saved.Add(evt); }
    }

    public class AnimationEvent
    {
        public string functionName { get; set; } = string.Empty;
        // seconds from the clip's start
        public float time { get; set; }
        public int intParameter { get; set; }
        public float floatParameter { get; set; }
        public string stringParameter { get; set; } = string.Empty;
        public Object objectReferenceParameter { get; set; }

        // calls the function on each live script of go, with the parameter of its parameter's type
        internal void Fire(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || !mb.Live)
                    continue;
                for (System.Type t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    System.Reflection.MethodInfo m = t.GetMethod(functionName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
                    if (m == null || m.GetParameters().Length > 1)
                        continue;
                    System.Reflection.ParameterInfo[] ps = m.GetParameters();
                    object arg = ps.Length == 0 ? null : Argument(ps[0].ParameterType);
                    try { m.Invoke(mb, ps.Length == 0 ? null : new[] { arg }); }
                    catch (System.Reflection.TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
                    break;
                }
            }
        }

        object Argument(System.Type type)
        {
            if (type == typeof(int)) return intParameter;
            if (type == typeof(float)) return floatParameter;
            if (type == typeof(string)) return stringParameter;
            if (type == typeof(AnimationEvent)) return this;
            return objectReferenceParameter;
        }
    }

    // a clip's place in its player; while enabled its time runs on with the game clock, at its speed
    public class AnimationState
    {
        internal string name;
        internal AnimationClip clip;
        internal bool enabled;
        // the time it had at the clock reading since
        float heldTime;
        float since;
        float rate = 1f;

        internal float Length { get { return clip != null ? clip.length : 0f; } }

        internal float time
        {
            get { return enabled ? heldTime + (Time.time - since) * rate : heldTime; }
            set
            {
                heldTime = value;
                since = Time.time;
            }
        }

        internal AnimationState Copy() { return (AnimationState)MemberwiseClone(); }

        internal void Enable(bool on)
        {
            heldTime = time;
            since = Time.time;
            enabled = on;
        }

        public float speed
        {
            get { return rate; }
            set
            {
                heldTime = time;
                since = Time.time;
                rate = value;
            }
        }

        // time as a share of the length (0 at the start, 1 at the end)
        public float normalizedTime
        {
            get { return Length > 0f ? time / Length : 0f; }
            set { time = value * Length; }
        }
    }

    public class Animation : Behaviour, IEnumerable
    {
        List<AnimationState> states = new List<AnimationState>();

        // a copy (for Instantiate) has its own states, starting as this one's are
        internal override Component CloneFor(GameObject newOwner)
        {
            Animation copy = (Animation)base.CloneFor(newOwner);
            copy.states = new List<AnimationState>();
            foreach (AnimationState s in states)
                copy.states.Add(s.Copy());
            return copy;
        }

        // the clip Play() with no name plays
        public AnimationClip clip { get; set; }

        // true while a played state has not been stopped and has time left to run
        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in states)
                    if (s.enabled && s.time < s.Length)
                        return true;
                return false;
            }
        }

        AnimationState State(string name, AnimationClip withClip)
        {
            foreach (AnimationState s in states)
                if (s.name == name)
                    return s;
            AnimationState made = new AnimationState();
            made.name = name;
            made.clip = withClip;
            states.Add(made);
            return made;
        }

        public bool Play()
        {
            if (clip == null)
                return false;
            return Play(clip.name);
        }

        // plays the named state from its start and stops the others
        public bool Play(string animation)
        {
            AnimationState target = State(animation, clip != null && clip.name == animation ? clip : null);
            foreach (AnimationState s in states)
                s.Enable(false);
            target.Enable(true);
            target.time = 0f;
            return true;
        }

        // the stand-in never has another clip under way for long enough to wait, so it starts at once
        public AnimationState PlayQueued(string animation)
        {
            Play(animation);
            return State(animation, null);
        }

        public void Stop()
        {
            foreach (AnimationState s in states)
            {
                s.Enable(false);
                s.time = 0f;
            }
        }

        public IEnumerator GetEnumerator() { return states.GetEnumerator(); }
    }
}
