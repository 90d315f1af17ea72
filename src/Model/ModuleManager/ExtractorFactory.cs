namespace Install.Model.ModuleManager
{
    using Common.Log;

    /// <summary>
    /// Creates the extractor for the way a package is packed.
    /// </summary>
    public static class ExtractorFactory
    {
        /// <summary>
        /// Gets or sets how the next package is packed; set from the module before Create.
        /// </summary>
        public static ExtractPattern ExtractType { get; set; }

        /// <summary>
        /// Create the extractor for ExtractType
        /// </summary>
        /// <returns>IExtractor</returns>
        public static IExtractor Create()
        {
            Logger.WriteDebugging("ExtractType : {0}", ExtractType);
            if (ExtractType == ExtractPattern.zip)
            {
                return new ZipExtractor();
            }

            return new ExeExtractor();
        }
    }
}
