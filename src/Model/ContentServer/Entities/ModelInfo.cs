namespace Install.Model.ContentServer.Entities
{
    /// <summary>
    /// One printer model and the ids a search finds it by.
    /// </summary>
    public class ModelInfo
    {
        /// <summary>
        /// Model name (without the vendor name, which ParseData puts in front).
        /// </summary>
        public string Model { get; set; }

        /// <summary>
        /// USB device id.
        /// </summary>
        public string DeviceId { get; set; }

        /// <summary>
        /// SNMP sysObjectID.
        /// </summary>
        public string SysObjectId { get; set; }
    }
}
