namespace Install.Model.ContentServer.Entities
{
    /// <summary>
    /// One package file for one architecture and language.
    /// </summary>
    public class PackageDetail
    {
        /// <summary>
        /// File name; it lies beside the PackageInfo.xml on the server.
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Architecture: x86, x64 or Common.
        /// </summary>
        public OSArchitect Architecture { get; set; }

        /// <summary>
        /// "MultiLanguage", or a regular expression matched against the culture name.
        /// </summary>
        public string Language { get; set; }

        /// <summary>
        /// Package version.
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// Number of version digits that count.
        /// </summary>
        public int ValidDigit { get; set; }

        /// <summary>
        /// File size.
        /// </summary>
        public double FileSize { get; set; }

        /// <summary>
        /// Installer inside the extracted package.
        /// </summary>
        public string InstallerPath { get; set; }
    }
}
