namespace GooglePlayGames
{
    /// <summary>
    /// Plugin version  information.
    /// </summary>
    public class PluginVersion
    {
        /// <summary>
        /// The version of the plugin in int form.
        /// </summary>
        public const int VersionInt = 2306;

        /// <summary>
        /// The version of plugin in string form.
        /// </summary>
        public const string VersionString = "0.9.02";

        /// <summary>
        /// The min gms core version code that we require.
        /// </summary>
        public const long MinGmsCoreVersionCode = 4452000;
    }
}
