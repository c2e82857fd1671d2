// Stands in for the Play Games sign-in plug-in's platform object and clients (GooglePlayGames:
// PlayGamesPlatform, DummyClient, Native.NativeClient). The service is away here: nobody is
// signed in, so sign-out does nothing and the user's details read as null.
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        private static PlayGamesPlatform instance;
        private static PlayGamesClientConfiguration configuration;
        private static bool configured;

        public static bool DebugLogEnabled { get; set; }

        /// <summary>The platform object once Activate has run; null before.</summary>
        public static PlayGamesPlatform Instance { get { return instance; } }

        private readonly IPlayGamesClient client;

        private PlayGamesPlatform(IPlayGamesClient client)
        {
            this.client = client;
        }

        /// <summary>Keeps the configuration the platform is made with.</summary>
        public static void InitializeInstance(PlayGamesClientConfiguration config)
        {
            configuration = config;
            configured = true;
        }

        /// <summary>Makes the platform object (with the configuration given before, if any).</summary>
        public static PlayGamesPlatform Activate()
        {
            if (instance == null)
            {
                IPlayGamesClient c = configured ? (IPlayGamesClient)new Native.NativeClient(configuration) : new DummyClient();
                instance = new PlayGamesPlatform(c);
            }
            return instance;
        }

        public bool IsAuthenticated()
        {
            return client != null && client.IsAuthenticated();
        }

        public void SignOut()
        {
        }

        public string GetUserImageUrl()
        {
            return null; // nobody is signed in
        }

        public string GetUserEmail()
        {
            return null; // nobody is signed in
        }

        public string GetToken(string serverClientId)
        {
            return null; // nobody is signed in
        }
    }

    /// <summary>The client used where Play Games does not run: never signed in.</summary>
    public class DummyClient : IPlayGamesClient
    {
        public bool IsAuthenticated()
        {
            return false;
        }
    }
}

namespace GooglePlayGames.Native
{
    /// <summary>The device client; the service is away here, so it is never signed in.</summary>
    public class NativeClient : IPlayGamesClient
    {
        private readonly PlayGamesClientConfiguration configuration;

        public NativeClient(PlayGamesClientConfiguration configuration)
        {
            this.configuration = configuration;
        }

        public bool IsAuthenticated()
        {
            return false;
        }
    }
}
