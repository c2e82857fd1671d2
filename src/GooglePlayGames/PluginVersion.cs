namespace GooglePlayGames
{
    /// <summary>
    /// Version number information for the Google Play Games plugin for Unity.
    /// </summary>
    public class PluginVersion
    {
        /// <summary>
        /// Build version of plugin.
        /// </summary>
        public const string versionCode = "00911";

        /// <summary>
        /// The release version code.
        /// </summary>
        public const string releaseVersionCode = "00915";

        /// <summary>
        /// The revision.
        /// </summary>
        public const int revision = 2337;

        // プラグインパッケージのバージョン
        public const string PACKAGE_VERSION = "0.9.21";

        // 現在のプラグインのバージョン
        public const string VERSION = "00921";

        // プラグインのメジャーバージョン
        public const int MAJOR_VERSION = 0;
    }
}
