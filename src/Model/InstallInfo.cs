namespace Install.Model
{
    /// <summary>
    /// What is needed to download and install one module: the package file, how to unpack it,
    /// which installer to run with which option, and where its package info lies on the server.
    /// </summary>
    public class InstallInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InstallInfo" /> class.
        /// </summary>
        /// <param name="packageName">File name of the package (PackageDetail.FileName)</param>
        /// <param name="extractType">How the package is unpacked</param>
        /// <param name="architecture">Architecture the package is built for</param>
        /// <param name="resultType">Kind of installer result ("MSI" or other)</param>
        /// <param name="version">Package version</param>
        /// <param name="validDigit">Number of version digits that count</param>
        /// <param name="command">Install option: the installer's command line</param>
        /// <param name="updateOption">Update option</param>
        /// <param name="installerPath">Installer inside the extracted package</param>
        /// <param name="pkgUrl">Server-relative path of the package's PackageInfo.xml</param>
        /// <param name="fileSize">Package size</param>
        public InstallInfo(
            string packageName,
            ExtractPattern extractType,
            OSArchitect architecture,
            string resultType,
            string version,
            int validDigit,
            string command,
            string updateOption,
            string installerPath,
            string pkgUrl,
            double fileSize)
        {
            this.PackageName = packageName;
            this.ExtractType = extractType;
            this.Architecture = architecture;
            this.ResultType = resultType;
            this.Version = version;
            this.ValidDigit = validDigit;
            this.Command = command;
            this.UpdateOption = updateOption;
            this.InstallerPath = installerPath;
            this.PkgUrl = pkgUrl;
            this.FileSize = fileSize;
        }

        /// <summary>
        /// Gets or sets the package file name; it replaces "PackageInfo.xml" in <see cref="PkgUrl"/>
        /// to give the package's download path
        /// </summary>
        public string PackageName { get; set; }

        /// <summary>
        /// Gets or sets how the package is unpacked
        /// </summary>
        public ExtractPattern ExtractType { get; set; }

        /// <summary>
        /// Gets or sets the architecture the package is built for
        /// </summary>
        public OSArchitect Architecture { get; set; }

        /// <summary>
        /// Gets or sets the installer result type ("MSI" or other)
        /// </summary>
        public string ResultType { get; set; }

        /// <summary>
        /// Gets or sets the package version
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// Gets or sets the number of version digits that count
        /// </summary>
        public int ValidDigit { get; set; }

        /// <summary>
        /// Gets or sets the install option (the installer's command line, which carries the PDL)
        /// </summary>
        public string Command { get; set; }

        /// <summary>
        /// Gets or sets the update option
        /// </summary>
        public string UpdateOption { get; set; }

        /// <summary>
        /// Gets or sets the installer inside the extracted package
        /// </summary>
        public string InstallerPath { get; set; }

        /// <summary>
        /// Gets or sets the server-relative path of the package's PackageInfo.xml
        /// </summary>
        public string PkgUrl { get; set; }

        /// <summary>
        /// Gets or sets the package size
        /// </summary>
        public double FileSize { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the driver takes a duplex setting
        /// </summary>
        public bool CanSpecifyDuplex { get; set; }
    }
}
