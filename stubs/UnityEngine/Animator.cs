// Stands in for the Unity engine, which these machines lack: the state-machine animator, kept as plain
// state (parameters, the state last played on each layer, speed) that reads back what was set. Its
// controller holds the states the editor saved on the base layer, each playing a clip: there a state
// runs for its clip's length at the animator's speed, fires the clip's events at their times (the
// frame loop steps every animator, StepAll), and at its end starts over (a looping clip), goes on to
// the state the editor named after it, or holds its last frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, CullCompletely = 2 }

    public struct AnimatorStateInfo
    {
        public int nameHash { get; internal set; }
        public float normalizedTime { get; internal set; }
        // seconds: the base layer state's clip's length (a state with no clip has none)
        public float length { get; internal set; }
    }

    public class RuntimeAnimatorController : Object
    {
        internal class State
        {
            internal AnimationClip clip;
            internal int next;   // the state's hash that follows the clip's end; 0: none
        }

        // a transition the editor drew between two states: taken when a float parameter passes its threshold
        internal class Transition
        {
            internal int from, to, parameter;
            internal bool greater;
            internal float threshold;
        }

        internal readonly Dictionary<int, State> states = new Dictionary<int, State>();
        internal readonly List<Transition> transitions = new List<Transition>();
        readonly List<AnimationClip> clips = new List<AnimationClip>();
        // the state an animator starts in: the first one saved
        internal int entry;

        public AnimationClip[] animationClips { get { return clips.ToArray(); } }

        // the editor's part (the start saves a model's controller so): a state on the base layer,
        // named like its clip, going on at the clip's end to the state named next (none: it holds)
        public void AddState(AnimationClip clip, string next = null)
        {
            int hash = Animator.StringToHash("Base Layer." + clip.name);
            states[hash] = new State { clip = clip, next = next != null ? Animator.StringToHash("Base Layer." + next) : 0 };
            clips.Add(clip);
            if (entry == 0)
                entry = hash;
        }

        // the editor's part too: from the state named from to the one named to once the float
        // parameter is greater (or less) than threshold
        public void AddTransition(string from, string to, string parameter, bool greater, float threshold)
        {
            transitions.Add(new Transition { from = Animator.StringToHash("Base Layer." + from), to = Animator.StringToHash("Base Layer." + to),
                parameter = Animator.StringToHash(parameter), greater = greater, threshold = threshold });
        }
    }

    public class Avatar : Object
    {
    }

    public class Animator : Behaviour
    {
        const string BaseLayer = "Base Layer.";

        Dictionary<int, float> floats = new Dictionary<int, float>();
        Dictionary<int, int> ints = new Dictionary<int, int>();
        Dictionary<int, float> layerWeights = new Dictionary<int, float>();
        Dictionary<int, AnimatorStateInfo> layers = new Dictionary<int, AnimatorStateInfo>();
        RuntimeAnimatorController controller;
        // the base layer's state in the controller: its clip, and the seconds it has run
        RuntimeAnimatorController.State playing;
        float playingTime;
        int plays;   // counts Play calls, so a step sees an event's receiver start another state

        // a copy (for Instantiate) has its own parameters and states, starting as this one's are
        internal override Component CloneFor(GameObject newOwner)
        {
            Animator copy = (Animator)base.CloneFor(newOwner);
            copy.floats = new Dictionary<int, float>(floats);
            copy.ints = new Dictionary<int, int>(ints);
            copy.layerWeights = new Dictionary<int, float>(layerWeights);
            copy.layers = new Dictionary<int, AnimatorStateInfo>(layers);
            copy.playing = playing;
            copy.playingTime = playingTime;
            return copy;
        }

        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        public AnimatorCullingMode cullingMode { get; set; }
        // a new controller starts its entry state
        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return controller; }
            set
            {
                if (ReferenceEquals(controller, value))
                    return;
                controller = value;
                layers.Clear();
                playing = null;
                if (controller != null && controller.entry != 0)
                    Play(controller.entry, 0, 0f);
            }
        }
        // where root motion is heading; nothing in the stand-in moves it, so it stays where it was
        public Vector3 targetPosition { get; private set; }

        // a stable 32-bit hash of the name (FNV-1a over its UTF-16 code units)
        public static int StringToHash(string name)
        {
            unchecked
            {
                uint h = 2166136261;
                foreach (char c in name ?? string.Empty)
                {
                    h ^= c;
                    h *= 16777619;
                }
                return (int)h;
            }
        }

        // with no time given, the state already playing goes on where it is
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            if (layer < 0)
                layer = 0;
            AnimatorStateInfo info;
            if (float.IsNegativeInfinity(normalizedTime) && layers.TryGetValue(layer, out info) && info.nameHash == stateNameHash)
                return;
            info = new AnimatorStateInfo();
            info.nameHash = stateNameHash;
            info.normalizedTime = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
            layers[layer] = info;
            if (layer != 0)
                return;
            plays++;
            RuntimeAnimatorController.State state = null;
            if (controller != null)
                controller.states.TryGetValue(stateNameHash, out state);
            playing = state;
            playingTime = state != null ? info.normalizedTime * state.clip.length : 0f;
        }

        // a bare state name is taken as one on the base layer
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            string path = stateName != null && stateName.IndexOf('.') >= 0 ? stateName : BaseLayer + stateName;
            Play(StringToHash(path), layer, normalizedTime);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            AnimatorStateInfo info;
            layers.TryGetValue(layerIndex, out info);
            if (layerIndex == 0 && playing != null && playing.clip.length > 0f)
            {
                info.length = playing.clip.length;
                info.normalizedTime = playingTime / playing.clip.length;
            }
            return info;
        }

        // one step of dt seconds for every enabled animator on an active object: for the frame loop to call
        internal static void StepAll(float dt)
        {
            foreach (Animator a in Object.FindObjectsOfType<Animator>())
                if (a.enabled && a.playing != null && !a.destroyed && a.gameObject.activeInHierarchy)
                    a.Step(dt * a.speed);
        }

        // the base layer's clip runs on: the events it passes fire (a receiver may start another
        // state, which ends the step), and at its end it starts over, goes on, or holds
        void Step(float dt)
        {
            // a transition whose parameter has passed its threshold goes to its state at once
            int current;
            if (layers.TryGetValue(0, out AnimatorStateInfo info) && (current = info.nameHash) != 0)
                foreach (RuntimeAnimatorController.Transition t in controller.transitions)
                    if (t.from == current && (t.greater ? GetFloat(t.parameter) > t.threshold : GetFloat(t.parameter) < t.threshold))
                    {
                        Play(t.to, 0, 0f);
                        return;
                    }
            RuntimeAnimatorController.State state = playing;
            int play = plays;
            float from = playingTime, to = playingTime + dt, length = state.clip.length;
            bool ends = length > 0f && to >= length;
            foreach (AnimationEvent e in state.clip.events)
            {
                if (e.time >= from && (e.time < to || (ends && e.time <= length)))
                {
                    e.Fire(gameObject);
                    if (plays != play || destroyed)
                        return;
                }
            }
            playingTime = to;
            if (!ends)
                return;
            if (state.clip.isLooping)
                playingTime = to - length;
            else if (state.next != 0)
                Play(state.next, 0, 0f);
        }

        // Play switches states at once, so no transition is ever under way
        public bool IsInTransition(int layerIndex) { return false; }

        // how much a layer counts over those below it (0 to 1)
        public void SetLayerWeight(int layerIndex, float weight) { layerWeights[layerIndex] = weight; }

        public void SetFloat(string name, float value) { floats[StringToHash(name)] = value; }
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
        public float GetFloat(int id) { float v; floats.TryGetValue(id, out v); return v; }

        public void SetInteger(string name, int value) { ints[StringToHash(name)] = value; }
        public int GetInteger(string name) { int v; ints.TryGetValue(StringToHash(name), out v); return v; }
    }
}
