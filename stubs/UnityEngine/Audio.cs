// Stands in for the Unity engine, which these machines lack: sound clips, sources and the listener.
// Nothing is heard; a source keeps its settings and its place in the clip, which runs on the real
// clock (as sound does, whatever the time scale) while it plays.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        internal AudioClip() { }

        // seconds; a clip the stand-in has no sound for lasts no time
        public float length { get; internal set; }
        // samples a second
        public int frequency { get; internal set; } = 44100;
    }

    public class AudioListener : Behaviour
    {
    }

    public class AudioSource : Behaviour
    {
        AudioClip source;
        bool playing;
        // where in the clip, in seconds, and the clock reading when it was there
        float heldPosition;
        float since;
        float pitchValue = 1f;

        public float volume { get; set; } = 1f;
        public bool loop { get; set; }

        static float Now { get { return Time.realtimeSinceStartup; } }

        public AudioClip clip
        {
            get { return source; }
            set
            {
                source = value;
                playing = false;
                heldPosition = 0f;
            }
        }

        public float pitch
        {
            get { return pitchValue; }
            set
            {
                heldPosition = Position();
                since = Now;
                pitchValue = value;
            }
        }

        float Length { get { return source != null ? source.length : 0f; } }

        // where the clip is now; a clip that has run out stops and goes back to its start
        float Position()
        {
            if (!playing)
                return heldPosition;
            float elapsed = Now - since;
            if (elapsed < 0f)
                return heldPosition;
            float p = heldPosition + elapsed * pitchValue;
            if (p < Length)
                return p;
            if (loop && Length > 0f)
                return p % Length;
            playing = false;
            heldPosition = 0f;
            return 0f;
        }

        public bool isPlaying
        {
            get
            {
                Position();
                return playing;
            }
        }

        public int timeSamples
        {
            get { return (int)(Position() * (source != null ? source.frequency : 0)); }
            set
            {
                int f = source != null ? source.frequency : 0;
                heldPosition = f > 0 ? (float)value / f : 0f;
                since = Now;
            }
        }

        // from the start if already playing, else from where the clip was left (paused, or placed)
        public void Play()
        {
            PlayDelayed(0f);
        }

        public void PlayDelayed(float delay)
        {
            if (source == null)
                return;
            Position();
            if (playing)
                heldPosition = 0f;
            since = Now + (delay > 0f ? delay : 0f);
            playing = true;
        }

        public void Pause()
        {
            heldPosition = Position();
            playing = false;
        }

        public void Stop()
        {
            playing = false;
            heldPosition = 0f;
        }
    }
}
