namespace GooglePlayGames
{
    using GooglePlayGames.BasicApi;
    using GooglePlayGames.OurUtils;
    using UnityEngine;

    /// <summary>
    /// Creates instances of <see cref="IPlayGamesClient"/>.
    /// </summary>
    internal class PlayGamesClientFactory
    {
        /// <summary>
        /// Gets the platform-specific Play Games client.
        /// </summary>
        /// <returns>The platform-specific Play Games client.</returns>
        /// <param name="configuration">Client configuration to use.</param>
        internal static IPlayGamesClient GetPlatformPlayGamesClient(
            PlayGamesClientConfiguration configuration)
        {
            // This is true in the Unity editor, including play mode, so the native client is only
            // built in player builds.
            if (Application.isEditor)
            {
                // If running in the Editor, use the dummy client implementation.
                OurUtils.Logger.d("Creating IPlayGamesClient in editor, using DummyClient.");
                // The editor client is built without the configuration, so settings only take
                // effect on devices.
                return new DummyClient();
            }

            OurUtils.Logger.d("Creating real IPlayGamesClient");

            return new Native.NativeClient(configuration);
        }
    }
}
