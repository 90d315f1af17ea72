namespace Install.Common.GA
{
    /// <summary>
    /// Whether the user agreed to send the usage (analytics) information
    /// </summary>
    public enum GAStatus
    {
        /// <summary>
        /// Analytics are sent
        /// </summary>
        ON,

        /// <summary>
        /// Analytics are not sent
        /// </summary>
        OFF,
    }
}
