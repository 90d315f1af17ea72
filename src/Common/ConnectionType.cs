namespace Install.Common
{
    /// <summary>
    /// How a printer is connected
    /// </summary>
    public enum ConnectionType
    {
        /// <summary>
        /// Network
        /// </summary>
        NET,

        /// <summary>
        /// USB
        /// </summary>
        USB,
    }
}
