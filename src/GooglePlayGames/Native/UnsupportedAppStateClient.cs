namespace GooglePlayGames.Native
{
    using System;
    using GooglePlayGames.BasicApi;
    using GooglePlayGames.OurUtils;

    /// <summary>
    /// A placeholder class for app state (e.g. cloud save) that is not currently
    /// supported on the current platform.
    /// </summary>
    internal class UnsupportedAppStateClient : AppStateClient
    {
        /// <summary>
        /// Text used for every NotImplementedException this client throws.
        /// </summary>
        private readonly string mMessage;

        internal UnsupportedAppStateClient(string message)
        {
            mMessage = Misc.CheckNotNull(message);
        }

        /// <summary>
        /// Loads the state of the specified stateKey.
        /// </summary>
        /// <param name="stateKey">State key.</param>
        /// <param name="callback">Callback.</param>
        public void LoadState(int stateKey, OnStateLoadedListener callback)
        {
            // Every load fails here and the callback is never invoked, so callers cannot wait on
            // it.
            throw new NotImplementedException(mMessage);
        }

        /// <param name="stateKey">A state key.</param>
        /// <param name="data">A byte[] containing the new state data.</param>
        /// <param name="callback">A callback to invoke when the new state has
        /// been successfully saved or if the save attempt fails.</param>
        public void UpdateState(int stateKey, byte[] data, OnStateLoadedListener callback)
        {
            // Saving fails the same way; the data is ignored and the callback never runs.
            throw new NotImplementedException(mMessage);
        }
    }
}
