namespace Install.Common.GA
{
    /// <summary>
    /// Analytics settings of this run
    /// </summary>
    public class GAInformation
    {
        /// <summary>
        /// Gets or sets whether analytics are sent
        /// </summary>
        public GAStatus Status { get; set; } = GAStatus.OFF;
    }
}
