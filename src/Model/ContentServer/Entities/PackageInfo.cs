using System.Collections.Generic;

namespace Install.Model.ContentServer.Entities
{
    /// <summary>
    /// A package's PackageInfo.xml: its install options and its files per architecture and
    /// language.
    /// </summary>
    public class PackageInfo
    {
        /// <summary>
        /// The package files; the first that fits architecture and language is taken.
        /// </summary>
        public List<PackageDetail> PackageDetailList { get; set; }

        /// <summary>
        /// Update option.
        /// </summary>
        public string UpdateOption { get; set; }

        /// <summary>
        /// Installer command line.
        /// </summary>
        public string InstallOption { get; set; }

        /// <summary>
        /// How the package is unpacked.
        /// </summary>
        public ExtractPattern ExtractorType { get; set; }

        /// <summary>
        /// Installer result type ("MSI" or other).
        /// </summary>
        public string ResultType { get; set; }

        /// <summary>
        /// Whether the driver takes a duplex setting.
        /// </summary>
        public bool CanSpecifyDuplex { get; set; }
    }
}
