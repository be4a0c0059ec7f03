namespace Zenmetix.iRacingExtraProperties
{
    /// <summary>
    /// The plugin's version, published as PluginVersion, and the oldest SimHub version it needs.
    /// </summary>
    public static class Version
    {
        public const string PluginVersion = "2.0.0";
        public const string SimHubRequiredVersion = "9.0.0";
    }
}
