// Stands in for the Unity engine, which these machines lack: a particle system, as its start settings
// and whether it is playing (no particles are made).
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        bool playing;

        public float startSize { get; set; } = 1f;
        public float startSpeed { get; set; } = 5f;
        // radians
        public float startRotation { get; set; }

        public void Play() { playing = true; }
        public void Stop() { playing = false; }
    }
}
