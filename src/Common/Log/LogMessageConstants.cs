namespace Install.Common.Log
{
    /// <summary>
    /// Messages written by Logger.WriteDebugging at the start and the end of a method.
    /// </summary>
    public static class LogMessageConstants
    {
        /// <summary>
        /// Start of a method
        /// </summary>
        public const string START = "START";

        /// <summary>
        /// End of a method
        /// </summary>
        public const string END = "END";
    }
}
