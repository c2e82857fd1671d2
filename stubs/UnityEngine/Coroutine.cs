// Stands in for the Unity engine, which these machines lack: a coroutine and the things a coroutine
// waits for. EngineLoop runs them.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    // a running routine: the stack of the routines it yielded, and what it waits for now
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitFor;
        internal int waitFrame;
        internal float waitUntil;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
            stack.Push(routine);
        }

        internal bool Matches(IEnumerator other)
        {
            return ReferenceEquals(other, routine) || (other != null && other.GetType() == routine.GetType());
        }
    }

    // waits this many seconds of game time (Time.time)
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    // resumes after the frame's LateUpdate and drawing
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    // resumes after the next fixed step
    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    // a scene load in progress; done when the scene is built
    public class AsyncOperation : YieldInstruction
    {
        internal AsyncOperation() { }

        internal string sceneName;
        internal bool additive;

        public bool isDone { get; internal set; }

        public float progress { get; internal set; }

        public bool allowSceneActivation { get; set; } = true;
    }
}
