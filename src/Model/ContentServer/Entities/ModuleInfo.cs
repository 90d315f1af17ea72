using System.Collections.Generic;
using System.Xml.Serialization;
using Install.Model.ContentDataStorage.DataFormat;

namespace Install.Model.ContentServer.Entities
{
    /// <summary>
    /// A module file: what the module is, which OS it supports, which package each
    /// destination gets, and the module it replaces on older systems.
    /// </summary>
    public class ModuleInfo
    {
        /// <summary>
        /// Display names, one per locale.
        /// </summary>
        public List<LocalizedValue> DisplayNameList { get; set; }

        /// <summary>
        /// Descriptions, one per locale.
        /// </summary>
        public List<LocalizedValue> DescriptionList { get; set; }

        /// <summary>
        /// Name of the installed driver (driver modules).
        /// </summary>
        public string DriverName { get; set; }

        /// <summary>
        /// "Software" or the driver type (Constants.ModuleConfigDriver).
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Functions: Print, Fax, Scan.
        /// </summary>
        [XmlArrayItem("Function")]
        public List<string> FunctionList { get; set; }

        /// <summary>
        /// Windows versions supported.
        /// </summary>
        public SupportedOSInfo OSInfo { get; set; }

        /// <summary>
        /// How the package is unpacked.
        /// </summary>
        public ExtractPattern ExtractorType { get; set; }

        /// <summary>
        /// Installer result type ("MSI" or other).
        /// </summary>
        public string ResultType { get; set; }

        /// <summary>
        /// Installer command line.
        /// </summary>
        public string InstallOption { get; set; }

        /// <summary>
        /// Update option.
        /// </summary>
        public string UpdateOption { get; set; }

        /// <summary>
        /// Installer inside the extracted package.
        /// </summary>
        public string InstallerPath { get; set; }

        /// <summary>
        /// Path of the package's PackageInfo.xml under the server's package folder.
        /// </summary>
        public string PackageInfoPath { get; set; }

        /// <summary>
        /// Whether the driver takes a duplex setting.
        /// </summary>
        public bool CanSpecifyDuplex { get; set; }

        /// <summary>
        /// The package info each destination gets.
        /// </summary>
        public List<PackageReference> PackageReferenceList { get; set; }

        /// <summary>
        /// The module offered instead where this one's OS support does not fit.
        /// </summary>
        public ModuleInfo OldModuleInfo { get; set; }
    }
}
