// Stands in for the Unity engine, which these machines lack: the state-machine animator, kept as plain
// state (parameters, the state last played on each layer, speed) that reads back what was set.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, CullCompletely = 2 }

    public struct AnimatorStateInfo
    {
        public int nameHash { get; internal set; }
        public float normalizedTime { get; internal set; }
        // the stand-in has no clips, so a state has no length until something gives it one
        public float length { get; internal set; }
    }

    public class RuntimeAnimatorController : Object
    {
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

        // a copy (for Instantiate) has its own parameters and states, starting as this one's are
        internal override Component CloneFor(GameObject newOwner)
        {
            Animator copy = (Animator)base.CloneFor(newOwner);
            copy.floats = new Dictionary<int, float>(floats);
            copy.ints = new Dictionary<int, int>(ints);
            copy.layerWeights = new Dictionary<int, float>(layerWeights);
            copy.layers = new Dictionary<int, AnimatorStateInfo>(layers);
            return copy;
        }

        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        public AnimatorCullingMode cullingMode { get; set; }
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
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

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            if (layer < 0)
                layer = 0;
            AnimatorStateInfo info = new AnimatorStateInfo();
            info.nameHash = stateNameHash;
            info.normalizedTime = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
            layers[layer] = info;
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
            return info;
        }

        // Play switches states at once, so no transition is ever under way
        public bool IsInTransition(int layerIndex) { return false; }

        // how much a layer counts over those below it (0 to 1)
        public void SetLayerWeight(int layerIndex, float weight) { layerWeights[layerIndex] = weight; }

        public void SetFloat(string name, float value) { floats[StringToHash(name)] = value; }
        public float GetFloat(string name) { float v; floats.TryGetValue(StringToHash(name), out v); return v; }

        public void SetInteger(string name, int value) { ints[StringToHash(name)] = value; }
        public int GetInteger(string name) { int v; ints.TryGetValue(StringToHash(name), out v); return v; }
    }
}
