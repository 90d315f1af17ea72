using System;

namespace Install.Model
{
    /// <summary>
    /// State of a module on its way through download and install.
    /// </summary>
    public enum InstallStatus
    {
        /// <summary>Nothing done yet.</summary>
        Unknown,

        /// <summary>The package is being downloaded.</summary>
        Downloading,

        /// <summary>The package is downloaded and ready to install.</summary>
        DownloadComplete,

        /// <summary>The package could not be downloaded.</summary>
        DownloadError,

        /// <summary>The installer is running.</summary>
        Installing,

        /// <summary>The installer finished successfully.</summary>
        Successful,

        /// <summary>The installer failed; the module may be retried.</summary>
        InstallError,

        /// <summary>The module was already installed (the installer refused it).</summary>
        InstalledError,

        /// <summary>The module was not installed (cancelled or skipped).</summary>
        NotInstalled,

        /// <summary>The module cannot be installed on this machine (special driver already present).</summary>
        NotInstalledS,

        /// <summary>Installed; Windows must restart to finish.</summary>
        RestartRequired
    }

    /// <summary>
    /// Functions a model or module serves; they combine.
    /// </summary>
    [Flags]
    public enum ModuleCategories
    {
        /// <summary>No function.</summary>
        None = 0,

        /// <summary>Printing.</summary>
        Print = 1,

        /// <summary>Fax.</summary>
        Fax = 2,

        /// <summary>Scanning.</summary>
        Scan = 4
    }

    /// <summary>
    /// Processor architecture of the OS or of a package; Common fits every architecture.
    /// </summary>
    public enum OSArchitect
    {
        /// <summary>32-bit Windows.</summary>
        x86,

        /// <summary>64-bit Windows.</summary>
        x64,

        /// <summary>Any architecture.</summary>
        Common
    }

    /// <summary>
    /// Windows client versions, oldest first, so that they compare in release order.
    /// </summary>
    public enum OSVersion
    {
        /// <summary>Windows 7 (6.1).</summary>
        Win7,

        /// <summary>Windows 8 (6.2).</summary>
        Win8,

        /// <summary>Windows 8.1 (6.3).</summary>
        Win81,

        /// <summary>Windows 10 (10.0, builds before 22000).</summary>
        Win10,

        /// <summary>Windows 11 (10.0, build 22000 and later).</summary>
        Win11
    }

    /// <summary>
    /// How a downloaded package is unpacked.
    /// </summary>
    public enum ExtractPattern
    {
        /// <summary>Self-extracting executable.</summary>
        exe,

        /// <summary>Zip archive.</summary>
        zip
    }

    /// <summary>
    /// Outcome of the last download; the default value means no error.
    /// </summary>
    public enum DownloadErrorCode
    {
        /// <summary>No error.</summary>
        None = 0,

        /// <summary>The file does not exist on the server (404).</summary>
        FileSettingNotFound,

        /// <summary>The server could not be reached.</summary>
        ConnectFailure,

        /// <summary>The server answered with an error (5xx).</summary>
        InternalServerError,

        /// <summary>Any other failure.</summary>
        UnknownError
    }
}
