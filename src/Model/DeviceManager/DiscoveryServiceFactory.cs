namespace Install.Model.DeviceManager
{
    using Common;
    using Common.Log;

    /// <summary>
    /// This is discovery service factory class for creating discovery service class
    /// </summary>
    public static class DiscoveryServiceFactory
    {
        /// <summary>
        /// Gets or sets flag dummy mode.
        /// </summary>
        public static bool IsDummyMode { get; set; }

        /// <summary>
        /// Gets or sets dummy discovery service.
        /// </summary>
        public static DummyDiscoveryService DummyDiscoveryService { get; set; }

        /// <summary>
        /// Gets or sets discovery service.
        /// </summary>
        public static DiscoveryService DiscoveryService { get; set; }

        /// <summary>
        /// This function is to create discovery service
        /// </summary>
        /// <returns>IDiscoveryService: dummy discovery service or discovery service class</returns>
        public static IDiscoveryService Create()
        {
            Logger.WriteDebugging(Def.START);
            Logger.WriteDebugging("DummyMode : {0}", IsDummyMode);
            // Both services are cached in static properties, so every caller shares one instance
            // and its Progress, community name and model list.
            if (IsDummyMode)
            {
                Logger.WriteDebugging(Def.END);
                DummyDiscoveryService = DummyDiscoveryService ?? new DummyDiscoveryService();
                return DummyDiscoveryService;
            }
            else
            {
                Logger.WriteDebugging(Def.END);
                DiscoveryService = DiscoveryService ?? new DiscoveryService();
                return DiscoveryService;
            }
        }
    }
}
