namespace Install.Common
{
    /// <summary>
    /// Pages of the wizard, in their order
    /// </summary>
    public enum PageArea
    {
        /// <summary>
        /// License page
        /// </summary>
        PageEula = 0,

        /// <summary>
        /// Select printer page
        /// </summary>
        PageSelectPrinter = 1,

        /// <summary>
        /// Select function page
        /// </summary>
        PageSelectFunc = 2,

        /// <summary>
        /// Install content page
        /// </summary>
        PageInstallContent = 3,

        /// <summary>
        /// Install progress page
        /// </summary>
        PageInstallProgress = 4,

        /// <summary>
        /// Complete page
        /// </summary>
        PageComplete = 5,
    }
}
