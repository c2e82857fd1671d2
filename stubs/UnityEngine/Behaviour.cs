// Stands in for the Unity engine, which these machines lack: a component that can be enabled.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                EnabledChanged();
            }
        }

        // MonoBehaviour sends OnEnable/OnDisable from here
        internal virtual void EnabledChanged() { }
    }
}
