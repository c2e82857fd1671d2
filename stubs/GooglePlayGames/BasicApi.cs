// Stands in for the Play Games sign-in plug-in's GooglePlayGames.BasicApi types that src/ uses
// (src/GooglePlayGames holds other parts of the plug-in): the client configuration and the
// client, app-state and listener interfaces.
using System;

namespace GooglePlayGames.BasicApi
{
    /// <summary>Settings for the Play Games client, made with its Builder.</summary>
    public struct PlayGamesClientConfiguration
    {
        private readonly bool enableDeprecatedCloudSave;

        private PlayGamesClientConfiguration(Builder builder)
        {
            enableDeprecatedCloudSave = builder.HasDeprecatedCloudSave;
        }

        public bool EnableDeprecatedCloudSave { get { return enableDeprecatedCloudSave; } }

        public class Builder
        {
            internal bool HasDeprecatedCloudSave;

            public Builder EnableDeprecatedCloudSave()
            {
                HasDeprecatedCloudSave = true;
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration(this);
            }
        }
    }

    /// <summary>A platform's Play Games client.</summary>
    public interface IPlayGamesClient
    {
        /// <summary>Whether a user is signed in through this client.</summary>
        bool IsAuthenticated();
    }

    /// <summary>A store of per-key app state (cloud save).</summary>
    public interface AppStateClient
    {
        void LoadState(int stateKey, OnStateLoadedListener listener);

        void UpdateState(int stateKey, byte[] data, OnStateLoadedListener listener);
    }

    /// <summary>Receives the outcome of app-state loads and saves.</summary>
    public interface OnStateLoadedListener
    {
    }
}
