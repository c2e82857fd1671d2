// Stands in for the Unity engine, which these machines lack: the handheld device's extras.
namespace UnityEngine
{
    public static class Handheld
    {
        // this machine has no vibrator: there is nothing to shake
        public static void Vibrate() { }
    }
}
