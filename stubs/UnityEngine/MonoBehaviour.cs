// Stands in for the Unity engine, which these machines lack: the base of the game's scripts.
// The frame loop (EngineLoop) sends the messages; this class holds each script's state.
using System;
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, enableSent, started;

        internal override Component CloneFor(GameObject newOwner)
        {
            var copy = (MonoBehaviour)base.CloneFor(newOwner);
            copy.awoken = copy.enableSent = copy.started = false;
            return copy;
        }

        // live: awake, enabled and in an active object; the loop sends Update and the like only then
        internal bool Live { get { return awoken && enableSent && !destroyed; } }

        internal override void ActiveChanged(bool active)
        {
            if (active)
            {
                if (!awoken)
                {
                    awoken = true;
                    EngineLoop.Send(this, "Awake");
                }
                if (enabled && !enableSent && !destroyed && owner.activeInHierarchy)
                {
                    enableSent = true;
                    EngineLoop.Send(this, "OnEnable");
                }
            }
            else
            {
                // the object went inactive: its coroutines end
                EngineLoop.StopCoroutines(this, null);
                if (enableSent)
                {
                    enableSent = false;
                    EngineLoop.Send(this, "OnDisable");
                }
            }
        }

        internal override void EnabledChanged()
        {
            if (!awoken || destroyed || owner == null || !owner.activeInHierarchy) return;
            if (enabled && !enableSent)
            {
                enableSent = true;
                EngineLoop.Send(this, "OnEnable");
            }
            else if (!enabled && enableSent)
            {
                enableSent = false;
                EngineLoop.Send(this, "OnDisable");
            }
        }

        internal override void OnRemoved()
        {
            if (enableSent)
            {
                enableSent = false;
                EngineLoop.Send(this, "OnDisable");
            }
            if (awoken) EngineLoop.Send(this, "OnDestroy");
            EngineLoop.StopCoroutines(this, null);
            EngineLoop.CancelInvokes(this, null);
            base.OnRemoved();
        }

        // runs the routine at once up to its first yield, then from the frame loop
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new ArgumentNullException(nameof(routine));
            if (owner == null || !owner.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return EngineLoop.StartCoroutine(this, routine);
        }

        // by method name: the method returns an IEnumerator
        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            object result = EngineLoop.Call(this, methodName, value, out bool found);
            if (!found || !(result is IEnumerator routine))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return StartCoroutine(routine);
        }

        // a routine is matched by reference, or else by the iterator of the same method
        // (the callers pass a fresh call of the method that started it)
        public void StopCoroutine(IEnumerator routine) { EngineLoop.StopCoroutines(this, c => c.Matches(routine)); }

        // calls the method of that name after time seconds
        public void Invoke(string methodName, float time) { EngineLoop.AddInvoke(this, methodName, time); }

        public void CancelInvoke(string methodName) { EngineLoop.CancelInvokes(this, methodName); }

    }
}
