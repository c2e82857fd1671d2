// Stands in for the analytics plug-in (IGAWorks Adbrix: IgaworksUnityPluginAOS.Adbrix and the
// AdbrixManager start-up call). The service is away here: events are not sent anywhere.
namespace IgaworksUnityPluginAOS
{
    public static class Adbrix
    {
        public static void retention(string activityName)
        {
        }

        public static void retention(string activityName, string subActivityName)
        {
        }

        public static void firstTimeExperience(string activityName)
        {
        }

        public static void buy(string productKey)
        {
        }

        public static void buy(string productKey, string category)
        {
        }
    }
}

public static class AdbrixManager
{
    /// <summary>Starts the analytics session; the service is away, so there is nothing to start.</summary>
    public static void Init()
    {
    }
}
