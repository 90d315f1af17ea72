namespace Install.Model.ModuleManager
{
    using Common.Log;

    /// <summary>
    /// Hands out one shared module configurator per mode, so the progress that the content storage
    /// reports is the progress the progress window shows.
    /// </summary>
    public static class ConfigurateModuleFactory
    {
        /// <summary>
        /// The module configurator over the content server.
        /// </summary>
        private static ConfigurateModule configurateModule;

        /// <summary>
        /// The module configurator over the dummy data.
        /// </summary>
        private static ConfigurateModule dummyConfigurateModule;

        /// <summary>
        /// Gets or sets a value indicating whether the dummy module configurator is used.
        /// </summary>
        public static bool IsDummyMode { get; set; }

        /// <summary>
        /// Create the module configurator
        /// </summary>
        /// <returns>IConfigurateModule</returns>
        public static IConfigurateModule Create()
        {
            Logger.WriteDebugging("START");
            Logger.WriteDebugging("DummyMode : {0}", IsDummyMode);
            if (IsDummyMode)
            {
                Logger.WriteDebugging("END");
                return dummyConfigurateModule ?? (dummyConfigurateModule = new ConfigurateModule(true));
            }

            Logger.WriteDebugging("END");
            return configurateModule ?? (configurateModule = new ConfigurateModule(false));
        }
    }
}
